/*
 * Account tests that drive the app on the phone through its views and check the outcome on screen
 * and against the backend. Each test opens an AppOnPhone in a using block and signs in through the
 * Listening helpers, which follow any requested channels via the backend API and then log in
 * through the form. It then taps views by resource id or calls managers resolved from the shared
 * container, and the Resolver collection keeps these tests from using that container in parallel.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.Widget;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Users;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using XLabs.Ioc;

namespace SelvaVik.Tests.Jobs.Music
{
    [Collection("Resolver")]
    public class AccountTests
    {
        [Fact]
        public void AboutShowsTheVersionOpensTheTermsAndWritesToSupport()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn();
                app.Device.Tap("settings_image_button_id");
                var items = app.Device.Find("options_recycler_view").Descendants().OfType<TextView>().Select(t => t.Text);
                // Assert.Equal on sequences checks count and order, so a third option or swapped
                // options fail; this is why index 1, tapped next, is About.
                Assert.Equal(new[] { Message("EditProfileChannel"), Message("About") }, items);

                app.Device.TapItem("options_recycler_view", 1);
                Assert.Equal(Resolver.Resolve<IAuxiliarMethods>().CurrentVersion, app.Text("build_version_textview_id"));
                // Equal alone would pass with both sides empty, so this rules out an empty version
                // shown from an empty value.
                Assert.False(string.IsNullOrEmpty(app.Text("build_version_textview_id")));

                app.Device.Tap("contact_us_button_id");
                // The mail intent is read from the ExtraIntent extra of the last started activity,
                // which is where Intent.CreateChooser puts the intent it offers.
                var mail = (Intent)Shell.StartedActivities.Last().Extras.GetParcelable(Intent.ExtraIntent);
                Assert.Equal(Intent.ActionSendto, mail.Action);
                // The mailto URI carries no address; the recipient travels in the ExtraEmail array
                // instead.
                Assert.Equal("mailto:", mail.DataString);
                Assert.Equal(new[] { "support@mail.example" }, mail.Extras.GetStringArray(Intent.ExtraEmail));

                app.Device.Tap("terms_and_conditions_button_id");
                Assert.NotNull(app.Device.Find("LocalWebView"));
            }
        }

        [Fact]
        public void AnEndedTrialIsAnnouncedAndCanBeLeftForLater()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn("trial@mail.example", "trialpassword");
                app.WaitFor("button1");
                Assert.Equal(Message("TrialExpired"), app.Text("message"));

                app.Device.Tap("button2");
                Assert.Null(app.Device.Find("phone_number_edit_text_id"));
                Assert.NotNull(app.Device.Find("bottom_navigation"));
            }
        }

        [Fact]
        public void ASavedLoginTheServiceNoLongerServesEndsOnTheLoginScreenWhetherInDateOrExpired()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn();
                // With the flag set, the saved login from the first sign-in is refused at restart
                // and the app falls back to the login screen.
                app.Backend.UpdateRequired = true;

                app.Restart();
                app.WaitFor("loginButton");
                Assert.Null(app.Device.Find("bottom_navigation"));

                app.Backend.UpdateRequired = false;
                app.Backend.TokenLifetime = TimeSpan.FromSeconds(2);
                app.SignIn();
                // Sleeping as long as the two-second token lifetime leaves the saved token
                // expired, so the tap below has to refresh it, and that refresh meets the update
                // flag.
                Thread.Sleep(2000);
                app.Backend.UpdateRequired = true;
                app.Device.TapItem("curatedChannelsRecyclerView", 0);
                app.WaitFor("loginButton");
                Assert.True(app.Device.WaitIdle());
                Assert.Equal(Message("MandatoryUpdateTitle"), app.Text("alertTitle"));
                Assert.Null(app.Device.Find("bottom_navigation"));

                app.Device.Tap("button1");
                app.Backend.UpdateRequired = false;
                app.SignIn();
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ATokenRefreshAnsweredUpgradeRequiredAsksForTheMandatoryUpdate(bool updateRequired)
        {
            using (var app = new AppOnPhone())
            {
                // The token comes straight from the backend, not through the UI; the JToken is
                // turned back into JSON text so JsonConvert can bind it to Token.
                var token = JsonConvert.DeserializeObject<Token>(app.Call(HttpMethod.Post, "oauth/token", null, new { username = "demo@mail.example", password = "demopassword" }).ToString());
                var tokenManager = Resolver.Resolve<ITokenManager>();
                var asked = false;
                tokenManager.OnMandatoryUpdate += (sender, e) => asked = true;
                app.Backend.UpdateRequired = updateRequired;

                var refreshed = Task.Run(() => tokenManager.RefreshToken(token)).Result;

                Assert.Equal(updateRequired, asked);
                // For true the event fires and RefreshToken returns null; for false neither
                // happens and a token comes back.
                Assert.Equal(updateRequired, refreshed == null);
            }
        }

        [Fact]
        public void APremiumChannelListsThePaymentMethodsOfItsPackagesAndIsNeverPaidForHere()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn();
                var subscriptions = Resolver.Resolve<ISubscriptionManager>();
                var channel = new Channel { Id = "1380" };

                var methods = Task.Run(() => subscriptions.SubscriptionPayment(channel)).Result.PaymentMethods;
                Assert.Equal(new[] { (1, 4.5, 30), (2, 45.0, 365) }, methods.Select(m => (m.PaymentMethod, m.Price, m.SubscriptionDays)));
                Assert.False(Task.Run(() => subscriptions.SubscribePremiumChannel(channel, "+21620123456", methods[0])).Result);
                // A fresh token reads the account from the backend; its empty Packages shows the
                // refused subscription left nothing behind.
                Assert.Empty(app.Call(HttpMethod.Get, "api/account/user", app.Token("demo@mail.example", "demopassword"))["Packages"]);
            }
        }

        [Fact]
        public void ThePasswordChangesOnlyWithTheOldOne()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn();
                var users = Resolver.Resolve<IRegistrationManager>();

                // ChangePassword takes the new password first and the old one second; with a wrong
                // old one, the original login must still work.
                Task.Run(() => users.ChangePassword("newpassword", "wrongpassword")).Wait();
                Assert.NotNull(app.Token("demo@mail.example", "demopassword"));
                Task.Run(() => users.ChangePassword("newpassword", "demopassword")).Wait();
                Assert.NotNull(app.Token("demo@mail.example", "newpassword"));
                // A failed token request comes back from Call as a JSON null rather than an
                // exception, so the old password is checked by the result's type.
                Assert.Equal(JTokenType.Null, app.Call(HttpMethod.Post, "oauth/token", null, new { username = "demo@mail.example", password = "demopassword" }).Type);
            }
        }

        static string Message(string key)
        {
            return Resolver.Resolve<ILocalize>().GetString(key);
        }
    }
}
