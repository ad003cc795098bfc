/*
 * Runs the forgot-password screen as a support-library fragment. OnCreateView wraps the inflated
 * layout in a ForgotPasswordView, and OnViewCreated fills in the email stored by SetEmail and
 * hooks the view's OnResend event, which OnDestroyView unhooks. A resend goes through the injected
 * ISignInViewManager, and on success the fragment pops itself off the activity's back stack. All
 * UI changes are posted through DroidApplication.currentActivity.RunOnUiThread.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Mivalor.Droid.Views.OnBoarding.Login;
using Mivalor.Logic.OnBoarding;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.OnBoarding.Login;
using Android.Views.InputMethods;

namespace Mivalor.Droid.ViewControllers.OnBoarding.Login
{
    public class ForgotPasswordViewController : Fragment, IForgotPasswordViewController
    {
        private ForgotPasswordView forgotPasswordView;
        private readonly ISignInViewManager signInViewManager;
        /// <summary>
        /// Holds the address passed to SetEmail until the view exists; it stays null if SetEmail is
        /// not called before OnViewCreated.
        /// </summary>
        private String currentEmail;

        public ForgotPasswordViewController(ISignInViewManager signInViewManager)
        {
            this.signInViewManager = signInViewManager;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ForgotPasswordLayout, container, false);
            forgotPasswordView = new ForgotPasswordView (view);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
            base.OnViewCreated(view, savedInstanceState);
            // OnCreateView has already run, so forgotPasswordView is set; an email passed to
            // SetEmail after this point is stored but not shown.
            forgotPasswordView.SetEmail (currentEmail);
            SubscribeEvents ();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Pairs with SubscribeEvents in OnViewCreated, so a recreated view does not leave a
            // handler on the previous ForgotPasswordView.
            UnsubscribeEvents ();
        }

        public void SetEmail(string email)
        {
            currentEmail = email;
        }

        private void SubscribeEvents ()
        {
            forgotPasswordView.OnResend += OnResend;
        }

        private void UnsubscribeEvents ()
        {
            forgotPasswordView.OnResend -= OnResend;
        }

        private async void OnResend (object sender, UserValidation userValidation)
        {
            HideSoftKeyboard();
            // The spinner stays visible for the whole request and is hidden at the end whether or
            // not the call succeeded; on failure the screen stays open.
            DroidApplication.currentActivity.RunOnUiThread(() => forgotPasswordView.SetProgressBarVisibility(ViewStates.Visible));

            var success = await signInViewManager.ForgotPassword (userValidation.Email, userValidation.Password);
            if(success)
            DroidApplication.currentActivity.RunOnUiThread(() =>DroidApplication.currentActivity.SupportFragmentManager.PopBackStack());
            
            DroidApplication.currentActivity.RunOnUiThread(() => forgotPasswordView.SetProgressBarVisibility(ViewStates.Gone));
        }

        private void HideSoftKeyboard()
        {
            // Without a focused view there is no window token to pass, so nothing is hidden.
            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)DroidApplication.currentActivity.GetSystemService(Android.Content.Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
