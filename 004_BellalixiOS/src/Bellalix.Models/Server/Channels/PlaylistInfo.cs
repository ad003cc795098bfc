/*
 * Describes a playlist and its tracks with int ids, separate from the long-id Music types. Its
 * Track shares a simple name with Music.Track, so code that imports both namespaces must qualify
 * it. No constructor sets the lists, so ImagesUrl and Tracks start null.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.Channels
{
    public class PlaylistInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public IList<ImagesUrl> ImagesUrl { get; set; }
        public int Type { get; set; }
        public int UserId { get; set; }
        public int ArtistId { get; set; }
        public string ArtistName { get; set; }
        public int GenreId { get; set; }
        public string GenreName { get; set; }
        public int TracksCount { get; set; }
        /// <summary>
        /// Typed as object, so any value fits, and callers must check its runtime type before using
        /// it.
        /// </summary>
        public object Language { get; set; }
        public int? State { get; set; }
        public object UpdatedAt { get; set; }
        public IList<Track> Tracks { get; set; }
        public string ExternalId { get; set; }
    }
    public class Track
    {
        public int Id { get; set; }
        public int InternalId { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public IList<ImagesUrl> ImagesUrl { get; set; }
        public int ArtistId { get; set; }
        public string ArtistName { get; set; }
        public int GenreId { get; set; }
        public string GenreName { get; set; }
        public bool Available { get; set; }
        public bool LyricAvailable { get; set; }
        public string ExternalId { get; set; }
    }
}
