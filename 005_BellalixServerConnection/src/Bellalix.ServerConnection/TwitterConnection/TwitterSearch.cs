/*
 * Searches Twitter users by text and maps each result onto a LinqToTwitter User. Each User carries
 * only the screen name, the HTTPS profile image and the string id. The query text is escaped, and
 * the list is materialized before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LinqToTwitter;

namespace Bellalix.ServerConnection.TwitterConnection
{
    public class TwitterSearch : ITwitterSearch
    {
        public async Task<IEnumerable<User>> Search(TwitterContext twitterContext, string text)
        {
            var users = await TwitterRequest.Send(twitterContext, HttpMethod.Get, $"users/search.json?q={Uri.EscapeDataString(text)}");
            return users.Select(user => new User
            {
                ScreenNameResponse = (string)user["screen_name"],
                ProfileImageUrl = (string)user["profile_image_url_https"],
                UserIDResponse = (string)user["id_str"]
            }).ToList();
        }
    }
}
