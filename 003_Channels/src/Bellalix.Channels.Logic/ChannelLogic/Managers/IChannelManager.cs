/*
 * Contract for loading a channel's assets. Create starts with per-network flags, and
 * GetPreviousAssets and GetNewPost fetch older and newer posts. All three return void, so results
 * arrive only through the events: separate ones for general, old and new assets, and one for
 * follower count updates.
 */
using Bellalix.Models.Channels;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Bellalix.Channels.Logic.ChannelLogic.Managers
{
    public interface IChannelManager
    {
        event EventHandler<IEnumerable<AssetBase>> OnDataRetreived;

        event EventHandler<IEnumerable<AssetBase>> OnOldDataRetreived;

        event EventHandler<IEnumerable<AssetBase>> OnNewDataRetreived;

        event EventHandler<Channel> OnNumberFollowersUpdated;

        void Create(Channel channel, bool interactWithFacebook, bool interactWithTwitter, bool interactWithInstagram, bool interactWithYoutube, CancellationToken cancellationToken);

        void GetPreviousAssets(Channel channel, CancellationToken cancellationToken);

        void GetNewPost(Channel channel, CancellationToken cancellationToken);
    }
}
