/*
 * Groups a list of channel data under a tier value used as its id.
 */
using System.Collections.Generic;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Models.Channels
{
    public class PackageChannel
    {
        public TierType Id { get; set; }

        public IList<ChannelData> Channels { get; set; }
    }
}
