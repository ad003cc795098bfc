/*
 * Wraps the email sign-in layout. It finds the email, password, login, forgot-password, spinner
 * and resend-mail widgets, styles and localizes them, and turns taps into events for its
 * controller. The login button, or any editor action on the password field, raises OnLogin with a
 * UserValidation holding the typed email and password. The underlined forgot and resend links
 * raise OnForgotPassword and OnResendMail. The controller drives the spinner and the email prefill
 * through the two setters.
 */
using Android.Views;
using Android.Widget;
using Bellalix.Utils.Tools;
using XLabs.Ioc;
using System;
using Mivalor.ViewControllers.OnBoarding.Login;
using Mivalor.Factory;
using Mivalor.Droid.Factory;
using Android.Graphics;

namespace Mivalor.Droid.Views.OnBoarding.Login
{
    public class SignInView
    {
        #region Members
        public EventHandler<UserValidation> OnLogin;
        public EventHandler OnForgotPassword;
        public EventHandler<string> OnResendMail;
        private readonly EditText editTextEmail;
        private readonly EditText editTextPassword;
        private readonly TextView loginButton;
        private readonly TextView forgotButton;
        private readonly ProgressBar progressBar;
        #endregion 
        TextView resendEmailButton;
        #region Construction
        public SignInView(View view)
        {
            editTextEmail = (EditText)view.FindViewById(Resource.Id.editTextEmail);
            editTextPassword = (EditText)view.FindViewById(Resource.Id.editTextPassword);
            loginButton = (TextView)view.FindViewById(Resource.Id.OnBoardButton);
            forgotButton = (TextView)view.FindViewById(Resource.Id.forgotButton);
            progressBar = (ProgressBar)view.FindViewById(Resource.Id.progressBar);
            resendEmailButton = (TextView)view.FindViewById(Resource.Id.ResendEmailButton);
            // Unlike on the sign-up screen, the resend link is shown from the start here.
            resendEmailButton.Visibility = ViewStates.Visible;

            var typefaceStyle = TypefaceStyle.Normal;
            Typeface typeface = Fonts.Get(FontType.GothamMedium);
            editTextEmail.SetTypeface(typeface, typefaceStyle);
            editTextPassword.SetTypeface(typeface, typefaceStyle);
            loginButton.SetTypeface(typeface, typefaceStyle);
            forgotButton.SetTypeface(typeface, typefaceStyle);
            // OR-ing in UnderlineText keeps the flags the view already had and adds the underline.
            forgotButton.PaintFlags = forgotButton.PaintFlags | PaintFlags.UnderlineText;
            progressBar.Visibility = ViewStates.Gone;

            var localizeService = Resolver.Resolve<ILocalize>();
            editTextEmail.Hint = localizeService.GetString("LoginScreenEntryPlaceholderEmail");
            editTextPassword.Hint = localizeService.GetString("LoginScreenEntryPlaceholderPassword");
            loginButton.Text = localizeService.GetString("LoginButton");
            forgotButton.Text = localizeService.GetString("ForgotButton");

            resendEmailButton.SetTypeface(typeface, typefaceStyle);
            resendEmailButton.Text = localizeService.GetString("CheckEmailScreemButton");
            resendEmailButton.PaintFlags = resendEmailButton.PaintFlags | PaintFlags.UnderlineText;
            resendEmailButton.Click += ((sender, e) =>
            {
                // Passes the raw email text, which may be empty. SignInViewController's
                // ResendEmail rejects null or empty values.
                OnResendMail?.Invoke(this, editTextEmail.Text);
            });

            loginButton.Click += OnLoginEvent;
            // Forwards the original sender and event args unchanged.
            forgotButton.Click += (sender, e) => OnForgotPassword?.Invoke(sender, e);
            editTextPassword.EditorAction += (sender, e) => OnLoginEvent(sender, e);
        }
        #endregion

        #region Public methods
        public void SetPrograssBarVisibility(ViewStates state)
        {
            progressBar.Visibility = state;
        }

        public void SetEmail(string email)
        {
            editTextEmail.Text = email;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Both the button and the password field's editor action land here, so the sender passed
        /// on is that widget, not this view.
        /// </summary>
        private void OnLoginEvent(object sender, EventArgs e)
        {
            // Only Email and Password are set, so UserType keeps its default value.
            UserValidation userValidation = new UserValidation
            {
                Email = editTextEmail.Text,
                Password = editTextPassword.Text
            };
            OnLogin?.Invoke(sender, userValidation);
        }
        #endregion
    }
}
