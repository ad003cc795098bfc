/*
 * Contracts for audio items and the playlists that hold them. Both expose an id, a name and image
 * URLs. A playlist adds a timestamp and reaches its items by position through GetItem, SetItem,
 * Insert, Remove, IndexOf and Count, with Count a method rather than a property.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset
{
    public enum AudioImageUrlType
    {
        Track = 1,
        Playlist = 2,
        Radio = 3,
        RadioList = 4
    }

    public interface IAudioItem
    {
        long id { get; set; }
        string name { get; set; }
        IList<AudioImageUrl> imagesUrl { get; set; }
        bool offline { get; set; }
    }

    public interface IAudioPlaylist
	{
        long id { get; set; }
        string name { get; set; }
        IList<AudioImageUrl> imagesUrl { get; set; }
		DateTime TimeStamp { get; set; }
        void SetItem(int i, IAudioItem audioItem);

        IAudioItem GetItem(int i);

        void Remove(IAudioItem audioItem);

        void Insert(IAudioItem audioItem);

        int IndexOf(IAudioItem audioItem);

        int Count();

      
    }

}
