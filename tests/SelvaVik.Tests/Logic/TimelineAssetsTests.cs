/*
 * Checks how social and app content turn into timeline assets. The first test hands
 * ISocialAssetsFactory one item from each source with staggered dates, then checks the order, type
 * and mapped fields of each asset. The second makes IChannelManager build a channel against a
 * FakeBackend that serves both an RSS feed and the channel's posts. It reads the assets reported
 * through OnDataRetreived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.Models.Server.SocialMedia.Youtube;
using Bellalix.Models.Services;
using Data = Bellalix.Models.Server.SocialMedia.Instagram.Data;
using Images = Bellalix.Models.Server.SocialMedia.Instagram.Images;
using Ninject;
using SelvaVik.Tests.Services;
using Xunit;

namespace SelvaVik.Tests.Logic
{
    [Collection("Resolver")]
    public class TimelineAssetsTests
    {
        /// <summary>
        /// A fixed UTC reference, so every date below is an offset from it and the expected order
        /// does not depend on the clock.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 1, 1, 10, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void EveryFeedBecomesAssetsOldestFirst()
        {
            var factory = LogicContainer.Start().Get<ISocialAssetsFactory>();
            // The tweet has one image, so its asset is expected as an image post with that single
            // URL and its favourite count as likes.
            var tweet = new Tweet { Id = "t1", Message = "new song", Date = Day.AddDays(2), UserName = "band", FavouriteCount = 4, NumberFollowers = 30 };
            tweet.ImagesFiles.Add("http://tw.example/1.jpg");
            // The dates run Day-1 (RSS), Day (Instagram), Day+1 (Facebook), Day+2 (tweet), Day+3
            // (YouTube), Day+4 (post 11) and Day+5 (story update), the order expected below.
            // IsSubscribed is false, and post 11 is expected to come out blocked.
            var raw = new RawSocialData
            {
                IsSubscribed = false,
                MivalorContent = new List<ChannelContent> { Post(11, Day.AddDays(4)) },
                Stories = new List<ChannelData> { new ChannelData { Id = 20, Name = "Tour", Updated = Day.AddDays(5), Content = new List<ChannelContent> { Post(21, Day) } } },
                Tweets = new List<Tweet> { tweet },
                rssChannel = { new RSSChannel { title = "Local news", item = new List<RSSItem> { new RSSItem { title = "Concert", link = "http://news.example/1", pubDate = Day.AddDays(-1) } } } },
                YoutubeVideos =
                {
                    new Youtube { Items = new List<Item> { new Item { Id = new ItemId { VideoId = "v1" }, Snippet = new Snippet { Title = "Live", PublishedAt = Day.AddDays(3), thumbnails = new Thumbnails { High = new High { Url = "http://yt.example/v1.jpg" } } } } } }
                },
                FacebookPages =
                {
                    new FacebookPage
                    {
                        // Fan_Count is text and reaches the asset unchanged as NumberFollowers.
                        // The post's Created_Time is Day+1 written with a +0000 offset.
                        Id = "p1", Name = "Band", Fan_Count = "120",
                        Posts = new Posts { Data = new[] { new Post { Id = "p1_1", Message = "gig", Created_Time = "2024-01-02T10:00:00+0000", Type = "photo", Full_Picture = "http://fb.example/1.jpg", Likes = new SummaryInfo { Summary = new SummaryData { Total_Count = 3 } } } } }
                    }
                },
                InstagramProfiles =
                {
                    new InstagramProfile
                    {
                        // The follower count is given as a number but expected back on the asset
                        // as the text "50".
                        NumberOfFollowers = 50,
                        Data = new List<Data>
                        {
                            new Data
                            {
                                // created_time is Unix seconds as text, and the check on
                                // assets[1].Time expects it to equal Day. Type video makes the
                                // asset a video that uses the standard-resolution video URL.
                                Id = "i1", created_time = "1704103200", Type = "video", Caption = new Caption { Text = "backstage" },
                                Images = new Images { Standard_resolution = new Resolution { Url = "http://ig.example/1.jpg" } },
                                Videos = new Videos { Standard_resolution = new Resolution { Url = "http://ig.example/1.mp4", Width = 640, Height = 480 } }
                            }
                        }
                    }
                }
            };

            var assets = factory.Create(raw);

            // Each Id comes from its source: the link for the RSS item, the network ids for social
            // posts, and the app ids as text for post 11 and story 20.
            Assert.Equal(new[] { "http://news.example/1", "i1", "p1_1", "t1", "v1", "11", "20" }, assets.Select(a => a.Id));
            Assert.Equal(Day, assets[1].Time);
            Assert.Equal(Day.AddDays(1), assets[2].Time);
            var instagram = Assert.IsType<InstagramAsset>(assets[1]);
            Assert.Equal(("backstage", MediaType.Video, "http://ig.example/1.mp4", "50"), (instagram.Content, instagram.MediaType, instagram.VideoUrl, instagram.NumberFollowers));
            var facebook = Assert.IsType<FacebookAsset>(assets[2]);
            Assert.Equal(("gig", MediaType.Image, "http://fb.example/1.jpg", 3, "120"), (facebook.Content, facebook.MediaType, facebook.Images.Single().Url, facebook.LikesNumber, facebook.NumberFollowers));
            var twitter = Assert.IsType<TwitterAsset>(assets[3]);
            Assert.Equal(("new song", MediaType.Image, "http://tw.example/1.jpg", 4, "30"), (twitter.Content, twitter.MediaType, twitter.Images.Single().Url, twitter.LikesNumber, twitter.NumberFollowers));
            var video = Assert.IsType<VideoAsset>(assets[4]);
            // The watch URL is built from the video id, and the high thumbnail becomes the asset's
            // only image.
            Assert.Equal(("Live", VideoTypes.Youtube, "https://www.youtube.com/watch?v=v1", "http://yt.example/v1.jpg"), (video.Title, video.VideoType, video.Url, video.Images.Single().Url));
            Assert.True(Assert.IsType<MivalorAsset>(assets[5]).IsBlocked);
            var story = Assert.IsType<MultinetworkAsset>(assets[6]);
            // The story sits last, by its Updated time of Day+5 rather than its post's time of
            // Day, and wraps that post as its single asset.
            Assert.Equal((MultinetworkType.GroupStory, "Tour", "21"), (story.MultinetworkType, story.Title, story.Assets.Single().Id));
        }

        [Fact]
        public async Task TimelineGathersTheChannelsPostsAndItsNewsFeedNewestFirst()
        {
            // A minimal RSS 2.0 feed with one item that is older than the post below.
            const string feed = "<rss version=\"2.0\"><channel><title>Local news</title><link>http://news.example/</link>"
                + "<item><title>Concert</title><link>http://news.example/1</link><pubDate>Sun, 31 Dec 2023 10:00:00 GMT</pubDate></item></channel></rss>";
            const string content = "{\"Error\":{\"IsValid\":true},\"Data\":[{\"Id\":11,\"Title\":\"hello\",\"Description\":\"first post\","
                + "\"Created\":\"2024-01-05T10:00:00Z\",\"ChannelType\":14,\"ContentType\":1,\"Url\":\"http://img.example/11.jpg\",\"Image\":{}}]}";
            // The fake server answers /feed with the RSS text and every other path with one
            // channel post.
            using (var backend = new FakeBackend(request => (200, request.Path == "/feed" ? feed : content)))
            {
                var channelManager = LogicContainer.Start(backend.Url).Get<IChannelManager>();
                var shown = new TaskCompletionSource<IEnumerable<AssetBase>>();
                channelManager.OnDataRetreived += (sender, assets) => shown.TrySetResult(assets);
                // The feed is an RSS network whose address points at the fake server itself, so
                // both sources are fetched locally.
                var channel = new Channel { Id = "7", SocialNetworks = { new SocialNetwork { Id = backend.Url + "feed", Type = SocialNetworkTypes.Rss } } };

                // Create works in the background, so the test waits up to ten seconds for
                // OnDataRetreived.
                channelManager.Create(channel, false, false, false, false, CancellationToken.None);

                var timeline = (await shown.Task.WaitAsync(TimeSpan.FromSeconds(10))).ToList();
                // Newest first puts the post before the feed item. An RSS asset holds its title in
                // ItemTitle, so the check falls back to that when Title is null.
                Assert.Equal(new[] { "hello", "Concert" }, timeline.Select(a => a.Title ?? ((RssAsset)a).ItemTitle));
                Assert.Equal("http://img.example/11.jpg", timeline[0].Images.Single().Url);
                // The channel's posts are requested under its id, with a query string after
                // Content.
                Assert.Contains(backend.Requests, r => r.Path.StartsWith("/api/channel/7/Content?"));
            }
        }

        private static ChannelContent Post(int id, DateTime created)
        {
            // Each post is an image post of the app's own channel type, with its URL built from
            // its id and an empty ContentImage.
            return new ChannelContent { Id = id, Title = "post", Created = created, ChannelType = ChannelType.MivalorChannel, ContentType = MediaType.Image, Url = "http://img.example/" + id + ".jpg", Image = new ContentImage() };
        }
    }
}
