/*
 * Describes an artist with an id, a name, images and release groupings. The constructor creates
 * the image, album and single lists empty, while topTracks, a single Playlist, starts null.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Music
{
    public class Artist
    {
        public Artist()
        {
            imagesUrl = new List<AudioImageUrl>();
            albums = new List<Playlist>();
            singles = new List<Playlist>();
        }
        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public DateTime TimeStamp { get; set; }
        public Playlist topTracks { get; set; }
        public IList<Playlist> albums { get; set; }
        public IList<Playlist> singles { get; set; }
    }
}
