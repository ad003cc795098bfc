/*
 * Runs the app's channel logic against a FakeBackend and checks what it sends and asks for. One
 * test orders channels and reads the single recorded request. The other feeds share links to
 * IShareLinkParser and records, through its events, what it opened along with the API paths it
 * fetched. Answer shapes each reply from the request path, and Describe turns the parser's result
 * into short text for comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.ShareLink;
using Bellalix.Models.Server.TuneMojis;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.Share;
using Ninject;
using SelvaVik.Tests.Services;
using Xunit;

namespace SelvaVik.Tests.Logic
{
    [Collection("Resolver")]
    public class ChannelLinkTests
    {
        /// <summary>
        /// The braces are doubled for string.Format, so string.Format(Envelope, "null") yields
        /// {"Error":{"IsValid":true},"Data":null}.
        /// </summary>
        private const string Envelope = "{{\"Error\":{{\"IsValid\":true}},\"Data\":{0}}}";

        [Fact]
        public async Task MyChannelsOrderIsSentAsTheListOfIds()
        {
            using (var backend = new FakeBackend(request => (200, string.Format(Envelope, "null"))))
            {
                var ordering = LogicContainer.Start(backend.Url).Get<IChannelsOrdering>();

                ordering.Order(new[] { new Channel { Id = "3" }, new Channel { Id = "1" }, new Channel { Id = "2" } });

                // The request may be sent asynchronously, so the test polls until one is recorded.
                // SingleOrDefault throws if more than one arrives.
                var request = await Until(() => backend.Requests.SingleOrDefault());
                Assert.Equal("POST /api/channel/subscriptions", request.Method + " " + request.Path);
                Assert.Equal("{\"Value\":[\"3\",\"1\",\"2\"]}", request.Body);
            }
        }

        [Theory]
        [InlineData("{\"ChannelId\":\"7\"}", true, "channel rock", "/api/channel/7")]
        [InlineData("{\"ParentId\":\"7\",\"ChannelId\":\"8\"}", true, "channel rock in rock", "/api/channel/7 /api/channel/8")]
        [InlineData("{\"ChannelId\":\"7\",\"ChannelContentId\":\"11\"}", true, "channel rock post hello", "/api/channel/7 /api/ChannelContent/11")]
        [InlineData("{\"ParentId\":\"-2\",\"ChannelId\":\"5\"}", true, "tunemoji dance", "/api/Tunemoji/5")]
        [InlineData("{\"ChannelId\":\"7\"}", false, "", "")]
        [InlineData("not a link", true, "", "")]
        public async Task ASharedLinkOpensWhatItPointsTo(string link, bool logged, string opened, string requests)
        {
            using (var backend = new FakeBackend(Answer))
            {
                var parser = LogicContainer.Start(backend.Url).Get<IShareLinkParser>();
                var result = new TaskCompletionSource<string>();
                // TrySetResult keeps only the first outcome, so whichever event fires first
                // decides what the test compares.
                parser.OnShareRecived += (sender, share) => result.TrySetResult(Describe(share));
                parser.OnShareTuneMojiRecived += (sender, tuneMoji) => result.TrySetResult("tunemoji " + tuneMoji.title);
                parser.OnBlockScreen += (sender, blocked) =>
                {
                    // Only an unblock counts here. A parse that ends without opening anything
                    // records an empty string, which is what the not-logged and not-a-link cases
                    // expect.
                    if (!blocked)
                    {
                        result.TrySetResult(string.Empty);
                    }
                };
                // This is set before Parse. With false, the parser is expected to open nothing and
                // make no request.
                parser.IsLogged(logged);

                parser.Parse(link);

                // Waits at most ten seconds for an event, so a parser that never fires fails the
                // test instead of hanging it.
                Assert.Equal(opened, await result.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                Assert.Equal(requests, string.Join(" ", backend.Requests.Select(r => r.Path)));
            }
        }

        private static (int, string) Answer(Received request)
        {
            // Any other path is answered as a channel named rock whose Id is the path's last
            // segment, so /api/channel/8 gives {"Id":8,"Name":"rock","Content":[]}.
            var data = request.Path == "/api/Tunemoji/5" ? "{\"id\":5,\"title\":\"dance\"}"
                : request.Path == "/api/ChannelContent/11" ? "{\"Id\":11,\"Title\":\"hello\"}"
                : "{\"Id\":" + request.Path.Split('/').Last() + ",\"Name\":\"rock\",\"Content\":[]}";
            return (200, string.Format(Envelope, data));
        }

        private static string Describe(ShareClientModel share)
        {
            var text = "channel " + share.Channel.Name;
            text += share.ParentChannel == null ? string.Empty : " in " + share.ParentChannel.Name;
            // Only a server ChannelContent adds " post " and its title; any other content type
            // leaves the text as it is.
            var content = share.ChannelContent as Bellalix.Models.Server.Channels.ChannelContent;
            return content == null ? text : text + " post " + content.Title;
        }

        private static async Task<T> Until<T>(Func<T> value)
            where T : class
        {
            // Polls up to 100 times with 50 ms gaps, about five seconds, and then returns whatever
            // value() gives, which may still be null.
            for (var i = 0; i < 100 && value() == null; i++)
            {
                await Task.Delay(50);
            }

            return value();
        }
    }
}
