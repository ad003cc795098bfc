/*
 * End-to-end checks of the server-connection managers against FakeBackend. They cover login
 * followed by an authenticated request, failure handling, token refresh after a 401, the 426
 * mandatory-update event, token expiry checks and a multipart upload. Each test starts its own
 * backend, builds a container that points at it, calls one or two managers and asserts on both the
 * returned models and the recorded requests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.Managers;
using Ninject;
using Xunit;

namespace SelvaVik.Tests.Services
{
    [Collection("Resolver")]
    public class ConnectionManagerTests
    {
        /// <summary>
        /// The doubled braces are literal braces and {0} takes the Data JSON. For example,
        /// string.Format(Envelope, "true") gives {"Error":{"IsValid":true},"Data":true}.
        /// </summary>
        private const string Envelope = "{{\"Error\":{{\"IsValid\":true}},\"Data\":{0}}}";

        [Fact]
        public async Task SignedInRequestCarriesTheSessionAndReadsTheEnvelope()
        {
            // Requests to /oauth/token get a token pair; every other path gets channel 7 named
            // "rock".
            using (var backend = new FakeBackend(request => request.Path == "/oauth/token"
                       ? (200, string.Format(Envelope, "{\"AccessToken\":\"abc\",\"RefreshToken\":\"r1\"}"))
                       : (200, string.Format(Envelope, "{\"Id\":7,\"Name\":\"rock\"}"))))
            {
                // Here the base URL is passed without its trailing slash, while the other tests
                // keep it. The paths asserted here and in the upload test start with a single
                // slash either way.
                var kernel = ServicesContainer.Start(backend.Url.TrimEnd('/'));
                var token = await kernel.Get<IRegistrationManager>().Login("ana@mail.example", "secret");
                var channels = kernel.Get<IConnectionChannelsManager>();
                // The token returned by the registration manager is handed to the channels manager
                // explicitly.
                channels.SetToken(token);
                channels.SetCountryCode("ES");

                var channel = await channels.GetChannel("7", CancellationToken.None);

                Assert.Equal("rock", channel.Name);
                // Requests[0] is the login, and its body carries the username as JSON.
                Assert.Contains("\"username\":\"ana@mail.example\"", backend.Requests[0].Body);
                var get = backend.Requests[1];
                Assert.Equal("/api/channel/7", get.Path);
                Assert.Equal("Bearer abc", get.Headers["Authorization"]);
                // The country code set above travels as the X-Country-Code header on each request.
                Assert.Equal("ES", get.Headers["X-Country-Code"]);
            }
        }

        /// <summary>
        /// The three failure cases: a port with nothing listening, a 500 reply, and a 200 reply
        /// whose body is not valid JSON.
        /// </summary>
        [Theory]
        [InlineData("nothing answers")]
        [InlineData("500")]
        [InlineData("bad json")]
        public async Task FailedCallGivesAModelThatSaysSo(string failure)
        {
            using (var backend = new FakeBackend(request => failure == "500" ? (500, "boom") : (200, "{not json")))
            {
                // A freshly freed port with no listener makes the connection itself fail.
                var url = failure == "nothing answers" ? $"http://127.0.0.1:{FakeBackend.FreePort()}" : backend.Url;
                var channels = ServicesContainer.Start(url).Get<IConnectionChannelsManager>();

                // A failed call returns an empty model with Id 0, and the bool operations return
                // false, rather than throwing.
                Assert.Equal(0, (await channels.GetProfileChannel()).Id);
                Assert.False(await channels.DeleteChannel("7"));
                Assert.False(await channels.AddSubscriptions("7"));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task UnauthorizedCallRefreshesTheTokenOnce(bool refreshAccepted)
        {
            using (var backend = new FakeBackend(request =>
            {
                if (request.Path == "/oauth/token")
                {
                    return refreshAccepted
                        ? (200, string.Format(Envelope, "{\"AccessToken\":\"new\",\"RefreshToken\":\"r2\"}"))
                        : (200, "{\"Error\":{\"IsValid\":false,\"ErrorMessage\":\"expired\"}}");
                }

                // Only a request carrying "Bearer new" succeeds; every other request gets 401,
                // including the first one made with "old".
                return request.Headers["Authorization"] == "Bearer new" ? (200, string.Format(Envelope, "true")) : (401, string.Empty);
            }))
            {
                var kernel = ServicesContainer.Start(backend.Url);
                Token refreshed = null;
                kernel.Get<ITokenManager>().OnTokenRefreshed += (sender, token) => refreshed = token;
                var channels = kernel.Get<IConnectionChannelsManager>();
                channels.SetToken(new Token { AccessToken = "old", RefreshToken = "r1" });

                var available = await channels.IsChannelNameAvailable("rock");

                Assert.Equal(refreshAccepted, available);
                // The event fires only for an accepted refresh, so refreshed stays null when the
                // refresh is rejected.
                Assert.Equal(refreshAccepted ? "new" : null, refreshed?.AccessToken);
                var refresh = backend.Requests.Single(request => request.Path == "/oauth/token");
                // The refresh is form-encoded with the old refresh token "r1" and carries no
                // bearer header.
                Assert.Equal("grant_type=refresh_token&refresh_token=r1", refresh.Body);
                Assert.Null(refresh.Headers["Authorization"]);
                // Accepted gives three requests: the call, the refresh and one retry. Rejected
                // gives two, with no retry and no second refresh.
                Assert.Equal(refreshAccepted ? 3 : 2, backend.Requests.Count);
            }
        }

        [Fact]
        public async Task UpgradeRequiredRaisesMandatoryUpdate()
        {
            // Every request, whatever its path, is answered with 426 Upgrade Required.
            using (var backend = new FakeBackend(request => (426, string.Empty)))
            {
                var kernel = ServicesContainer.Start(backend.Url);
                var raised = false;
                kernel.Get<ITokenManager>().OnMandatoryUpdate += (sender, e) => raised = true;

                // The call completes rather than throwing, and the 426 is reported through the
                // event instead.
                await kernel.Get<IRegistrationManager>().GetUserDetails();

                Assert.True(raised);
            }
        }

        /// <summary>
        /// Rows: no token is invalid with no request; a token expiring in an hour is valid with no
        /// request; an expired token without automatic refresh is invalid with no request; with
        /// automatic refresh it makes one refresh call and is valid.
        /// </summary>
        [Theory]
        [InlineData(null, false, false, 0)]
        [InlineData(1, false, true, 0)]
        [InlineData(-1, false, false, 0)]
        [InlineData(-1, true, true, 1)]
        public async Task TokenExpiryIsCheckedAndRefreshedOnlyWhenAsked(int? expiresInHours, bool automaticRefresh, bool valid, int refreshCalls)
        {
            using (var backend = new FakeBackend(request => (200, string.Format(Envelope, "{\"AccessToken\":\"new\"}"))))
            {
                var registration = ServicesContainer.Start(backend.Url).Get<IRegistrationManager>();
                // Expiry is set relative to UtcNow, so -1 means it expired an hour ago.
                registration.SetToken(expiresInHours == null
                    ? null
                    : new Token { AccessToken = "old", RefreshToken = "r1", Expires = DateTime.UtcNow.AddHours(expiresInHours.Value) });

                Assert.Equal(valid, await registration.CheckTokenExpirationDateAndRefreshIfNecessary(automaticRefresh));
                Assert.Equal(refreshCalls, backend.Requests.Count);
            }
        }

        [Fact]
        public async Task UploadSendsTheMultipartBodyWithTheLocationHeaders()
        {
            // A real temporary file containing "picture" is used, because TestHost opens local
            // paths from disk.
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "picture");
            using (var backend = new FakeBackend(request => (200, string.Format(Envelope, "{\"Id\":3,\"Url\":\"/media/3\"}"))))
            {
                var content = ServicesContainer.Start(backend.Url).Get<IConnectionChannelContentManager>();
                var media = new MediaItem
                {
                    Type = MediaType.Image,
                    LocalPath = file,
                    ProfileType = ProfileContentType.Profile,
                    ImageType = ChannelImageMediaTypes.Main,
                    Latitude = 41.5,
                    Longitude = 2.25
                };

                var saved = await content.UploadFile("12", media);

                Assert.Equal("/media/3", saved.Url);
                var upload = backend.Requests.Single();
                // The channel id sits in the path, and ProfileContentType.Profile appears as
                // profileType=1 in the query.
                Assert.StartsWith("/api/channelcontent/12/image?profileType=1", upload.Path);
                Assert.StartsWith("multipart/form-data", upload.ContentType);
                Assert.Contains("picture", upload.Body);
                Assert.Contains("IsMainSource", upload.Body);
                // Latitude and longitude go out as headers in invariant format; altitude was never
                // set, so no X-Altitude header is sent.
                Assert.Equal("41.5", upload.Headers["X-Latitude"]);
                Assert.Equal("2.25", upload.Headers["X-Longitude"]);
                Assert.Null(upload.Headers["X-Altitude"]);
            }

            // The file is deleted after the using block, so the backend has already stopped by
            // then.
            File.Delete(file);
        }
    }
}
