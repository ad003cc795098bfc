/*
 * Implements the audio playlist interface over a typed list of Track objects. Each interface
 * method casts its IAudioItem argument to Track, so passing another item type throws
 * InvalidCastException, while null passes the cast. Index-based calls throw when the index is
 * outside the list.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Music
{
    public class Playlist : IAudioPlaylist
    {
        public Playlist()
        {
            imagesUrl = new List<AudioImageUrl>();
            tracks = new List<Track>();
        }
        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public DateTime TimeStamp { get; set; }
        public int type { get; set; }
        public bool offline { get; set; }
        public string artistName { get; set; }
        /// <summary>
        /// Stored separately from tracks: Insert and Remove change the list but leave this count as
        /// it was.
        /// </summary>
        public int TracksCount { get; set; }
        public IList<Track> tracks { get; set; }
        public IAudioItem GetItem(int i)
        {
            return tracks[i];
        }

        public int Count()
        {
            return tracks.Count;
        }

        public void Remove(IAudioItem audioItem)
        {
            tracks.Remove((Track)audioItem);
        }

        /// <summary>
        /// Puts the new track at index 0 and moves each existing track up by one.
        /// </summary>
        public void Insert(IAudioItem audioItem)
        {
            tracks.Insert(0, (Track)audioItem);
        }

        public int IndexOf(IAudioItem audioitem)
        {
            return tracks.IndexOf((Track)audioitem);
        }

        public void SetItem(int i, IAudioItem audioItem)
        {
            tracks[i] = (Track)audioItem;
        }

        /// <summary>
        /// New lists are made, so adding or removing in the clone leaves this playlist alone, but
        /// the Track and image objects inside are shared.
        /// </summary>
        public Playlist Clone()
        {
            var f = new Playlist
                {
                    id = id, 
                    name = name, 
                    imagesUrl = new List<AudioImageUrl>(imagesUrl), 
                    TimeStamp = TimeStamp, 
                    type = type, 
                    offline = offline, 
                    artistName = artistName, 
                    TracksCount = TracksCount , 
                    tracks = new List<Track>(tracks) 
                };
            return f; 
        }
    }
}
