/*
 * Reads an RSS feed by URL into an RSSChannel, taking a maxDate argument with the URL.
 */
using System.Threading.Tasks;
using Bellalix.Models.Services;

namespace Bellalix.ServerConnection.Rss
{
    public interface IRssReader
    {
        Task<RSSChannel> Get(string url, System.DateTime maxDate);
    }
}
