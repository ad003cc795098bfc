/*
 * Declares media file storage: a temporary path for a file extension, storing a MediaItem
 * temporarily (with a bool result) or in the library, and removal by item, by path, or by a
 * sequence of either.
 */
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;

namespace Bellalix.Services.MediaServices
{
    public interface IMediaStorage
    {
        string GetTemporalFilePath(string fileExtension);

        void StoreOnLibrary(MediaItem mediaItem);

        bool StoreTemporary(MediaItem mediaItem);

        void Remove(MediaItem mediaItem);

        void Remove(IEnumerable<MediaItem> mediaItems);

        void Remove(string path);

        void Remove(IEnumerable<string> paths);
    }
}
