/*
 * Exercises sign-up, password reset and sign-in through ISignInViewManager against a FakeBackend,
 * checking the alerts on the Device double and the paths the server received. The last test
 * follows the full sign-in: cache load, session validation, then data manager init and load until
 * it reports its data. The profile and favourite channels are then read from what the fake server
 * returned.
 */
using System.Linq;
using System.Threading.Tasks;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.OnBoarding.Login;
using Ninject;
using SelvaVik.Tests.Services;
using Xunit;

namespace SelvaVik.Tests.Logic
{
    [Collection("Resolver")]
    public class SignInTests
    {
        [Theory]
        [InlineData("ana@example.com", "longenough", null)]
        [InlineData("ana.example.com", "longenough", "The e-mail address is not valid.")]
        [InlineData("ana@example", "longenough", "The e-mail address is not valid.")]
        [InlineData("ana@example.com", "short", "The password must have at least 8 characters.")]
        public async Task SignUpChecksTheAddressAndThePasswordBeforeAskingTheServer(string email, string password, string alert)
        {
            // Every request gets the same successful answer, so a rejected case can only come from
            // the manager's own checks.
            using (var backend = new FakeBackend(request => (200, "{\"Error\":{\"IsValid\":true},\"Data\":{\"Email\":\"ana@example.com\"}}")))
            {
                var device = new Device();
                var signIn = LogicContainer.Start(backend.Url, device).Get<ISignInViewManager>();

                var created = await signIn.SignUp(email, password, true);

                // An invalid address or a password under 8 characters gives exactly one alert,
                // returns false and sends nothing. Valid input sends one create request.
                Assert.Equal(alert == null, created);
                Assert.Equal(alert, device.Alerts.SingleOrDefault());
                // The query carries True with a capital T, as a bool is written when it is turned
                // into text.
                Assert.Equal(alert == null ? new[] { "/api/account/create?CreateProfileChannel=True" } : new string[0], backend.Requests.Select(r => r.Path));
            }
        }

        [Fact]
        public async Task ForgotPasswordSendsTheNewPasswordAndConfirms()
        {
            using (var backend = new FakeBackend(request => (200, "{\"Error\":{\"IsValid\":true},\"Data\":null}")))
            {
                var device = new Device();
                var signIn = LogicContainer.Start(backend.Url, device).Get<ISignInViewManager>();

                Assert.True(await signIn.ForgotPassword("ana@example.com", "newsecret"));

                Assert.Equal("We have sent you an e-mail to reset your password.", device.Alerts.Single());
                var request = backend.Requests.Single();
                Assert.Equal("/api/account/ForgotPassword", request.Path);
                // The new password travels in the request body, not in the path.
                Assert.Contains("newsecret", request.Body);
            }
        }

        [Fact]
        public async Task SignInLoadsTheUsersChannelsAndFindsTheProfileChannel()
        {
            using (var backend = new FakeBackend(Account))
            {
                var kernel = LogicContainer.Start(backend.Url);
                // The steps run in order: cache load, session validation, data manager init, then
                // load.
                kernel.Get<ICacheLogicManager>().Load();
                var dataManager = kernel.Get<IDataManager>();
                var loaded = new TaskCompletionSource<bool>();
                // The handler is attached before Load, so an event raised during Load is not
                // missed.
                dataManager.OnDataLoaded += (sender, e) => loaded.TrySetResult(true);

                Assert.Equal(MailValidationType.InitChannel, await kernel.Get<ISignInViewManager>().ValidateSession("ana@example.com", "secret12"));
                dataManager.Init();
                await dataManager.Load();

                Assert.True(await loaded.Task);
                // The channel with SubscriptionType 4 comes out as the profile channel, and the
                // one with 3 as the only favourite.
                Assert.Equal(("5", "mine", true), (dataManager.Profile.Id, dataManager.Profile.Name, dataManager.Profile.IsProfileChannel));
                Assert.Equal(new[] { "news" }, dataManager.Favorites.Select(c => c.Name));
            }
        }

        private static (int, string) Account(Received request)
        {
            // The query string is cut off so that answers match on the path alone. Any path not
            // listed gets an empty list.
            var path = request.Path.Split('?')[0];
            var data = path == "/oauth/token" ? "{\"AccessToken\":\"a1\",\"RefreshToken\":\"r1\"}"
                : path == "/api/account/user" ? "{\"Id\":1,\"Username\":\"ana\",\"Email\":\"ana@example.com\",\"Identities\":[],\"Packages\":[]}"
                : path == "/api/channel/mainChannel" ? "{\"Id\":5,\"Name\":\"mine\",\"SubscriptionType\":4}"
                : path == "/api/channel/User" ? "[{\"Id\":5,\"Name\":\"mine\",\"SubscriptionType\":4},{\"Id\":6,\"Name\":\"news\",\"SubscriptionType\":3}]"
                : "[]";
            return (200, "{\"Error\":{\"IsValid\":true},\"Data\":" + data + "}");
        }
    }
}
