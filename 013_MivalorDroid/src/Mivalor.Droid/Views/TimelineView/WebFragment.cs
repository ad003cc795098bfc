/*
 * Shows either a web page or the bundled Terms and Conditions PDF in a WebView, with a coloured
 * header and a back button. The constructor stores the URL and mode and resolves localisation,
 * data and colour services. OnCreateView inflates the layout and finds its views, and
 * OnViewCreated then picks the WebViewClient, loads the content and styles the header. In PDF mode
 * MyWebViewClient raises OnPageLoadFinished to hide the progress bar. Otherwise
 * CustomWebViewClient tints the bar in the channel colour and shows, animates and hides it itself.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Logic.DataLogic;
using Bellalix.Utils.Tools;
using Android.Graphics;
using Android.Views.Animations;
using Android.Animation;
using Android.App;
using Bellalix.Models;

namespace Mivalor.Droid.Views.TimelineView
{
    public class WebFragment : AnimationFragmentController
    {
        WebView _webView;
        string _url;
        bool isPdf;
        public View view { get; set; }
        ILocalize localize;

        ProgressBar progressBar;
        ImageView backButtonImageView;
        TextView titleTextView;
        RelativeLayout headerRelativeLayout;

        private readonly IDataManager dataManager;
        private readonly IColorsServices<Android.Graphics.Color> colorService;

        /// <summary>
        /// Set only in PDF mode, so OnDestroy unsubscribes only then; the web-page branch uses a
        /// local client of the same name.
        /// </summary>
        private MyWebViewClient webViewClient;

        public WebFragment(string url, bool isPdf = false)
        {
            _url = url;
            this.isPdf = isPdf;
            localize = XLabs.Ioc.Resolver.Resolve<ILocalize>();
            dataManager = XLabs.Ioc.Resolver.Resolve<IDataManager>();
            colorService = XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.WebLayout, container, false);
            _webView = (WebView)view.FindViewById(Resource.Id.LocalWebView);
            backButtonImageView = (ImageView)view.FindViewById(Resource.Id.backButton);
            titleTextView = (TextView)view.FindViewById(Resource.Id.titleHeader);
            headerRelativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.header_relative_layout_id);
            progressBar = (ProgressBar)view.FindViewById(Resource.Id.progressBar);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The PDF is rendered by the pdf.js viewer bundled in the assets, which is given the
            // PDF as a file URL. JavaScript and universal file access are turned on so that viewer
            // can run and fetch the file.
            if (isPdf)
            {
                _webView.Settings.JavaScriptEnabled = true;
                webViewClient = new MyWebViewClient();
                webViewClient.OnPageLoadFinished += OnPageLoadFinished;
                _webView.SetWebViewClient(webViewClient);
                _webView.Settings.AllowUniversalAccessFromFileURLs = true;
                _webView.LoadUrl("file:///android_asset/pdfjs/web/viewer.html?file=file:///android_asset/Terms_and_Conditions.pdf");

                progressBar.Visibility = ViewStates.Visible;
            }
            else
            {
                _webView.Settings.JavaScriptEnabled = true;

                Color color;
                // Uses the channel colour when the current channel has one, otherwise the colour
                // stored under the Mivalor key.
                if (DroidApplication.CurrentChannel != null && DroidApplication.CurrentChannel.Color != null)
                {
                    color = colorService.GetColor(DroidApplication.CurrentChannel.Color);
                }
                else //Use Mivalor color
                {
                    color = colorService.GetColor("Mivalor");
                }

                // The progress bar is handed to the client, which shows and hides it around each
                // page load.
                var webViewClient = new CustomWebViewClient(progressBar, color);
                _webView.SetWebViewClient(webViewClient);
                _webView.LoadUrl(_url);
            }

            // The header uses the channel colour and name only when the colour string is non-empty
            // and the page is not the PDF. The PDF always gets a black header titled with the
            // localised TermsOfUse text.
            if (DroidApplication.CurrentChannel != null && !string.IsNullOrEmpty(DroidApplication.CurrentChannel.Color) && !isPdf)
            {
                headerRelativeLayout.SetBackgroundColor(XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>().GetColor(DroidApplication.CurrentChannel.Color));
                titleTextView.Text = DroidApplication.CurrentChannel.Name;
            }
            else if (isPdf)
            {
                headerRelativeLayout.SetBackgroundColor(Android.Graphics.Color.Black);
                titleTextView.Text = localize.GetString("TermsOfUse");
            }
            else
            {
                headerRelativeLayout.SetBackgroundColor(colorService.GetColor("Mivalor"));
                titleTextView.Text = localize.GetString("");
            }

            // Back leaves this view through the current activity's back handling rather than
            // moving back in the WebView's history.
            backButtonImageView.Click += (sender, e) =>
			{
				((Activity)DroidApplication.currentActivity).OnBackPressed();
			};
        }

        /// <summary>
        /// The handler is detached only in PDF mode, because only that branch stores a client that
        /// has the event.
        /// </summary>
        public override void OnDestroy()
        {
            _webView.LoadUrl("");
            if (webViewClient != null)
                webViewClient.OnPageLoadFinished -= OnPageLoadFinished;
            base.OnDestroy();
        }

        void OnPageLoadFinished(object sender, EventArgs e)
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }

    /// <summary>
    /// Raises OnPageLoadFinished for each finished page before the base handling; with no
    /// subscriber it only calls the base.
    /// </summary>
    public class MyWebViewClient : WebViewClient
    {
        public EventHandler OnPageLoadFinished { get; set; }
        public override void OnPageFinished(WebView view, string url)
        {
            if (OnPageLoadFinished != null)
                OnPageLoadFinished(this, EventArgs.Empty);
            base.OnPageFinished(view, url);
        }
    }

    public class CustomWebViewClient : WebViewClient
    {
		private ProgressBar progressBar;

		/// <summary>
		/// Multiply blends the bar's indeterminate drawable with the given colour, so the spinner
		/// takes that tint.
		/// </summary>
		public CustomWebViewClient(ProgressBar progressBar, Color progressColor)
		{
			this.progressBar = progressBar;
            this.progressBar.IndeterminateDrawable.SetColorFilter(progressColor, PorterDuff.Mode.Multiply);
        }

        /// <summary>
        /// The bar is animated from 0 to 100 over 15 seconds with deceleration, so it moves fast at
        /// first and slows toward the end. The animator is not kept, so when loading ends the bar
        /// is only hidden, not cancelled.
        /// </summary>
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
			progressBar.Visibility = ViewStates.Visible;

            var progressAnimator = ObjectAnimator.OfInt(progressBar, "progress", 0, 100);
            progressAnimator.SetDuration(15000);
            progressAnimator.SetInterpolator(new DecelerateInterpolator());
            progressAnimator.Start();

			base.OnPageStarted(view, url, favicon);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            progressBar.Visibility = ViewStates.Gone;
            base.OnPageFinished(view, url);
        }

        /// <summary>
        /// Any reported error hides the bar. WebView also reports sub-resource failures here, so a
        /// broken image on a page that still loads hides the bar early.
        /// </summary>
        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            progressBar.Visibility = ViewStates.Gone;
            base.OnReceivedError(view, request, error);
        }

        /// <summary>
        /// HTTP error responses hide the bar the same way before the base handling.
        /// </summary>
        public override void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
            progressBar.Visibility = ViewStates.Gone;
            base.OnReceivedHttpError(view, request, errorResponse);
        }
    }
}
