/*
 * Sign-in tests run the app through its login screens and check the result on screen, in the
 * session and against the backend. Restarts check what the app keeps between launches: a saved
 * login reopens Discovery, while a logout sends the app back to the register screen.
 */
using Mivalor.Logic.SessionLogic;
using XLabs.Ioc;
using Xunit;
using static SelvaVik.Tests.Jobs.Onboarding.Steps;

namespace SelvaVik.Tests.Jobs.Onboarding
{
    [Collection("Resolver")]
    public class SignInTests
    {
        [Fact]
        public void TheSavedLoginOpensDiscoveryWhenTheAppStartsAgain()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn("demo@mail.example", "demopassword");
                app.WaitFor("bottom_navigation");

                app.Restart();
                app.WaitFor("bottom_navigation");
                Assert.Equal("Discovery", app.Text("title_text_view_id"));
                Assert.Contains("selvavik", app.DiscoveryTexts());
                Assert.Null(app.Device.Find("registerButton"));
            }
        }

        [Theory]
        [InlineData("demo@mail.example", "wrongpassword")]
        [InlineData("nobody@mail.com", "demopassword")]
        public void WrongCredentialsShowAnAlertAndKeepTheSignInScreen(string email, string password)
        {
            using (var app = new AppOnPhone())
            {
                // An unknown email and a wrong password both end in the same generic alert, and no
                // token is stored in settings.
                app.SignIn(email, password);

                Assert.Equal(Message("SomethingWentWrong"), app.Text("message"));
                Assert.NotNull(app.Device.Find("forgotButton"));
                Assert.Null(Mivalor.Logic.Settings.Token);
            }
        }

        [Fact]
        public void ForgotPasswordSetsTheNewPasswordOnceTheEmailedLinkIsOpened()
        {
            using (var app = new AppOnPhone())
            {
                app.Register("ann@mail.com", "secret123");
                app.OpenEmailForm("loginButton");
                app.Device.Tap("forgotButton");
                app.Device.Type("editTextEmail", "ann@mail.com");
                app.Device.Type("editTextPassword", "newsecret1");
                // The new password is sent with the reset request and used again once the emailed
                // link is opened below.
                app.Device.Tap("reSendButton");
                Assert.Equal(Message("ForgotPasswordOkMessage"), app.Text("message"));
                app.Device.Tap("button1");

                // CodeFor gives the link the backend issued for the email; after it is opened, the
                // form signs in with the new password and the old one no longer yields a token.
                app.Device.OpenLink(app.Backend.CodeFor("ann@mail.com"));
                app.FillEmailForm("ann@mail.com", "newsecret1");
                app.WaitFor("bottom_navigation");
                Assert.Null(app.PasswordToken("ann@mail.com", "secret123"));
            }
        }

        [Fact]
        public void LogOutReturnsToTheLoginScreenAndForgetsTheLogin()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn("demo@mail.example", "demopassword");
                app.WaitFor("bottom_navigation");
                // A welcome dialog follows sign-in and is dismissed before the settings button is
                // tapped.
                Assert.Equal(Message("WellComeMessage"), app.Text("message"));
                app.Device.Tap("button1");
                app.Device.Tap("settings_image_button_id");
                app.Device.Tap("logout_button");
                app.Device.Tap("button1");

                app.WaitFor("registerButton");
                Assert.Null(app.Device.Find("bottom_navigation"));
                Assert.Null(Resolver.Resolve<ISessionManager>().Session);
                // After a restart the app still shows the register screen, so the dropped login is
                // not reloaded at launch.
                app.Restart();
                app.WaitFor("registerButton");
                Assert.Null(app.Device.Find("bottom_navigation"));
            }
        }
    }
}
