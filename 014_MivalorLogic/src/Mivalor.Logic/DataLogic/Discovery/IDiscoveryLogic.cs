/*
 * Contract for loading social discovery from the server given a DataStorage. The results are
 * string-keyed channel lists, exposed by DiscoverySocial and by the OnChannelsDiscovery event.
 */
using Bellalix.Models.Channels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic.DiscoveryLogic
{
    public interface IDiscoveryLogic
    {
        event EventHandler<IDictionary<string, IList<Channel>>> OnChannelsDiscovery;

        Task LoadServerSocialDiscovery(DataStorage dataStorage);

        IDictionary<string, IList<Channel>> DiscoverySocial { get; }
    }
}
