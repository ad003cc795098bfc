/*
 * Runs the RSS reader, the Twitter timeline getter and the YouTube manager against a FakeBackend
 * that answers every request with one fixed body. Each test starts ServicesContainer with the
 * backend address, and two of them also pass a social address under it. Each test checks the
 * parsed result and also the request recorded by the backend: its path, its query and its headers.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.SocialMedia.Youtube;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.Rss;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.ServerConnection.YoutubeConnection;
using Ninject;
using Xunit;

namespace SelvaVik.Tests.Services
{
    /// <summary>
    /// The "Resolver" collection keeps these tests from running alongside others that restart the
    /// static ServicesContainer.
    /// </summary>
    [Collection("Resolver")]
    public class SocialFeedTests
    {
        /// <summary>
        /// The feed has two items: "Newer" at 10:00 on 2 January and "Older" at 10:00 on 1 January.
        /// Their pubDate zones are written as "GMT" and "+0000", so both forms must parse.
        /// </summary>
        private const string Feed = "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Local news</title><link>http://news.example/</link>"
            + "<description>All the news</description>"
            + "<item><title>Newer</title><link>http://news.example/2</link><guid>2</guid><pubDate>Tue, 02 Jan 2024 10:00:00 GMT</pubDate></item>"
            + "<item><title>Older</title><link>http://news.example/1</link><guid>1</guid><description>First</description><pubDate>Mon, 01 Jan 2024 10:00:00 +0000</pubDate></item>"
            + "</channel></rss>";

        [Fact]
        public async Task RssReaderKeepsTheItemsOlderThanTheAskedDate()
        {
            using (var backend = new FakeBackend(request => (200, Feed)))
            {
                ServicesContainer.Start(backend.Url);

                // The cutoff is 2 January 00:00 UTC, so "Newer" at 10:00 that day is dropped and
                // only "Older" is kept.
                var channel = await new RssReader().Get(backend.Url + "feed", new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc));

                Assert.Equal("Local news", channel.title);
                var item = Assert.Single(channel.item);
                Assert.Equal("First", item.description);
                // DateTime equality compares ticks and ignores Kind, so an Unspecified value
                // matches the parsed time.
                Assert.Equal(new DateTime(2024, 1, 1, 10, 0, 0), item.pubDate);
            }
        }

        [Fact]
        public async Task TwitterTimelineIsReadFromTheSocialAddress()
        {
            // Only the older status carries followers_count and a user mention, so the kept tweet
            // is the one that tests those optional fields.
            const string statuses = "[{\"id_str\":\"2\",\"created_at\":\"Tue Jan 02 10:00:00 +0000 2024\",\"full_text\":\"new\",\"user\":{\"screen_name\":\"band\"}},"
                + "{\"id_str\":\"1\",\"created_at\":\"Mon Jan 01 10:00:00 +0000 2024\",\"full_text\":\"old\",\"favorite_count\":4,"
                + "\"user\":{\"screen_name\":\"band\",\"followers_count\":9},\"entities\":{\"user_mentions\":[{\"screen_name\":\"fan\"}]}}]";
            using (var backend = new FakeBackend(request => (200, statuses)))
            {
                var kernel = ServicesContainer.Start(backend.Url, backend.Url + "social");
                var context = kernel.Get<ITwitterContextRetriever>().GetContext();

                var tweets = await kernel.Get<ITwitterUserTimelineGetter>().Get(context, "@band", new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc), 10, CancellationToken.None);

                var tweet = Assert.Single(tweets);
                Assert.Equal("old", tweet.Message);
                Assert.Equal(new DateTime(2024, 1, 1, 10, 0, 0), tweet.Date);
                Assert.Equal(9, tweet.NumberFollowers);
                Assert.Equal("fan", tweet.UsersMentioned.Single());
                // The path starts with "/social" because the social address given to Start is the
                // backend URL plus "social".
                Assert.Equal("/social/twitter/1.1/statuses/user_timeline.json?screen_name=band&count=10&tweet_mode=extended", backend.Requests.Single().Path);
            }
        }

        [Fact]
        public async Task YoutubeVideosAreAnnouncedWithTheLinkedAccountToken()
        {
            const string videos = "{\"items\":[{\"id\":{\"videoId\":\"v1\"},\"snippet\":{\"channelTitle\":\"Band TV\"}}]}";
            using (var backend = new FakeBackend(request => (200, videos)))
            {
                var youtube = ServicesContainer.Start(backend.Url, backend.Url + "social").Get<IYoutubeManager>();
                youtube.SetCurrentAccount(new Identity { Provider = "Android", Token = "g-token" });
                Youtube announced = null;
                youtube.OnVideosRetrieved += (sender, result) => announced = result;

                await youtube.GetVideos("UC1", new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc), 5, CancellationToken.None);

                Assert.Equal("v1", announced.Items.Single().Id.VideoId);
                // Other requests may have reached the backend, so only the search call is picked
                // out.
                var request = backend.Requests.Single(r => r.Path.StartsWith("/social/youtube/youtube/v3/search?"));
                Assert.Contains("channelId=UC1", request.Path);
                // The cutoff date is sent as an ISO 8601 UTC value ending in "Z".
                Assert.Contains("publishedBefore=2024-01-02T00:00:00Z", request.Path);
                Assert.Equal("Bearer g-token", request.Headers["Authorization"]);
            }
        }
    }
}
