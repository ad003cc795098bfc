using Xunit;

namespace SelvaVik.Tests.Jobs
{
    [Collection("Resolver")]
    public class StartTests
    {
        [Fact]
        public void AppStartsOnTheLoginScreenAndLogInLeadsToTheEmailAndPasswordScreen()
        {
            using (var app = new AppOnPhone())
            {
                app.WaitFor("registerButton");
                Assert.Equal("Log in", app.Text("loginButton"));
                Assert.Equal("Register", app.Text("registerButton"));

                app.Device.Tap("loginButton");
                foreach (var button in new[] { "facebooIcon", "googleIcon", "twitterIcon", "emailIcon" })
                {
                    Assert.NotNull(app.Device.Find(button));
                }
                Assert.Null(app.Device.Find("loginButton"));

                app.Device.Tap("emailIcon");
                Assert.NotNull(app.Device.Find("editTextEmail"));
                Assert.NotNull(app.Device.Find("editTextPassword"));
                Assert.Equal("Log in", app.Text("OnBoardButton"));
            }
        }
    }
}
