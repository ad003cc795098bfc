/*
 * Builds a fresh DataStorage from server data for the data manager's online load. Four loaders run
 * at the same time: the user's own channels, social discovery, radio discovery and podcast
 * discovery. All four fill the same new storage, whose channel map is a ConcurrentDictionary. Once
 * they all finish, the passed profile is added to the map if no loader supplied it. If no loader
 * set a current channel, the storage's profile becomes current. The result is returned without
 * touching the cache, which the caller updates.
 */
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Factories;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.DiscoveryLogic;
using Mivalor.Logic.DataLogic.MusicDiscoveryLogic;
using Mivalor.Logic.DataLogic.PodcastLogic;
using Mivalor.Logic.DataLogic.RadioLogic;
using Mivalor.Logic.DataLogic.TuneMojis;
using Ninject;
using System.Threading.Tasks;
using System;
using Bellalix.Models.Channels;
using Bellalix.Models.Server;
using System.Collections.Concurrent;

namespace SelvaVik.Logic.DataLogic
{
    public class ServerDataLoaderSelvaVik : ServerDataLoader
    {
        private readonly IConnectionChannelsManager channelsManager;

        private readonly IChannelFactory channelFactory;

        private readonly IDiscoveryLogic discoveryLogic;

        private readonly IMusicDiscoveryLogic musicDiscoveryLogic;

        private readonly IPodcastLogic podcastLogic;

        private readonly ITuneMojisLogic tunesMojisLogic;

        private readonly IRadioLogic radioLogic;

        public ServerDataLoaderSelvaVik(IConnectionChannelsManager channelsManager,
                                          IChannelFactory channelFactory,
                                          IDiscoveryLogic discoveryLogic,
                                          IMusicDiscoveryLogic musicDiscoveryLogic,
                                          IPodcastLogic podcastLogic,
                                          ITuneMojisLogic tunesMojisLogic,
                                          IRadioLogic radioLogic) 
            :base (channelsManager, channelFactory, discoveryLogic, musicDiscoveryLogic, podcastLogic, tunesMojisLogic, radioLogic)
        {
            this.channelsManager = channelsManager;
            this.channelFactory = channelFactory;
            this.discoveryLogic = discoveryLogic;
            this.musicDiscoveryLogic = musicDiscoveryLogic;
            this.podcastLogic = podcastLogic;
            this.tunesMojisLogic = tunesMojisLogic;
            this.radioLogic = radioLogic;
        }

        public async override Task<DataStorage> LoadChannels(Channel profile)
        {
            // Stored in the inherited field before any loader starts, so it is already set while
            // they run.
            this.profile = profile;

            // Each call starts from an empty storage, so nothing from a previous load or from the
            // cache is merged in.
            DataStorage dataStorage = new DataStorage(new RawDataStorage(), new ConcurrentDictionary<string, Channel>());

            var loadMyChannelVideosTask = LoadMyChannels(dataStorage);
            var socialDiscoveryTask = discoveryLogic.LoadServerSocialDiscovery(dataStorage);
            var radiosDiscoveryTask = radioLogic.LoadServerDiscoveryRadio(dataStorage);
            var podcastsDiscoveryTask = podcastLogic.LoadServerDiscoveryPodcast(dataStorage);
            await Task.WhenAll(loadMyChannelVideosTask, socialDiscoveryTask, radiosDiscoveryTask, podcastsDiscoveryTask);
 

            // The profile is added only if no loader put a channel under its id, so a
            // server-loaded copy is kept over the passed one. A null profile is skipped.
            if (profile != null && !dataStorage.Channels.ContainsKey(profile.Id))
            {
                dataStorage.Channels.Add(profile.Id, profile);
            }

            // A current channel chosen by a loader is kept. Otherwise the storage's Profile is
            // used, whatever that property reports.
            if (dataStorage.CurrentChannel() == null)
            {
                dataStorage.SetCurrentChannel(dataStorage.Profile);
            }

            return dataStorage;
        }
    }
}
