/*
 * Shows the About settings screen. OnCreateView inflates the layout and binds all ten views to
 * fields, then InitializeComponents fills them with localized text, one light typeface and a grey
 * text color, and wires the taps. The terms row and its button both push a web fragment onto the
 * activity's back stack, and the contact row and its button both open an email chooser addressed
 * to the support email. The back arrow pops the back stack, and the version label shows the
 * version string from the injected helper.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.Droid.Tools;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Factory;
using Mivalor.Logic.Options;
using Mivalor.ViewControllers.Settings;
using System;
using XLabs.Ioc;

namespace Mivalor.Droid.ViewControllers.Settings.About
{
    public class AboutViewController : Fragment, IAboutViewController
    {
        private TextView titleHeader;
        private ImageView backButton;
        private TextView termsAndConditionsTextView;
        private Button termsAndConditionsButton;
        private TextView contactUsTextView;
        private Button contactUsButton;
        private TextView versionNameTextView;
        private TextView versionTextView;
        private LinearLayout termsAndConditionsLinearLayout;
        private LinearLayout contactUsLinearLayout;

        /// <summary>
        /// Injected through the constructor; localize supplies every label and auxiliarMethods
        /// supplies only the version string.
        /// </summary>
        private readonly ILocalize localize;
        private readonly IAuxiliarMethods auxiliarMethods;

        public AboutViewController(ILocalize localize, IAuxiliarMethods auxiliarMethods)
        {
            this.localize = localize;
            this.auxiliarMethods = auxiliarMethods;
        }

        /// <summary>
        /// Inflates with attachToRoot false because the fragment manager adds the returned view to
        /// container itself; each call creates fresh views, so the click handlers are attached
        /// again to the new ones.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.AboutFragment, container, false);

            titleHeader = view.FindViewById<TextView>(Resource.Id.title_text_view_id);
            backButton = view.FindViewById<ImageView>(Resource.Id.backbutton_imageview_id);
            termsAndConditionsTextView = view.FindViewById<TextView>(Resource.Id.terms_and_conditions_textview_id);
            termsAndConditionsButton = view.FindViewById<Button>(Resource.Id.terms_and_conditions_button_id);
            contactUsTextView = view.FindViewById<TextView>(Resource.Id.contact_us_textview_id);
            contactUsButton = view.FindViewById<Button>(Resource.Id.contact_us_button_id);
            versionNameTextView = view.FindViewById<TextView>(Resource.Id.build_version_name_textview_id);
            versionTextView = view.FindViewById<TextView>(Resource.Id.build_version_textview_id);
            termsAndConditionsLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.terms_and_conditions_linear_layout);
            contactUsLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.contact_us_linear_layout);

            // Must run after all the lookups above, since it dereferences every field; an id
            // missing from the layout would leave a null field and fail here.
            InitializeComponents();

            return view;
        }

        private void InitializeComponents()
        {
            TypefaceStyle style = TypefaceStyle.Normal;

            titleHeader.Text = localize.GetString("About");
            // Resolved once from the Grey5 color resource and reused for the labels below; it
            // needs Activity, so this only works while the fragment is attached.
            var titleColor = new Color(ContextCompat.GetColor(Activity, Resource.Color.Grey5));
            titleHeader.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);
            backButton.Click += (object sender, EventArgs e) =>
            {
                // Marshals onto the UI thread of whatever activity DroidApplication currently
                // tracks and pops the top back-stack entry; the cast requires that activity to be
                // a FragmentActivity.
                DroidApplication.currentActivity.RunOnUiThread(() => ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack());
            };

            termsAndConditionsTextView.Text = localize.GetString("AboutTermsAndConditions");
            termsAndConditionsTextView.SetTextColor(titleColor);
            termsAndConditionsTextView.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);
            termsAndConditionsButton.Text = localize.GetString("AboutTermsAndConditionsOpen");
            termsAndConditionsButton.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);
            termsAndConditionsButton.Click += (object sender, EventArgs e) =>
            {
                OpenTermsAndConditions();
            };

            contactUsTextView.Text = localize.GetString("ContactUs");
            contactUsTextView.SetTextColor(titleColor);
            contactUsTextView.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);
            contactUsButton.Text = localize.GetString("AboutTermsAndConditionsOpen");
            contactUsButton.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);
            contactUsButton.Click += (object sender, EventArgs e) =>
            {
                OpenMail();
            };

            versionNameTextView.Text = localize.GetString("AboutBundleVersion");
            versionNameTextView.SetTextColor(titleColor);
            versionNameTextView.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);
            versionTextView.Text = auxiliarMethods.CurrentVersion;
            versionTextView.SetTextColor(titleColor);
            versionTextView.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);

            // The whole row is clickable as well as its button, and both lead to the same action.
            termsAndConditionsLinearLayout.Click += (object sender, EventArgs e) =>
            {
                OpenTermsAndConditions();
            };

            contactUsLinearLayout.Click += (object sender, EventArgs e) =>
            {
                OpenMail();
            };
        }

        private void OpenMail()
        {
            // ActionSendto with a bare mailto: URI narrows the handlers to email apps, and the
            // recipient is passed through ExtraEmail rather than in the URI.
            Intent emailIntent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:"));
            // The support address is resolved from the container at tap time rather than injected.
            emailIntent.PutExtra(Intent.ExtraEmail, new string[] { Resolver.Resolve<ISettingsManager>().GetSupportEmail() });
            // The chooser shows the localized OpenWith title and asks every time instead of going
            // to a default app.
            Intent intent = Intent.CreateChooser(emailIntent, localize.GetString("OpenWith"));
            StartActivity(intent);
        }

        private void OpenTermsAndConditions()
        {
            // The web fragment is added over the main container and put on the back stack, so a
            // back-stack pop removes it and shows this screen again; CommitAllowingStateLoss lets
            // the commit go through even after the activity has saved its state.
            WebFragment webFragment = new WebFragment("", true);
            ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, webFragment).AddToBackStack(null).CommitAllowingStateLoss();
        }
    }
}
