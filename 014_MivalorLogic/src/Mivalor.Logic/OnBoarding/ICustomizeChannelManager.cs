/*
 * Declares a single awaitable call that sets a channel's avatar, background, color and welcome
 * message, plus optional social networks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Mivalor.Logic.OnBoarding
{
	public interface ICustomizeChannelManager
	{
		Task Customize(
			Channel channel,
			MediaItem avatar,
			MediaItem backgroundImage, 
			string color,
			string welcomeMessage,
			List<SocialNetwork> socialNetworks = null);
	}
}
