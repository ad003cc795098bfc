/*
 * Implements the audio playlist interface over a list of PodcastEpisode objects. Each interface
 * method casts its IAudioItem argument to PodcastEpisode, so another item type throws
 * InvalidCastException. The constructor creates both lists empty.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Podcast
{
    public class Podcast : IAudioPlaylist
    {
        public Podcast()
        {
            imagesUrl = new List<AudioImageUrl>();
            Episodes = new List<PodcastEpisode>();
        }
        public void SetItem(int i, IAudioItem audioItem)
        {
            Episodes[i] = (PodcastEpisode)audioItem;
        }
        public IAudioItem GetItem(int i)
        {
            return Episodes[i];
        }

        /// <summary>
        /// List.Remove returns false for a missing episode and that result is dropped, so removing
        /// an absent episode does nothing.
        /// </summary>
        public void Remove(IAudioItem audioItem)
        {
            Episodes.Remove((PodcastEpisode)audioItem);
        }

        /// <summary>
        /// New episodes go to index 0, so the most recently inserted one comes first.
        /// </summary>
        public void Insert(IAudioItem audioItem)
        {
            Episodes.Insert(0, (PodcastEpisode)audioItem);
        }

        public int IndexOf(IAudioItem audioItem)
        {
            return Episodes.IndexOf((PodcastEpisode)audioItem);
        }

        public int Count()
        {
            return Episodes.Count;
        }

        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public DateTime TimeStamp { get; set; }
        public IList<PodcastEpisode> Episodes { get; set; }
    }
}
