using System;
using System.IO;
using System.Threading;
using BackendStandIn;
using Phone;
using XLabs.Ioc;

namespace SelvaVik.Tests.Jobs
{
    // The app installed fresh on the phone stand-in, against the backend stand-in on a free loopback port.
    public sealed class AppOnPhone : IDisposable
    {
        public AppOnPhone()
        {
            Backend = Backend.Start(0, Path.Combine(AppContext.BaseDirectory, "catalogue.json"));
            Environment.SetEnvironmentVariable("SELVAVIK_DATA_DIR", Path.Combine(Path.GetTempPath(), "selvavik-phone-" + Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("SELVAVIK_SERVER_URL", Backend.BaseUrl.ToString());
            Environment.SetEnvironmentVariable("SELVAVIK_SOCIAL_URL", Backend.BaseUrl + "social");
            Resolver.ResetResolver();
            Device = new Device();
            Device.Start();
        }

        public Backend Backend { get; }

        public Device Device { get; }

        /// <summary>Runs the app until the view is on screen, as a person waits for it.</summary>
        public void WaitFor(string id)
        {
            var end = DateTime.UtcNow + Device.Timeout;
            while (Device.Find(id) == null && DateTime.UtcNow < end)
            {
                Device.WaitIdle();
            }
            Device.WaitIdle();
        }

        public string Text(string id)
        {
            return Device.Find<Android.Widget.TextView>(id)?.Text;
        }

        public void Dispose()
        {
            var uiContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            Backend.Stop();
            SynchronizationContext.SetSynchronizationContext(uiContext);
        }
    }
}
