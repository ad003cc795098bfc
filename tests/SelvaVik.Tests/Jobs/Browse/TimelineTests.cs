/*
 * Checks channel timelines in the running app. The tests cover the posts and feeds a timeline
 * shows, paging by pull and by scroll, and grouping of posts that share a hashtag. They also cover
 * following, deleting, liking through a linked network, sharing, deep links and push messages, RSS
 * pages and the nearby drops query. Most tests sign in, open a timeline from the discovery list or
 * a bottom tab, wait for swipeContainer, and then find rows with Person.PostRow, which gives -1
 * when a text is not found. Results are checked against the server through Person.Call, or through
 * the backend's social endpoints read by Social. Link builds share links and SharedItem reads them
 * back, each as URL-safe Base64 of a JSON object without padding.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.Webkit;
using Bellalix.ServerConnection.Managers;
using Newtonsoft.Json.Linq;
using Xunit;
using XLabs.Ioc;

namespace SelvaVik.Tests.Jobs.Browse
{
    [Collection("Resolver")]
    public class TimelineTests
    {
        /// <summary>
        /// Discovery row 0 opens the selvavik channel, and each listed post, from the channel
        /// itself or its networks, must sit in a row above 0.
        /// </summary>
        [Fact]
        public void TimelineShowsTheChannelPostsAndTheFeedsOfItsNetworks()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("discoveryItemRecyclerView", 0);
                app.WaitFor("swipeContainer");
                Assert.Equal("selvavik", app.Text("title_text_view_id"));
                Assert.Equal("News and stories from SelvaVik.", app.Text("headerDescription"));
                foreach (var post in new[] { "Our channel is open.", "Our new season starts today.", "Live from the studio tonight at 8.", "Golden hour", "Walk through our studio.", "City opens new library" })
                {
                    Assert.True(person.PostRow(post) > 0, post);
                }
                Assert.Equal("950", app.Text("youtubeNumberLikes"));
            }
        }

        [Fact]
        public void PullingDownShowsNewPostsAndScrollingToTheEndLoadsOlderOnes()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app);
                // Post 1 is made over a second before the other twenty, so it is strictly the
                // oldest even if stored times count whole seconds. With 21 posts, the first page
                // shows post 21 and leaves post 1 out.
                person.AddPost("post 1");
                System.Threading.Thread.Sleep(1100);
                for (var i = 2; i <= 21; i++)
                {
                    person.AddPost("post " + i);
                }
                person.SignIn();
                app.Device.TapItem("bottom_navigation", 2);
                // Row 1 of the third tab is the person's own channel, where posts made with
                // AddPost show up.
                app.Device.TapItem("recyclerView", 1);
                app.WaitFor("swipeContainer");
                Assert.True(person.PostRow("post 21") > 0);
                Assert.Equal(-1, person.PostRow("post 1"));

                person.AddPost("post 22");
                // Pull-to-refresh on swipeContainer must bring in the post added after the first
                // load.
                app.Device.Refresh("swipeContainer");
                Assert.True(person.PostRow("post 22") > 0);

                // Scrolling far past the end reaches the last row, which has to load the older
                // page holding post 1. WaitIdle lets that load finish before the check.
                person.Posts.ScrollBy(0, 100000);
                app.Device.WaitIdle();
                Assert.True(person.PostRow("post 1") > 0);
            }
        }

        [Fact]
        public void PostsSharingAHashtagOnTwoNetworksOfAChannelShowAsOneGroupedPost()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app);
                // The channel gets three feeds: the Facebook and Instagram ones share the id
                // seaside, and the Twitter one is 1003.
                var feeds = new JArray(new JObject { ["Id"] = "seaside", ["Name"] = "Seaside", ["Type"] = "Facebook" }, new JObject { ["Id"] = "seaside", ["Name"] = "seaside", ["Type"] = "Instagram" }, new JObject { ["Id"] = "1003", ["Name"] = "seaside", ["Type"] = "Twitter" });
                person.Call(HttpMethod.Post, "api/channel", new JObject { ["Name"] = "beach", ["SocialNetworks"] = feeds });
                person.SignIn();
                app.Device.TapItem("bottom_navigation", 2);
                app.Device.TapItem("recyclerView", 2);
                app.WaitFor("swipeContainer");

                var grouped = person.PostRow("#sea");
                Assert.True(grouped > 0);
                // Only the TextViews now shown in the grouped row are read, so hidden views inside
                // it do not count.
                var row = person.Posts.FindViewHolderForAdapterPosition(grouped).ItemView.Descendants().OfType<Android.Widget.TextView>().Where(v => v.IsShown).Select(v => v.Text).ToArray();
                // The row shows 1/2, its place in a group of two, and the text #sea #sun. Yet
                // PostRow finds no row for #sea #sun, and a #sun post sits in a later row than the
                // group.
                Assert.Contains("1/2", row);
                Assert.Contains("#sea #sun", row);
                Assert.Equal(-1, person.PostRow("#sea #sun"));
                Assert.True(person.PostRow("#sun") > grouped);
            }
        }

        [Fact]
        public void FollowingAChannelAddsItToFavoritesAndUnfollowingTakesItOut()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                // Discovery row 1 is culturemag, which the person does not follow at first, so its
                // button reads Follow.
                app.Device.TapItem("discoveryItemRecyclerView", 1);
                app.WaitFor("swipeContainer");
                Assert.Equal("Follow", app.Text("onlyFollowButton"));

                app.Device.Tap("onlyFollowButton");
                Assert.Equal("Unfollow", app.Text("onlyFollowButton"));
                Assert.Contains("culturemag", Subscriptions(person));
                app.Device.Back();
                app.Device.TapItem("bottom_navigation", 1);
                // Favorites lists followed channels with capitalized titles, so culturemag shows
                // as Culturemag, after Selvavik.
                Assert.Equal(new[] { "Selvavik", "Culturemag" }, person.Texts("titleChannel"));

                app.Device.TapItem("recyclerView", 1);
                app.WaitFor("swipeContainer");
                app.Device.Tap("onlyFollowButton");
                Assert.Equal("Follow", app.Text("onlyFollowButton"));
                Assert.DoesNotContain("culturemag", Subscriptions(person));
                app.Device.Back();
                // Going back after unfollowing must reload favorites, leaving only Selvavik.
                Assert.Equal(new[] { "Selvavik" }, person.Texts("titleChannel"));
            }
        }

        [Fact]
        public void APostOpensInFullAndTheOwnerDeletesIt()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app);
                // AddPost returns the new post's id, which is used below to ask the server for the
                // post after deletion.
                var id = person.AddPost("Hello from me");
                person.SignIn();
                app.Device.TapItem("bottom_navigation", 2);
                app.Device.TapItem("recyclerView", 1);
                app.WaitFor("swipeContainer");
                person.TapPost(person.PostRow("Hello from me"));
                Assert.Equal("Hello from me", app.Text("textViewDataTitle"));

                app.Device.Tap("binButton");
                app.Device.Tap("button1");
                Assert.Equal(-1, person.PostRow("Hello from me"));
                // Asking for a deleted post returns an error whose IsValid is false.
                Assert.False((bool)person.Call(HttpMethod.Get, "api/ChannelContent/" + id, null)["Error"]["IsValid"]);
            }
        }

        [Fact]
        public void LikingAPostOfALinkedNetworkTellsThatNetwork()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app);
                // Instagram is linked with a token built from the person's id, and the same token
                // is passed as access_token when the media are read back from the backend.
                person.Call(HttpMethod.Post, "api/account/LinkProvider", new JObject { ["Provider"] = "Instagram", ["Token"] = "stand-in-instagram-" + person.Id });
                person.SignIn();
                app.Device.TapItem("discoveryItemRecyclerView", 0);
                app.WaitFor("swipeContainer");
                person.TapPost(person.PostRow("Golden hour"), "like_imageview_id");

                // With Instagram linked, no alert appears and the like reaches the network: ig-1,
                // read back after tapping Golden hour, is marked liked and has 241 likes.
                Assert.Null(app.Device.Find("alertTitle"));
                var media = Social(app, "social/instagram/users/selvavik/media/recent?access_token=stand-in-instagram-" + person.Id)["data"].First(m => (string)m["id"] == "ig-1");
                Assert.True((bool)media["user_has_liked"]);
                Assert.Equal(241, (int)media["likes"]["count"]);
            }
        }

        [Fact]
        public void LikingAPostOfANetworkNotLinkedAsksToLinkIt()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("discoveryItemRecyclerView", 0);
                app.WaitFor("swipeContainer");
                // Without a linked Instagram account, liking the same post shows an alert and
                // leaves ig-1 unliked.
                person.TapPost(person.PostRow("Golden hour"), "like_imageview_id");

                Assert.Equal("Account not linked", app.Text("alertTitle"));
                Assert.Equal("Link your Instagram account to do this.", app.Text("message"));
                var media = Social(app, "social/instagram/users/selvavik/media/recent?access_token=stand-in-instagram-" + person.Id)["data"].First(m => (string)m["id"] == "ig-1");
                Assert.False((bool)media["user_has_liked"]);
            }
        }

        [Fact]
        public void SharingAChannelHandsALinkToTheShareSheetThatOpensTheChannel()
        {
            using (var app = new AppOnPhone())
            {
                new Person(app).SignIn();
                app.Device.TapItem("discoveryItemRecyclerView", 2);
                app.WaitFor("swipeContainer");
                // StartedActivities is cleared so that Single sees only the activity started by
                // the tap.
                Shell.StartedActivities.Clear();
                // Here edit_image_button_id starts the share, while on the person's own channel in
                // the editor tests it opens the editor.
                app.Device.Tap("edit_image_button_id");

                var chooser = Shell.StartedActivities.Single();
                Assert.Equal(Intent.ActionChooser, chooser.Action);
                // The chooser wraps the send intent in EXTRA_INTENT, and that intent's EXTRA_TEXT
                // ends with the link after its last space. The link decodes to ParentId 1351,
                // which is sportnews, the channel at discovery row 2.
                var text = ((Intent)chooser.Extras.GetParcelable(Intent.ExtraIntent)).Extras.GetString(Intent.ExtraText);
                var link = text.Split(' ').Last();
                Assert.Equal("1351", (string)SharedItem(link)["ParentId"]);

                app.Device.Back();
                app.Device.OpenLink(link);
                app.WaitFor("swipeContainer");
                Assert.Equal("sportnews", app.Text("title_text_view_id"));
            }
        }

        [Fact]
        public void AGroupOfStoriesOpensFromItsPostAndBackClosesIt()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("discoveryItemRecyclerView", 0);
                app.WaitFor("swipeContainer");
                person.TapPost(person.PostRow("Top posts by selvavik"), "headerLayout");
                Assert.Equal("Top posts by selvavik", app.Text("title_text_view_id"));
                Assert.Contains("Our channel is open.", person.Texts("textView"));

                app.Device.Back();
                Assert.Null(app.Device.Find("group_story_recyclerview_id"));
                Assert.Equal("selvavik", app.Text("title_text_view_id"));
            }
        }

        [Fact]
        public void ALinkToATuneMojiOpensItAndItIsSentByMessage()
        {
            using (var app = new AppOnPhone())
            {
                new Person(app).SignIn();
                var video = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "downloadedTuneMojis", "downloaded.mp4");
                // The downloaded video is deleted first so the wait below sees only a download
                // made by this run.
                if (File.Exists(video)) File.Delete(video);
                app.Device.OpenLink(Link(new JObject { ["ParentId"] = "-2", ["ChannelId"] = "401" }));
                app.WaitFor("messageButton");
                // Waits up to ten seconds for the video, letting the app run between checks. If
                // the file never appears the loop still ends, and the message check follows either
                // way.
                for (var end = DateTime.UtcNow.AddSeconds(10); !File.Exists(video) && DateTime.UtcNow < end;)
                {
                    app.Device.WaitIdle();
                }
                Shell.StartedActivities.Clear();
                app.Device.Tap("messageButton");

                var send = Shell.StartedActivities.Single();
                Assert.Equal(Intent.ActionSend, send.Action);
                // The message text ends with a link carrying the same ChannelId and ParentId as
                // the link that was opened.
                var link = send.Extras.GetString(Intent.ExtraText).Split(' ').Last();
                Assert.Equal("401", (string)SharedItem(link)["ChannelId"]);
                Assert.Equal("-2", (string)SharedItem(link)["ParentId"]);
            }
        }

        [Fact]
        public void ALinkOrAPushNotificationToAChannelOpensItsTimeline()
        {
            using (var app = new AppOnPhone())
            {
                new Person(app).SignIn();
                // A link with only ParentId opens that channel's timeline. A link with ChannelId
                // and ChannelContentId opens that one post, and Back from the post lands on the
                // channel's timeline.
                app.Device.OpenLink(Link(new JObject { ["ParentId"] = "1352" }));
                app.WaitFor("swipeContainer");
                Assert.Equal("culturemag", app.Text("title_text_view_id"));

                app.Device.OpenLink(Link(new JObject { ["ChannelId"] = "1350", ["ChannelContentId"] = "1" }));
                app.WaitFor("textViewDataTitle");
                Assert.Equal("Welcome to SelvaVik", app.Text("textViewDataTitle"));
                app.Device.Back();
                Assert.Equal("selvavik", app.Text("title_text_view_id"));
                app.Device.Back();
                // A push whose JSON holds ParentId 1351 opens sportnews. The second push, sent
                // after two more Backs, must open it again, this time without followSpinnerMain on
                // screen.
                app.Device.Push("{\"ParentId\": \"1351\"}");
                app.WaitFor("swipeContainer");
                Assert.Equal("sportnews", app.Text("title_text_view_id"));

                app.Device.Back();
                app.Device.Back();
                app.Device.Push("{\"ParentId\": \"1351\"}");
                app.WaitFor("swipeContainer");
                Assert.Equal("sportnews", app.Text("title_text_view_id"));
                Assert.Null(app.Device.Find("followSpinnerMain"));
            }
        }

        [Fact]
        public void AnRssPostOpensItsPageInTheAppBrowser()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("discoveryItemRecyclerView", 0);
                app.WaitFor("swipeContainer");
                person.TapPost(person.PostRow("City opens new library"));

                var page = app.Device.Find<WebView>("LocalWebView");
                // The RSS item opens its page on the backend in the app's own WebView.
                Assert.Equal(app.Backend.BaseUrl + "media/catalogue/news1.html", page.Url);
                app.Device.Back();
                Assert.Null(app.Device.Find("LocalWebView"));
            }
        }

        [Fact]
        public void NearbyDropsAreTheLocatedPostsWithinTheDistanceNearestFirst()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app);
                // AddPost takes latitude then longitude, while GetNearbyDrops takes longitude,
                // latitude, then a distance in metres. The query point is about 71 m from Medina
                // (0.0005° off each way), about 10.8 km from Rades, about 14.7 km from Carthage,
                // and farther from Sousse. So a distance of 12000 keeps Medina then Rades, and
                // Nowhere, which has no location, is left out.
                person.AddPost("Rades", 36.7470, 10.2730);
                person.AddPost("Sousse", 35.8256, 10.6360);
                person.AddPost("Carthage", 36.8528, 10.3233);
                person.AddPost("Medina", 36.7990, 10.1710);
                person.AddPost("Nowhere");
                person.SignIn();
                var channels = Resolver.Resolve<IConnectionChannelsManager>();

                // Task.Run moves the call off the test thread before Result blocks on it.
                var drops = Task.Run(() => channels.GetNearbyDrops(10.1715, 36.7995, 12000, CancellationToken.None)).Result;
                Assert.Equal(new[] { "Medina", "Rades" }, drops.Select(d => d.Name));
                Assert.InRange(drops.First().Distance, 1, 100);
                // The last argument 1 caps the result at one drop, so within 200 km only the
                // nearest, Medina, comes back.
                var nearest = Task.Run(() => channels.GetNearbyDrops(10.1715, 36.7995, 200000, CancellationToken.None, 1)).Result;
                Assert.Equal(new[] { "Medina" }, nearest.Select(d => d.Name));
            }
        }

        /// <summary>
        /// itemsPerPage=250 fetches up to 250 channels in one page, and only the names of those
        /// whose SubscriptionType is Following are kept.
        /// </summary>
        static string[] Subscriptions(Person person)
        {
            return person.Call(HttpMethod.Get, "api/channel/User?itemsPerPage=250", null)["Data"].Where(c => (string)c["SubscriptionType"] == "Following").Select(c => (string)c["Name"]).ToArray();
        }

        /// <summary>
        /// Reads a path on the backend, such as a social-network endpoint, and parses the reply as
        /// a JSON object, blocking on Result.
        /// </summary>
        static JObject Social(AppOnPhone app, string path)
        {
            using (var http = new HttpClient { BaseAddress = app.Backend.BaseUrl })
            {
                return JObject.Parse(http.GetStringAsync(path).Result);
            }
        }

        /// <summary>
        /// Encodes the item's JSON as UTF-8 Base64, drops the = padding, and swaps + and / for -
        /// and _ so the code can sit in a link path.
        /// </summary>
        static string Link(JObject item)
        {
            return "https://selvavik.app.link/" + Convert.ToBase64String(Encoding.UTF8.GetBytes(item.ToString())).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        static JObject SharedItem(string link)
        {
            // Takes what follows the last slash and undoes the swaps. Padding is then added up to
            // a multiple of four: a 10-character code gets (4 - 10 % 4) % 4 = 2 '=' and a
            // 12-character code gets 0.
            var code = link.Substring(link.LastIndexOf('/') + 1).Replace('-', '+').Replace('_', '/');
            return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(code.PadRight(code.Length + (4 - code.Length % 4) % 4, '='))));
        }
    }
}
