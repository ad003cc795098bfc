/*
 * Wraps a list of playlist groups, created empty so callers can add to it with no null check.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Music
{
    public class AlbumListsList
    {
        public AlbumListsList()
        {
            Playlists = new List<PlaylistsList>();
        }

        public IList<PlaylistsList> Playlists { get; set; }
    }
}
