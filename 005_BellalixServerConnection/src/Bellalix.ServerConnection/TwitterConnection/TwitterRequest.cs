/*
 * Sends raw Twitter REST requests and maps status JSON onto Tweet models. Send is the single
 * network path for the Twitter classes here: it throws TwitterQueryException carrying the status
 * code for any unsuccessful reply. TwitterManager's Run relies on that exception to detect 401s,
 * and ToTweet converts each status returned by the timeline call.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.Utils.Tools;
using LinqToTwitter;
using Newtonsoft.Json.Linq;

namespace Bellalix.ServerConnection.TwitterConnection
{
    internal static class TwitterRequest
    {
        public static async Task<JToken> Send(TwitterContext context, HttpMethod method, string path, CancellationToken cancellationToken = default)
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(App.timeoutSocialNetworkTime) })
            {
                var request = new HttpRequestMessage(method, context.BaseUrl + path);
                // Without a token the request goes out with no Authorization header. Otherwise the
                // token is escaped and sent as oauth_token under the OAuth scheme.
                if (context.OAuthToken != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("OAuth", $"oauth_token=\"{Uri.EscapeDataString(context.OAuthToken)}\"");
                }

                var response = await client.SendAsync(request, cancellationToken);
                // The body is read before the status check so that the exception message carries
                // the server's error text.
                var answer = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new TwitterQueryException(answer) { StatusCode = response.StatusCode };
                }

                return JToken.Parse(answer);
            }
        }

        /// <summary>
        /// created_at must match the fixed pattern of day name, month, day, time, offset and year,
        /// or ParseExact throws; the date is converted to UTC. Missing counts and flags default to
        /// 0 or false, except FavouriteCount, which stays null.
        /// </summary>
        public static Tweet ToTweet(JToken status)
        {
            var user = status["user"];
            var tweet = new Tweet
            {
                Id = (string)status["id_str"],
                UserName = (string)user?["screen_name"],
                UserDirection = (string)user?["url"],
                Date = DateTime.ParseExact((string)status["created_at"], "ddd MMM dd HH:mm:ss zzz yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal),
                Message = (string)status["full_text"] ?? (string)status["text"],
                Language = (string)status["lang"],
                RetweetCount = (int?)status["retweet_count"] ?? 0,
                FavouriteCount = (int?)status["favorite_count"],
                UserImageUrl = (string)user?["profile_image_url_https"],
                BackgroundImageUrl = (string)user?["profile_banner_url"],
                Favorited = (bool?)status["favorited"] ?? false,
                ReTweeted = (bool?)status["retweeted"] ?? false,
                ReTweedId = (ulong?)status["retweeted_status"]?["id"] ?? 0,
                NumberFollowers = (int?)user?["followers_count"] ?? 0
            };
            foreach (var mention in status["entities"]?["user_mentions"] ?? new JArray())
            {
                tweet.UsersMentioned.Add((string)mention["screen_name"]);
            }

            foreach (var link in status["entities"]?["urls"] ?? new JArray())
            {
                tweet.Links.Add((string)link["expanded_url"]);
            }

            // extended_entities takes precedence over entities. For each media item the first
            // video variant URL wins, and only items without one add their image URL.
            foreach (var media in status["extended_entities"]?["media"] ?? status["entities"]?["media"] ?? new JArray())
            {
                var video = (string)media["video_info"]?["variants"]?.First?["url"];
                if (video != null)
                {
                    tweet.VideoFiles.Add(video);
                }
                else
                {
                    tweet.ImagesFiles.Add((string)media["media_url_https"]);
                }
            }

            return tweet;
        }
    }
}
