/*
 * Single-call stories feed; unlike most connection managers it does not extend IConnectionManager,
 * so token setup is not part of this contract.
 */
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionStoriesManager
    {
        Task<IEnumerable<ChannelData>> GetStories();
    }
}
