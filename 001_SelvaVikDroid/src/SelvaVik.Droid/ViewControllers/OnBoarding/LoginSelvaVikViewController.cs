/*
 * Runs the app's login screen. At startup it plays the intro video and checks for an existing
 * session. It then either loads data or shows the login and register options, no sooner than 3000
 * ms after the check began. Social sign-ins arrive through OnLoadFinish, which detaches itself
 * from whichever source raised it, logs in with the returned connection, registers subscriptions
 * for new users and then loads data. Loading goes through LoadData, or through the base class's
 * timer when the cache isn't ready. OnDataLoaded ends the flow by opening the main view.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Util;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Mivalor.Droid.ViewControllers.OnBoarding.Login;
using Mivalor.Droid.Views.OnBoarding.Login;
using Mivalor.Logic;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.Premium;
using Mivalor.Logic.SessionLogic;
using Mivalor.ViewControllers.OnBoarding;
using XLabs.Ioc;

namespace SelvaVik.Droid.ViewControllers.OnBoarding
{
    public class LoginSelvaVikViewController : LoginViewController
    {
        /// <summary>
        /// These services are held by this subclass and set in the constructor. serverDataLoader
        /// and premiumLogicManager are not passed to the base constructor.
        /// </summary>
        readonly IServerDataLoader serverDataLoader;
        readonly ISessionManager sessionManager;
        readonly IPremiumLogicManager premiumLogicManager;
        readonly ILocalize localize;
        readonly ICacheLogicManager cacheLogicManager;
        readonly IOfflineManager offlineManager;
        INetworkChecker networkChecker;

        public LoginSelvaVikViewController(ISocialLogin socialLogin, IDataManager dataManager, IUserDialogs userDialog, ILoginViewManager loginViewManager, IOfflineManager offlineManager, IServerDataLoader serverDataLoader, ISessionManager sessionManager, IPremiumLogicManager premiumLogicManager, ILocalize localize, ICacheLogicManager cacheLogicManager) : base(socialLogin, dataManager, userDialog, loginViewManager, offlineManager, sessionManager, localize, cacheLogicManager)
        {
            this.serverDataLoader = serverDataLoader;
            this.sessionManager = sessionManager;
            this.premiumLogicManager = premiumLogicManager;
            this.localize = localize;
            this.cacheLogicManager = cacheLogicManager;
            this.offlineManager = offlineManager;
        }

        /// <summary>
        /// Both handlers are removed before the profile is examined, so the result is handled once
        /// per subscription whether it opens the main view or shows an alert.
        /// </summary>
        protected override void OnDataLoaded(object sender, EventArgs e)
        {
            dataManager.OnError -= OnError;
            dataManager.OnDataLoaded -= OnDataLoaded;
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                // A profile whose Id is the string "0" does not open the main view and triggers
                // the alert instead. A null profile does nothing.
                if (dataManager.Profile != null && dataManager.Profile.Id != "0")
                {
                    DroidApplication.DeleteAllFragments();
                    DroidApplication.LoadMainViewController();
                }
                else if (dataManager.Profile != null)
                {
                    userDialog.Alert(localize.GetString("SomethingWentWrong"));
                }
            });
        }

        /// <summary>
        /// The session check runs on a thread-pool task so the video keeps playing. time1 is taken
        /// before the video starts and is used to measure the minimum wait.
        /// </summary>
        protected override void CheckIfAlreadyEntered()
        {
            var time1 = DateTime.UtcNow;
            loginView.PlayVideo();
            Task.Run(async () =>
            {
                dataManager.Init();
                if (await sessionManager.IsLogged())
                {
                    if (cacheLogicManager.IsReady())
                    {
                        LoadData();
                    }
                    else
                    {
                        // When the cache isn't ready, the base class's timer is started instead of
                        // loading now.
                        timer.Start();
                    }
                }
                else
                {
                    // With no session, offline storage is set up and its cache cleared before the
                    // login options appear.
                    offlineManager.SetUp();
                    offlineManager.ClearCache();
                    var time = DateTime.UtcNow;
                    // Pads the wait to 3000 ms from time1. If the session check and cache work
                    // took 1200 ms, delay is 1800. If they took 3500 ms, delay is -500 and no wait
                    // happens.
                    var delay = 3000 - (int)time.Subtract(time1).TotalMilliseconds;
                    if (delay > 0)
                        await Task.Delay(delay);
                    loginView.AnimationShowLoginAndRegister();
                }
            });
        }

        protected override async void OnLoadFinish(object o, SocialConnection currentSocialConnection)
        {
            // The sender decides which event is unhooked: the SocialLoginViewModel's, or else the
            // main activity's googleSignIn delegate and socialLogin.OnLoged. Unhooking first stops
            // a repeated event from starting a second login.
            if (o.GetType() == typeof(SocialLoginViewModel))
            {
                ((SocialLoginViewModel)o).OnLoadFinish -= OnLoadFinish;
            }
            else
            {
                if (((MainActivity)DroidApplication.currentActivity).googleSignIn != null)
                {
                    ((MainActivity)DroidApplication.currentActivity).googleSignIn -= OnLoadFinish;
                }
                socialLogin.OnLoged -= OnLoadFinish;
            }

            // A null connection stops here, with the handlers already removed.
            if (currentSocialConnection != null)
            {
                socialConnection = currentSocialConnection;
                loginView.ActivateProgressBar();
                bool islogged = await loginViewManager.Login(socialConnection, true);
                // New-user subscription work runs before islogged is checked, so it depends only
                // on the token's NewUser flag.
                if (Mivalor.Logic.Settings.Token != null && Mivalor.Logic.Settings.Token.AccessToken != null && Mivalor.Logic.Settings.Token.NewUser)
                {
                    await Resolver.Resolve<IConnectionChannelsManager>().AddSubscriptions("1350");
                    // Maps the provider string to a network type. Facebook and Twitter match the
                    // enum names through ToString, and Google matches the literal "Google". Any
                    // other provider keeps the Facebook default.
                    SocialNetworkTypes socialNetworkType = SocialNetworkTypes.Facebook;
                    var type = SocialNetworkTypes.Facebook;
                    if (type.ToString() == currentSocialConnection.Provider)
                    {
                        socialNetworkType = SocialNetworkTypes.Facebook;
                    }
                    else
                    {
                        type = SocialNetworkTypes.Twitter;
                        if (type.ToString() == currentSocialConnection.Provider)
                        {
                            socialNetworkType = SocialNetworkTypes.Twitter;
                        }
                        else if ("Google" == currentSocialConnection.Provider)
                        {
                            socialNetworkType = SocialNetworkTypes.Google;
                        }
                    }
                    await Resolver.Resolve<IConnectionChannelsManager>().AddSubscriptionSocialMedia(socialNetworkType);
                }
                if (islogged)
                {
                    loginView.ActivateProgressBar();
                    if (cacheLogicManager.IsReady())
                    {
                        LoadData();
                    }
                    else
                    {
                        timer.Start();
                    }
                }
                else
                {
                    loginView.DesActivateProgressBar();
                    // A failed login turns off the progress bar and shows a localized generic
                    // error, passing two empty strings.
                    userDialog.Alert(Resolver.Resolve<ILocalize>().GetString("LoginGenericErrorMessage"), string.Empty, string.Empty);
                }
            }
        }
    }
}
