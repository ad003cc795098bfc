/*
 * Writes media bytes to files. Temporary files get unique names and become the MediaItem's
 * LocalPath, copies go into the shared Pictures directory, and deletions skip paths that have no
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.MediaServices;

namespace Bellalix.Services.Droid.MediaServices
{
    /// <summary>
    /// Files of the media the user uploads: temporary copies for the upload and a copy in the public pictures folder.
    /// </summary>
    public class MediaStorage : IMediaStorage
    {
        public string GetTemporalFilePath(string fileExtension)
        {
            // Names are a GUID in N format, 32 hex digits without dashes, plus the extension, so
            // separate calls do not collide.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + fileExtension);
        }

        public void StoreOnLibrary(MediaItem mediaItem)
        {
            var library = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
            library.Mkdirs();
            // Keeps the existing file name when there is a local path, so storing the same image
            // twice overwrites the first copy. Otherwise it makes a GUID name with the item's
            // extension.
            var name = string.IsNullOrEmpty(mediaItem.LocalPath) ? Guid.NewGuid().ToString("N") + mediaItem.FileExtension : Path.GetFileName(mediaItem.LocalPath);
            var target = Path.Combine(library.AbsolutePath, name);
            if (mediaItem.File != null)
            {
                File.WriteAllBytes(target, mediaItem.File);
            }
            else
            {
                // Without bytes the local file is copied; with neither bytes nor a path this call
                // throws.
                File.Copy(mediaItem.LocalPath, target, true);
            }
            mediaItem.IsFromLibrary = true;
        }

        public bool StoreTemporary(MediaItem mediaItem)
        {
            // Only in-memory items are written; false tells the caller that LocalPath was left as
            // it was.
            if (mediaItem.File == null)
            {
                return false;
            }
            mediaItem.LocalPath = GetTemporalFilePath(mediaItem.FileExtension);
            File.WriteAllBytes(mediaItem.LocalPath, mediaItem.File);
            return true;
        }

        public void Remove(MediaItem mediaItem)
        {
            Remove(mediaItem.LocalPath);
        }

        public void Remove(IEnumerable<MediaItem> mediaItems)
        {
            foreach (var mediaItem in mediaItems)
            {
                Remove(mediaItem);
            }
        }

        public void Remove(string path)
        {
            // File.Exists is false for null or empty paths, so those are skipped silently.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void Remove(IEnumerable<string> paths)
        {
            foreach (var path in paths)
            {
                Remove(path);
            }
        }
    }
}
