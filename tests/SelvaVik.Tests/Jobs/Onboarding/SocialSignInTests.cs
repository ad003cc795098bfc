/*
 * Drives the start screen through each social button, then checks through the backend's API that
 * the signed-in account exists. Its username must carry the provider's prefix, it must own a
 * channel and it must follow channel 1350. The API checks run only after bottom_navigation
 * appears, so they read the account that the screen sign-in produced.
 */
using Xunit;

namespace SelvaVik.Tests.Jobs.Onboarding
{
    [Collection("Resolver")]
    public class SocialSignInTests
    {
        [Theory]
        [InlineData("facebooIcon", "Facebook", "FB_")]
        [InlineData("googleIcon", "Google", "GO_")]
        [InlineData("twitterIcon", "Twitter", "TW_")]
        public void ContinueWithASocialAccountOpensDiscoveryWithAProfileChannel(string button, string provider, string prefix)
        {
            using (var app = new AppOnPhone())
            {
                app.WaitFor("registerButton");
                app.Device.Tap("loginButton");
                app.Device.Tap(button);

                app.WaitFor("bottom_navigation");
                Assert.Contains("selvavik", app.DiscoveryTexts());
                var token = app.SocialToken(provider);
                Assert.Equal(prefix + StandIns.SignIn.User, (string)app.Account(token)["Username"]);
                var mine = app.MyChannels(token);
                Assert.Contains(mine, c => (string)c["SubscriptionType"] == "Owned");
                // Both checks search the same list: one channel must be owned, and the one with Id
                // 1350 must be followed.
                Assert.Contains(mine, c => (int)c["Id"] == 1350 && (string)c["SubscriptionType"] == "Following");
            }
        }
    }
}
