/*
 * Contract for fetching the profile channel, loading a DataStorage of channels for a given
 * profile, and filling my-channels into a DataStorage.
 */
using Bellalix.Models.Channels;
using System.Threading.Tasks;

namespace Mivalor.Logic.DataLogic
{
    public interface IServerDataLoader
    {
        Task<Channel> LoadProfileChannel();

        Task<DataStorage> LoadChannels(Channel profile);

        Task LoadMyChannels(DataStorage dataStorage);
    }
}
