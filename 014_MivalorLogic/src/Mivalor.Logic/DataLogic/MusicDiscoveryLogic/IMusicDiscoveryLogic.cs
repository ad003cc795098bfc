/*
 * Contract for loading music discovery from the server given a DataStorage. The resulting channel
 * list is exposed by MusicDiscovery and by the OnMusicDiscovery event.
 */
using Bellalix.Models.Channels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic.MusicDiscoveryLogic
{
    public interface IMusicDiscoveryLogic
    {
        event EventHandler<IList<Channel>> OnMusicDiscovery;

        Task LoadServerMusicDiscovery(DataStorage dataStorage);

        IList<Channel> MusicDiscovery { get; }
    }
}
