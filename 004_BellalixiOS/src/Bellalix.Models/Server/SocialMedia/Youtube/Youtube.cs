/*
 * Describes video listing, rating, stats and profile results. Youtube and YoutubeInfo both carry a
 * PageInfo and a list of Item under different property names. Each list here starts null because
 * no constructor sets it.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.SocialMedia.Youtube
{
    public class Youtube
    {
        public PageInfo Info { get; set; }
        public List<Item> Items { get; set; }
        /// <summary>
        /// The follower count is a string, so it must be parsed before any counting.
        /// </summary>
        public string NumberOfFollowers { get; set; }
    }

    public class Thumbnails
    {
        public Default Default { get; set; }
        public Medium Medium { get; set; }
        public High High { get; set; }
    }
    public class PageInfo
    {
        public int TotalResults { get; set; }
        public int ResultsPerPage { get; set; }
    }

    /// <summary>
    /// Has the same shape as YoutubeLikes, but ItemRating and the nested ItemYoutube are separate
    /// types, so values from one cannot be assigned to the other without copying.
    /// </summary>
    public class YoutubeRating
    {
        public string kind { get; set; }
        public string etag { get; set; }
        public List<ItemRating> items { get; set; }
    }

    public class ItemRating
    {
        public string videoId { get; set; }
        public string rating { get; set; }
    }

    public class YoutubeStats
    {
        public List<ItemStats> items { get; set; }
    }

    public class YoutubeProfile
    {
        /// <summary>
        /// The element type resolves to the Data class below, not the CoachingFoot one.
        /// </summary>
        public System.Collections.Generic.IList<Data> Data { get; set; }
    }

    public class Data
    {
        public string Link { get; set; }
        public string created_time { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Elements are typed as object, so each entry's runtime type must be checked before use.
        /// </summary>
        public System.Collections.Generic.IList<object> Users_in_photo { get; set; }
        public string Filter { get; set; }
        public System.Collections.Generic.IList<string> Tags { get; set; }
        public string Id { get; set; }
        public bool User_Has_Liked { get; set; }
        public string Username { get; set; }
        public string Bio { get; set; }
        public string Website { get; set; }
        public string Profile_picture { get; set; }
        public string Full_name { get; set; }
    }

    public class YoutubeLikes
    {
        public string kind { get; set; }
        public string etag { get; set; }
        public List<ItemYoutube> items { get; set; }

        public class ItemYoutube
        {
            public string videoId { get; set; }
            public string rating { get; set; }
        }
    }

    public class YoutubeInfo
    {
        public string kind { get; set; }
        public string etag { get; set; }
        public PageInfo pageInfo { get; set; }
        public List<Item> items { get; set; }
    }
}
