/*
 * Builds a fresh DataStorage for a profile. It starts the my-channels load and the social, music,
 * radio and podcast discovery loads against that same storage, runs them concurrently and waits
 * for all five. The tunemoji discovery call is started without being awaited. Afterwards the
 * profile is added to the storage's channel map if it is missing, and a current channel is chosen
 * if none was set. The profile is kept in a field because LoadMyChannels reads it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Factories;
using Mivalor.Logic.DataLogic.DiscoveryLogic;
using Mivalor.Logic.DataLogic.MusicDiscoveryLogic;
using Mivalor.Logic.DataLogic.PodcastLogic;
using Mivalor.Logic.DataLogic.RadioLogic;
using Mivalor.Logic.DataLogic.TuneMojis;

namespace Mivalor.Logic.DataLogic
{
    public class ServerDataLoader : IServerDataLoader
    {
        private readonly IConnectionChannelsManager channelsManager;
        private readonly IChannelFactory channelFactory;
        private readonly IDiscoveryLogic discoveryLogic;
        private readonly IMusicDiscoveryLogic musicDiscoveryLogic;
        private readonly IPodcastLogic podcastLogic;
        private readonly ITuneMojisLogic tunesMojisLogic;
        private readonly IRadioLogic radioLogic;
        /// <summary>
        /// Set by LoadChannels(Channel) before any loader starts; LoadMyChannels reads it to copy
        /// the profile's local image.
        /// </summary>
        public Channel profile;

        public ServerDataLoader(IConnectionChannelsManager channelsManager, IChannelFactory channelFactory, IDiscoveryLogic discoveryLogic, IMusicDiscoveryLogic musicDiscoveryLogic,  IPodcastLogic podcastLogic, ITuneMojisLogic tunesMojisLogic, IRadioLogic radioLogic)
        {
            this.channelsManager = channelsManager;
            this.channelFactory = channelFactory;
            this.discoveryLogic = discoveryLogic;
            this.musicDiscoveryLogic = musicDiscoveryLogic;
            this.podcastLogic = podcastLogic;
            this.tunesMojisLogic = tunesMojisLogic;
            this.radioLogic = radioLogic;
        }

        public virtual async Task<DataStorage> LoadChannels(Channel profile)
        {
            this.profile = profile;
            // Every loader writes into this one storage concurrently, which is why the channel map
            // is a concurrent dictionary.
            DataStorage dataStorage = new DataStorage(new RawDataStorage(), new System.Collections.Concurrent.ConcurrentDictionary<string, Channel>());
            Task channelLoader = LoadMyChannels(dataStorage);
            Task discoveryLoader = discoveryLogic.LoadServerSocialDiscovery(dataStorage);
            Task discoveryMusicLoader = musicDiscoveryLogic.LoadServerMusicDiscovery(dataStorage);
            Task discoveryRadio = radioLogic.LoadServerDiscoveryRadio(dataStorage);
            Task discoveryPodcast = podcastLogic.LoadServerDiscoveryPodcast(dataStorage);
            tunesMojisLogic.LoadServerTuneMojisDiscovery();
            // A failure in any awaited loader, including the TaskCanceledException from
            // LoadMyChannels on a null response, is rethrown here, and no storage is returned.
            await Task.WhenAll(channelLoader, discoveryLoader, discoveryMusicLoader, discoveryRadio, discoveryPodcast);

            // A null profile is allowed; the profile is added only when no loader has already put
            // a channel with its Id into the map.
            if (profile != null && !dataStorage.Channels.ContainsKey(profile.Id))
                dataStorage.Channels.Add(profile.Id, profile);

            // If none of the loaders picked a current channel, the storage's own Profile becomes
            // the current channel.
            if (dataStorage.CurrentChannel() == null)
                dataStorage.SetCurrentChannel(dataStorage.Profile);

            return dataStorage;
        }

        public async Task<Channel> LoadProfileChannel()
        {
            ChannelData profileData = await channelsManager.GetProfileChannel();
            if (profileData != null)
            {
                // The subscription type is set on the raw data before creation, so the Channel the
                // factory builds carries it. A null server response yields null.
                profileData.SubscriptionType = SubscriptionType.SUBSCRIPTION;
                return channelFactory.Create(profileData);
            }
            return null;
        }

        public async Task LoadMyChannels(DataStorage dataStorage)
        {
            IEnumerable<ChannelData> retrievedMychannels = await channelsManager.GetMyChannels();
            if (retrievedMychannels != null)
            {
                IList<Channel> myChannels = new List<Channel>();
                LoadChannels(retrievedMychannels, myChannels);
                // Channels flagged as mine come first, and the relative order inside each group is
                // kept. Example: [A other, B mine, C other] becomes [B, A, C]. The result is a
                // deferred query over myChannels.
                dataStorage.MyChannels = myChannels.Where(c => c.IsMyChannel).Concat(myChannels.Where(c => !c.IsMyChannel));
                if (profile != null && profile.ImageLocal != null
                    && dataStorage.MyChannels.Any(c => c.Id == profile.Id))
                {
                    // The image is set on the Channel object held in myChannels, so later
                    // enumerations of the deferred query see it.
                    dataStorage.MyChannels.Where(w => w.Id == profile.Id).First().ImageLocal = profile.ImageLocal;
                }
            }
            else
            {
                // A null response is reported as cancellation rather than as an empty list.
                throw new TaskCanceledException();
            }
        }

        private async Task LoadTopChannels(DataStorage dataStorage)
        {
            // A null response is turned into a TaskCanceledException, the same as in
            // LoadMyChannels.
            IEnumerable<ChannelData> retrievedTopChannels = await channelsManager.GetTopChannels(51, null);
            if (retrievedTopChannels != null)
            {
                IList<Channel> topChannels = new List<Channel>();
                LoadChannels(retrievedTopChannels, topChannels);
                dataStorage.TopChannels = topChannels;
            }
            else
            {
                throw new TaskCanceledException();
            }
        }

        private async Task LoadMagazines(DataStorage dataStorage)
        {
            IEnumerable<ChannelData> magazinesData = await channelsManager.GetMagazines();
            if (magazinesData != null)
            {
                IList<Channel> magazines = new List<Channel>();
                LoadChannels(magazinesData, magazines);
                dataStorage.Magazines = magazines;
            }
            else
            {
                throw new TaskCanceledException();
            }
        }

        /// <summary>
        /// Appends one factory-built Channel per entry in input order; a null input leaves the
        /// target list unchanged.
        /// </summary>
        private void LoadChannels(IEnumerable<ChannelData> channelsDataList, IList<Channel> channels)
        {
	        if (channelsDataList != null)
		        foreach (ChannelData channelData in channelsDataList)
			        channels.Add(channelFactory.Create(channelData));
        }
    }
}
