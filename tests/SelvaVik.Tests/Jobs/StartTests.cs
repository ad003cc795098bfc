/*
 * Starts the app on a phone and checks two things. The first is the start screen's buttons and the
 * path from Log in to the email and password form. The second is that the Ninject kernel the app
 * filled resolves every binding it holds, with the SelvaVik login view controller bound for the
 * login screen.
 */
using System.Linq;
using System.Reflection;
using Bellalix.Services;
using Ninject;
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
                // After the tap the Log in button is gone, which shows that the screen changed
                // rather than gaining icons.
                Assert.Null(app.Device.Find("loginButton"));

                app.Device.Tap("emailIcon");
                Assert.NotNull(app.Device.Find("editTextEmail"));
                Assert.NotNull(app.Device.Find("editTextPassword"));
                Assert.Equal("Log in", app.Text("OnBoardButton"));
            }
        }

        [Fact]
        public void EveryInterfaceTheAppBindsResolvesOnceItHasStarted()
        {
            using (var app = new AppOnPhone())
            {
                var kernel = KernelContainer.StandardKernel;
                // StandardKernel exposes no public list of its bindings, so its private bindings
                // field is read by reflection. Each entry's Service and Name are then read the
                // same way.
                var bindings = ((System.Collections.IEnumerable)typeof(StandardKernel).GetField("bindings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kernel)).Cast<object>().ToList();
                var unresolved = bindings.Select(b => (Service: (System.Type)b.GetType().GetProperty("Service").GetValue(b), Name: (string)b.GetType().GetProperty("Name").GetValue(b)))
                    .Where(b => kernel.Get(b.Service, b.Name) == null).Select(b => b.Service.Name);
                Assert.Empty(unresolved);
                Assert.IsType<SelvaVik.Droid.ViewControllers.OnBoarding.LoginSelvaVikViewController>(kernel.Get<Mivalor.ViewControllers.OnBoarding.ILoginViewController>());
            }
        }
    }
}
