/*
 * Wraps the email sign-up layout: it finds the email, password, action button, spinner and
 * resend-mail widgets, then applies the font and localized texts. Tapping the action button, or
 * any editor action on the password field, raises OnSignUp with a UserValidation marked
 * UserTypeLogin.Password. The resend button raises OnResendMail with the typed email. The owner
 * toggles the spinner through ChangeProgessBarState.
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
    public class EmailSignUpView
    {
        #region Members
        public EventHandler<UserValidation> OnSignUp;
        public EventHandler<string> OnResendMail;
        private readonly View view;
        private readonly EditText editTextEmail;
        private readonly EditText editTextPassword;
        private readonly TextView OnBoardButton;
        private readonly ProgressBar progressBar;
        TextView resendEmailButton;
        #endregion

        #region Construction
        public EmailSignUpView(View view)
        {
            this.view = view;
            editTextEmail = (EditText)view.FindViewById(Resource.Id.editTextEmail);
            editTextPassword = (EditText)view.FindViewById(Resource.Id.editTextPassword);
            OnBoardButton = (TextView)view.FindViewById(Resource.Id.OnBoardButton);
            progressBar = (ProgressBar)view.FindViewById(Resource.Id.progressBar);
            // The spinner, the resend button and the forgot button all start hidden. The forgot
            // button is looked up only to hide it.
            progressBar.Visibility = ViewStates.Gone;
            resendEmailButton = (TextView)view.FindViewById(Resource.Id.ResendEmailButton);
            resendEmailButton.Visibility = ViewStates.Gone;
            var forgotButton = view.FindViewById(Resource.Id.forgotButton);
            forgotButton.Visibility = ViewStates.Gone;



            var typefaceStyle = TypefaceStyle.Normal;
            Typeface typeface = Fonts.Get(FontType.GothamMedium);
            editTextEmail.SetTypeface(typeface, typefaceStyle);
            editTextPassword.SetTypeface(typeface, typefaceStyle);
            OnBoardButton.SetTypeface(typeface, typefaceStyle);

            var localizeService = Resolver.Resolve<ILocalize>();
            editTextEmail.Hint = localizeService.GetString("LoginScreenEntryPlaceholderEmail");
            editTextPassword.Hint = localizeService.GetString("LoginScreenEntryPlaceholderPassword");
            OnBoardButton.Text = localizeService.GetString("SignUpButton");

            // Both paths build the same UserValidation from the current field text, so the
            // keyboard's done key submits just like the button.
            OnBoardButton.Click += ((sender, e) => OnSend());
            editTextPassword.EditorAction += (sender, e) => OnSend();

            resendEmailButton.SetTypeface(typeface, typefaceStyle);
            resendEmailButton.Text = localizeService.GetString("CheckEmailScreemButton");
            resendEmailButton.PaintFlags = resendEmailButton.PaintFlags | PaintFlags.UnderlineText;
            // Wired even though the button starts hidden. If it is shown, it sends whatever is in
            // the email field, which may be empty.
            resendEmailButton.Click += ((sender, e) =>
            {
                OnResendMail?.Invoke(this, editTextEmail.Text);
            });
        }
        #endregion

        #region Public Method
        public void ChangeProgessBarState(ViewStates state)
        {
            progressBar.Visibility = state;
        }
        #endregion

        #region Private Method
        private void OnSend()
        {
            // Field text is read at the moment of sending, and nothing is validated here.
            UserValidation signIn = new UserValidation
            {
                Email = editTextEmail.Text,
                Password = editTextPassword.Text,
                UserType = UserTypeLogin.Password
            };
            // With no subscriber the null-conditional invoke does nothing, so the tap is silently
            // ignored.
            OnSignUp?.Invoke(this, signIn);
        }
        #endregion
    }
}
