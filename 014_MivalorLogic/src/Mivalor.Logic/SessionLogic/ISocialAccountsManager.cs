/*
 * Declares account checking against a Session and the removal of stored tokens for one social
 * network.
 */
using Bellalix.Models.Server.Users;
using Bellalix.Models.Views;

namespace Mivalor.Logic.SessionLogic
{
	public interface ISocialAccountsManager
	{
		void CheckAccounts(Session session);
		void removeSocialTokens(SocialNetworkType socialNetwork);
	}
}
