/*
 * Declares post building from several sources: a single asset with a color and channel name, a
 * Drop, a whole channel, or an asset sequence tied to a channel. It also builds a playlist post
 * from a channel and filters a post list down to videos.
 */
using System.Collections.Generic;

using Bellalix.Models.Channels;
using Bellalix.Models.Views;

namespace Mivalor.Logic.Factories
{
	public interface IPostsFactory
	{
		PostBase Create(AssetBase asset, string color, string channelName);
		PostBase Create(Drop drop);
		IList<PostBase> Create(Channel channel);
		MultiNetworkPostBase CreatePlaylist(Channel channel);
		IList<PostBase> GetOnlyVideos(IList<PostBase> postToFilter);
		IList<PostBase> Create(IEnumerable<AssetBase> assets, Channel channel);
	}
}
