/*
 * Contract for sending a MediaItem to a channel, optionally marked geolocated and with a video
 * thumbnail. Upload returns void, so OnContentUploaded is its only reported result.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System;

namespace Mivalor.Logic.DataLogic.ChannelContentLogic
{
    public interface IChannelContentUploader
    {
        event EventHandler<MediaItem> OnContentUploaded;

        void Upload(Channel channel, MediaItem mediaItem, bool isGeolocated = false, MediaItem videoThumbnail = null);
    }
}
