/*
 * Runs the second step of phone verification: the user types the code received by SMS, the session
 * manager confirms it, and on success the data manager reloads and the app moves to its main
 * screen. Handlers for the data manager's loaded and error events are attached when the view is
 * created and removed in OnDestroy, or as soon as loading completes. A resend link submits the
 * session's NewPhoneNumber again. The close button pops back to the previous fragment after
 * passing on whether the flow started from settings.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Droid.Tools;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.SessionLogic;
using System;
using System.Text;
using Android.Views.InputMethods;
using Android.App;
using Mivalor.ViewControllers.PhoneNumber;
using XLabs.Ioc;

namespace Mivalor.Droid.ViewControllers.PhoneNumber
{
    public class EnterCodeNumberViewController : Android.Support.V4.App.Fragment, Mivalor.ViewControllers.PhoneNumber.IEnterCodeNumberViewController
    {
        protected readonly IDataManager dataManager;
        protected readonly ISessionManager sessionManager;
        private readonly ILocalize localize;

        private TextView codeNumberTextView;
        private EditText editCodeNumberEditText;
        private Button sendButton;
        private ImageView closeImageView;
        private TextView infoTextView;
        private TextView didNotReceiveSmsTextView;
        private RelativeLayout spinner;
        /// <summary>
        /// Set through IsCommingFromSettings and read only in CloseView, where it is handed to the
        /// phone-number screen.
        /// </summary>
        private bool isSettings;

        public EnterCodeNumberViewController(ILocalize localize, ISessionManager sessionManager, IDataManager dataManager)
        {
            this.localize = localize;
            this.sessionManager = sessionManager;
            this.dataManager = dataManager;
        }

        public void IsCommingFromSettings(bool isSettings)
        {
            this.isSettings = isSettings;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.EnterCodeNumberFragment, container, false);
            SetViewControls(view);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Results of the Load call in ProcessConfirmationCode come back only through these
            // events.
            dataManager.OnDataLoaded += OnDataLoaded;
            dataManager.OnError += OnError;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removing a handler that is not attached does nothing, so this is harmless after
            // OnDataLoaded has already unsubscribed.
            dataManager.OnDataLoaded -= OnDataLoaded;
            dataManager.OnError -= OnError;
        }

        /// <summary>
        /// Posts the change to the UI thread, so callers after an await or inside data-manager
        /// event handlers can use it.
        /// </summary>
        protected void SetProgressBarVisibility(ViewStates viewState)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                spinner.Visibility = viewState;
            });
        }

        /// <summary>
        /// Runs once the session manager accepts the code. It shows a confirmation alert and starts
        /// a reload, and the spinner stays up until OnDataLoaded or OnError hides it. Subclasses
        /// can override this step because it is virtual.
        /// </summary>
        protected virtual void ProcessConfirmationCode()
        {
            ShowAlert("SentCodeNumber");
            dataManager.Load();
        }

        protected void LoadFragment(Android.Support.V4.App.Fragment fragment)
        {
            ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager
                .BeginTransaction()
                .Add(Resource.Id.MainPageDroid, fragment)
                .CommitAllowingStateLoss();
        }

        private void SetViewControls(View view)
        {
            
            codeNumberTextView = (TextView)view.FindViewById(Resource.Id.sms_number_text_view_id);
            codeNumberTextView.Text = localize.GetString("ValidateCodePhoneTitle");

            editCodeNumberEditText = (EditText)view.FindViewById(Resource.Id.sms_number_edit_text_id);
            string hint = localize.GetString("EditCodeNumberHint");
            editCodeNumberEditText.Hint = hint;

            sendButton = (Button)view.FindViewById(Resource.Id.send_sms_number_button_id);
            sendButton.Text = localize.GetString("SubmitCode");
            sendButton.Click += (sender, e) => SubmitCode();

            infoTextView = (TextView)view.FindViewById(Resource.Id.info_text_view_id);

            didNotReceiveSmsTextView = (TextView)view.FindViewById(Resource.Id.did_not_receive_sms_text_view_id);
            var colorsServices = (ColorsServices)XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
            didNotReceiveSmsTextView.SetTextColor(colorsServices.GetColor("Mivalor"));
            didNotReceiveSmsTextView.PaintFlags = infoTextView.PaintFlags | Android.Graphics.PaintFlags.UnderlineText;

            string infoSmsText = localize.GetString("CodeNumberInfoNoSMS");
            didNotReceiveSmsTextView.Text = infoSmsText;
            // The resend path shows the spinner first, and SubmitPhoneNumber hides it on either
            // outcome.
            didNotReceiveSmsTextView.Click += (sender, e) => { SetProgressBarVisibility(ViewStates.Visible); SubmitPhoneNumber(); };

            closeImageView = (ImageView)view.FindViewById(Resource.Id.close_button_image_view_id);
            closeImageView.Click += (sender, e) => CloseView();

            spinner = (RelativeLayout)view.FindViewById(Resource.Id.spinner);
        }

        private async void SubmitPhoneNumber()
        {
            // A false result shows a failure alert instead of the resend confirmation.
            if (await sessionManager.AddPhoneNumber(sessionManager.Session.NewPhoneNumber))
            {
                SetProgressBarVisibility(ViewStates.Gone);
                ShowAlert("SubscriptionResendMessage");
            }
            else
            {
                SetProgressBarVisibility(ViewStates.Gone);
                ShowAlert("CouldNotSendPhoneNumber");
            }
        }

        private async void SubmitCode()
        {
            HideSoftKeyboard();

            // An empty field shows a prompt and returns before the spinner is shown, so there is
            // nothing to hide.
            if (String.IsNullOrEmpty(editCodeNumberEditText.Text))
            {
                ShowAlert("SubscriptionCodeSubtitle");
                return;
            }

            SetProgressBarVisibility(ViewStates.Visible);

            string code = editCodeNumberEditText.Text;
            if (code.Length > 0)
            {
                bool result = await sessionManager.ConfirmPhoneNumber(code);

                // On success the spinner is left visible; OnDataLoaded or OnError hides it later.
                if (result)
                {
                    ProcessConfirmationCode();
                }
                else
                {
                    SetProgressBarVisibility(ViewStates.Gone);
                    ShowAlert("CouldNotSendCodeNumber");
                }
            }
            else
            {
                SetProgressBarVisibility(ViewStates.Gone);
            }
        }

        private void OnDataLoaded(object sender, EventArgs e)
        {
            // Unsubscribes first so that a later load event cannot run this navigation a second
            // time.
            dataManager.OnDataLoaded -= OnDataLoaded;
            dataManager.OnError -= OnError;

            // The navigation is posted to the UI thread because this handler is not guaranteed to
            // run on it.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                SetProgressBarVisibility(ViewStates.Gone);
                DroidApplication.PopAllFragment();
                DroidApplication.LoadMainViewController();
            });
        }

        private void OnError(object sender, EventArgs e)
        {
            // Only the spinner is reset, so the user stays on this screen and can try again.
            SetProgressBarVisibility(ViewStates.Gone);
        }

        private void CloseView()
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // Passes the settings flag to the resolved phone-number screen before popping. The
                // pop removes this fragment because the phone-number screen added it with
                // AddToBackStack.
                var phoneNumberViewController = XLabs.Ioc.Resolver.Resolve<IEnterPhoneNumberViewController>();
                phoneNumberViewController.IsCommingFromSettings(isSettings);
                DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            });
        }

        private void ShowAlert(string stringId)
        {
            // Shows the localized text for the key. The dialog service and localizer are resolved
            // at call time, not taken from the fields.
            Resolver.Resolve<IUserDialogs>().Alert(Resolver.Resolve<ILocalize>().GetString(stringId), String.Empty, null, null, null, null, null);
        }

        private void HideSoftKeyboard()
        {
            // The window token comes from the focused view, so without this check
            // CurrentFocus.WindowToken would throw when nothing has focus.
            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                var inputManager = (InputMethodManager)DroidApplication.currentActivity.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
