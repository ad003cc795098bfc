/*
 * Contract for loading podcast discovery from the server given a DataStorage. The resulting
 * string-keyed channel lists are exposed by DiscoveryPodcast and by the OnDiscoveryPodcast event.
 */
using Bellalix.Models.Channels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic.PodcastLogic
{
    public interface IPodcastLogic
    {
        event EventHandler<IDictionary<string, IList<Channel>>> OnDiscoveryPodcast;

        Task LoadServerDiscoveryPodcast(DataStorage dataStorage);

        IDictionary<string, IList<Channel>> DiscoveryPodcast { get; }
    }
}
