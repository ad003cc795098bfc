/*
 * Compression takes a MediaItem or a T2 and hands the resulting MediaItem to a callback.
 * Thumbnails of type T come from either kind of input.
 */
using Bellalix.Models.Server.Channels;
using System;

namespace Bellalix.Services.MediaServices
{
    public interface IVideoEditor<T, T2>
    {
        void Compress(MediaItem mediaItem, Action<MediaItem> action);
        void Compress(T2 inputFile, Action<MediaItem> action);
        T GetThumbnail(MediaItem mediaItem);
        T GetThumbnail(T2 url);
    }
}
