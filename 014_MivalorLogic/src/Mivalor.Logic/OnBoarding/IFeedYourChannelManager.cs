/*
 * Declares the linking of social accounts to the user's channel: link and unlink return a bool,
 * and the user's feeds are read back as Feed items or as a SocialNetwork list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Channels;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Views;

namespace Mivalor.Logic.OnBoarding
{
	public interface IFeedYourChannelManager
	{
		Task<bool> LinkAccounts(SocialConnection socialConnection = null);
		Task<bool> UnLinkAccounts(SocialNetworkType socialNetwork);
		Task<bool> SubscribeAccount(Channel channel);
		IEnumerable<Feed> GetMyFeeds();
		List<SocialNetwork> GetMyFeedsList();
		/// <summary>
		/// isMyChannel defaults to false, and the result is a set of network types, not accounts.
		/// </summary>
		IEnumerable<SocialNetworkType> GetMissingSocialNetworks(bool isMyChannel = false);
	}
}
