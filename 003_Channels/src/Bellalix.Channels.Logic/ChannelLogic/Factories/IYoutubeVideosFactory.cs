/*
 * Contract that converts one Item from the Youtube models into assets and adds them to a
 * caller-supplied list.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Youtube;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public interface IYoutubeVideosFactory
    {
        void Create(Item channelEvent, IList<AssetBase> assets);
    }
}
