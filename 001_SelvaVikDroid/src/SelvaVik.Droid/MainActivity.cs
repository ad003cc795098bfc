/*
 * Sets up the app's launcher activity on top of the shared base activity. It supplies per-app keys
 * read from Android string resources, a string resource manager and a colors asset stream. It also
 * swaps the shared view-controller bindings in the Ninject kernel for app-specific
 * implementations. The key getters only read resources, while RegisterAppSpecificLogic changes the
 * kernel that every later resolution uses.
 */
using Android.App;
using Android.Content.PM;
using Bellalix.Services;
using Bellalix.Utils.Tools;
using Mivalor.Droid.ViewControllers.OnBoarding.Login;
using Mivalor.ViewControllers.Discovery;
using Mivalor.ViewControllers.Main;
using Mivalor.ViewControllers.MyChannels;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.Search;
using Mivalor.ViewControllers.Settings;
using Ninject;
using SelvaVik.Droid.Utils.Tools;
using SelvaVik.Droid.ViewControllers.Discovery;
using SelvaVik.Droid.ViewControllers.General;
using SelvaVik.Droid.ViewControllers.MyChannels;
using SelvaVik.Droid.ViewControllers.OnBoarding;
using SelvaVik.Droid.ViewControllers.OnBoarding.Login;
using SelvaVik.Droid.ViewControllers.Search;
using SelvaVik.Droid.ViewControllers.Settings;
using SelvaVik.Logic;
using SelvaVik.Logic.Factory;

namespace SelvaVik.Droid
{
    /// <summary>
    /// SingleTask keeps one instance of this activity per task. Listing Orientation and ScreenSize
    /// in ConfigurationChanges sends those changes to the running activity instead of recreating
    /// it. The screen is also locked to portrait.
    /// </summary>
    [Activity(Label = "SelvaVik", MainLauncher = true, Icon = "@drawable/icon", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Mivalor.Droid.MainActivity
    {
        #region Api Keys
        /// <summary>
        /// Each key getter returns the value stored under a string resource id, so changing a key
        /// means editing the app's resources, not this code.
        /// </summary>
        protected override string GetGoogleApiToken()
        {
            return GetString(Resource.String.google_web_client_id);
        }

        protected override string GetCrashApiToken()
        {
            return GetString(Resource.String.hockeyapp_id);
        }

        protected override string GetBranchApiToken()
        {
            return GetString(Resource.String.branch_key);
        }

        protected override string GetAnalyticsId()
        {
            return GetString(Resource.String.analytics_id);
        }

        protected override string GetPushNotificationsId()
        {
            return GetString(Resource.String.onesignal_app_id);
        }

        protected override string GetFacebookAppId()
        {
            return GetString(Resource.String.app_id);
        }

        protected override string GetTwitterConsumerKey()
        {
            return GetString(Resource.String.twitter_consumer_key);
        }

        protected override string GetTwitterConsumerSecret()
        {
            return GetString(Resource.String.twitter_consumer_secret);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the shared logic registration first, then rebinds each view-controller interface on
        /// the same kernel. Each Unbind drops any earlier binding for that interface before the
        /// app-specific Bind. Without it, both bindings would remain and Ninject would find the
        /// request ambiguous.
        /// </summary>
        protected override void RegisterAppSpecificLogic()
        {
            SelvaVikLogicRegistrationManager.Register();
            var kernel = KernelContainer.StandardKernel;
            kernel.Unbind<ILoginViewController>();
            kernel.Bind<ILoginViewController>().To<LoginSelvaVikViewController>();
            kernel.Unbind<ISignInViewController>();
            kernel.Bind<ISignInViewController>().To<SignInViewSelvaVikController>();
            kernel.Unbind<ISignUpViewController>();
            kernel.Bind<ISignUpViewController>().To<SignUpSelvaVikViewController>();
            kernel.Unbind<IMainViewController>();
            kernel.Bind<IMainViewController>().To<MainSelvaVikViewController>();
            kernel.Unbind<IDiscoveryViewController>();
            kernel.Bind<IDiscoveryViewController>().To<DiscoverySelvaVikViewController>();
            kernel.Unbind<ISearchViewController>();
            kernel.Bind<ISearchViewController>().To<SearchSelvaVikViewController>();
            kernel.Unbind<IMyChannelsViewController>();
            kernel.Bind<IMyChannelsViewController>().To<MyChannelsSelvaVikViewController>();
            kernel.Unbind<ISettingsViewController>();
            kernel.Bind<ISettingsViewController>().To<SettingsSelvaVikViewController>();
            kernel.Unbind<IVideoPlayerControllerLogin>();
            kernel.Bind<IVideoPlayerControllerLogin>().To<VideoPlayerSelvaVikControllerLogin>();
            kernel.Unbind<IAuxiliarMethods>();
            // This is the only binding here with singleton scope: every resolution of
            // IAuxiliarMethods shares one instance. The view controllers above use Ninject's
            // default transient scope and get a new instance per request.
            kernel.Bind<IAuxiliarMethods>().To<AuxiliarMethodsForSelvaVik>().InSingletonScope();
        }

        /// <summary>
        /// Supplies the string table from the resource manager factory rather than from Android
        /// string resources.
        /// </summary>
        protected override System.Resources.ResourceManager GetStringResources()
        {
            return StringsFactory.GetResourceManager();
        }

        /// <summary>
        /// Opens the Colors.xml asset and returns the open stream; this method does not dispose it,
        /// so the caller owns it.
        /// </summary>
        protected override System.IO.Stream GetColorFile()
        {
            return Assets.Open("Colors.xml");
        }
        #endregion
    }
}
