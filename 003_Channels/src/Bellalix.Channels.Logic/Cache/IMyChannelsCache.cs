/*
 * Cache contract for channel data kept in a DataStorage, uploaded whole or one channel at a time,
 * with a check on whether an upload is needed.
 */
using Bellalix.Models.Channels;

namespace Bellalix.Channels.Logic.Cache
{
    public interface IMyChannelsCache : ICacheManager
    {
        void Upload(DataStorage newChannelsData);

        void Upload(Channel updatedChannel);

        bool ShouldUploadMychannels();

        DataStorage GetDataStorage();
    }
}
