/*
 * Collects a phone number as a dialling prefix picked from a spinner plus digits typed by the
 * user. The fields are prefilled from the session's current number when its prefix matches.
 * Submitting formats the combined number, asks the session manager to add it and, on success,
 * stacks the code-entry fragment on top with the settings flag passed along. Closing from settings
 * pops back and reports a result to the target fragment. Otherwise closing reloads data, and the
 * data manager's loaded event moves the app to its main screen.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Droid.Tools;
using Bellalix.Utils.Tools;
using Android.Telephony;
using Mivalor.Droid.Views.Adapters.OnBoarding.EnterPhoneNumber;
using Android.Content;
using Android.Views.InputMethods;
using Mivalor.Utils;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.SessionLogic;
using Android.Views.Animations;
using Android.Text.Method;
using XLabs.Ioc;

namespace Mivalor.Droid.ViewControllers.PhoneNumber
{
    public class EnterPhoneNumberViewController : Android.Support.V4.App.Fragment, NumberPicker.IOnValueChangeListener, Mivalor.ViewControllers.PhoneNumber.IEnterPhoneNumberViewController
    {
        public static int REQUEST_PHONE_NUMBER;

        protected readonly ILocalize localize;
        protected ISessionManager sessionManager;
        protected readonly IUserDialogs userDialogs;

        private TextView phoneNumberTextView;
        private EditText editPhoneNumberEditText;
        private Button sendButton;
        private ImageView closeImageView;
        private TextView infoTextView;

        private IDataManager dataManager;
        /// <summary>
        /// Chooses the close behaviour in CloseView and is passed on to the code-entry screen.
        /// </summary>
        private bool isSettings;
        private RelativeLayout spinner;
        private int numberOfTries;
        private Spinner prefixSpinner;
        /// <summary>
        /// Set by the spinner or by the prefill; SubmitPhone prepends it to the typed digits.
        /// </summary>
        private string selectedPrefixNumber;
        private string phoneNumber;
        protected TextView notARobotTextView;
        private PrefixAdapter prefixSpinnerAdapter;

        private string[] prefixes;

        public EnterPhoneNumberViewController(ILocalize localize, ISessionManager sessionManager, IDataManager dataManager, IUserDialogs userDialogs)
        {
            this.localize = localize;
            this.sessionManager = sessionManager;
            this.dataManager = dataManager;
            this.userDialogs = userDialogs;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.EnterPhoneNumberFragment, container, false);
            // Must run before SetViewControls builds the spinner adapter from it; OnViewCreated
            // later matches the session number against the same array.
            prefixes = GetPrefixesArray();
            SetViewControls(view);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            dataManager.OnDataLoaded += OnDataLoaded;
            dataManager.OnError += OnError;
            // Runs after OnCreateView, so the edit text, spinner and adapter it fills already
            // exist. A null session or number leaves the fields empty.
            SetPhoneNumberInTextViews(sessionManager.Session?.PhoneNumber);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            dataManager.OnDataLoaded -= OnDataLoaded;
            dataManager.OnError -= OnError;
        }

        protected void LoadFragment(Android.Support.V4.App.Fragment fragment)
        {
            ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager
            .BeginTransaction()
            .Add(Resource.Id.MainPageDroid, fragment)
            .CommitAllowingStateLoss();
        }

        /// <summary>
        /// From settings, the loaded handler is removed, the back stack is popped and result code 0
        /// goes to the target fragment. Otherwise a full-screen progress bar is shown and Load
        /// starts; OnDataLoaded then hides the bar and navigates to the main screen.
        /// </summary>
        protected virtual void CloseView(bool isSettings)
        {
            if (isSettings)
            {
                dataManager.OnDataLoaded -= OnDataLoaded;
                ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
                SendResultBack(0);
            }
            else
            {
                DroidApplication.ShowProgressBarFullScreen();
                dataManager.Load();
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply another prefix list; the base reads the prefix_array
        /// string-array resource.
        /// </summary>
        protected virtual string[] GetPrefixesArray()
        {
            return DroidApplication.currentActivity.Resources.GetStringArray(Resource.Array.prefix_array);
        }

        protected virtual string GetInfoText()
        {
            return localize.GetString("PhoneNumberInfoJOIN");
        }

        /// <summary>
        /// Empty here; subclasses can override it.
        /// </summary>
        public virtual void Close()
        {
        }

        public void IsCommingFromSettings(bool isSettings)
        {
            this.isSettings = isSettings;
        }

        private void SetViewControls(View view)
        {
            phoneNumberTextView = (TextView)view.FindViewById(Resource.Id.phone_number_text_view_id);
            phoneNumberTextView.Text = localize.GetString("PhoneNumber");

            editPhoneNumberEditText = (EditText)view.FindViewById(Resource.Id.phone_number_edit_text_id);
            string hint = localize.GetString("EditPhoneNumberHint");
            editPhoneNumberEditText.Hint = hint;

            // ItemSelected keeps selectedPrefixNumber in step with the spinner. Android's Spinner
            // also reports its initial item once laid out, so the first prefix is normally
            // selected before the user picks one.
            prefixSpinner = view.FindViewById<Spinner>(Resource.Id.prefix_spinner_id);
            prefixSpinner.ItemSelected += SpinnerItemSelected;
            prefixSpinnerAdapter = new PrefixAdapter(DroidApplication.currentActivity, Resource.Layout.prefix_spinner_item, prefixes);
            prefixSpinnerAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            prefixSpinner.Adapter = prefixSpinnerAdapter;

            sendButton = (Button)view.FindViewById(Resource.Id.send_phone_number_button_id);
            sendButton.Text = localize.GetString("PhoneNumberSend");
            sendButton.Click += (sender, e) => SubmitPhone();

            closeImageView = (ImageView)view.FindViewById(Resource.Id.close_button_image_view_id);
            closeImageView.Click += (sender, e) => CloseView(isSettings);

            // The info text is tinted with the colour registered as Mivalor and underlined; its
            // wording comes from the overridable GetInfoText.
            infoTextView = (TextView)view.FindViewById(Resource.Id.info_text_view_id);
            infoTextView.Visibility = ViewStates.Visible;
            var colorsServices = (ColorsServices)XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
            infoTextView.SetTextColor(colorsServices.GetColor("Mivalor"));
            infoTextView.PaintFlags = infoTextView.PaintFlags | Android.Graphics.PaintFlags.UnderlineText;

            string infoText = GetInfoText();
            infoTextView.Text = infoText;

            spinner = (RelativeLayout)view.FindViewById(Resource.Id.spinner);

            // Styled and given its text, then hidden at the end of this method, so it starts out
            // gone.
            notARobotTextView = (TextView)view.FindViewById(Resource.Id.not_a_robot_text_view_id);
            notARobotTextView.Visibility = ViewStates.Visible;
            notARobotTextView.SetTextColor(colorsServices.GetColor("Mivalor"));
            notARobotTextView.PaintFlags = infoTextView.PaintFlags | Android.Graphics.PaintFlags.UnderlineText;
            notARobotTextView.Text = localize.GetString("YouAreNotARobot");
            notARobotTextView.Visibility = ViewStates.Gone;
        }

        private async void SubmitPhone()
        {
            HideSoftKeyboard();

            // An empty field shows a prompt and returns before the spinner appears.
            if (string.IsNullOrEmpty(editPhoneNumberEditText.Text))
            {
                showAlert("EnterPrefixAndPhoneNumber");
                return;
            }

            if (sessionManager.Session.PhoneNumber == null || !sessionManager.Session.PhoneNumberConfirmed == true || sessionManager.Session.PhoneNumberConfirmed == true)
            {
                SetProgressBarVisibility(ViewStates.Visible);

                // For example, prefix "+34" and typed "600111222" give "+34600111222". If no
                // prefix was ever selected, the null prefix concatenates as empty.
                string phoneNumber = selectedPrefixNumber + editPhoneNumberEditText.Text;

                // A null result from FormatPhoneNumber is treated as a rejected format; otherwise
                // its formatted output replaces the raw number.
                if (Utilities.FormatPhoneNumber(phoneNumber) != null)
                {
                    phoneNumber = Utilities.FormatPhoneNumber(phoneNumber);

                    if (await sessionManager.AddPhoneNumber(phoneNumber))
                    {
                        SetProgressBarVisibility(ViewStates.Gone);

                        // The code screen is added on top with AddToBackStack, so its close button
                        // can return here with PopBackStack.
                        var enterCodeNumberView = Resolver.Resolve<Mivalor.ViewControllers.PhoneNumber.IEnterCodeNumberViewController>();

                        ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction()
                        .AddToBackStack(null)
                        .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)enterCodeNumberView)
                        .CommitAllowingStateLoss();

                        // Set after the transaction is queued; the code screen reads this flag
                        // only in its CloseView.
                        enterCodeNumberView.IsCommingFromSettings(isSettings);
                    }
                    else
                    {
                        SetProgressBarVisibility(ViewStates.Gone);
                        showAlert("CouldNotSendPhoneNumber");
                    }
                }
                else
                {
                    SetProgressBarVisibility(ViewStates.Gone);
                    showAlert("PhoneNumberFormat");
                }
            }
            else if (sessionManager.Session.PhoneNumber != null && sessionManager.Session.PhoneNumberConfirmed == true)
            {
                if (numberOfTries < 2)
                {
                    numberOfTries++;
                    SubmitPhone();
                }
            }
            else
            {
                SetProgressBarVisibility(ViewStates.Gone);
            }
        }

        public void OnValueChange(NumberPicker picker, int oldVal, int newVal)
        {
        }

        /// <summary>
        /// Does nothing without a target fragment. Otherwise it calls that fragment's
        /// OnActivityResult directly with this fragment's request code, the given result code and
        /// an empty intent.
        /// </summary>
        public void SendResultBack(int resultCode)
        {
            if (TargetFragment == null)
            {
                return;
            }

            var resIntent = new Intent();

            TargetFragment.OnActivityResult(this.TargetRequestCode, resultCode, resIntent);
        }

        private void OnDataLoaded(object sender, EventArgs e)
        {
            // Both handlers are removed first so the navigation below runs once.
            dataManager.OnDataLoaded -= OnDataLoaded;
            dataManager.OnError -= OnError;
            DroidApplication.HideProgressBarFullScreen();
            DroidApplication.PopAllFragment();
            DroidApplication.LoadMainViewController();
        }

        /// <summary>
        /// Hides both indicators because either may be showing: the full-screen one from CloseView
        /// or the inline spinner from SubmitPhone.
        /// </summary>
        private void OnError(object sender, EventArgs e)
        {
            DroidApplication.HideProgressBarFullScreen();
            SetProgressBarVisibility(ViewStates.Gone);
        }

        /// <summary>
        /// Posts the change to the UI thread so callers after an await or inside event handlers can
        /// use it.
        /// </summary>
        private void SetProgressBarVisibility(ViewStates viewState)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                spinner.Visibility = viewState;
            });
        }

        /// <summary>
        /// Shows the localized text for the key in an alert; both services are resolved at call
        /// time.
        /// </summary>
        private void showAlert(string messageResourceString)
        {
            Resolver.Resolve<IUserDialogs>().Alert(Resolver.Resolve<ILocalize>().GetString(messageResourceString), String.Empty, null, null, null, null, null);
        }

        private void SpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            selectedPrefixNumber = (string)spinner.GetItemAtPosition(e.Position);
        }

        /// <summary>
        /// The first prefix in array order that the number starts with wins, compared ordinally and
        /// ignoring case. That prefix selects the spinner item and the rest of the number goes into
        /// the edit text. No match leaves both fields unchanged.
        /// </summary>
        private void SetPhoneNumberInTextViews(string fullPhoneNumber)
        {
            if (fullPhoneNumber != null)
            {
                foreach (string prefix in prefixes)
                {
                    if (fullPhoneNumber.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        this.selectedPrefixNumber = prefix;
                        int start = prefix.Length;
                        // The second Substring argument is a length. For "+34600111222" and prefix
                        // "+34", start is 3 and length is 12 - 3 = 9, giving "600111222".
                        int end = fullPhoneNumber.Length - prefix.Length;
                        phoneNumber = fullPhoneNumber.Substring(start, end);
                        editPhoneNumberEditText.Text = phoneNumber;
                        prefixSpinner.SetSelection(prefixSpinnerAdapter.GetPosition(selectedPrefixNumber));
                        return;
                    }
                }
            }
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
