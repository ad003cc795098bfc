/*
 * Drives the check-your-email screen. SetEmail stores the address both on the fragment and in
 * DroidApplication.email. The view's two buttons either ask the IRegistrationManager to resend the
 * email or pass the address on to the sign-in screen. Handlers are attached in OnViewCreated and
 * detached in OnDestroyView, which matches the lifetime of the CheckYourEmailView built in
 * OnCreateView.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Views.OnBoarding.Login.GettingStarted;
using Mivalor.ViewControllers.OnBoarding;
using XLabs.Ioc;

namespace Mivalor.Droid.ViewControllers.OnBoarding.Login.GettingStarted
{
    public class CheckYourEmailViewController : Fragment, ICheckYourEmailViewController
    {
        private readonly IRegistrationManager registrationManager;
        private readonly ILocalize localizeService;
        private readonly IUserDialogs userDialog;

        private CheckYourEmailView checkYourEmailView;
        private String email;

        public CheckYourEmailViewController(IRegistrationManager registrationManager, ILocalize localizeService, IUserDialogs userDialog)
        {
            this.registrationManager = registrationManager;
            this.localizeService = localizeService;
            this.userDialog = userDialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ChekYourEmail, container, false);
            checkYourEmailView = new CheckYourEmailView(view);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SubscribeEvents();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnsubscribeEvents();
        }

        public void SetEmail(string email)
        {
            this.email = email;
			// The copy on DroidApplication keeps the address reachable outside this fragment
			// instance.
			DroidApplication.email = email;
        }

        private void SubscribeEvents()
        {
            checkYourEmailView.OnLogin += LogIn;
            checkYourEmailView.OnResendEmail += ResendEmail;
        }

        private void UnsubscribeEvents()
        {
            checkYourEmailView.OnLogin -= LogIn;
            checkYourEmailView.OnResendEmail -= ResendEmail;
        }

        private async void ResendEmail(object sender, EventArgs e)
        {
            // An alert appears only when the resend reports success; a failed resend shows nothing
            // here.
            var success = await registrationManager.ResendEmail(email);
            if(success)
            userDialog.Alert(localizeService.GetString("CheckEmailScreemLabelTitle"), localizeService.GetString("CheckEmailScreemLabelTitle"));
        }

        private void LogIn(object sender, EventArgs e)
        {
            // The sign-in controller comes from the XLabs resolver and receives the address before
            // its fragment is attached.
            ISignInViewController signInViewController = Resolver.Resolve<ISignInViewController>();
            signInViewController.SetEmail(email);
            // This screen is popped first, and the sign-in fragment then replaces whatever is in
            // MainPageDroid and is added to the back stack; CommitAllowingStateLoss lets the
            // commit go through even after the activity has saved its state.
            DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                                                   .Replace(Resource.Id.MainPageDroid, (Fragment)signInViewController)
                                                                   .AddToBackStack(null)
                                                                   .CommitAllowingStateLoss();
        }
    }
}
