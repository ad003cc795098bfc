/*
 * Uploads a MediaItem to a channel by media type. Upload stores items that are not from the
 * library in the library, then sends images to UpdateImage and videos through the video editor's
 * compression callback to OnCompressed. Both paths derive images with the image editor and stage
 * them in temporary storage. They then call the connection manager's UploadFile, copy the returned
 * Id and Url onto the uploaded item, and remove the staged files. OnContentUploaded subscribers
 * are notified before the server call for images and after it for videos.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Channels.NewModels;
using Bellalix.Services.MediaServices;
using Bellalix.ServerConnection.Managers;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.GPSLogic;

namespace Mivalor.Logic.DataLogic.ChannelContentLogic
{
    /// <summary>
    /// T and T2 are only passed through to the image and video editor interfaces; the class itself
    /// never inspects them.
    /// </summary>
    public class ChannelContentUploader<T, T2>:IChannelContentUploader
    {
        private readonly IConnectionChannelContentManager connectionChannelContentManager;
        private readonly IMediaStorage mediaStorage;
        private readonly IImageEditor<T> imageEditor;
        private readonly IVideoEditor<T, T2> videoEditor;
        private readonly IGpsManager gpsManager;
        private readonly IUpdateManager updateManager;
        /// <summary>
        /// Backing delegate for the explicitly implemented OnContentUploaded event; it is null
        /// until a handler is added, so it is checked before each raise.
        /// </summary>
        private EventHandler<MediaItem> onContentUploaded;

        public ChannelContentUploader(IMediaStorage mediaStorage, IImageEditor<T> imageEditor, IConnectionChannelContentManager connectionChannelContentManager, IGpsManager gpsManager, IVideoEditor<T, T2> videoEditor, IUpdateManager updateManager)
        {
            this.mediaStorage = mediaStorage;
            this.imageEditor = imageEditor;
            this.connectionChannelContentManager = connectionChannelContentManager;
            this.gpsManager = gpsManager;
            this.videoEditor = videoEditor;
            this.updateManager = updateManager;
        }

        /// <summary>
        /// Being async void, the caller cannot await the upload, so failures on either path are
        /// caught here and only written to debug output. Media types other than Image and Video
        /// match no case and are not uploaded, though a non-library item has still been stored.
        /// </summary>
        public async void Upload(Channel channel, MediaItem mediaItem, bool isGeolocated = false, MediaItem videoThumbnail = null)
        {
            // Items not already from the library are saved there before any processing starts.
            if (!mediaItem.IsFromLibrary)
            {
                mediaStorage.StoreOnLibrary(mediaItem);
            }

            switch (mediaItem.Type)
            {
                case MediaType.Image:
                    try
                    {
                        await UpdateImage(channel, mediaItem, isGeolocated);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.ToString());
                    }
                    break;
                case MediaType.Video:
                    // The video path continues in the callback that Compress is given, which
                    // receives the processed item; the callback's own try/catch handles failures
                    // in OnCompressed.
                    videoEditor.Compress(mediaItem, (async processedVideo =>
                    {
                        try
                        {
                            await OnCompressed(channel, mediaItem, processedVideo, isGeolocated, videoThumbnail);
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.ToString());
                        }
                    }));
                    break;
            }
        }

        /// <summary>
        /// Builds two derived images from the original. The first is a main item scaled with (640,
        /// 0) that carries the title, description and profile type. The second is a 160x160
        /// circular Drop image made from a crop of the original. The scaled item is sent as the
        /// content, with the drop in the attached list.
        /// </summary>
        private async Task UpdateImage(Channel channel, MediaItem mediaItem, bool isGeolocated = false)
        {
            var resizedImage = imageEditor.Scale(mediaItem, 640, 0);
            var scaledMediaItem = imageEditor.Create(resizedImage, false);
            scaledMediaItem.ProfileType = mediaItem.ProfileType;
            scaledMediaItem.Description = mediaItem.Description;
            scaledMediaItem.Title = mediaItem.Title;
            mediaStorage.StoreTemporary(scaledMediaItem);
            SetLocation(scaledMediaItem, isGeolocated);

            var image = imageEditor.CropImage(mediaItem);
            var resizedImage2 = imageEditor.Scale(image, 160, 160);
            var circleImage = imageEditor.CreateCircleImage(resizedImage2);
            var dropMediaItem = imageEditor.Create(circleImage, true);
            dropMediaItem.ImageType = ChannelImageMediaTypes.Drop;
            mediaStorage.StoreTemporary(dropMediaItem);
            // ChannelId is set before listeners are raised so handlers can tell which channel the
            // item belongs to; at this point its Id and Url are still unset because UploadFile has
            // not run yet.
            scaledMediaItem.ChannelId = channel.Id;
            if (onContentUploaded != null)
            {
                onContentUploaded(this, scaledMediaItem);
            }

            var responseItem = await connectionChannelContentManager.UploadFile(channel.Id, scaledMediaItem, new List<MediaItem>() { dropMediaItem });

            // The server's Id is stored as a string, and after the staged files are removed File
            // is cleared, leaving the item to point at the uploaded Url.
            scaledMediaItem.Id = responseItem.Id.ToString();
            scaledMediaItem.Url = responseItem.Url;
            mediaStorage.Remove(new List<MediaItem>() { scaledMediaItem, dropMediaItem });
            scaledMediaItem.File = null;
        }

        /// <summary>
        /// Copies metadata from the original video to the compressed one and derives the thumbnail
        /// images. The thumbnail comes from videoThumbnail or, when none was passed, from a frame
        /// taken by the video editor and rotated by the image editor. It is sent twice: scaled with
        /// (640, 0) and tagged Thumbnail, and as a 160x160 circular Drop.
        /// </summary>
        private async Task OnCompressed(Channel channel, MediaItem originalVideo, MediaItem processedVideo, bool isGeolocated, MediaItem videoThumbnail = null)
        {
            processedVideo.ProfileType = originalVideo.ProfileType;
            processedVideo.Title = originalVideo.Title;
            processedVideo.Description = originalVideo.Description;
            SetLocation(processedVideo, isGeolocated);
            if (videoThumbnail == null)
            {
                var thumbnail = videoEditor.GetThumbnail(originalVideo);
                thumbnail = imageEditor.RotateImage(thumbnail);
                videoThumbnail = imageEditor.Create(thumbnail, false);
            }

            var resizedImage = imageEditor.Scale(videoThumbnail, 640, 0);
            var scaledMediaItem = imageEditor.Create(resizedImage, false);
            scaledMediaItem.ImageType = ChannelImageMediaTypes.Thumbnail;
            mediaStorage.StoreTemporary(scaledMediaItem);

            var resizedImage2 = imageEditor.Scale(videoThumbnail, 160, 160);
            var circleImage = imageEditor.CreateCircleImage(resizedImage2);
            var dropMediaItem = imageEditor.Create(circleImage, true);
            dropMediaItem.ImageType = ChannelImageMediaTypes.Drop;
            mediaStorage.StoreTemporary(dropMediaItem);

            var responseItem =  await connectionChannelContentManager.UploadFile(channel.Id, processedVideo, new List<MediaItem>() { scaledMediaItem, dropMediaItem});

            processedVideo.Id = responseItem.Id.ToString();
            processedVideo.Url = responseItem.Url;
            // Unlike the image path, the original video is removed here too, alongside the
            // compressed file and both staged images.
            mediaStorage.Remove(new List<MediaItem>() { originalVideo, processedVideo, scaledMediaItem, dropMediaItem });
            // Listeners are raised after the upload, so the item already carries its server Id and
            // Url when they see it.
            processedVideo.ChannelId = channel.Id;
            if (onContentUploaded != null)
            {
                onContentUploaded(this, processedVideo);
            }
        }

        /// <summary>
        /// Reads the GPS position once per coordinate; with isGeolocated false the item's
        /// coordinates are left as they were.
        /// </summary>
        private void SetLocation(MediaItem item, bool isGeolocated)
        {
            if (isGeolocated)
            {
                item.Latitude = gpsManager.GetCurrentPosition().Latitude;
                item.Longitude = gpsManager.GetCurrentPosition().Longitude;
                item.Altitude = gpsManager.GetCurrentPosition().Altitude;
            };
        }

        /// <summary>
        /// Explicit interface event, reachable only through IChannelContentUploader; it forwards to
        /// the private delegate.
        /// </summary>
        event EventHandler<MediaItem> IChannelContentUploader.OnContentUploaded
        {
            add
            {
                this.onContentUploaded += value;
            }
            remove
            {
                this.onContentUploaded -= value;
            }
        }
    }
}
