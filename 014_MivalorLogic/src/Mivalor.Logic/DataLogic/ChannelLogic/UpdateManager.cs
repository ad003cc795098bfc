/*
 * Pushes channel edits and reordering to the server and relays change notifications to
 * subscribers. The constructor hooks the cache manager's my-channels-changed event to two
 * handlers, so each such notification raises both OnMyChannelsChanged and OnUpdateHeader here.
 * UpdateChannel sends factory-built data. For a profile channel it then reloads the profile,
 * writes to the cache and raises OnProfileUpdated. Both reorder methods move one item in the
 * shared DataStorage, send the new id order through the channel ordering, and re-cache the
 * storage. Load must supply that storage first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Factories;
using Bellalix.Utils.Tools;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public class UpdateManager : IUpdateManager
    {
        private readonly IChannelFactory channelFactory;
        private readonly IConnectionChannelsManager channelsManager;
        private readonly INetworkChecker networkChecker;
        private readonly IChannelsOrdering channelsOrdering;
        private readonly ICacheLogicManager cacheManager;
        private readonly IServerDataLoader serverDataLoader;
        /// <summary>
        /// Set by Load; UpdateChannel checks it for null, but the reorder methods read it directly.
        /// </summary>
        private DataStorage dataStorage;
        /// <summary>
        /// Private backing events, exposed only through the explicit IUpdateManager events at the
        /// end of the class.
        /// </summary>
        private event EventHandler<Channel> profileUpdated;
        private event EventHandler myChannelsChanged;
        private event EventHandler OnUpdateHeader;

        public UpdateManager(IChannelFactory channelFactory, IConnectionChannelsManager channelsManager, 
            INetworkChecker networkChecker, IChannelsOrdering channelsOrdering, ICacheLogicManager cacheManager, IServerDataLoader serverDataLoader)
        {
            this.channelFactory = channelFactory;
            this.channelsManager = channelsManager;
            this.networkChecker = networkChecker;
            this.channelsOrdering = channelsOrdering;
            this.cacheManager = cacheManager;
            this.serverDataLoader = serverDataLoader;
            this.cacheManager.OnMychannalesAreChanged += UpdateMyChannels;
            this.cacheManager.OnMychannalesAreChanged += UpdateHeader;
        }

        public void Load(DataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
        }

        public async Task<bool> UpdateChannel(Channel channel)
        {
            var channelData = channelFactory.Create(channel);

            // Caching and the profile event happen only when the server accepts the update;
            // otherwise false is returned with nothing else changed.
            if (await channelsManager.UpdateChannel(channelData))
            {
                if (channel.IsProfileChannel)
                {
                    if (dataStorage != null)
                    {
                        var myChannel = await serverDataLoader.LoadProfileChannel();
                        // A null result or an Id of "0" skips the image copy and both cache
                        // uploads.
                        if (myChannel != null && myChannel.Id != "0")
                        {
                            // An image picked locally for the edited channel is copied onto the
                            // reloaded profile; with no local image, the reloaded one is left as
                            // is.
                            if (channel.ImageLocal != null)
                            {
                                myChannel.ImageLocal = channel.ImageLocal;
                            }

                            cacheManager.Upload(dataStorage, true, true);
                            cacheManager.Upload(channel);
                        }

                    }
                    // For a profile channel the event is raised even when dataStorage is null or
                    // the reload was skipped.
                    if (profileUpdated != null)
                    {
                        profileUpdated?.Invoke(this, channel);
                    }
                }

                return true;
            }

            return false;
        }

        public void ReorderMyChannels(int oldIndex, int targetIndex)
        {
            // When offline, the call returns without moving anything, so the local and server
            // orders both stay as they were.
            if (!networkChecker.IsNetworkAvailable())
            {
                return;
            }

            dataStorage.ChangeOrder(oldIndex, targetIndex);
            channelsOrdering.Order(dataStorage.MyChannels);
            cacheManager.Upload(dataStorage);
        }

        public void ReorderFavorites(int oldIndex, int targetIndex)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return;
            }

            // oldIndex counts only favorites (channels where IsMyChannel is false), but
            // ChangeOrder works on positions in the full MyChannels list. So the favorite is
            // picked first and its full-list position is looked up next.
            var channel = dataStorage.MyChannels.Where(c => !c.IsMyChannel).ToList().ElementAt(oldIndex);
            var itemToSwapIndex = ((System.Collections.Generic.List<Bellalix.Models.Channels.Channel>)(object)dataStorage.MyChannels).IndexOf(channel);
            // targetIndex is shifted by the number of the user's own channels. For example, with 2
            // own channels, favorite slot 1 becomes full-list index 3.
            var myChannelsCount = dataStorage.MyChannels.Count(c => c.IsMyChannel);

            dataStorage.ChangeOrder(itemToSwapIndex, targetIndex + myChannelsCount);
            channelsOrdering.Order(dataStorage.MyChannels);
            cacheManager.Upload(dataStorage);
        }

        /// <summary>
        /// Lets callers raise OnMyChannelsChanged directly, the same event a cache notification
        /// raises through UpdateMyChannels.
        /// </summary>
        public void UpdateMyChannelsEvent()
        {
            myChannelsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateMyChannels(object sender, EventArgs e)
        {
            myChannelsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateHeader(object sender, EventArgs e)
        {
            OnUpdateHeader?.Invoke(this, EventArgs.Empty);
        }

        #region Interface implementation (IUpdateManager)

        /// <summary>
        /// Explicit implementations forward subscriptions to the private events, so subscribers
        /// must go through an IUpdateManager reference.
        /// </summary>
        event EventHandler<Channel> IUpdateManager.OnProfileUpdated
        {
            add { profileUpdated += value; }
            remove { profileUpdated -= value; }
        }

        event EventHandler IUpdateManager.OnMyChannelsChanged
        {
            add { myChannelsChanged += value; }
            remove { myChannelsChanged -= value; }
        }

        event EventHandler IUpdateManager.OnUpdateHeader
        {
            add { OnUpdateHeader += value; }
            remove { OnUpdateHeader -= value;}
        }

        #endregion
    }
}
