/*
 * Lists the five outcomes of a mail session check, three of which (ErrorSession, ConfirmMail and
 * ErrorCredentials) do not lead to a channel.
 */
namespace Mivalor.Logic.OnBoarding.Login
{
	public enum MailValidationType
	{
		InitChannel, 
		CreateChannel,
		ErrorSession,
		ConfirmMail,
		ErrorCredentials
	}
}
