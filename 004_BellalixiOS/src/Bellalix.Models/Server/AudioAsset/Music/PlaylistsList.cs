/*
 * Groups playlists under an id, name, type and timestamp. The constructor creates the image and
 * playlist lists empty, so neither is null on a fresh instance.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Music
{
    public class PlaylistsList
    {
        public PlaylistsList()
        {
            imagesUrl = new List<AudioImageUrl>();
            Playlists = new List<Playlist>();
        }
        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public int type { get; set; }
        public DateTime TimeStamp { get; set; }
        public IList<Playlist> Playlists { get; set; }
    }
}
