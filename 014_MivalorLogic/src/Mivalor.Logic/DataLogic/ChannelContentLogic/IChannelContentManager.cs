/*
 * Contract for loading, fetching, marking viewed and deleting channel posts, with working data
 * handed in through Load(DataStorage). GetChannelContent, GetOldChannelContent and
 * GetNewChannelContent return void, so the post lists in this contract appear only in its three
 * IEnumerable<PostBase> events.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic.ChannelContentLogic
{
    public interface IChannelContentManager
    {
        event EventHandler OnDataError;
        event EventHandler<Channel> OnChannelDataUpdated;
        event EventHandler<IEnumerable<PostBase>> OnChannelContentRetrieved;
        event EventHandler<IEnumerable<PostBase>> OnOldChannelContentRetrieved;
        event EventHandler<IEnumerable<PostBase>> OnNewChannelContentRetrieved;

        void Load(DataStorage dataStorage);

        Task<PostBase> GetContent(string id);

        void GetChannelContent(string channelId);

        void GetOldChannelContent();

        void GetNewChannelContent();

        void Viewed(PostBase post);

        Task<bool> Delete(string channelId, string contentId);
    }
}
