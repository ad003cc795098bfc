/*
 * Handles the email sign-up submission: it shows a progress bar and asks the sign-in manager to
 * create the account. On success it replaces the center content with the check-your-email
 * controller for the new address. On failure it only hides the progress bar.
 */
using System;
using Android.Support.V4.App;
using Android.Views;
using SelvaVik.Droid.ViewControllers.OnBoarding;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Mivalor.Droid.Views.OnBoarding.Login;
using Mivalor.Logic.OnBoarding;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.OnBoarding.Login;
using XLabs.Ioc;

namespace SelvaVik.Droid.ViewControllers.OnBoarding.Login
{
    public class SignUpSelvaVikViewController : SignUpViewController
    {
        public SignUpSelvaVikViewController(ILocalize localize, IRegistrationManager registrationManager, IUserDialogs userDialogs, ISignInViewManager emailSignUpViewManager) : base(localize, registrationManager, userDialogs, emailSignUpViewManager)
        {
        }


        public async override void OnSignUp(object sender, UserValidation userData)
        {
            HideSoftKeyboard();
            emailSignUpView.ChangeProgessBarState(ViewStates.Visible);
            var addUserSucceed = await emailSignUpViewManager.SignUp(userData.Email, userData.Password, true);
            if (addUserSucceed)
            {
                // On success the progress bar is not hidden. Replace removes the sign-up fragment
                // from the center area, and AddToBackStack(null) lets Back restore it.
                var validateEmailMsg = Resolver.Resolve<ICheckYourEmailViewController>();
                validateEmailMsg.SetEmail(userData.Email);
                ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().Replace(Resource.Id.d_center_content, (Android.Support.V4.App.Fragment)validateEmailMsg).AddToBackStack(null).CommitAllowingStateLoss();
            }
            else
            {
                // Failure shows no alert from this method.
                emailSignUpView.ChangeProgessBarState(ViewStates.Gone);
            }
        }
    }
}
