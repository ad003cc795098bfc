/*
 * Describes one radio station as an audio item. The constructor creates an empty image list and
 * sets offline to false, its default value anyway.
 */
using System.Collections.Generic;
namespace Bellalix.Models.Server.AudioAsset.Radio
{
    public class Radio:IAudioItem
    {
        public Radio()
        {
            imagesUrl = new List<AudioImageUrl>(); 
            offline = false;
        }
        public long id { get; set; }
        public string name { get; set; }
        public IList<AudioImageUrl> imagesUrl { get; set; }
        public bool offline { get; set; }
        public string description { get; set; }
    }
}
