/*
 * Makes shallow copies of Playlist and RadioList. Each copy gets new lists, but the tracks, radios
 * and image objects inside them are shared with the source.
 */
using System.Collections.Generic;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Radio;

namespace Bellalix.Utils.Tools
{
    public static class CloneableOperations
    {
        /// <summary>
        /// Copies id, name, type and offline only. The casts assume a new Playlist starts with
        /// List-typed imagesUrl and tracks, and AddRange then fills them with the source's items.
        /// </summary>
        public static Playlist Clone(Playlist playlist)
        {
            var cloned = new Playlist
            {
                id = playlist.id,
                name = playlist.name,
                type = playlist.type,
                offline = playlist.offline
            };

            ((List<Models.Server.AudioAsset.AudioImageUrl>)cloned.imagesUrl).AddRange(playlist.imagesUrl);
            ((List<Track>)cloned.tracks).AddRange(playlist.tracks);

            return cloned;
        }

        /// <summary>
        /// Copies only id and name plus the image and radio items. The new RadioList must already
        /// hold List instances for the casts to succeed.
        /// </summary>
        public static RadioList Clone(RadioList radioList)
        {
            var cloned = new RadioList
            {
                id = radioList.id,
                name = radioList.name
            };

            ((List<Models.Server.AudioAsset.AudioImageUrl>)cloned.imagesUrl).AddRange(radioList.imagesUrl);
            ((List<Radio>)cloned.radios).AddRange(radioList.radios);

            return cloned;
        }
    }
}
