/*
 * Test infrastructure for the server-connection tests. A test creates a FakeBackend with a
 * function that chooses the reply for each request, passes its Url to ServicesContainer.Start,
 * resolves a manager from the returned kernel and calls it. It then inspects FakeBackend.Requests
 * to see exactly what went over the wire. TestHost fills in the device-facing services with fixed
 * answers, so only the HTTP traffic varies between tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Bellalix.Models.Analytics.Music;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Models.Views;
using Bellalix.ServerConnection;
using Bellalix.ServerConnection.Operations;
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Ninject;
using XLabs.Ioc;
using XLabs.Ioc.Ninject;
using XLabs.Platform.Services;

namespace SelvaVik.Tests.Services
{
    /// <summary>
    /// Holds one recorded request, copied out of HttpListener so tests can read it after the
    /// response is sent.
    /// </summary>
    public class Received
    {
        public string Method { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// This is the request's own header collection, so a missing header reads as null.
        /// </summary>
        public NameValueCollection Headers { get; set; }

        public string ContentType { get; set; }

        public string Body { get; set; }
    }

    // A loopback HTTP endpoint on a free port that records each request and answers with the test's function.
    public sealed class FakeBackend : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Chooses the status code and body for each request, and runs on the background serving
        /// task.
        /// </summary>
        private readonly Func<Received, (int Status, string Body)> answer;

        public FakeBackend(Func<Received, (int Status, string Body)> answer)
        {
            this.answer = answer;
            // HttpListener prefixes must end with "/", so Url keeps the trailing slash.
            Url = $"http://127.0.0.1:{FreePort()}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Serving runs on a background task, so the constructor returns as soon as the
            // listener has started.
            Task.Run(Serve);
        }

        public string Url { get; }

        /// <summary>
        /// Serve adds to this list before answering, so once a test's awaited call has its
        /// response, the matching entry is already present.
        /// </summary>
        public List<Received> Requests { get; } = new List<Received>();

        /// <summary>
        /// Binding port 0 lets the system pick an unused port, which is read back and released. The
        /// connection tests also use it to get a port where nothing listens.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            // Closing makes the pending GetContextAsync throw, which ends the Serve loop through
            // the catch below.
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Any failure while waiting for a request ends serving instead of surfacing on
                    // the background task.
                    return;
                }

                var received = new Received
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.PathAndQuery,
                    Headers = context.Request.Headers,
                    ContentType = context.Request.ContentType,
                    Body = new StreamReader(context.Request.InputStream).ReadToEnd()
                };
                lock (Requests)
                {
                    Requests.Add(received);
                }

                var (status, body) = answer(received);
                // A null body from the answer function is sent as an empty response.
                var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                // The status is set before writing the body, because the headers go out with the
                // first bytes written.
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing the response completes it and returns control to the client.
                context.Response.Close();
            }
        }
    }

    // The container as the app builds it for the server connection, with the device's services replaced by TestHost.
    public static class ServicesContainer
    {
        /// <summary>
        /// socialUrl defaults to null, and setting an environment variable to null removes it from
        /// the process. The variables are set before any registration happens.
        /// </summary>
        public static StandardKernel Start(string serverUrl, string socialUrl = null)
        {
            Environment.SetEnvironmentVariable("SELVAVIK_SERVER_URL", serverUrl);
            Environment.SetEnvironmentVariable("SELVAVIK_SOCIAL_URL", socialUrl);
            var kernel = new StandardKernel();
            Resolver.ResetResolver(new NinjectContainer(kernel).GetResolver());
            // One TestHost instance is bound as a constant for all seven device interfaces, so
            // each resolves to the same object.
            var host = new TestHost();
            kernel.Bind<INetwork>().ToConstant(host);
            kernel.Bind<IUserDialogs>().ToConstant(host);
            kernel.Bind<ILocalize>().ToConstant(host);
            kernel.Bind<ILogService>().ToConstant(host);
            kernel.Bind<IAnalyticsManager>().ToConstant(host);
            kernel.Bind<IConsoleWriter>().ToConstant(host);
            kernel.Bind<IFileStreamCreator>().ToConstant(host);
            // NetworkChecker is the real class, created by the kernel on each resolve.
            kernel.Bind<INetworkChecker>().To<NetworkChecker>();
            // The server-connection registrations run last, after the device bindings they may
            // depend on.
            ServerConnectionRegistrationManager.Register(kernel);
            return kernel;
        }
    }

    /// <summary>
    /// Every member does nothing or returns a fixed value: Wi-Fi reachability, the invariant
    /// culture, "en-US", and the key itself as localized text.
    /// </summary>
    public class TestHost : INetwork, IUserDialogs, ILocalize, ILogService, IAnalyticsManager, IConsoleWriter, IFileStreamCreator
    {
        /// <summary>
        /// Never raised, since reachability here does not change.
        /// </summary>
        public event Action<NetworkStatus> ReachabilityChanged;

        public string AttachmentDisposition => "attachment";

        public NetworkStatus InternetConnectionStatus() => NetworkStatus.ReachableViaWiFiNetwork;

        /// <summary>
        /// Opens the named file for reading, so code given a local path reads the real file.
        /// </summary>
        public Stream Create(string filename) => File.OpenRead(filename);

        public void Alert(string message, string title = null, string okstring = null, string cancelString = null, Action okAction = null, Action cancelAction = null, double? duration = null) { }

        public void Alert(double duration, string message, string title = null) { }

        public void AlertWithCancel(string message, string title, string okstring = null, string cancelString = null, Action okAction = null, Action cancelAction = null) { }

        public void DismissAlert() { }

        /// <summary>
        /// The invariant culture makes decimal numbers format with a dot, e.g. 41.5.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.InvariantCulture;

        public void SetResourceManager(ResourceManager resourceManager) { }

        /// <summary>
        /// Returns the key unchanged, so any localized text equals its resource name.
        /// </summary>
        public string GetString(string name) => name;

        public string GetLocaleWithRegion() => "en-US";

        public void Report(string message, string url = "") { }

        public void Report(Exception ex, string url = "") { }

        public void Identify(string user, IDictionary<string, string> tableInfo) { }

        public void SetUp(object analyticsInstace, string id) { }

        public void SetUserId(string id) { }

        public void LogScreen(string screenName, string className, object activity = null) { }

        public void LogChannel(Channel channel) { }

        public void LogTunemoji(TuneMoji tunemoji) { }

        public void LogPost(PostBase post) { }

        public void LogCategory(Category category) { }

        public void LogSearch(string text) { }

        public void LogTrackPlay(PlayTrackAnalytics playTrackStrem) { }

        public void LogTimestamp(string url, string request, int index, DateTime start) { }

        public void SetInfo(string userId, string countryCode = null) { }

        public void Write(string text) { }
    }
}
