/*
 * Hosts the app's single main activity, whose subclasses supply the API keys, string resources and
 * color file. OnCreate sets up the service container, resolves and configures the shared managers,
 * wires Facebook, Google and Branch sign-in and deep-link callbacks, and then shows the login
 * fragment. Navigation is done by swapping fragments in the MainPageDroid and fullpostFrame
 * containers, and much of the state lives in static DroidApplication fields shared with other
 * screens. OnBackPressed, OnActivityResult and the event handlers read that state to choose a
 * screen, route sign-in results, or force a logout that clears every fragment and returns to
 * login.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Gms.AppInvite;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using BranchXamarinSDK;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.ShareLink;
using DividerItemDecoration = Android.Support.V7.Widget.DividerItemDecoration;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.Managers;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.Services.Analytics;
using Bellalix.Services.Droid.AudioPlayerServices;
using Bellalix.Services.Droid.PushNotifications;
using Bellalix.Services.PushNotifications;
using Bellalix.Services.Player;
using Bellalix.Services.Player.Droid;
using Bellalix.Utils.Droid.AppMessage;
using Bellalix.Utils.Droid.Tools;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Java.IO;
using Mivalor.Droid.Operations;
using Mivalor.Droid.ViewControllers.ChannelList;
using Mivalor.Droid.ViewControllers.MusicList;
using Mivalor.Droid.ViewControllers.MyChannels;
using Mivalor.Droid.ViewControllers.OnBoarding;
using Mivalor.Droid.ViewControllers.OnBoarding.CreateEditChannel;
using Mivalor.Droid.ViewControllers.OnBoarding.Login;
using Mivalor.Droid.ViewControllers.OnBoarding.SocialMedia;
using Mivalor.Droid.ViewControllers.PhoneNumber;
using Mivalor.Droid.ViewControllers.TimelineView;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Logic;
using Mivalor.Logic.Share;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DownloadManager;
using Mivalor.Logic.GPSLogic;
using Mivalor.Logic.Premium;
using Mivalor.Logic.SessionLogic;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.OnBoarding.Login;
using Mivalor.ViewControllers.PhoneNumber;
using Mivalor.ViewControllers.Settings;
using Plugin.Permissions;

using Bellalix.Channels.Logic;
using Newtonsoft.Json;
using XLabs.Ioc;
using Xamarin.Facebook;
using Xamarin.Facebook.AppEvents;
using Xamarin.Facebook.Login;
using Mivalor.Droid.ViewControllers.TuneMojiViewerViewController;
using System.Timers;
using Bellalix.Models;
using HockeyApp.Android;
using HockeyApp.Android.Utils;

namespace Mivalor.Droid
{
    /// <summary>
    /// Implements IBranchSessionInterface so Branch can report deep-link session results back
    /// through InitSessionComplete and SessionRequestError.
    /// </summary>
    public abstract class MainActivity : AppCompatActivity, IBranchSessionInterface
    {
        #region Api Keys
        /// <summary>
        /// Subclasses return the app's keys. This one is used both as the server client id for the
        /// Google auth code and as the id-token audience in InitGoogleApiClient.
        /// </summary>
        protected abstract string GetGoogleApiToken();
        protected abstract string GetCrashApiToken();
        protected abstract string GetBranchApiToken();
        protected abstract string GetAnalyticsId();
        protected abstract string GetPushNotificationsId();
        protected abstract string GetFacebookAppId();
        protected abstract string GetTwitterConsumerKey();
        protected abstract string GetTwitterConsumerSecret();
        #endregion
        /// <summary>
        /// Facebook callback manager created in InitFacebookCallback. OnActivityResult forwards
        /// every result to it, so it must exist before any activity result arrives.
        /// </summary>
        ICallbackManager callbackManager;
        IAudioPlayerRegistrationManager audioPlayerRegistrationManager;
        private ISessionManager sessionManager;
        IDataManager dataManager;
        IMessagingManager messagingCenter;
        ILocalize localize;
        IUserDialogs userDialogs;
        IParseXmlColor parseXmlColor;
        IAuxiliarMethods auxiliarMethods;
        IGpsManager gpsManager;
        ITokenManager tokenManager;
        ICacheLogicManager cacheManager;
        ISocialLogin socialLogin;
        IDownloadManagerLogic downloadManagerLogic;
        IPremiumLogicManager premiumLogicManager;
        /// <summary>
        /// Called in OnCreate after DroidRegistrationManager.Register and before ResolveServices,
        /// so app-specific registrations are in the container before anything is resolved.
        /// </summary>
        protected abstract void RegisterAppSpecificLogic();
        /// <summary>
        /// Handed to the localize service in InitServices. Every localized alert text in this class
        /// is looked up through it.
        /// </summary>
        protected abstract System.Resources.ResourceManager GetStringResources();
        /// <summary>
        /// Stream passed once to the color parser's SetUp during InitServices.
        /// </summary>
        protected abstract System.IO.Stream GetColorFile();
        /// <summary>
        /// Raised for every activity result whose code is Ok, whatever the request code, with the
        /// returned intent as the argument.
        /// </summary>
        public EventHandler<Intent> OnUpdateImageProfile;
        /// <summary>
        /// Raised with a Google SocialConnection (id token plus server auth code) when a sign-in
        /// result with request code GoogleSignIn succeeds.
        /// </summary>
        public EventHandler<SocialConnection> googleSignIn;
        IShareLinkParser shareLinkParser;
        GoogleApiClient mGoogleApiClient;
        /// <summary>
        /// Request code compared against requestCode in OnActivityResult to pick out Google sign-in
        /// results.
        /// </summary>
        const int GoogleSignIn = 9001;
        /// <summary>
        /// Holds the most recent 200 ms polling timer started by CloseOtherViewsIfNeeded.
        /// </summary>
        System.Timers.Timer deleteFragmentTimer;

        #region Constructor

        protected override void OnCreate(Bundle bundle)
        {
            // The order below matters: services are registered, then resolved, then configured,
            // and only after that are the callbacks and the first screen set up.
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.MainPageDroid);
            RequestedOrientation = ScreenOrientation.Portrait;
            // Published first because InitServices, the fragment transactions and the UI-thread
            // helpers all go through DroidApplication.currentActivity.
            Droid.DroidApplication.currentActivity = this;

            // Static social credentials are set before registration so the Facebook and Twitter
            // connection code can read them when it is resolved.
            FacebookData.AppId = GetFacebookAppId();
            TwitterData.ConsumerKey = GetTwitterConsumerKey();
            TwitterData.ConsumerSecret = GetTwitterConsumerSecret();

            DroidRegistrationManager.Register();
            RegisterAppSpecificLogic();
            ResolveServices();
            InitServices();
            SetSizes();
            RegistrationEvents();
            InitFacebookCallback();
            InitGoogleApiClient();
            CheckIfAlreadyEntered();
            // Subscribed after CheckIfAlreadyEntered. Any session logout then clears the views and
            // dismisses the player through Logout.
            sessionManager.OnLogout += Logout;
        }

        #endregion

        #region Life Cycle Events

        protected override void OnResume()
        {
            base.OnResume();
            // Reports an app activation to Facebook App Events on each return to the foreground.
            AppEventsLogger.ActivateApp(this);
        }

        protected override void OnPause()
        {
            // Pauses each kind of video playback that may be active, so nothing keeps playing once
            // the activity leaves the foreground.
            base.OnPause();
            if (DroidApplication.youtubeListener != null)
            {
                DroidApplication.youtubeListener.Pause();
            }
            if (DroidApplication.fullPostView?.videoPlayerController != null)
            {
                DroidApplication.fullPostView.videoPlayerController.Pause();
            }
            if (DroidApplication.videoPlayerController != null)
            {
                DroidApplication.videoPlayerController.Pause();
            }

        }

        protected override void OnDestroy()
        {
            // While a player view exists, playback analytics are sent and the player is dismissed
            // before the activity is torn down.
            if (DroidApplication.viewPlayer != null)
            {
                ((AudioPlayer)((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).AudioPlayer()).SendAnalyticsInfo();
                DroidApplication.viewPlayer.CheckStatusAndDismissPlayerIfNeeded();
            }
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // While a YouTube video plays in full screen the press is swallowed completely and no
            // navigation happens.
            if (DroidApplication.youtubeListener != null && DroidApplication.youtubeListener.IsPlaying() && DroidApplication.youtubeListener.IsFullScreen())
            {
                return;
            }
            var fragment = DroidApplication.currentActivity.SupportFragmentManager.FindFragmentById(Resource.Id.MainPageDroid);
            // The phone-number screen reports result 0 and closes, but there is no return, so the
            // checks below still run for the same press.
            if (fragment is EnterPhoneNumberViewController)
            {
                ((EnterPhoneNumberViewController)fragment).SendResultBack(0);
                ((EnterPhoneNumberViewController)fragment).Close();
            }
            // The edit-profile screen handles back itself, and the press ends there.
            if (fragment is EditProfileChannelViewController)
            {
                ((EditProfileChannelViewController)fragment).OnBackButton();
                return;
            }
            // Index of the most recently added fragment. It is -1 when the manager holds no
            // fragments, and then this block is skipped.
            var lastFragmentRemaining = DroidApplication.currentActivity.SupportFragmentManager.Fragments.Count - 1;
            if (lastFragmentRemaining >= 0)
            {
                var fragmentInContainer = DroidApplication.currentActivity.SupportFragmentManager.Fragments[lastFragmentRemaining];
                // Going back from channel creation removes that screen and puts a new login view
                // in MainPageDroid, on the back stack.
                if (fragmentInContainer is CreateChannelViewController)
                {
                    DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Remove(fragmentInContainer).CommitAllowingStateLoss();
                    var loginView = Resolver.Resolve<ILoginViewController>();
                    DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                    .Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)loginView).AddToBackStack(null).CommitAllowingStateLoss();
                    return;
                }
                if (fragmentInContainer is LoginViewController)
                {
                    // The default back handling runs twice for this one press, so two steps are
                    // taken back from the login screen.
                    base.OnBackPressed();
                    base.OnBackPressed();
                    return;
                }
                else if (fragmentInContainer is WebFragment)
                {
                    DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                    return;
                }
                else if (fragmentInContainer is ChannelListViewController)
                {
                    DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                    return;
                }
                else if (fragmentInContainer is Mivalor.Droid.ViewControllers.TuneMojiViewerViewController.TuneMojiViewerViewController)
                {
                    base.OnBackPressed();
                    return;
                }
            }
            // The fragment in the full-post frame decides the remaining cases.
            var lastFragment = DroidApplication.currentActivity.SupportFragmentManager.FindFragmentById(Resource.Id.fullpostFrame);
            // On the timeline or my-channels screen, a full-screen player is collapsed to the mini
            // player first, and that alone uses up the press.
            if (lastFragment is TimeLineViewController || lastFragment is MyChannelsViewController)
            {
                if (this.MinimizeViewPlayerIfNecessary())
                {
                    return;
                }
            }
            // With exactly one back-stack entry, the music list gets its own handling. Anything
            // else takes one default step back.
            if (DroidApplication.currentActivity.SupportFragmentManager.BackStackEntryCount == 1)
            {
                if (lastFragment is MusicListViewController)
                {
                    this.ManageViewPlayerMinimizationAndUpdateMusicListViewControler(lastFragment);
                    return;
                }
                base.OnBackPressed();
                return;
            }

            // With an empty back stack the default handling below can leave the activity, so the
            // player is dismissed and the main view controller's events are removed first.
            if (DroidApplication.viewPlayer != null && DroidApplication.currentActivity.SupportFragmentManager.BackStackEntryCount == 0)
            {
                DroidApplication.viewPlayer.CheckStatusAndDismissPlayerIfNeeded();
                DroidApplication.mainViewController?.RemoveEvents();
            }

            if (lastFragment is MusicListViewController)
            {
                this.ManageViewPlayerMinimizationAndUpdateMusicListViewControler(lastFragment);
                return;
            }

            base.OnBackPressed();
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Replaces the activity's Intent so that later reads of Intent see the newest launch
            // intent rather than the first one.
            Intent = intent;
        }

        public override void StartActivity(Intent intent)
        {
            // ACTION_VIEW intents whose data starts with "http" (so https as well) open in an
            // in-app WebFragment that slides up into fullpostFrame, instead of starting another
            // activity.
            if (Android.Text.TextUtils.Equals(intent.Action, Intent.ActionView) && intent.DataString != null && intent.DataString.StartsWith("http"))
            {
                var webFragment = new WebFragment(intent.DataString, false);
                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                .SetCustomAnimations(Resource.Animation.slide_in_up, Resource.Animation.slide_in_down, Resource.Animation.slide_out_down, Resource.Animation.slide_out_up).Add(Resource.Id.fullpostFrame, webFragment)
                                .AddToBackStack(null).CommitAllowingStateLoss();
                return;
            }
            // An intent whose scheme equals this literal is dropped without starting anything.
            // Every other intent goes to the platform.
            if (intent.Scheme != "{\"parentid\"")
            {
                base.StartActivity(intent);
            }
        }

        #endregion

        #region Orientation changes
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Turning to landscape puts a playing YouTube video into full screen and switches full
            // posts to landscape layout. Any other orientation switches them back.
            if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                if (DroidApplication.youtubeListener != null && DroidApplication.youtubeListener.IsPlaying())
                {
                    DroidApplication.youtubeListener.SetFullScreen(true);
                }
                DroidApplication.ChangeOrientationFullPosts(true);
                return;
            }
            DroidApplication.ChangeOrientationFullPosts(false);
        }
        #endregion

        #region User Permissions
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Builds an int copy of the results in which each entry is Granted or Denied.
            int[] grantResultsInt = new int[grantResults.Length];
            for (int count = 0; count < grantResults.Length; count++)
            {
                grantResultsInt[count] = grantResults[count] == Android.Content.PM.Permission.Granted ? (int)Android.Content.PM.Permission.Granted : (int)Android.Content.PM.Permission.Denied;
            }
            // Passes the original enum results to Plugin.Permissions, which completes the pending
            // permission request.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        #endregion

        #region Events
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The checks below do not exclude each other, so one result can reach several
            // handlers.
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok && OnUpdateImageProfile != null)
            {
                OnUpdateImageProfile(this, data);
            }
            // -1 is the integer value of Result.Ok on Android. A successful result with request
            // code 0 is read as an app-invite send, and the invitation ids are logged.
            if (requestCode == 0 && (int)resultCode == -1)
            {
                string[] ids = AppInviteInvitation.GetInvitationIds((int)resultCode, data);
                System.Console.WriteLine("TAG", "onActivityResult: sent invitation " + ids);
            }
            // Lets the Facebook SDK pick out its own login results. It needs callbackManager from
            // InitFacebookCallback.
            callbackManager.OnActivityResult(requestCode, (int)resultCode, data);

            if (requestCode == GoogleSignIn)
            {
                // Only a successful Google result is turned into a SocialConnection. A failed or
                // cancelled sign-in raises nothing.
                GoogleSignInResult result = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
                if (result.IsSuccess)
                {
                    GoogleSignInAccount acct = result.SignInAccount;
                    var authCode = acct.ServerAuthCode;
                    var socialConnection = new SocialConnection { Provider = "Google", Token = acct.IdToken, AuthCode = authCode };
                    if (googleSignIn != null)
                    {
                        googleSignIn(this, socialConnection);
                    }
                }
            }

        }
        #endregion

        #region Methods
        protected virtual void ProcessDataLoaded()
        {
            // Adds the create-channel screen to MainPageDroid without a back-stack entry.
            // Subclasses may override this.
            var createChannelView = Resolver.Resolve<ICreateChannelViewController>();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                            .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)createChannelView).CommitAllowingStateLoss();
        }

        private void InitGoogleApiClient()
        {
            // The status is stored on DroidApplication so other screens can check Play Services
            // availability.
            DroidApplication.googlePlayServicesStatus = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(this);
            // Without usable Play Services, the user gets an alert asking to update or install
            // them, and the method returns before any client is built. mGoogleApiClient stays
            // unset in that case.
            if (DroidApplication.googlePlayServicesStatus != ConnectionResult.Success)
            {
                if (DroidApplication.googlePlayServicesStatus == ConnectionResult.ServiceVersionUpdateRequired)
                {
                    userDialogs.Alert(Resolver.Resolve<ILocalize>().GetString("PlayServiceUpdate"));
                }
                else
                {
                    userDialogs.Alert(Resolver.Resolve<ILocalize>().GetString("PlayServiceDownload"));
                }
                return;
            }

            // Asks for profile, email, Google+ login and YouTube scopes. It also asks for a server
            // auth code, with the refresh-token flag set to true, and an id token, both for the
            // same client id.
            var googleSignInOptions = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
                                                             .RequestScopes(new Scope("profile"), new Scope("email"), new Scope("https://www.googleapis.com/auth/plus.login"), new Scope("https://www.googleapis.com/auth/youtube"))
                                                             .RequestServerAuthCode(GetGoogleApiToken(), true)
                                                             .RequestIdToken(GetGoogleApiToken()).Build();
            mGoogleApiClient = new GoogleApiClient.Builder(this)
               .AddApi(AppInviteClass.API)
               .AddApi(Auth.GOOGLE_SIGN_IN_API, googleSignInOptions)
               .AddScope(new Scope("profile"))
               .AddScope(new Scope("email"))
               .AddScope(new Scope("https://www.googleapis.com/auth/plus.login"))
               .AddScope(new Scope("https://www.googleapis.com/auth/youtube"))
               .Build();
            // The client is connected right away and then shared through DroidApplication and
            // SocialLogin, which start the sign-in flows that come back in OnActivityResult.
            mGoogleApiClient.Connect();
            DroidApplication.mGoogleApiClient = mGoogleApiClient;
            ((SocialLogin)socialLogin).SetGoogleApi(mGoogleApiClient);
        }

        private void RegistrationEvents()
        {
            // Unsubscribing before subscribing means a repeat call leaves exactly one handler on
            // each event.
            this.tokenManager.OnMandatoryUpdate -= this.OnMandatoryUpdate;
            this.tokenManager.OnMandatoryUpdate += this.OnMandatoryUpdate;

            this.messagingCenter.OnOpenNotification -= this.OnPushOpened;
            this.messagingCenter.OnOpenNotification += this.OnPushOpened;
        }

        private void ResolveServices()
        {
            // Needs DroidRegistrationManager.Register and RegisterAppSpecificLogic to have run, as
            // they do earlier in OnCreate.
            this.audioPlayerRegistrationManager = Resolver.Resolve<IAudioPlayerRegistrationManager>();
            this.sessionManager = Resolver.Resolve<ISessionManager>();
            this.dataManager = Resolver.Resolve<IDataManager>();
            this.messagingCenter = Resolver.Resolve<IMessagingManager>();
            this.localize = Resolver.Resolve<ILocalize>();
            this.userDialogs = Resolver.Resolve<IUserDialogs>();
            this.tokenManager = Resolver.Resolve<ITokenManager>();
            this.parseXmlColor = Resolver.Resolve<IParseXmlColor>();
            this.auxiliarMethods = Resolver.Resolve<IAuxiliarMethods>();
            this.gpsManager = Resolver.Resolve<IGpsManager>();
            this.cacheManager = Resolver.Resolve<ICacheLogicManager>();
            this.socialLogin = Resolver.Resolve<ISocialLogin>();
            this.shareLinkParser = Resolver.Resolve<IShareLinkParser>();
            // Analytics is set up right after it is resolved, using the application context and
            // the subclass's analytics id.
            Resolver.Resolve<IAnalyticsManager>().SetUp(this.ApplicationContext, GetAnalyticsId());
            this.premiumLogicManager = Resolver.Resolve<IPremiumLogicManager>();
            // The expiry handlers offer to open the phone-number screen.
            this.premiumLogicManager.OnPackagePremiumExpired += this.OnPackagePremiumExpired;
            this.premiumLogicManager.OnPackageTrialExpired += this.OnPackageTrialExpired;
            this.downloadManagerLogic = Resolver.Resolve<IDownloadManagerLogic>();
        }


        private void InitServices()
        {
            ((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).InitAudioPlayerService();
            ((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).OnAudioPlayerActivated += delegate
            {
                ((AudioPlayer)((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).AudioPlayer()).SetServicesContext(DroidApplication.currentActivity);
                ((AudioPlayer)((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).AudioPlayer()).SetResourcesForNotification(Resource.Layout.notification_layout_big, Resource.Id.imageView, Resource.Drawable.player_actionbar_play, Resource.Id.title, Resource.Id.detail, Resource.Id.nextbuttontrack, Resource.Id.prevbutton, Resource.Id.playpausebutton, Resource.Drawable.ic_play_light, Resource.Drawable.ic_play, Resource.Drawable.ic_pause);
                // When a stream quality is saved, Low selects the "96" bit rate. Any other saved
                // value selects "256". With nothing saved the player keeps its own default.
                if (!string.IsNullOrWhiteSpace(Settings.StreamQuality))
                {
                    if (Settings.StreamQuality == AudioQualityType.Low.ToString())
                    {
                        ((AudioPlayer)((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).AudioPlayer()).SetBitRate("96");
                    }
                    else
                    {
                        ((AudioPlayer)((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).AudioPlayer()).SetBitRate("256");
                    }
                }
            };
            // If the player already exists at start-up, it is given the activity context now,
            // since the activation handler above only runs on a later activation.
            if (((AudioPlayer)((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).AudioPlayer()) != null)
            {
                ((AudioPlayer)((AudioPlayerRegistrationManager)this.audioPlayerRegistrationManager).AudioPlayer()).SetServicesContext(DroidApplication.currentActivity);
            }           
            ((UserDialogs)userDialogs).SetActivity(DroidApplication.currentActivity);
            ((UserDialogs)userDialogs).SetStyle(Resource.Style.Theme_AppCompat_Light_Dialog);
            ((MessagingManager)messagingCenter).Init(GetPushNotificationsId());
            // Registers crash reporting with the subclass token. Debug is the log level for the
            // crash library.
            CrashManager.Register(this, GetCrashApiToken(), new CrashManagerAndroidListener());
            HockeyLog.LogLevel = (int)Android.Util.LogPriority.Debug;
            var context = this.ApplicationContext;
            var manager = context.PackageManager;
            var info = manager.GetPackageInfo(context.PackageName, 0);
            ((SocialLogin)socialLogin).SetActivity(this);
            // Must be set before any localize.GetString call, including the Play Services alerts
            // in InitGoogleApiClient, which runs after this.
            localize.SetResourceManager(GetStringResources());
            parseXmlColor.SetUp(GetColorFile());
            ((AuxiliarMethods)auxiliarMethods).SetActivity(this);
            // Version string is the version name, a dot, then the version code. For example, name
            // "2.1" and code 40 give "2.1.40".
            auxiliarMethods.CurrentVersion = this.ApplicationContext.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName + "." + this.ApplicationContext.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;
            cacheManager.Load();
            // Starts the Branch session with this activity as the listener for InitSessionComplete
            // and SessionRequestError.
            BranchAndroid.Init(this, GetBranchApiToken(), this);
            // Downloads are cached in a "downloadedMusic" folder on external storage, and the
            // folder is created if it does not exist.
            File cacheFolder = new File(Android.OS.Environment.ExternalStorageDirectory+"/downloadedMusic");

            if (!cacheFolder.Exists())
            {
                cacheFolder.Mkdirs();
            }

            downloadManagerLogic.SetCacheFolder(cacheFolder.Path);

            // Finished downloads go to the personal documents folder.
            downloadManagerLogic.SetDestinationFolder(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
        }

        private void InitFacebookCallback()
        {
            // The SDK is initialized and given the app id before the callback manager is created
            // and registered.
            FacebookSdk.SdkInitialize(this.ApplicationContext);
            FacebookSdk.ApplicationId = GetFacebookAppId();
            callbackManager = CallbackManagerFactory.Create();
            // A successful login stores the current access token through UpdateUI. A cancel logs
            // Facebook out. Errors are ignored.
            var facebookCallback = new FacebookCallback<LoginResult>
            {
                HandleSuccess = loginResult => UpdateUI(),
                HandleCancel = () => socialLogin.LogoutFacebook(),
                HandleError = loginError => { }
            };
            LoginManager.Instance.RegisterCallback(callbackManager, facebookCallback);
        }

        private void UpdateUI()
        {
            // Does nothing when the SDK has no current access token. Otherwise the token goes to
            // SocialLogin as a Facebook SocialConnection.
            if (AccessToken.CurrentAccessToken != null)
            {
                var socialDataFacebook = new SocialConnection { Provider = "Facebook", Token = AccessToken.CurrentAccessToken.Token };

                ((SocialLogin)socialLogin).SetSocialAccount(socialDataFacebook);
            }
        }

        private void SetSizes()
        {
            Display display = this.WindowManager.DefaultDisplay;
            var size = new Point();
            // Reads the display size in pixels into size.
            display.GetSize(size);
            App.ScreenWidth = Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density;
            App.ScreenHeight = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
            // App.ScreenWidth and ScreenHeight end up as the pixel size from GetSize.
            App.ScreenWidth = size.X;
            App.ScreenHeight = size.Y;
            // The status bar height comes from the system "status_bar_height" dimension. It is
            // only set when the platform has that resource, which gives an id above 0.
            var statusBarHeightResourceId = this.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (statusBarHeightResourceId > 0)
            {
                App.StatusBarHeight = this.Resources.GetDimensionPixelSize(statusBarHeightResourceId);
            }
            // Width in pixels of 312 density-independent units scaled by 0.76. At density 2 this
            // is 312 × 2 × 0.76 = 474.24, stored as 474.
            DroidApplication.widthFirstItemMultiNetwork = (int)(312f * Resources.DisplayMetrics.Density * .76f);
            // Keeps the screen on from API level 19 upward. Older versions skip it.
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            }
        }

        void CheckIfAlreadyEntered()
        {
            // Whatever the session state, the first screen added is a fresh login view in
            // MainPageDroid, with no back-stack entry.
            var loginView = Resolver.Resolve<ILoginViewController>();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                            .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)loginView).CommitAllowingStateLoss();

        }

        #region Evento de actualizaciones
        void OnError(object sender, EventArgs e)
        {
            // Runs on the UI thread because the caller may be on another thread. It adds a login
            // view on top of MainPageDroid.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                var loginView = Resolver.Resolve<ILoginViewController>();
                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                            .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)loginView).CommitAllowingStateLoss();
            });
        }
        void OnMandatoryUpdate(object sender, EventArgs e)
        {
            // A required update is treated as a forced logout. Its localized title and message are
            // shown on the UI thread.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                OnKickOutMainThread(localize.GetString("MandatoryUpdateTitle"), localize.GetString("MandatoryUpdateMessage"));
            });
        }
        void OnKickOutMainThread(string title, string description)
        {
            // The canLogout flag lets a kick-out run only while it is true. It is cleared here, so
            // repeat events are ignored until other code sets it back.
            if (DroidApplication.canLogout)
            {
                // The alert goes up first. Then the full-screen progress bar covers the screen
                // while fragments are cleared, and only after that is the session logged out.
                userDialogs.Alert(description, title, string.Empty);
                DroidApplication.ShowProgressBarFullScreen();
                CloseOtherViewsIfNeeded();
                DroidApplication.canLogout = false;
                sessionManager.EnableLogout();
                sessionManager.Logout();
            }
        }

        private void CloseOtherViewsIfNeeded()
        {
            // Fragments are deleted on the UI thread. The timer then polls every 200 ms until the
            // back stack is empty, because the deletion completes asynchronously.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                DroidApplication.DeleteAllFragments();
            });
            deleteFragmentTimer = new System.Timers.Timer(200);
            deleteFragmentTimer.Elapsed += EndTimerCallback;
            deleteFragmentTimer.Start();
        }

        private void EndTimerCallback(object sender, ElapsedEventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // Enabled is checked because ticks already queued can still arrive after Stop.
                // Once the back stack is empty, the timer stops, the progress bar is hidden and
                // MainPageDroid is replaced with a login view.
                if (((System.Timers.Timer)sender).Enabled && DroidApplication.currentActivity.SupportFragmentManager.BackStackEntryCount == 0)
                {
                    ((System.Timers.Timer)sender).Stop();
                    DroidApplication.HideProgressBarFullScreen();
                    DroidApplication.showProgressBar = false;
                    var loginView = Resolver.Resolve<ILoginViewController>();
                    DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                             .Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)loginView).CommitAllowingStateLoss();
                }
            });
        }

        private void Logout(object sender, EventArgs e)
        {
            this.CloseOtherViewsIfNeeded();
            DroidApplication.viewPlayer?.CheckStatusAndDismissPlayerIfNeeded();
        }

        private void UpdateInfoInMusicListViewController(Android.Support.V4.App.Fragment fragmentInContainer)
        {
            // The music list returns true when it handled back itself. Otherwise the activity's
            // default back handling runs.
            if (!((MusicListViewController)fragmentInContainer).OnBackPressed())
            {
                base.OnBackPressed();
            }
        }

        private bool MinimizeViewPlayerIfNecessary()
        {
            // Returns true only when the full player was open and has now been collapsed to the
            // mini player. Callers then treat the back press as used up.
            var answer = false;
            if (DroidApplication.viewPlayer != null && DroidApplication.viewPlayer.IsFullPlayerOpen())
            {
                DroidApplication.viewPlayer.ShowMiniPlayer();
                answer = true;
            }
            return answer;
        }

        private void ManageViewPlayerMinimizationAndUpdateMusicListViewControler(Android.Support.V4.App.Fragment fragmentInContainer)
        {
            // Collapsing the player takes priority. The music list only sees the press when no
            // full player is open.
            if (this.MinimizeViewPlayerIfNecessary())
            {
                return;
            }
            this.UpdateInfoInMusicListViewController(fragmentInContainer);
        }

        private void OnPushOpened(object sender, string pushInformation)
        {
            // Every backslash is removed before parsing. For example, {\"id\":5} becomes {"id":5}.
            var unscapedPushInformation = pushInformation.Replace("\\", "");
            shareLinkParser.Parse(unscapedPushInformation);
        }

        private void OnPackagePremiumExpired(object sender, EventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // Both expiry alerts offer to go now, which opens the phone-number screen, or
                // later, which just closes the alert.
                userDialogs.AlertWithCancel(localize.GetString("PremiumEnded"), string.Empty, localize.GetString("GoNow"), localize.GetString("GoLater"), GoEnterPhoneNumber);
            });
        }

        private void OnPackageTrialExpired(object sender, EventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                userDialogs.AlertWithCancel(localize.GetString("TrialExpired"), string.Empty, localize.GetString("GoNow"), localize.GetString("GoLater"), GoEnterPhoneNumber);
            });
        }

        private void GoEnterPhoneNumber()
        {
            // The phone-number screen is added over MainPageDroid with a back-stack entry, so back
            // can return from it.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                var enterPhoneNumberView = Resolver.Resolve<IEnterPhoneNumberViewController>();
                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                .AddToBackStack(null).Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)enterPhoneNumberView)
                                .CommitAllowingStateLoss();
            });
        }

        public async void InitSessionComplete(Dictionary<string, object> data)
        {
            // Only link data with more than two entries that includes the canonical identifier is
            // handled. Other sessions are ignored.
            if (data.Count > 2 && data.ContainsKey("$canonical_identifier"))
            {
                var unscapedPushInformation = data["$canonical_identifier"].ToString().Replace("\\", "");
                var tryGet = 0;
                // If the identifier parses as a ShareModel, it is handled as a shared link. Any
                // exception from either call, including one from Parse, sends it to the e-mail
                // confirmation path below.
                try
                {
                    JsonConvert.DeserializeObject<ShareModel>(unscapedPushInformation);
                    shareLinkParser.Parse(unscapedPushInformation);
                }
                catch
                {
                    tryGet = 1;
                }
                if (tryGet == 1 && !string.IsNullOrEmpty(unscapedPushInformation))
                {
                    if (!string.IsNullOrEmpty(unscapedPushInformation))
                    {
                        DroidApplication.ShowProgressBarFullScreen();
                        try
                        {
                            // The identifier is read as a JSON string and sent as the mail
                            // confirmation value. Failures are only logged, and the progress bar
                            // is hidden in every case.
                            await Resolver.Resolve<IRegistrationManager>().ConfirmMail(JsonConvert.DeserializeObject<string>(unscapedPushInformation));
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }
                        finally
                        {
                            DroidApplication.HideProgressBarFullScreen();
                        }
                    }
                    // With no saved session or username, the top back-stack entry is popped and
                    // the sign-in view replaces MainPageDroid, with the stored email filled in
                    // when there is one.
                    if (Settings.Session == null || string.IsNullOrEmpty(Settings.Session.Username))
                    {
                        var signinView = Resolver.Resolve<ISignInViewController>();
                        if (!string.IsNullOrEmpty(Droid.DroidApplication.email))
                        { 
                            signinView.SetEmail(Droid.DroidApplication.email);
                        }
                        DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                        DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                            .Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)signinView).AddToBackStack(null)
                                            .CommitAllowingStateLoss();
                    }
                }
            }
        }

        public void SessionRequestError(BranchError error)
        {
            // Branch session failures are only written to the console, so the activity goes on
            // without link data.
            System.Console.WriteLine("Branch session initialization error: " + error.ErrorCode);
            System.Console.WriteLine(error.ErrorMessage);
        }

        #endregion
        #endregion
    }
}
