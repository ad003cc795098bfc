/*
 * Defines the track type that implements the audio item interface and that Playlist stores. Beside
 * it are an offline-access record and a nested set of lyrics types: Lyrics holds a Response and a
 * TrackFromLyrics, which in turn holds an ArtistFromLyrics and a list of Lrc lines.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Music
{
    public class Track : IAudioItem
    {
        /// <summary>
        /// Only imagesUrl gets a starting value; strings stay null, numbers zero and flags false.
        /// </summary>
        public Track()
        {
            imagesUrl = new List<AudioImageUrl>();
        }
        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public string externalId { get; set; }
        public bool offline { get; set; }
        public long artistId { get; set; }
        public string artistName { get; set; }
        public bool available { get; set; }
        public string streamUrl { get; set; }
        public bool lyricAvailable { get; set; }
        public int Order { get; set; }
        public int ChannelId { get; set; }
    }

    public class OfflineTrack
    {
        public string Url { get; set; }
        public string SessionKey { get; set; }
        public string offlineTransactionId { get; set; }
    }

    public class Lyrics
    {
        public Response Response { get; set; }
        public TrackFromLyrics Track { get; set; }
    }

    public class Response
    {
        public int Code { get; set; }
        public string Description { get; set; }
    }

    public class ArtistFromLyrics
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Every field here is a string, so timestamps and milliseconds must be parsed before any
    /// arithmetic.
    /// </summary>
    public class Lrc
    {
        public string Lrc_timestamp { get; set; }
        public string Milliseconds { get; set; }
        public string Line { get; set; }
    }

    public class TrackFromLyrics
    {
        public string Lfid { get; set; }
        public int Amg { get; set; }
        public bool Instrumental { get; set; }
        public bool Viewable { get; set; }
        public bool Has_lrc { get; set; }
        public bool Lrc_verified { get; set; }
        public string Title { get; set; }
        public ArtistFromLyrics Artist { get; set; }
        /// <summary>
        /// Last_update stays a string; no date parsing happens here.
        /// </summary>
        public string Last_update { get; set; }
        public string Lyrics { get; set; }
        public string Lrc_version { get; set; }
        /// <summary>
        /// No constructor sets this list, so it is null until assigned.
        /// </summary>
        public List<Lrc> Lrc { get; set; }
        public string Copyright { get; set; }
        public string Writer { get; set; }
    }
}
