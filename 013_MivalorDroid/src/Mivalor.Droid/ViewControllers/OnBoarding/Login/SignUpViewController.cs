/*
 * A fragment for email sign-up. It inflates the email and password layout, wraps it in an
 * EmailSignUpView, and listens to that view's sign-up and resend events while its view exists.
 * Sign-up awaits the manager; success replaces the main page with the resolved check-email screen,
 * and failure hides the spinner. Login swaps this screen for the sign-in fragment, optionally with
 * a prefilled email.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Logic.OnBoarding;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.OnBoarding.Login;
using XLabs.Ioc;

namespace Mivalor.Droid.Views.OnBoarding.Login
{
    public class SignUpViewController : Android.Support.V4.App.Fragment, ISignUpViewController
    {
        #region Members
        protected readonly ILocalize localizeService;
        protected readonly IRegistrationManager registrationManager;
        protected readonly IUserDialogs userDialog;
        protected readonly ISignInViewManager emailSignUpViewManager;
        /// <summary>
        /// Created in OnCreateView and used by every later call; null before the view is inflated.
        /// </summary>
        protected EmailSignUpView emailSignUpView;
        #endregion

        #region Construction
        public SignUpViewController(ILocalize localizeService, IRegistrationManager registrationManager, IUserDialogs userDialog, ISignInViewManager emailSignUpViewManager)
        {
            this.localizeService = localizeService;
            this.registrationManager = registrationManager;
            this.userDialog = userDialog;
            this.emailSignUpViewManager = emailSignUpViewManager;
        }
        #endregion

        #region Overriden methods
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            View view = inflater.Inflate(Resource.Layout.EmailAndPasswordLayout, container, false);
            emailSignUpView = new EmailSignUpView(view);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Pairs with the unsubscribe in OnDestroyView, so each inflated view gets one
            // subscription and the old view drops its handlers.
            SubscribeEvents();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnSubscribeEvents();
        }
        #endregion

        #region ISignUpViewController
        public void Login()
        {
            // Opens sign-in with no email to prefill.
            Login(null);
        }

        public void Login(string email)
        {
            ISignInViewController signInViewController = Resolver.Resolve<ISignInViewController>();
            signInViewController.SetEmail(email);
            // The top back stack entry is popped before the sign-in fragment is added over
            // MainPageDroid and recorded on the back stack.
            DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            DroidApplication.currentActivity.SupportFragmentManager
                            .BeginTransaction()
                            .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)signInViewController)
                            .AddToBackStack(null)
                            .CommitAllowingStateLoss();
        }

        public void SignUp()
        {
            HideSoftKeyboard();
            // Hides only the keyboard and the spinner; the null check covers a call before the
            // view exists.
            emailSignUpView?.ChangeProgessBarState(ViewStates.Gone);
        }
        #endregion

        #region CallBacks
        /// <summary>
        /// Declared async void to fit the event signature, and virtual so subclasses can replace
        /// the flow.
        /// </summary>
        public virtual async void OnSignUp(object sender, UserValidation userData)
        {
            HideSoftKeyboard();
            emailSignUpView.ChangeProgessBarState(ViewStates.Visible);
            var addUserSucceed = await emailSignUpViewManager.SignUp(userData.Email, userData.Password);
            // Replace puts the check-email screen in place of the main page content, and the back
            // stack entry lets Back return.
            if (addUserSucceed)
            {
                var validateEmailMsg = Resolver.Resolve<ICheckYourEmailViewController>();
                validateEmailMsg.SetEmail(userData.Email);
                DroidApplication.currentActivity.SupportFragmentManager
                                .BeginTransaction()
                                .Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)validateEmailMsg)
                                .AddToBackStack(null)
                                .CommitAllowingStateLoss();
            }
            else
            {
                emailSignUpView.ChangeProgessBarState(ViewStates.Gone);
            }
        }

        protected void HideSoftKeyboard()
        {
            // With nothing focused there is no window token to close the keyboard from, so nothing
            // is done.
            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)DroidApplication.currentActivity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, 0);
            }
        }
        #endregion

        #region Private methods
        private void SubscribeEvents()
        {
            emailSignUpView.OnSignUp += OnSignUp;
            emailSignUpView.OnResendMail += ResendEmail;
        }

        private void UnSubscribeEvents()
        {
            emailSignUpView.OnSignUp -= OnSignUp;
            emailSignUpView.OnResendMail -= ResendEmail;
        }

        private void ResendEmail(object sender, string email)
        {
            // An empty email shows the localized EmailPlaceholder text as an alert and sends
            // nothing.
            if (string.IsNullOrEmpty(email))
            {
                userDialog.Alert(localizeService.GetString("EmailPlaceholder"));
                return;
            }

            registrationManager.ResendEmail(email);
            // This alert follows the ResendEmail call at once, whatever its outcome.
            userDialog.Alert(localizeService.GetString("CheckEmailScreemLabelTitle"));
        }
        #endregion
    }
}
