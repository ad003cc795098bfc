using System;
using System.IO;
using Android.Graphics;
using Android.Media;
using Android.Provider;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.MediaServices;

namespace Bellalix.Services.Droid.MediaServices
{
    /// <summary>
    /// Video operations: the upload copy of a recording and its thumbnail. There is no transcoder on the device,
    /// so the compressed copy is the recorded file itself.
    /// </summary>
    public class VideoEditor : IVideoEditor<Bitmap, Java.IO.File>
    {
        public void Compress(MediaItem mediaItem, Action<MediaItem> action)
        {
            action(new MediaItem
            {
                LocalPath = mediaItem.LocalPath,
                File = mediaItem.File ?? File.ReadAllBytes(mediaItem.LocalPath),
                FileExtension = ".mp4",
                Type = MediaType.Video
            });
        }

        public void Compress(Java.IO.File inputFile, Action<MediaItem> action)
        {
            Compress(new MediaItem { LocalPath = inputFile.AbsolutePath }, action);
        }

        public Bitmap GetThumbnail(MediaItem mediaItem)
        {
            return ThumbnailUtils.CreateVideoThumbnail(mediaItem.LocalPath, ThumbnailKind.MiniKind);
        }

        public Bitmap GetThumbnail(Java.IO.File url)
        {
            return ThumbnailUtils.CreateVideoThumbnail(url.AbsolutePath, ThumbnailKind.MiniKind);
        }
    }
}
