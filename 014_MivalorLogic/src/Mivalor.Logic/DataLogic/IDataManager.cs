/*
 * Contract for the app's channel state: the profile and the current channel; the top channels,
 * magazines, my-channels, playlist and favorites lists; lookup of a channel by id in three forms
 * (general, cache and server); channel deletion and channel-name availability checks. It also has
 * events for updates, current-channel changes, loading, errors and logout.
 */
using Bellalix.Models.Channels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic
{
    public interface IDataManager
    {
        event EventHandler OnUpdatedData;
        event EventHandler OnChangedCurrentChannel;
        event EventHandler OnDataLoaded;
        event EventHandler OnError;
        event EventHandler OnLogout;

        Task Load();

        void Init();

        Channel Profile { get; set; }

        void SetProfileChannel(Channel channel);

        Channel CurrentChannel { get; set; }

        Task<Channel> GetChannel(string id);

        Channel GetChannelFromCache(string id);

        Task<Channel> GetChannelFromServer(string id);

        IList<Channel> TopChannels { get; }

        IList<Channel> Magazines { get; }

        IList<Channel> MyChannels { get; }

        IList<Channel> MyPlaylist { get; }

        IList<Channel> Favorites { get; }

        Task<bool> DeleteChannel(string id);

        Task<bool> IsChannelNameAvailable(string channel);
    }
}
