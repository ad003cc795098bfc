/*
 * Sign-up tests go from the registration form to the check-email screen, then open the
 * confirmation link the backend issued, read through CodeFor, to reach sign-in. The backend's
 * Output lines are used to count the confirmation emails it sent, each line starting with CONFIRM
 * and the address.
 */
using System.Linq;
using Mivalor.Logic.DataLogic;
using XLabs.Ioc;
using Xunit;
using static SelvaVik.Tests.Jobs.Onboarding.Steps;

namespace SelvaVik.Tests.Jobs.Onboarding
{
    [Collection("Resolver")]
    public class SignUpTests
    {
        [Fact]
        public void SignUpConfirmWithTheLinkSignInAndLandOnDiscoveryWithAProfileChannel()
        {
            using (var app = new AppOnPhone())
            {
                app.SignUp("ann@mail.com", "secret123");
                app.WaitFor("ResendEmailButton");
                Assert.Equal(Message("CheckEmailScreemLabelTitle"), app.Text("textViewTitle"));

                app.Device.OpenLink(app.Backend.CodeFor("ann@mail.com"));
                app.WaitFor("forgotButton");
                Assert.Equal("ann@mail.com", app.Text("editTextEmail"));
                app.Device.Type("editTextPassword", "secret123");
                app.Device.Tap("OnBoardButton");

                app.WaitFor("bottom_navigation");
                Assert.Equal("Discovery", app.Text("title_text_view_id"));
                Assert.Contains("selvavik", app.DiscoveryTexts());
                // The expected profile name is the part of the email before the at sign, and a
                // channel of that name is the one the listener owns.
                Assert.Equal("ann", Resolver.Resolve<IDataManager>().Profile.Name);
                var mine = app.MyChannels(app.PasswordToken("ann@mail.com", "secret123"));
                Assert.Contains(mine, c => (string)c["Name"] == "ann" && (string)c["SubscriptionType"] == "Owned");
                // Besides the owned channel, the new account already follows channel 1350.
                Assert.Contains(mine, c => (int)c["Id"] == 1350 && (string)c["SubscriptionType"] == "Following");
            }
        }

        [Fact]
        public void TheConfirmationLinkOpensTheClosedAppOnSignIn()
        {
            using (var app = new AppOnPhone())
            {
                app.SignUp("ann@mail.com", "secret123");
                app.WaitFor("ResendEmailButton");
                // Back is pressed until no activity is left, which closes the app, so the link
                // below has to open it from nothing.
                while (app.Device.Activity != null)
                {
                    app.Device.Back();
                }

                app.Device.OpenLink(app.Backend.CodeFor("ann@mail.com"));
                app.WaitFor("forgotButton");
                Assert.Equal("ann@mail.com", app.Text("editTextEmail"));
                // A token for the new password shows the link confirmed the account even though
                // the app was closed.
                Assert.NotNull(app.PasswordToken("ann@mail.com", "secret123"));
            }
        }

        [Fact]
        public void ResendSendsAnotherConfirmationEmail()
        {
            using (var app = new AppOnPhone())
            {
                app.SignUp("ann@mail.com", "secret123");
                app.Device.Tap("ResendEmailButton");

                Assert.Equal(Message("CheckEmailScreemLabelTitle"), app.Text("message"));
                // Two CONFIRM lines for the address: one from sign-up and one from the resend.
                Assert.Equal(2, app.Backend.Output.Count(line => line.StartsWith("CONFIRM ann@mail.com")));
            }
        }

        [Theory]
        [InlineData("ann.mail.com", "secret123", "SignupEmailFormat")]
        [InlineData("ann@mail.com", "short", "ForgotPasswordFormatError")]
        public void SignUpRefusesAMalformedEmailOrAShortPassword(string email, string password, string alert)
        {
            using (var app = new AppOnPhone())
            {
                app.SignUp(email, password);

                Assert.Equal(Message(alert), app.Text("message"));
                Assert.Null(app.Device.Find("ResendEmailButton"));
                // No CONFIRM line at all means the refused form never reached the backend's
                // confirmation step.
                Assert.DoesNotContain(app.Backend.Output, line => line.StartsWith("CONFIRM"));
            }
        }
    }
}
