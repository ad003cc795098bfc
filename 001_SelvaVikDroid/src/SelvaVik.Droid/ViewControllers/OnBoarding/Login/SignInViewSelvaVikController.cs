/*
 * Drives the email sign-in screen. OnLogin hides the keyboard, shows a progress bar and asks the
 * sign-in manager to validate the credentials. It then routes on the returned validation type: to
 * the check-your-email screen, to channel setup, or to an error alert. For a token flagged as a
 * new user it first adds a subscription with a fixed argument. OnDataLoaded handles the data
 * manager's load event and moves to the main view only once the loaded profile is a profile
 * channel.
 */
using System;
using Android.App;
using Android.Support.V4.App;
using Android.Views;
using SelvaVik.Droid.ViewControllers.OnBoarding;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Mivalor.Droid.Views.OnBoarding.Login;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.OnBoarding.Login;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.OnBoarding.Login;
using XLabs.Ioc;

namespace SelvaVik.Droid.ViewControllers.OnBoarding.Login
{
    public class SignInViewSelvaVikController : SignInViewController
    {
        public SignInViewSelvaVikController(ISignInViewManager signInViewManager, IDataManager dataManager, IRegistrationManager registrationManager, IUserDialogs userDialog, ILocalize localizeService) : base(signInViewManager, dataManager, registrationManager, userDialog, localizeService)
        {
        }


        public async override void OnLogin(object sender, UserValidation userValidation)
        {
            // Event handlers stay detached while the validation and subscription calls are
            // awaited, and are reattached before the result is acted on.
            UnSubscribeEvents();
            HideSoftKeyboard();
            siginView.SetPrograssBarVisibility(ViewStates.Visible);
            var validationType = await signInViewManager.ValidateSession(userValidation.Email, userValidation.Password);
            // Settings.Token is checked only after ValidateSession returns. The subscription is
            // added only when a token with an access token exists and is flagged as a new user.
            if (Mivalor.Logic.Settings.Token != null && Mivalor.Logic.Settings.Token.AccessToken != null && Mivalor.Logic.Settings.Token.NewUser)
            {
                await Resolver.Resolve<IConnectionChannelsManager>().AddSubscriptions("1350");
            }
            SubscribeEvents();
            switch (validationType)
            {
                // For an unconfirmed account, the controller gets the address first. Then the top
                // back-stack entry is popped and the center content is replaced with that
                // controller.
                case MailValidationType.ConfirmMail:
                    var checkYourEmailViewManager = Resolver.Resolve<ICheckYourEmailViewController>();
                    checkYourEmailViewManager.SetEmail(userValidation.Email);
                    ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
                    // CommitAllowingStateLoss lets the transaction commit even if the activity
                    // state was already saved, which matters because this runs after an await.
                    var fragmentTransaction = ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().Replace(Resource.Id.d_center_content, (Android.Support.V4.App.Fragment)checkYourEmailViewManager).AddToBackStack(null).CommitAllowingStateLoss();
                    siginView.SetPrograssBarVisibility(ViewStates.Gone);
                    break;
                // Both channel cases go to ProcessInitChannel. The progress bar is not hidden
                // here.
                case MailValidationType.CreateChannel:
                    ProcessInitChannel();
                    break;
                case MailValidationType.InitChannel:
                    ProcessInitChannel();
                    break;
                case MailValidationType.ErrorSession:
                    siginView.SetPrograssBarVisibility(ViewStates.Gone);
                    userDialog.Alert(localizeService.GetString("SomethingWentWrong"));
                    break;
                // Any other validation type only hides the progress bar, leaving the user on the
                // sign-in screen.
                default:
                    siginView.SetPrograssBarVisibility(ViewStates.Gone);
                    break;
            }
        }

        /// <summary>
        /// The work is posted to the current activity's UI thread because it removes fragments and
        /// shows dialogs.
        /// </summary>
        public override void OnDataLoaded(object sender, EventArgs e)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                if (dataManager.Profile != null && dataManager.Profile.IsProfileChannel)
                {
                    // The handler unsubscribes itself only on success, so a later load still
                    // reaches it after an alert. A null profile does nothing.
                    dataManager.OnDataLoaded -= OnDataLoaded;
                    DroidApplication.DeleteAllFragments();
                    DroidApplication.LoadMainViewController();
                }
                else if (dataManager.Profile != null)
                {
                    userDialog.Alert(localizeService.GetString("SomethingWentWrong"));
                }
            });
        }
    }
}
