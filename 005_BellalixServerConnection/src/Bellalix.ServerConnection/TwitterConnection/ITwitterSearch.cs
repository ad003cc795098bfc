/*
 * Searches Twitter users for text through a supplied TwitterContext; User here is the
 * LinqToTwitter type.
 */
using LinqToTwitter;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public interface ITwitterSearch
    {
        Task<IEnumerable<User>> Search(TwitterContext twitterContext, string text);
    }
}
