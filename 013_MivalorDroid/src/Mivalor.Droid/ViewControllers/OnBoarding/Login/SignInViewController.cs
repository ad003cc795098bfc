/*
 * Drives the email-and-password sign-in screen as a support fragment. It builds a SignInView over
 * the inflated layout and listens to its login, forgot-password and resend-mail events. A login
 * awaits signInViewManager.ValidateSession, and the result picks confirm-mail, create-channel,
 * init-channel or error handling. The init path calls dataManager.Load and finishes in
 * OnDataLoaded, which decides on the UI thread between the main screen and channel creation.
 * Handlers are attached in OnViewCreated and detached in OnDestroyView, and fragment changes go
 * through DroidApplication.currentActivity's support fragment manager.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using XLabs.Ioc;
using Mivalor.Logic.DataLogic;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.OnBoarding.Login;
using Mivalor.Logic.OnBoarding;
using Bellalix.Utils.Tools;
using Mivalor.Logic.OnBoarding.Login;
using System;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;

namespace Mivalor.Droid.Views.OnBoarding.Login
{
    public class SignInViewController : Android.Support.V4.App.Fragment, ISignInViewController
    {
        #region Members
        public readonly ISignInViewManager signInViewManager;
        protected readonly IDataManager dataManager;
        public SignInView siginView;
        /// <summary>
        /// Email to prefill. SetEmail only stores it and OnViewCreated copies it into the view, so
        /// it has to be set before the view is created to appear.
        /// </summary>
        public string currentEmail;
        public readonly IRegistrationManager registrationManager;
        public readonly IUserDialogs userDialog;
        public readonly ILocalize localizeService;
        #endregion

        #region Construction
        public SignInViewController(ISignInViewManager signInViewManager, IDataManager dataManager,
            IRegistrationManager registrationManager, IUserDialogs userDialog,
            ILocalize localizeService)
        {
            this.signInViewManager = signInViewManager;
            this.dataManager = dataManager;
            this.registrationManager = registrationManager;
            this.userDialog = userDialog;
            this.localizeService = localizeService;
        }
        #endregion

        #region Overriden methods
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself. SignInView finds its child widgets inside this view.
            View view = inflater.Inflate(Resource.Layout.EmailAndPasswordLayout, container, false);
            siginView = new SignInView(view);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Runs after OnCreateView, so siginView exists here. Subscribing at this point pairs
            // with the unsubscribe in OnDestroyView, which keeps handlers from being added twice
            // when the view is recreated.
            siginView.SetEmail(currentEmail);
            SubscribeEvents();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnSubscribeEvents();
        }
        #endregion

        #region Public methods
        public void SetEmail(string email)
        {
            currentEmail = email;
        }
        #endregion

        #region Private methods
        protected virtual void ProcessCreateChannel()
        {
            // Detached before navigating so a later data load cannot also start navigation from
            // this fragment.
            dataManager.OnDataLoaded -= OnDataLoaded;
            ICreateChannelViewController creatChannelViewController = Resolver.Resolve<ICreateChannelViewController>();
            // CommitAllowingStateLoss lets the replace go through even after the activity has
            // saved its state, which can happen when the awaited validation returns late.
            DroidApplication.currentActivity.SupportFragmentManager
                            .BeginTransaction()
                            .Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)creatChannelViewController)
                            .CommitAllowingStateLoss();
        }

        protected virtual void ProcessInitChannel()
        {
            // The result comes back through OnDataLoaded, which stays subscribed. The
            // application-wide showProgressBar flag is also raised.
            dataManager.Load();
            DroidApplication.showProgressBar = true;
        }

        /// <summary>
        /// Reached from OnDataLoaded when no profile was loaded. The caller has already detached
        /// the handler.
        /// </summary>
        protected virtual void ProcessDataLoaded()
        {
            ICreateChannelViewController creatChannelViewController = Resolver.Resolve<ICreateChannelViewController>();
            DroidApplication.currentActivity.SupportFragmentManager
                            .BeginTransaction()
                            .Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)creatChannelViewController)
                            .CommitAllowingStateLoss();
        }
        #endregion

        #region CallBacks
        /// <summary>
        /// Events are detached for the length of the await, so repeated taps or editor actions
        /// cannot start a second validation. The progress bar stays up until a case below hides it.
        /// </summary>
        public virtual async void OnLogin(object sender, UserValidation userValidation)
        {
            UnSubscribeEvents();
            HideSoftKeyboard();
            siginView.SetPrograssBarVisibility(ViewStates.Visible);

            MailValidationType validationResulType = await this.signInViewManager.ValidateSession
                (userValidation.Email, userValidation.Password);
            // Reattached before the switch so that the InitChannel branch receives the
            // OnDataLoaded raised by the Load it starts.
            SubscribeEvents();
            switch (validationResulType)
            {
                case MailValidationType.ConfirmMail:
                    var checkYourEmaildCont = Resolver.Resolve<ICheckYourEmailViewController>();
                    checkYourEmaildCont.SetEmail(userValidation.Email);
                    // Pops the top back-stack entry, then replaces the container with the
                    // check-your-email fragment under a new back-stack entry.
                    DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                    DroidApplication.currentActivity.SupportFragmentManager
                                    .BeginTransaction()
                                    .Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)checkYourEmaildCont)
                                    .AddToBackStack(null)
                                    .CommitAllowingStateLoss();
                    siginView.SetPrograssBarVisibility(ViewStates.Gone);
                    break;
                // The CreateChannel and InitChannel cases leave the progress bar visible while the
                // next screen or the data load takes over.
                case MailValidationType.CreateChannel:
                    ProcessCreateChannel();
                    break;
                case MailValidationType.InitChannel:
                    ProcessInitChannel();
                    break;
                case MailValidationType.ErrorSession:
                    siginView.SetPrograssBarVisibility(ViewStates.Gone);
                    userDialog.Alert(localizeService.GetString("SomethingWentWrong"));
                    break;
                default:
                    siginView.SetPrograssBarVisibility(ViewStates.Gone);
                    break;
            }
        }

        public virtual void OnDataLoaded(object sender, EventArgs e)
        {
            // Fragment changes and dialogs run through RunOnUiThread, whatever thread raised the
            // event.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // There are three outcomes. A profile with IsProfileChannel clears all fragments
                // and loads the main screen. No profile goes to channel creation. A profile
                // without a channel only shows an alert and keeps the handler attached, so a later
                // load is handled again.
                if (dataManager.Profile != null && dataManager.Profile.IsProfileChannel)
                {
                    dataManager.OnDataLoaded -= OnDataLoaded;
                    DroidApplication.DeleteAllFragments();
                    DroidApplication.LoadMainViewController();
                }
                else
                {
                    if (dataManager.Profile == null)
                    {
                        dataManager.OnDataLoaded -= OnDataLoaded;
                        ProcessDataLoaded();
                    }
                    else
                    {
                        this.userDialog.Alert(this.localizeService.GetString("SomethingWentWrong"));
                    }
                }
            });
        }

        public void SubscribeEvents()
        {
            dataManager.OnDataLoaded += OnDataLoaded;
            siginView.OnLogin += OnLogin;
            siginView.OnForgotPassword += OnForgotPassword;
            siginView.OnResendMail += ResendEmail;
        }

        public void UnSubscribeEvents()
        {
            dataManager.OnDataLoaded -= OnDataLoaded;
            siginView.OnLogin -= OnLogin;
            siginView.OnForgotPassword -= OnForgotPassword;
            siginView.OnResendMail -= ResendEmail;
        }

        public void HideSoftKeyboard()
        {
            // Only acts when some view has focus, because that view's window token is needed to
            // dismiss the keyboard.
            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)DroidApplication.currentActivity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, 0);
            }
        }
        #endregion

        #region Private methods
        private void ResendEmail(object sender, string email)
        {
            // A null or empty email shows the email-placeholder text as an alert and returns
            // without calling the registration manager.
            if (string.IsNullOrEmpty(email))
            {
                userDialog.Alert(localizeService.GetString("EmailPlaceholder"));
                return;
            }

            registrationManager.ResendEmail(email);
            // The confirmation alert follows the call directly; no result from the call is
            // inspected here.
            userDialog.Alert(localizeService.GetString("CheckEmailScreemLabelTitle"));
        }

        private void OnForgotPassword(object sender, EventArgs e)
        {
            IForgotPasswordViewController forgotPasswordViewController = Resolver.Resolve<IForgotPasswordViewController>();
            // Uses Add rather than Replace, so the sign-in fragment stays in the container
            // underneath and going back returns to it.
            DroidApplication.currentActivity.SupportFragmentManager
                .BeginTransaction()
                .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)forgotPasswordViewController)
                .AddToBackStack(null)
                .CommitAllowingStateLoss();
        }
        #endregion
    }
}
