/*
 * Declares one call that resends a mail to the given address and returns nothing the caller can
 * await.
 */
namespace Mivalor.Logic.OnBoarding
{
	public interface ICheckYourEmailViewManager
	{
		void ResendEmail(string email);
	}
}
