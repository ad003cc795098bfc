/*
 * Fills the check-your-email screen's title, message and two buttons with localized strings, and
 * turns the button clicks into OnResendEmail and OnLogin. No reference to the view is kept.
 * Because each click handler reads the event field when it fires, subscribers added after
 * construction are still called.
 */
using System;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.Tools;
using XLabs.Ioc;

namespace Mivalor.Droid.Views.OnBoarding.Login.GettingStarted
{
    public class CheckYourEmailView
    {
        #region Members
        public EventHandler OnLogin;
        public EventHandler OnResendEmail;
        #endregion

        #region Construction
        public CheckYourEmailView(View view)
        {
            var localize = Resolver.Resolve<ILocalize>();
            // All four ids must be in the layout. A missing one leaves null, and setting its Text
            // throws NullReferenceException.
            var title = (TextView)view.FindViewById(Resource.Id.textViewTitle);
            var message = (TextView)view.FindViewById(Resource.Id.textViewSubtitle);
            var resendEmailButton = (TextView)view.FindViewById(Resource.Id.ResendEmailButton);
            var loginButton = (TextView)view.FindViewById(Resource.Id.loginButton);

            title.Text = localize.GetString("CheckEmailScreemLabelTitle");
            message.Text = localize.GetString("CheckEmailScreemLabelMessage");
            resendEmailButton.Text = localize.GetString("CheckEmailScreemButton");
            loginButton.Text = localize.GetString("LoginButton");

            resendEmailButton.Click += (sender, e) => OnResendEmail?.Invoke(this, EventArgs.Empty);
            loginButton.Click += (sender, e) => OnLogin?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
