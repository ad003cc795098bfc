/*
 * Controls the landing screen: a background video, animated login and register buttons, and social
 * and mail sign-in icons. PlayVideo must run before the other video methods, because it resolves
 * and stores the player controller. SubscribeAnimationVideo then decides what the player's
 * FirstLoopHideIcon event does: fade in the login and register buttons, or fade the logo and raise
 * OnAnimationEnd. The buttons become clickable only when their fade-in finishes. The button
 * pressed sets isLogin, which decides whether the mail icon raises OnLogin or OnSignUp.
 */
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Mivalor.Droid.ViewControllers.OnBoarding.Login;
using XLabs.Ioc;
using Bellalix.Utils.Tools;
using System;

namespace Mivalor.Droid.Views.OnBoarding.Login
{
    public class LoginView
    {
        #region Events
        /// <summary>
        /// The three social events are called directly from click lambdas with no null check, so
        /// the owner must attach them before the icons can be tapped. OnLogin and OnSignUp are
        /// invoked null-conditionally.
        /// </summary>
        public EventHandler OnFacebookLogin;
        public EventHandler OnGoogleLogin;
        public EventHandler OnTwitterLogin;
        public EventHandler OnLogin;
        public EventHandler OnSignUp;

        #endregion

        #region Members
        private readonly View view;
        private readonly ImageView facebookButton;
        private readonly ImageView twitterButton;
        private readonly ImageView googleButton;
        private readonly ImageView mailButton;
        private RelativeLayout loginRelativeLayout;
        private RelativeLayout loginRegisterButtonsRelativeLayout;
        private readonly ProgressBar progressBar;
        private TextureView videoView;
        private string path;
        private Button loginButton;
        private Button registerButton;
        private ImageView logoMno;
        /// <summary>
        /// Assigned only in PlayVideo, so it is null until then.
        /// </summary>
        private IVideoPlayerControllerLogin videoPlayerController;
        private ImageView closeButton;
        /// <summary>
        /// Set to true by the login button and to false by the close button; read by OnSignInUp.
        /// </summary>
        private bool isLogin = false;
        public EventHandler OnAnimationEnd;
        private bool logoIsVisible;
        #endregion

        #region Construction
        public LoginView(View view, bool logoIsVisible)
        {
            this.view = view;
            this.logoIsVisible = logoIsVisible;
            facebookButton = (ImageView)this.view.FindViewById(Resource.Id.facebooIcon);
            twitterButton = (ImageView)this.view.FindViewById(Resource.Id.twitterIcon);
            googleButton = (ImageView)this.view.FindViewById(Resource.Id.googleIcon);
            mailButton = (ImageView)this.view.FindViewById(Resource.Id.emailIcon);
            progressBar = (ProgressBar)this.view.FindViewById(Resource.Id.progressBar);
            videoView = (TextureView)this.view.FindViewById(Resource.Id.videoView);
            loginRelativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.loginRelativeLayout);
            loginRegisterButtonsRelativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.loginRegisterButtonsRelativeLayout);
            loginButton = (Button)view.FindViewById(Resource.Id.loginButton);
            registerButton = (Button)view.FindViewById(Resource.Id.registerButton);
            logoMno = (ImageView)view.FindViewById(Resource.Id.logo_mno);
            closeButton = (ImageView)view.FindViewById(Resource.Id.close_button_image_view_id);

            var localize = Resolver.Resolve<ILocalize>();
            loginButton.Text = localize.GetString("LoginButton");
            registerButton.Text = localize.GetString("RegisterButton");


            progressBar.Visibility = ViewStates.Gone;
            loginRelativeLayout.Visibility = ViewStates.Gone;
            facebookButton.Click += (sender, e) => { OnFacebookLogin(sender, e); };
            googleButton.Click += (sender, e) => { OnGoogleLogin(sender, e); };
            mailButton.Click += OnSignInUp;
            twitterButton.Click += (sender, e) => { OnTwitterLogin(sender, e); };
            closeButton.Click += OnCloseButton;
            loginButton.Visibility = ViewStates.Visible;
            registerButton.Visibility = ViewStates.Visible;
            closeButton.Visibility = ViewStates.Gone;
            // Both buttons are laid out visible but fully transparent. They get click handlers
            // only when their fade-in ends, so taps before that do nothing.
            loginButton.Alpha = 0;
            registerButton.Alpha = 0;
            if (logoIsVisible)
                logoMno.Visibility = ViewStates.Visible;
            else
                logoMno.Visibility = ViewStates.Gone;
            // ARGB 255,255,255,255 tints the close icon opaque white.
            closeButton.SetColorFilter(Android.Graphics.Color.Argb(255, 255, 255, 255));
            path = "android.resource://" + DroidApplication.currentActivity.PackageName + "/" + Resource.Raw.video_login_splash;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Resolves a player controller on each call and makes it the TextureView's surface
        /// listener, so playback setup follows the surface lifecycle. The screen width and height
        /// are passed as the video size.
        /// </summary>
        public void PlayVideo()
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(path);
            videoPlayerController = Resolver.Resolve<IVideoPlayerControllerLogin>();
            videoPlayerController.SetData(null, videoView, uri, (int)Bellalix.Utils.Tools.App.ScreenWidth, (int)Bellalix.Utils.Tools.App.ScreenHeight);
            videoView.SurfaceTextureListener = (TextureView.ISurfaceTextureListener)videoPlayerController;
        }

        /// <summary>
        /// Needs PlayVideo to have run first, as does PauseVideo.
        /// </summary>
        public void ResumeVideo()
        {
            videoPlayerController.Play();
        }

        public void PauseVideo()
        {
            videoPlayerController.Pause();
        }

        /// <summary>
        /// Passing true fades in the buttons when the first loop ends. Passing false skips the
        /// buttons and only reports OnAnimationEnd. Each call adds one more handler to
        /// FirstLoopHideIcon.
        /// </summary>
        public void SubscribeAnimationVideo(bool animationLogin)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                if (animationLogin)
                    videoPlayerController.FirstLoopHideIcon += EventFirstLoopVideo;
                else
                    videoPlayerController.FirstLoopHideIcon += EventLoadingData;
            });
        }

        public void DestroyPlayer()
        {
            // Detaches the EventFirstLoopVideo handler before stopping playback.
            videoPlayerController.FirstLoopHideIcon -= EventFirstLoopVideo;
            videoPlayerController.StopVideo();
        }

        /// <summary>
        /// Swaps the icons for the spinner on the UI thread, so it can be called from background
        /// callbacks.
        /// </summary>
        public void ActivateProgressBar()
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                progressBar.Visibility = ViewStates.Visible;
                facebookButton.Visibility = ViewStates.Gone;
                googleButton.Visibility = ViewStates.Gone;
                mailButton.Visibility = ViewStates.Gone;
                twitterButton.Visibility = ViewStates.Gone;
                closeButton.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Restores the four icons and also shows the close button, whatever its earlier state.
        /// </summary>
        public void DesActivateProgressBar()
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                progressBar.Visibility = ViewStates.Gone;
                facebookButton.Visibility = ViewStates.Visible;
                googleButton.Visibility = ViewStates.Visible;
                mailButton.Visibility = ViewStates.Visible;
                twitterButton.Visibility = ViewStates.Visible;
                closeButton.Visibility = ViewStates.Visible;
            });
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Runs the same chained fade as EventFirstLoopVideo but without the logo step. Login takes
        /// 1000 ms, then register takes 1000 ms, so both buttons are clickable after about 2 s.
        /// </summary>
        public void AnimationShowLoginAndRegister()
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {///Animation login and Register
                loginButton.Animate().Alpha(1).SetDuration(1000).WithEndAction(new Java.Lang.Runnable(() =>
                {
                    registerButton.Animate().Alpha(1).SetDuration(1000).WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        loginButton.Click += OnLoginButton;
                        registerButton.Click += OnRegisterButton;
                    }));
                }));
            });
        }

        #endregion

        #region callback
        /// <summary>
        /// With the logo shown, the logo fades out over 500 ms, then login fades in over 1000 ms
        /// and register over 1000 ms. The buttons respond after about 2.5 s, or about 2 s without
        /// the logo. Click handlers are attached in the innermost end action.
        /// </summary>
        private void EventFirstLoopVideo(object sender, EventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                if (logoIsVisible)
                {
                    logoMno.Animate().Alpha(0).SetDuration(500).WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        loginButton.Animate().Alpha(1).SetDuration(1000).WithEndAction(new Java.Lang.Runnable(() =>
                        {
                            registerButton.Animate().Alpha(1).SetDuration(1000).WithEndAction(new Java.Lang.Runnable(() =>
                            {
                                loginButton.Click += OnLoginButton;
                                registerButton.Click += OnRegisterButton;
                            }));
                        }));
                    }));
                }
                else
                {
                    loginButton.Animate().Alpha(1).SetDuration(1000).WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        registerButton.Animate().Alpha(1).SetDuration(1000).WithEndAction(new Java.Lang.Runnable(() =>
                        {
                            loginButton.Click += OnLoginButton;
                            registerButton.Click += OnRegisterButton;
                        }));
                    }));
                }
            });
        }

        /// <summary>
        /// OnAnimationEnd fires after the 500 ms logo fade-out, or at once when the logo is hidden.
        /// The buttons are not shown in this path.
        /// </summary>
        private void EventLoadingData(object sender, EventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {///animation logo end
                if (logoIsVisible)
                {
                    logoMno.Animate().Alpha(0).SetDuration(500).WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        OnAnimationEnd?.Invoke(this, EventArgs.Empty);
                    }));
                }
                else
                {
                    OnAnimationEnd?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Hides the two buttons, opens the panel holding the sign-in icons, shows the close button
        /// and switches to login mode.
        /// </summary>
        private void OnLoginButton(object sender, EventArgs e)
        {
            loginButton.Visibility = ViewStates.Gone;
            registerButton.Visibility = ViewStates.Gone;
            loginRelativeLayout.Visibility = ViewStates.Visible;
            closeButton.Visibility = ViewStates.Visible;
            isLogin = true;
        }

        /// <summary>
        /// Same as the login button, but isLogin is left untouched. Both buttons are hidden while
        /// the panel is open and the close button resets isLogin, so it is false here.
        /// </summary>
        private void OnRegisterButton(object sender, EventArgs e)
        {
            loginButton.Visibility = ViewStates.Gone;
            registerButton.Visibility = ViewStates.Gone;
            loginRelativeLayout.Visibility = ViewStates.Visible;
            closeButton.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Returns to the two-button state and clears login mode.
        /// </summary>
        private void OnCloseButton(object sender, EventArgs e)
        {
            loginButton.Visibility = ViewStates.Visible;
            registerButton.Visibility = ViewStates.Visible;
            loginRelativeLayout.Visibility = ViewStates.Gone;
            closeButton.Visibility = ViewStates.Gone;
            isLogin = false;
        }

        /// <summary>
        /// The mail icon serves both flows: a panel opened with Login raises OnLogin, and one
        /// opened with Register raises OnSignUp.
        /// </summary>
        private void OnSignInUp(object sender, EventArgs e)
        {
            if (isLogin)
                OnLogin?.Invoke(this, EventArgs.Empty);
            else
                OnSignUp?.Invoke(this, EventArgs.Empty);
        }
        #endregion

    }
}
