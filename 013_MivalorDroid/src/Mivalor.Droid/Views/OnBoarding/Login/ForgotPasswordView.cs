/*
 * Wraps the forgot-password layout. It styles and localizes the email field, the password field
 * and the send button, and reports input through OnResend as a UserValidation tagged
 * UserTypeLogin.ForgotPassword. A send comes from the button or from any editor action on the
 * password field. The owning controller toggles the spinner and may prefill the email.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.Tools;
using XLabs.Ioc;
using Mivalor.ViewControllers.OnBoarding.Login;
using Mivalor.Factory;
using Mivalor.Droid.Factory;

namespace Mivalor.Droid.Views.OnBoarding.Login
{
    public class ForgotPasswordView
    {
        #region Members
        public EventHandler<UserValidation> OnResend;
        private readonly EditText editTextEmail;
        private readonly EditText editTextPassword;
        private readonly TextView reSendButton;
        private readonly ProgressBar progressBar;
        #endregion

        #region Construction
        public ForgotPasswordView(View view)
        {
            editTextEmail = (EditText)view.FindViewById(Resource.Id.editTextEmail);
            editTextPassword = (EditText)view.FindViewById(Resource.Id.editTextPassword);
            reSendButton = (TextView)view.FindViewById(Resource.Id.reSendButton);
            progressBar = (ProgressBar)view.FindViewById(Resource.Id.progressBar);
            // The spinner is hidden until the controller shows it while a request runs.
            progressBar.Visibility = ViewStates.Gone;

            var typefaceStyle = TypefaceStyle.Normal;
            Typeface typeface = Fonts.Get(FontType.GothamMedium);
            editTextEmail.SetTypeface(typeface, typefaceStyle);
            editTextPassword.SetTypeface(typeface, typefaceStyle);
            reSendButton.SetTypeface(typeface, typefaceStyle);

            var localizeService = Resolver.Resolve<ILocalize>();
            editTextEmail.Hint = localizeService.GetString("ForgotPasswordScreenEntryPlaceholderEmail");
            editTextPassword.Hint = localizeService.GetString("ForgotPasswordScreenEntryPlaceholderPassword");
            reSendButton.Text = localizeService.GetString("ForgotPasswordScreenSendButton");

            // The button and the keyboard action share OnSend, so both read the fields at the
            // moment of sending.
            reSendButton.Click += ((sender, e) => OnSend());
            editTextPassword.EditorAction += (sender, e) => OnSend();
        }
        #endregion     

        #region Public Method
        public void SetProgressBarVisibility(ViewStates state)
        {
            progressBar.Visibility = state;
        }

        public void SetEmail(string email)
        {
            editTextEmail.Text = email;
        }
        #endregion

        #region Private Methods
        private void OnSend()
        {
            UserValidation userValidation = new UserValidation
            {
                Email = editTextEmail.Text,
                Password = editTextPassword.Text,
                UserType = UserTypeLogin.ForgotPassword
            };
            // OnResend is invoked without a null check, so a handler must be attached before the
            // user can send.
            OnResend.Invoke(this, userValidation);
        }
        #endregion
    }
}
