/*
 * Converts app Channel models into server data and pushes channel changes to the server. Creating
 * a channel sends the factory-built data and returns the id the connection manager gives back.
 * Adding social networks first sends them to the server. It then fetches the channel again through
 * a data manager resolved from the IoC container and copies the caller's color onto that copy.
 * Finally it caches the copy and the data storage, and pushes the copy through the update manager.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Factories;
using XLabs.Ioc;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public class ChannelCustomization : IChannelCustomization
    {
        private readonly IChannelFactory channelFactory;
        private readonly IConnectionChannelsManager channelsManager;
        private readonly IUpdateManager updateManager;
        private IDataManager dataManager;

        public ChannelCustomization(IChannelFactory channelFactory, IConnectionChannelsManager channelsManager, IUpdateManager updateManager)
        {
            this.channelFactory = channelFactory;
            this.channelsManager = channelsManager;
            this.updateManager = updateManager;
        }

        public async Task<int> CreateChannel(Channel channel)
        {
            var channelData = channelFactory.Create(channel);
            var idChannel = await channelsManager.CreateChannel(channelData);
            return idChannel;
        }

        public Task<int> CreateStory(Channel story, string channelId)
        {
            throw new System.NotImplementedException("No yet implemented");
        }

        public async Task<bool> AddSocialNetworks(Channel channel, IEnumerable<SocialNetwork> socialNetworks)
        {
            // The data manager is resolved from the container on each call instead of being
            // injected, and only this method uses the field.
            dataManager = Resolver.Resolve<IDataManager>();
            var success = await channelsManager.AddSocialNetworks(channel.Id, socialNetworks);
            var popChannel = await dataManager.GetChannelFromServer(channel.Id);

            // The server copy is what gets cached and updated, so Color is the only value taken
            // from the caller's object here.
            popChannel.Color = channel.Color;

            Resolver.Resolve<ICacheLogicManager>().Upload(popChannel);
            Resolver.Resolve<ICacheLogicManager>().Upload(Resolver.Resolve<ICacheLogicManager>().GetDataStorage(), true, true);
            await updateManager.UpdateChannel(popChannel);

            // The result comes only from the social-network call; the fetch, caching and update
            // that follow do not change it.
            return success;
        }
    }
}
