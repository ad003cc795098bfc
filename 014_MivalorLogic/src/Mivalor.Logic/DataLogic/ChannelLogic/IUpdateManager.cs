/*
 * Contract for updating a channel and reordering the my-channels and favorites lists by an old
 * index and a target index. It raises events when the profile, my-channels or the header change.
 */
using Bellalix.Models.Channels;
using System;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic.ChannelLogic
{
    public interface IUpdateManager
    {
        event EventHandler<Channel> OnProfileUpdated;
        event EventHandler OnMyChannelsChanged;
        event EventHandler OnUpdateHeader;

        void Load(DataStorage dataStorage);

        Task<bool> UpdateChannel(Channel channel);

        void ReorderMyChannels(int oldIndex, int targetIndex);

        void ReorderFavorites(int oldIndex, int targetIndex);

        void UpdateMyChannelsEvent();
    }
}
