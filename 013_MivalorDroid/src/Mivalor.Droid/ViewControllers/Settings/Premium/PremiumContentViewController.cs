/*
 * Shows the premium-content settings screen: the access label, a premium description from the
 * premium logic manager, the user's phone number grouped behind a country prefix, and a web view
 * loaded from GetUrlRule with a spinner until the page finishes. OnCreateView only inflates;
 * OnViewCreated binds the views and then runs the Set* steps. Tapping the change row pushes the
 * phone-entry fragment with this fragment as its target, and OnActivityResult later refreshes the
 * phone label from the session. GetUrlRule, GetPrefixes and SetInfoText are virtual, so a subclass
 * can replace the page, the prefix list and the fallback content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Bellalix.Utils.Droid.Tools;
using Bellalix.Utils.Tools;
using XLabs.Ioc;
using Mivalor.Droid.Factory;
using Mivalor.Droid.ViewControllers.PhoneNumber;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Factory;
using Mivalor.Logic.SessionLogic;
using Mivalor.Logic.Premium;
using Mivalor.ViewControllers.PhoneNumber;
using Android.Support.V4.App;
using Mivalor.ViewControllers.Settings.Premium;
using Android.Support.V4.Content;
using Android.Content.Res;

namespace Mivalor.Droid.ViewControllers.Settings.Premium
{
    public class PremiumContentViewController : Fragment, IPremiumContentViewController
    {
        private TextView titleTextView;
        private ImageView backImageButton;
        private TextView accessTextView;
        private TextView premiumTextView;
        private TextView changePhoneNumberTextView;
        private TextView phoneNumberTextView;
        private TextView mivalorTextView;
        private RelativeLayout changeButton;
        protected readonly ILocalize localize;
        private readonly ISessionManager sessionManager;
        /// <summary>
        /// Country prefixes read once at construction; FormatPhoneNumber matches the number against
        /// them in array order.
        /// </summary>
        private string[] prefixes;

        protected View view { get; set; }
        protected WebView webView;
        protected MyWebViewClient webViewClient;
        private ProgressBar progressBar;

        public PremiumContentViewController(ILocalize localize, ISessionManager sessionManager)
        {
            this.localize = localize;
            this.sessionManager = sessionManager;
            // This calls the virtual GetPrefixes from the constructor, so an override runs before
            // a subclass's constructor body. The base version also needs
            // DroidApplication.currentActivity to be set already.
            SetPhonePrefixes();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.PremiumContentFragment, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            mivalorTextView = view.FindViewById<TextView>(Resource.Id.app_link_textview_id);
            backImageButton = view.FindViewById<ImageView>(Resource.Id.backButton);
            titleTextView = view.FindViewById<TextView>(Resource.Id.titleHeader);
            accessTextView = view.FindViewById<TextView>(Resource.Id.access_text_view);
            premiumTextView = view.FindViewById<TextView>(Resource.Id.premium_text_view);
            changePhoneNumberTextView = view.FindViewById<TextView>(Resource.Id.change_phone_textview_id);
            phoneNumberTextView = view.FindViewById<TextView>(Resource.Id.phone_number_textview_id);
            changeButton = view.FindViewById<RelativeLayout>(Resource.Id.change_button_id);
            // Looked up through the view property set in OnCreateView, which holds the same view
            // that is passed in here.
            webView = (WebView)this.view.FindViewById(Resource.Id.LocalWebView);
            progressBar = (ProgressBar)this.view.FindViewById(Resource.Id.progressBar);

            mivalorTextView.Click += (object sender, EventArgs e) => OpenMivalorByJoinUrl("http://www.musicservice.example");

            // Each step reads fields bound above, so these calls must come after the lookups.
            SetToolBar();
            SetLicenseType();
            SetChangePhoneNumber();
            SetInfo();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (resultCode != (int)Android.App.Result.Canceled)
            {
                return;
            }

            // Rebuilds the label from the session rather than from data, so it shows whatever
            // number the session holds once the phone-entry screen returns; the text is set on the
            // current activity's UI thread.
            if (requestCode == EnterPhoneNumberViewController.REQUEST_PHONE_NUMBER)
            {
                var phoneFormatted = FormatPhoneNumber(sessionManager?.Session?.PhoneNumber);
                var mobileText = $"{localize.GetString("MobileText")}: {phoneFormatted}";

                DroidApplication.currentActivity.RunOnUiThread(() => phoneNumberTextView.Text = mobileText);
            }
        }

        #region Private methods

        /// <summary>
        /// Fallback content: it still loads the page from GetUrlRule, and it also shows the link
        /// text underlined in the color registered as Mivalor.
        /// </summary>
        protected virtual void SetInfoText()
        {
            SetInfoFromServerHtml();
            mivalorTextView.Visibility = ViewStates.Visible;
            mivalorTextView.Text = DroidApplication.currentActivity.Resources.GetString(Resource.String.likwidlink);

            // The cast requires the container to have registered ColorsServices as the
            // IColorsServices<Color> implementation.
            var colorService = (ColorsServices)Resolver.Resolve<IColorsServices<Color>>();
            mivalorTextView.SetTextColor(colorService.GetColor("Mivalor"));
            mivalorTextView.PaintFlags = mivalorTextView.PaintFlags | PaintFlags.UnderlineText;
        }

        /// <summary>
        /// Subscribed to MyWebViewClient's page-finished event; it hides the spinner that
        /// SetInfoFromServerHtml made visible.
        /// </summary>
        protected void OnPageLoadFinished(object sender, EventArgs e)
        {
            if (progressBar != null)
                progressBar.Visibility = ViewStates.Gone;
        }

        protected virtual string GetUrlRule()
        {
            return "http://dashboard.example/api/GetPremiumContent";
        }

        private void SetToolBar()
        {
            backImageButton.Visibility = ViewStates.Visible;
            backImageButton.Click += (object sender, EventArgs e) =>
            {
                DroidApplication.currentActivity.RunOnUiThread(() => ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack());
            };

            titleTextView.Visibility = ViewStates.Visible;
            titleTextView.Text = localize.GetString("PremiumContent");
            var textColor = new Color(ContextCompat.GetColor(Activity, Resource.Color.Grey5));
            titleTextView.SetTextColor(textColor);
            var style = TypefaceStyle.Normal;
            titleTextView.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);
        }

        private void SetLicenseType()
        {
            var originalSessionManager = Resolver.Resolve<ISessionManager>();
            var session = originalSessionManager.Session;

            accessTextView.Text = localize.GetString("Access");
            
            var premiumManager = Resolver.Resolve<IPremiumLogicManager>();
            premiumTextView.Text = premiumManager.GetPremiumText();
        }

        private void SetChangePhoneNumber()
        {
            var style = TypefaceStyle.Normal;
            // When no number is stored the row reads as an add prompt, otherwise as a change
            // prompt.
            if (string.IsNullOrEmpty(sessionManager.Session.PhoneNumber))
                changePhoneNumberTextView.Text = localize.GetString("PremiumContentAdd");
            else
                changePhoneNumberTextView.Text = localize.GetString("ChangePhoneNumber");

            changePhoneNumberTextView.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);

            // A number that formats to null interpolates as nothing, leaving only the localized
            // label and the colon.
            var phoneFormatted = FormatPhoneNumber(sessionManager?.Session?.PhoneNumber);
            var mobile = $"{localize.GetString("MobileText")}: {phoneFormatted}";
            phoneNumberTextView.Text = mobile;
            phoneNumberTextView.SetTypeface(Fonts.Get(FontType.HelveticaNeueLight), style);

            changeButton.Click += (object sender, EventArgs e) => ChangePhoneNumber();
        }

        private void SetInfo()
        {
            // Picks the path by whether the first package has a non-blank Description; both paths
            // load the page from GetUrlRule, and only the fallback adds the link.
            if (sessionManager.Session.Packages != null && sessionManager.Session.Packages.Any() && !string.IsNullOrWhiteSpace(sessionManager.Session.Packages[0].Description))
                SetInfoFromServerHtml();
            else
                SetInfoText();
        }

        private void SetInfoFromServerHtml()
        {
            // JavaScript is enabled for the page, while file-URL access is switched off below; the
            // spinner stays visible until OnPageLoadFinished hides it.
            webView.Settings.JavaScriptEnabled = true;
            webViewClient = new MyWebViewClient();
            webViewClient.OnPageLoadFinished += OnPageLoadFinished;
            webView.SetWebViewClient(webViewClient);
            webView.Settings.AllowUniversalAccessFromFileURLs = false;
            webView.Settings.AllowFileAccessFromFileURLs = false;
            progressBar.Visibility = ViewStates.Visible;
            webView.LoadUrl(GetUrlRule());
        }

        protected virtual string[] GetPrefixes()
        {
            return DroidApplication.currentActivity.Resources.GetStringArray(Resource.Array.prefix_array);
        }

        private void SetPhonePrefixes()
        {
            prefixes = GetPrefixes();
        }

        /// <summary>
        /// Takes the first prefix entry whose digits the number starts with, then appends the rest
        /// in space-separated pairs. For example, entry +34 and number 34612345678 give prefix 34
        /// and remainder 612345678, which splits into 61 23 45 67 8, so the result is 34 61 23 45
        /// 67 8. Null or empty input returns null, and so does a number that matches no entry.
        /// </summary>
        private string FormatPhoneNumber(string fullPhoneNumber)
        {
            string formatedPhoneNumber = null;

            if (fullPhoneNumber != null)
            {
                string prefix;
                string prefixLess;
                string suffixFormated;

                foreach (var value in prefixes)
                {
                    var currentPrefix = string.Empty;

                    if (value.StartsWith("+", StringComparison.OrdinalIgnoreCase))
                        currentPrefix = value.Substring(1, value.Length - 1);

                    if (!string.IsNullOrEmpty(fullPhoneNumber) && fullPhoneNumber.StartsWith(currentPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        prefix = currentPrefix;
                        var startIndex = currentPrefix.Length;
                        var length = fullPhoneNumber.Length - currentPrefix.Length;
                        prefixLess = fullPhoneNumber.Substring(startIndex, length);
                        var chunks = Split(prefixLess, 2);
                        formatedPhoneNumber = prefix;
                        foreach (var chunk in chunks)
                        {
                            suffixFormated = formatedPhoneNumber + " " + chunk;
                            formatedPhoneNumber = suffixFormated;
                        }

                        break;
                    }
                }
            }

            return formatedPhoneNumber;
        }

        /// <summary>
        /// An odd length goes through Skip/Take with a rounded-up count, so the last chunk holds
        /// one character: 12345 gives 12, 34, 5. An even length uses Substring: 123456 gives 12,
        /// 34, 56.
        /// </summary>
        private IEnumerable<string> Split(string str, int chunkSize)
        {
            if (str.Length % 2 == 1)
                return Enumerable.Range(0, (int)Math.Ceiling(str.Length / 2.0)).Select(i => new string(str.Skip(i * 2).Take(2).ToArray()));

            return Enumerable.Range(0, str.Length / chunkSize).Select(i => str.Substring(i * chunkSize, chunkSize));
        }

        private void ChangePhoneNumber()
        {
            // The target fragment and the request code let the phone-entry screen report back
            // through OnActivityResult here. It is added over the main container and on the back
            // stack, so a pop returns to this screen.
            IEnterPhoneNumberViewController enterPhoneNumberController = Resolver.Resolve<IEnterPhoneNumberViewController>();
            enterPhoneNumberController.IsCommingFromSettings(true);
            ((Fragment)enterPhoneNumberController).SetTargetFragment(this, EnterPhoneNumberViewController.REQUEST_PHONE_NUMBER);
            ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().AddToBackStack(null).Add(Resource.Id.MainPageDroid, (Fragment)enterPhoneNumberController).CommitAllowingStateLoss();
        }

        private void OpenMivalorByJoinUrl(string url)
        {
            // Opens the given URL in a web fragment stacked over the main container, so a
            // back-stack pop returns here.
            WebFragment webFragment = new WebFragment(url, false);
            ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, webFragment).AddToBackStack(null).CommitAllowingStateLoss();
        }

        #endregion Private methods
    }
}
