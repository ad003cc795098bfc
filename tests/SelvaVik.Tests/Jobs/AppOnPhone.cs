using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BackendStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Phone;
using XLabs.Ioc;

namespace SelvaVik.Tests.Jobs
{
    // The app installed fresh on the phone stand-in, against the backend stand-in on a free loopback port.
    public sealed class AppOnPhone : IDisposable
    {
        public AppOnPhone()
        {
            // Port 0 lets the backend take any free port. The catalogue is read from the test
            // output folder.
            Backend = Backend.Start(0, Path.Combine(AppContext.BaseDirectory, "catalogue.json"));
            // A new data folder for each instance, so no test sees another's stored state. Restart
            // keeps it because the variable is not changed.
            Environment.SetEnvironmentVariable("SELVAVIK_DATA_DIR", Path.Combine(Path.GetTempPath(), "selvavik-phone-" + Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("SELVAVIK_SERVER_URL", Backend.BaseUrl.ToString());
            Environment.SetEnvironmentVariable("SELVAVIK_SOCIAL_URL", Backend.BaseUrl + "social");
            // Cleared before the device starts, so the app does not pick up the previous test's
            // container or statics.
            NewProcess();
            Device = new Device();
            Device.Start();
        }

        public Backend Backend { get; }

        public Device Device { get; }

        /// <summary>Runs the app until the view is on screen, as a person waits for it.</summary>
        public void WaitFor(string id)
        {
            var end = DateTime.UtcNow + Device.Timeout;
            // Gives up silently at Device.Timeout. A view that never appears then fails at the
            // caller's next step.
            while (Device.Find(id) == null && DateTime.UtcNow < end)
            {
                Device.WaitIdle();
            }
            // One more idle wait after the view appears, so work started by showing it can finish.
            Device.WaitIdle();
        }

        /// <summary>Starts the app again on the same phone, its data kept, as after the system ended it.</summary>
        public void Restart()
        {
            NewProcess();
            Device.Start();
        }

        public string Text(string id)
        {
            return Device.Find<Android.Widget.TextView>(id)?.Text;
        }

        // What a new process of the app starts without: the container and the app's static state.
        static void NewProcess()
        {
            Resolver.ResetResolver();
            // Every static field that can be written goes back to its default. Constants cannot be
            // set, and readonly fields keep their first value.
            foreach (var field in typeof(Mivalor.Droid.DroidApplication).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                // Value types get their zero value, for example 0 or false; reference types get
                // null.
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }

        // Off the UI thread: the device's UI context would hold the awaits.
        public JToken Call(HttpMethod method, string path, string token, object body = null)
        {
            return Task.Run(async () =>
            {
                using (var http = new HttpClient { BaseAddress = Backend.BaseUrl })
                {
                    var request = new HttpRequestMessage(method, path);
                    if (token != null)
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }
                    if (body != null)
                    {
                        request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    }
                    var response = await http.SendAsync(request);
                    // Answers only the Data part of the envelope. A body that is not JSON throws
                    // here.
                    return JObject.Parse(await response.Content.ReadAsStringAsync())["Data"];
                }
            }).Result;
        }

        public void Dispose()
        {
            // The UI context is taken off while the backend stops, so that work is not queued on
            // it. It is put back afterwards for code that follows on this thread.
            var uiContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            Backend.Stop();
            SynchronizationContext.SetSynchronizationContext(uiContext);
        }
    }
}
