/*
 * Runs the login landing screen, a fragment over a video, where the user picks Facebook, Google or
 * Twitter login or moves on to the sign-up or sign-in fragments. On creation, a background task
 * asks ISessionManager whether a session exists. If one does, the task waits for
 * ICacheLogicManager to be ready, polling every 250 ms through a one-shot timer, before calling
 * LoadData. Every social login ends in OnLoadFinish, which logs in through ILoginViewManager and
 * then takes the same cache-wait path. Navigation away needs both the end of the intro animation
 * and the loaded data, and whichever of the two handlers runs second does the routing.
 */
using Android.Gms.Auth.Api;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Mivalor.Droid.ViewController.OnBoarding.SocialMedia;
using Mivalor.Droid.Views.OnBoarding.Login;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.SessionLogic;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.OnBoarding.Login;
using XLabs.Ioc;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace Mivalor.Droid.ViewControllers.OnBoarding.Login
{
	public partial class LoginViewController : Fragment, ILoginViewController
	{
		#region Variables

		protected readonly ISocialLogin socialLogin;
		protected LoginView loginView;
		protected readonly ILoginViewManager loginViewManager;
		protected readonly IDataManager dataManager;
		protected readonly IUserDialogs userDialog;
		public EventHandler OnGooglePressed;
        protected SocialConnection socialConnection;
        private readonly IOfflineManager offlineManager;
		private readonly ISessionManager sessionManager;
        private readonly ICacheLogicManager cacheLogicManager;
        /// <summary>
        /// Set by OnAnimationEnd; together with onDataLoaded it decides which of the two handlers
        /// performs the navigation.
        /// </summary>
        public bool onAnimatedEnd;
        public bool onDataLoaded;
        private ILocalize localize;
        /// <summary>
        /// A one-shot 250 ms timer (AutoReset off). OnElapsed restarts it until the cache is ready,
        /// so it acts as a poll.
        /// </summary>
        public System.Timers.Timer timer;              

        #endregion

        #region Constructor

        public LoginViewController(ISocialLogin socialLogin, IDataManager dataManager, IUserDialogs userDialog, ILoginViewManager loginViewManager, IOfflineManager offlineManager, ISessionManager sessionManager, ILocalize localize, ICacheLogicManager cacheLogicManager) 
		{
			this.socialLogin = socialLogin;
			this.dataManager = dataManager;
			this.userDialog = userDialog;
			this.loginViewManager = loginViewManager;
            this.offlineManager = offlineManager;
			this.sessionManager = sessionManager;
            this.localize = localize;
            this.cacheLogicManager = cacheLogicManager;
            timer = new System.Timers.Timer(250);
            timer.AutoReset = false;
        }

        #endregion

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.LoginViewFragment, container, false);
			loginView = new LoginView (view, ShowIconOnVideo());
			return view;
		}
        
        public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			CheckIfAlreadyEntered ();
			SubscribeEvents ();

            // A spinner request left on DroidApplication is consumed once: the spinner is shown
            // here and the flag is cleared.
            if(DroidApplication.showProgressBar)
            {
                loginView.ActivateProgressBar();
                DroidApplication.showProgressBar = false;
            }

			Android.Support.V4.View.ViewCompat.RequestApplyInsets (view);
		}

		public override void OnResume ()
		{
			base.OnResume ();
			loginView.ResumeVideo ();
		}

		public override void OnPause ()
		{
			base.OnPause ();
			loginView.PauseVideo ();
        }

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			UnSubscribeEvents();
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView();
			UnSubscribeEvents ();
			loginView.DestroyPlayer ();
        }

		public void LoadCreateChannelFragment()
		{
			ICreateChannelViewController currentFragment = Resolver.Resolve<ICreateChannelViewController>();
			DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, (Fragment)currentFragment).CommitAllowingStateLoss();
		}

        protected virtual bool ShowIconOnVideo()
		{
			return false;
		}

        protected virtual async void OnLoadFinish(object o, SocialConnection currentSocialConnection)
        {
            // The sender tells which source finished. A SocialLoginViewModel sender detaches
            // itself; any other sender causes both the MainActivity googleSignIn and the
            // socialLogin.OnLoged subscriptions to be removed, so each attempt runs this handler
            // once.
            if (o.GetType() == typeof(SocialLoginViewModel))
                (o as SocialLoginViewModel).OnLoadFinish -= OnLoadFinish;
            else
            {
                if (((MainActivity)DroidApplication.currentActivity).googleSignIn != null)
                    ((MainActivity)DroidApplication.currentActivity).googleSignIn -= OnLoadFinish;
                socialLogin.OnLoged -= OnLoadFinish;
            }
            // A null connection means the social login returned nothing, and the screen is left as
            // it is.
            if (currentSocialConnection != null)
            {
				socialConnection = currentSocialConnection;
				loginView.ActivateProgressBar ();
				bool login = await loginViewManager.Login(socialConnection, false);
                if (login)
                {
					loginView.ActivateProgressBar ();
					// Same wait as in CheckIfAlreadyEntered: load at once if the cache is ready,
					// otherwise let the timer poll.
					if (cacheLogicManager.IsReady ())
						LoadData ();
					else
						timer.Start ();
                }
                else
                {
					loginView.DesActivateProgressBar ();
					userDialog.Alert (Resolver.Resolve<ILocalize>().GetString("LoginGenericErrorMessage"), String.Empty, String.Empty);
				}
            }
			}

			protected void LoadFragment(Fragment fragment)
			{
				DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, fragment).CommitAllowingStateLoss();
			}

			protected void OnError(object sender, EventArgs e)
			{
				dataManager.OnError -= OnError;
				dataManager.OnDataLoaded -= OnDataLoaded;
				// Posted with RunOnUiThread so the view is touched on the UI thread, whatever
				// thread raised the event.
				DroidApplication.currentActivity.RunOnUiThread(loginView.DesActivateProgressBar);
			}

			protected virtual void OnDataLoaded(object sender, EventArgs e)
			{
				dataManager.OnError -= OnError;
				dataManager.OnDataLoaded -= OnDataLoaded;
                // If the animation has not ended yet, only onDataLoaded is set, and OnAnimationEnd
                // does the routing later.
                if(onAnimatedEnd)
				DroidApplication.currentActivity.RunOnUiThread(() => 
				{
					// Routing: a profile whose Id is not "0" clears all fragments and opens the
					// main screen; no profile opens channel creation; a profile with Id "0" shows
					// an error.
					if(dataManager.Profile != null && dataManager.Profile.Id != "0")
					{
						DroidApplication.DeleteAllFragments();
						DroidApplication.LoadMainViewController();
					}
					else if(dataManager.Profile == null)
					{
						ICreateChannelViewController createChannelViewController = Resolver.Resolve<ICreateChannelViewController>();
						DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
							.Add(Resource.Id.MainPageDroid, (Fragment)createChannelViewController).CommitAllowingStateLoss();
					}
					else
						userDialog.Alert(localize.GetString("SomethingWentWrong"));
				});
                onDataLoaded = true;
            }

            protected virtual void CheckIfAlreadyEntered()
			{
				loginView.PlayVideo ();
				// The session check runs off the UI thread so it does not block view creation; the
				// video is started first.
				Task.Run(async () =>
				{
					dataManager.Init ();
					// Logged in: skip the intro state and wait for the cache. Not logged in: set
					// up the offline manager and clear its cache.
					if ((await sessionManager.IsLogged()))
					{
						loginView.SubscribeAnimationVideo (false);
                        if (cacheLogicManager.IsReady())
                            LoadData();
                        else
                            timer.Start();
                    }
					else
					{
						loginView.SubscribeAnimationVideo (true);
						offlineManager.SetUp ();
						offlineManager.ClearCache ();
					}
				});
			}

            /// <summary>
            /// Mirror of OnDataLoaded: if data has already arrived, routing happens now; otherwise
            /// OnDataLoaded routes when the data comes.
            /// </summary>
            public virtual void OnAnimationEnd(object sender, EventArgs e)
			{
			onAnimatedEnd = true;
            if (onDataLoaded)
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    if (dataManager.Profile != null && dataManager.Profile.Id != "0")
                    {
                        DroidApplication.DeleteAllFragments();
                        DroidApplication.LoadMainViewController();
                    }
                    else if (dataManager.Profile == null)
                    {
                        ICreateChannelViewController createChannelViewController = Resolver.Resolve<ICreateChannelViewController>();
                        DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                            .Add(Resource.Id.MainPageDroid, (Fragment)createChannelViewController).CommitAllowingStateLoss();
                    }
                    else
                        userDialog.Alert(localize.GetString("SomethingWentWrong"));
                });

            }
            private void SubscribeEvents()
			{
				dataManager.OnError += OnError;
				loginView.OnFacebookLogin += FacebookClick;
				loginView.OnGoogleLogin += GoogleClick;
				loginView.OnTwitterLogin += TwitterClick;
				loginView.OnSignUp += SignUp;
				loginView.OnLogin += SignIn;
				loginView.OnAnimationEnd += OnAnimationEnd;
                timer.Elapsed += OnElapsed;
			}

			private void UnSubscribeEvents()
			{
				dataManager.OnDataLoaded -= OnDataLoaded;
				dataManager.OnError -= OnError;
				loginView.OnFacebookLogin -= FacebookClick;
				loginView.OnGoogleLogin -= GoogleClick;
				loginView.OnTwitterLogin -= TwitterClick;
				loginView.OnSignUp -= SignUp;
				loginView.OnLogin -= SignIn;
				loginView.OnAnimationEnd -= OnAnimationEnd;
				socialLogin.OnLoged -= OnLoadFinish;
                timer.Elapsed -= OnElapsed;
            }

            /// <summary>
            /// System.Timers raises this on a thread-pool thread; it reschedules itself every 250
            /// ms until the cache is ready.
            /// </summary>
            private void OnElapsed(object sender, ElapsedEventArgs e)
            {
                if (cacheLogicManager.IsReady())
                    LoadData();
                else
                    timer.Start();
            }

            private void SignUp(object sender, EventArgs e)
			{
				// Detaching OnDataLoaded before leaving keeps a late data load from routing away
				// from the sign-up screen.
				dataManager.OnDataLoaded -= OnDataLoaded;
				ISignUpViewController currentFragment = Resolver.Resolve<ISignUpViewController>();
                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, (Fragment)currentFragment).AddToBackStack(null).CommitAllowingStateLoss();
			}

			private void FacebookClick(object sender, EventArgs e)
			{
				// Removing the handler before adding it keeps at most one subscription after
				// repeated taps, so OnLoadFinish fires once per login.
				socialLogin.OnLoged -= OnLoadFinish;
				socialLogin.OnLoged += OnLoadFinish;
				socialLogin.LoginWithFacebook();
			}

			private void GoogleClick(object sender, EventArgs e)
			{
                // Without Google Play Services the sign-in intent cannot run, so a localized
                // message is shown instead.
                if (DroidApplication.googlePlayServicesStatus != Android.Gms.Common.ConnectionResult.Success)
                    Resolver.Resolve<IUserDialogs>().Alert(Resolver.Resolve<ILocalize>().GetString("PlayServicesLoginMissing"), string.Empty);
                else
                {
                    // Signs out of Google first, then re-hooks OnLoadFinish on
                    // MainActivity.googleSignIn with the same remove-then-add pattern; the result
                    // goes to the activity because the intent is started from the activity.
                    socialLogin.LogoutGoogle();
                    ((MainActivity)DroidApplication.currentActivity).googleSignIn -= OnLoadFinish;
                    ((MainActivity)DroidApplication.currentActivity).googleSignIn += OnLoadFinish;
                    var signInIntent = Auth.GoogleSignInApi.GetSignInIntent(DroidApplication.mGoogleApiClient);
                    DroidApplication.currentActivity.StartActivityForResult(signInIntent, 9001);
                }
			}

			private void TwitterClick(object sender, EventArgs e)
			{
				// A new Twitter fragment is created on each tap and pushed onto the back stack;
				// its view model reports back through OnLoadFinish.
				TwitterLoginFragment socialLoginFragment = new TwitterLoginFragment ();
				socialLoginFragment.twitterLoginViewModel.OnLoadFinish -= OnLoadFinish;
				socialLoginFragment.twitterLoginViewModel.OnLoadFinish += OnLoadFinish;
                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, socialLoginFragment).AddToBackStack(null).CommitAllowingStateLoss();
			}

            private void SignIn(object sender, EventArgs e)
			{
				dataManager.OnDataLoaded -= OnDataLoaded;
				ISignInViewController currentFragment = Resolver.Resolve<ISignInViewController>();
                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, (Fragment)currentFragment).AddToBackStack(null).CommitAllowingStateLoss();
			}
		}
}
