/*
 * Applies onboarding choices to a channel: color, welcome text, avatar file and social networks
 * are set on the object, the channel update is awaited, and the avatar and background uploads are
 * then started without waiting.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;

namespace Mivalor.Logic.OnBoarding
{
	public class CustomizeChannelManager: ICustomizeChannelManager
	{
		private readonly IChannelContentUploader channelContentUploader;
		private readonly IUpdateManager updateManager;

		public CustomizeChannelManager(IChannelContentUploader channelContentUploader, IUpdateManager updateManager)
		{
			this.channelContentUploader = channelContentUploader;
			this.updateManager = updateManager;
		}

		public async Task Customize(Channel channel, MediaItem avatar, MediaItem backgroundImage, string color, string welcomeMessage, List<SocialNetwork> socialNetworks)
		{
			// Color and description are always overwritten, even with null, while the avatar and
			// social networks change only when supplied.
			channel.Color = color;
			channel.Description = welcomeMessage;

			if (avatar != null && avatar.File != null)
			{
				channel.ImageLocal = avatar.File;
			}

			if (socialNetworks != null)
			{
				channel.SocialNetworks = socialNetworks;
			}

			await updateManager.UpdateChannel(channel);

			// The uploads start only after UpdateChannel finishes; the returned task completes
			// without waiting for them.
			if (avatar != null)
			{
				Task.Run(() => channelContentUploader.Upload(channel, avatar, false));
			}

			if (backgroundImage != null)
			{
				Task.Run(() => channelContentUploader.Upload(channel, backgroundImage, false));
			}
		}
	}
}
