/*
 * Builds a fresh Ninject kernel with the app's logic registered on top of test doubles. It makes
 * that kernel the global Resolver and the KernelContainer kernel, so code that looks services up
 * statically sees the same container. Each Start replaces the previous container and resets
 * settings, so tests that use it share the Resolver collection. Host services go to a TestHost or
 * a Device, and device services the tests don't exercise are bound to InertProxy instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Bellalix.Channels.Logic;
using Bellalix.ServerConnection;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.Managers.SocialMedia;
using Bellalix.ServerConnection.Operations;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.Services;
using Bellalix.Services.AppSettingsServices;
using Bellalix.Services.Analytics;
using Bellalix.Services.Download;
using Bellalix.Services.MediaServices;
using Bellalix.Services.Player.AudioPlayerServices;
using Bellalix.Services.PushNotifications;
using Bellalix.Services.SecurityServices;
using Bellalix.Services.ShareService;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Mivalor.Logic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Ninject;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using SelvaVik.Logic;
using SelvaVik.Logic.Factory;
using SelvaVik.Tests.Services;
using XLabs.Ioc;
using XLabs.Ioc.Ninject;
using XLabs.Platform.Services;
using ISocialLogin = Bellalix.ServerConnection.Operations.ISocialLogin;

namespace SelvaVik.Tests.Logic
{
    // The container built in the order of Mivalor.Droid.DroidRegistrationManager and SelvaVik's MainActivity,
    // with the device's services replaced by small doubles.
    public static class LogicContainer
    {
        public static StandardKernel Start(string serverUrl = null, Device device = null)
        {
            // The data directory is chosen once per process: the first call picks a unique
            // temporary folder and later calls keep it.
            if (Environment.GetEnvironmentVariable("SELVAVIK_DATA_DIR") == null)
            {
                Environment.SetEnvironmentVariable("SELVAVIK_DATA_DIR", Path.Combine(Path.GetTempPath(), "selvavik-logic-" + Guid.NewGuid().ToString("N")));
            }

            // Settings are reset on every call so that stored values from one test do not reach
            // the next.
            Settings.ResetSettings();
            Environment.SetEnvironmentVariable("SELVAVIK_SERVER_URL", serverUrl ?? "http://127.0.0.1:" + FakeBackend.FreePort());
            // Setting an environment variable to null removes it from the process environment.
            Environment.SetEnvironmentVariable("SELVAVIK_SOCIAL_URL", null);
            // A caller that wants to inspect alerts passes its own Device; otherwise a new one is
            // used.
            device = device ?? new Device();
            var host = new TestHost();
            var kernel = new StandardKernel();
            // The registration managers called below without a kernel argument can only reach a
            // container through these globals, so both are set before any registration.
            Resolver.ResetResolver(new NinjectContainer(kernel).GetResolver());
            KernelContainer.StandardKernel = kernel;

            new Tests.Models.UtilsRegistration().SetUp(kernel);
            kernel.Bind<ILogService>().ToConstant(host);
            kernel.Bind<ILocalize>().ToConstant(device);
            kernel.Bind<IConsoleWriter>().ToConstant(host);
            Inert<IAuxiliarMethods>(kernel);
            Inert<Bellalix.Utils.Tools.IDataComparer>(kernel);
            Inert<ISharedTimer>(kernel);
            // This is the Bellalix.Utils.Tools ISocialLogin. The alias at the top makes plain
            // ISocialLogin the ServerConnection.Operations one, which is made inert further down.
            Inert<Bellalix.Utils.Tools.ISocialLogin>(kernel);

            kernel.Bind<INetwork>().ToConstant(host);
            kernel.Bind<IAnalyticsManager>().ToConstant(host);
            kernel.Bind<IEncripterService>().To<EncripterService>().InSingletonScope();
            kernel.Bind<IKeyService>().To<KeyService>().InSingletonScope();
            Inert<IMessagingManager>(kernel);
            Inert<IMediaStorage>(kernel);
            Inert<IImageEditor<object>>(kernel);
            Inert<IVideoEditor<object, object>>(kernel);
            Inert<IDownloadService>(kernel);
            Inert<IShareService>(kernel);
            Inert<IAudioPlayer>(kernel);
            Inert<IAppSettings>(kernel);

            kernel.Bind<IFileStreamCreator>().ToConstant(host);
            // Server-connection services are registered after the host and inert device services
            // above, and before the test social managers below.
            ServerConnectionRegistrationManager.Register(kernel);
            Inert<ISocialLogin>(kernel);
            // The test managers extend the real ones but make Login a no-op. Ninject builds them
            // from the container's log, social-login and analytics services.
            kernel.Bind<IFacebookManager>().To<TestFacebookManager>();
            kernel.Bind<IInstagramManager>().To<TestInstagramManager>();
            kernel.Bind<ITwitterManager>().To<TestTwitterManager>();

            // LogicRegistrationManager and CommonRegistrationManager run here, and SelvaVik's own
            // registration runs last, after the bindings in between.
            LogicRegistrationManager.Register();
            CommonRegistrationManager.Register();
            // Bound as a constant, so every resolution shares the one CrossGeolocator.Current
            // instance.
            kernel.Bind<IGeolocator>().ToConstant(CrossGeolocator.Current);
            kernel.Bind<IChannelContentUploader>().To<ChannelContentUploader<object, object>>().InSingletonScope();
            kernel.Bind<IUserDialogs>().ToConstant(device);

            SelvaVikLogicRegistrationManager.Register();
            return kernel;
        }

        private static void Inert<T>(StandardKernel kernel)
            where T : class
        {
            // Each inert service is a single DispatchProxy instance shared by all resolutions, and
            // every call on it lands in InertProxy.Invoke.
            kernel.Bind<T>().ToConstant(DispatchProxy.Create<T, InertProxy>());
        }
    }

    // A device service that does nothing: void calls return, tasks complete, values are their defaults.
    public class InertProxy : DispatchProxy
    {
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            // The return value is built from the declared return type alone; the arguments are
            // ignored.
            var type = targetMethod.ReturnType;
            if (type == typeof(Task))
            {
                return Task.CompletedTask;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var result = type.GetGenericArguments()[0];
                // Task.FromResult is made generic by reflection because the result type is known
                // only at run time. Task<bool> completes with false, and Task<string> completes
                // with null.
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result)
                    .Invoke(null, new[] { result.IsValueType ? Activator.CreateInstance(result) : null });
            }

            // void and reference types give null, and other value types give their default, such
            // as 0 for int.
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }

    // The screen's dialogs and the app's strings (SelvaVik.Logic's AppResources).
    public class Device : IUserDialogs, ILocalize
    {
        /// <summary>
        /// Starts with the app's resource strings, which SetResourceManager can replace.
        /// </summary>
        private ResourceManager resources = StringsFactory.GetResourceManager();

        /// <summary>
        /// Each alert's message is recorded in order. Nothing is shown and no ok or cancel callback
        /// is run.
        /// </summary>
        public List<string> Alerts { get; } = new List<string>();

        public void Alert(string message, string title = null, string okstring = null, string cancelString = null, Action okAction = null, Action cancelAction = null, double? duration = null)
        {
            Alerts.Add(message);
        }

        public void Alert(double duration, string message, string title = null)
        {
            Alerts.Add(message);
        }

        public void AlertWithCancel(string message, string title, string okstring = null, string cancelString = null, Action okAction = null, Action cancelAction = null)
        {
            Alerts.Add(message);
        }

        public void DismissAlert()
        {
        }

        /// <summary>
        /// Lookups use the invariant culture, so the neutral resource strings are returned.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.InvariantCulture;

        public void SetResourceManager(ResourceManager resourceManager)
        {
            resources = resourceManager;
        }

        /// <summary>
        /// A missing key yields an empty string instead of null.
        /// </summary>
        public string GetString(string name) => resources.GetString(name, GetCurrentCultureInfo()) ?? string.Empty;

        public string GetLocaleWithRegion() => "en-US";
    }

    public class TestFacebookManager : FacebookManager
    {
        public TestFacebookManager(ILogService logService, ISocialLogin socialLogin, IAnalyticsManager analyticsManager)
            : base(logService, socialLogin, analyticsManager)
        {
        }

        /// <summary>
        /// Does nothing, so no Facebook sign-in window opens during tests.
        /// </summary>
        public override void Login(object channelWindowRenderer)
        {
        }
    }

    public class TestInstagramManager : InstagramManager
    {
        public TestInstagramManager(ILogService logService, ISocialLogin socialLogin, IAnalyticsManager analyticsManager)
            : base(logService, socialLogin, analyticsManager)
        {
        }

        /// <summary>
        /// Does nothing, so no Instagram sign-in window opens during tests.
        /// </summary>
        public override void Login(object channelWindowRenderer)
        {
        }
    }

    public class TestTwitterManager : TwitterManager
    {
        public TestTwitterManager(ITwitterContextRetriever contextRetriever, ITwitterUserTimelineGetter timelineGetter, ITwitterErrorManager errorManager,
            IRetweetsGetter retweetsGetter, ILogService logService, ISocialLogin socialLogin, ITwitterSearch twitterSearch, IAnalyticsManager analyticsManager)
            : base(contextRetriever, timelineGetter, errorManager, retweetsGetter, logService, socialLogin, twitterSearch, analyticsManager)
        {
        }

        /// <summary>
        /// Does nothing, so no Twitter sign-in window opens during tests.
        /// </summary>
        public override void Login(object channelWindowRenderer)
        {
        }
    }
}
