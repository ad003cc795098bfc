/*
 * Id-only form of the channel storage: lists of channel ids plus profile and current-channel ids,
 * which DataStorage resolves against its dictionary. The constructor starts every list empty,
 * while Profile and CurrentChannel start null.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Channels
{
    public class RawDataStorage
    {
        public RawDataStorage()
        {
            Channels = new List<string>();
            MyChannels = new List<string>();
            Magazines = new List<string>();
            TopChannels = new List<string>();
            Stories = new List<string>();
        }

        public List<string> Channels { get; set; }

        public List<string> MyChannels { get; set; }

        public List<string> Magazines { get; set; }

        public List<string> TopChannels { get; set; }

        public List<string> Stories { get; set; }

        public string Profile { get; set; }

        public string CurrentChannel { get; set; }
    }
}
