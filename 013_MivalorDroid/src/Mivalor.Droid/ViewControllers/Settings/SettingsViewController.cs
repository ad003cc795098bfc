/*
 * Builds the settings screen: a recycler view of five localized entries, a toolbar title with a
 * back button, and a logout button. OnCreateView wires the views, fills the list and then creates
 * the adapter, whose item clicks map positions back to entries in the order FillList added them.
 * Each entry resolves a screen through the XLabs resolver and adds it over the MainPageDroid
 * container with AddToBackStack, so a back-stack pop returns here. Logout asks for confirmation
 * through a dialog and then hands over to the session manager.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.Adapters.Settings;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.Options;
using Mivalor.Logic.SessionLogic;

namespace Mivalor.Droid.ViewControllers.Settings
{
    public class SettingsViewController : Android.Support.V4.App.Fragment, Mivalor.ViewControllers.Settings.ISettingsViewController
    {
        private Android.Support.V7.Widget.RecyclerView settingsReclyclerView;
        private SettingsAdapter settingsAdapter;
        /// <summary>
        /// FillList appends to this list, and its positions are the ones OnItemClick switches on.
        /// </summary>
        public List<SettingsItem> settingsItems = new List<SettingsItem>();
        private Button logoutButton;
        private ImageView backButton;
        private TextView titleHeader;

        private readonly IDataManager dataManager;
        private readonly ILocalize localize;
        private readonly ISessionManager sessionManager;
        private readonly IUserDialogs userDialog;

        public SettingsViewController(ILocalize localize, IDataManager dataManager, ISessionManager sessionManager, IUserDialogs userDialog)
        {
            this.localize = localize;
            this.dataManager = dataManager;
            this.sessionManager = sessionManager;
            this.userDialog = userDialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Order matters here: the recycler view must exist before UpdateListUI sets its
            // adapter, and FillList must run before that adapter is built from settingsItems.
            var view = inflater.Inflate(Resource.Layout.SettingsFragment, container, false);
            SetRecyclerView(view);
            SetToolBar(view);
            SetLogoutButton(view);
            FillList();
            UpdateListUI();
            return view;
        }

        /// <summary>
        /// Virtual so a subclass can change the entries; OnItemClick must follow the same order,
        /// where position 0 is premium content and position 4 is About.
        /// </summary>
        public virtual void FillList()
        {
            SettingsItem itm1 = new SettingsItem();
            itm1.settingsLabel = localize.GetString("PremiumContent");
            SettingsItem itm2 = new SettingsItem();
            itm2.settingsLabel = localize.GetString("EditProfileChannel");
            SettingsItem itm3 = new SettingsItem();
            itm3.settingsLabel = localize.GetString("StreamQuality");
            SettingsItem itm4 = new SettingsItem();
            itm4.settingsLabel = localize.GetString("OfflineTitle");
            SettingsItem itm5 = new SettingsItem();
            itm5.settingsLabel = localize.GetString("About");

            this.settingsItems.Add(itm1);
            this.settingsItems.Add(itm2);
            this.settingsItems.Add(itm3);
            this.settingsItems.Add(itm4);
            this.settingsItems.Add(itm5);
        }

        /// <summary>
        /// Positions outside 0 to 4 match no case and do nothing.
        /// </summary>
        public virtual void OnItemClick(object sender, int position)
        {
            switch (position)
            {
                case 0:
                    OpenPremiumContent();
                    break;
                case 1:
                    OpenEditProfileChannel();
                    break;
                case 2:
                    OpenQualityStream();
                    break;
                case 3:
                    Offline();
                    break;
                case 4:
                    OpenAboutViewController();
                    break;
            }
        }

        private void UpdateListUI()
        {
            // A new adapter is built over the current list, and its ItemClick event is routed to
            // OnItemClick.
            settingsAdapter = new SettingsAdapter(settingsItems);
            settingsAdapter.ItemClick += OnItemClick;
            settingsReclyclerView.SetAdapter(settingsAdapter);
        }

        public void OpenEditProfileChannel()
        {
            // The resolved controller is cast to the concrete EditProfileChannelViewController to
            // set IsCommingFromModify, so a different registered type would throw
            // InvalidCastException. The profile is loaded into it before the fragment is added.
            Mivalor.ViewControllers.OnBoarding.ICustomizeChannelViewController editChannelView = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.OnBoarding.ICustomizeChannelViewController>();
            ((Droid.ViewControllers.OnBoarding.CreateEditChannel.EditProfileChannelViewController)editChannelView).IsCommingFromModify = true;
            editChannelView.Load(dataManager.Profile);

            // Add places the fragment over this one rather than replacing it.
            // CommitAllowingStateLoss lets the commit go ahead even after the activity has saved
            // its state, though such a change may then not be restored.
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)editChannelView)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
        }

        private void OpenAbout()
        {
            Mivalor.ViewControllers.Settings.IAboutViewController aboutViewController = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.Settings.IAboutViewController>();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)aboutViewController)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
        }

        private void OpenQualityStream()
        {
            Mivalor.ViewControllers.Settings.IStreamQualitySelectorViewController streamQualitySelectorViewController = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.Settings.IStreamQualitySelectorViewController>();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)streamQualitySelectorViewController)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
        }

        private void OpenMail()
        {
            // Builds a send intent typed message/rfc822 with the support address from the settings
            // manager as recipient. The intent is wrapped in a chooser titled with the localized
            // OpenWith text.
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, new string[] { XLabs.Ioc.Resolver.Resolve<ISettingsManager>().GetSupportEmail() });

            var openInIntent = Intent.CreateChooser(intent, localize.GetString("OpenWith"));
            StartActivity(openInIntent);
        }

        public void OpenAboutViewController()
        {
            Mivalor.ViewControllers.Settings.IAboutViewController aboutViewController = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.Settings.IAboutViewController>();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
            .AddToBackStack(null)
                .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)aboutViewController)
                .CommitAllowingStateLoss();
        }

        private void ChangePhoneNumber()
        {
            Mivalor.ViewControllers.PhoneNumber.IEnterPhoneNumberViewController changePhoneNumberView = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.PhoneNumber.IEnterPhoneNumberViewController>();
            // Flags the phone-number screen as opened from settings, so its close button pops back
            // here instead of reloading data.
            changePhoneNumberView.IsCommingFromSettings(true);

            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                .AddToBackStack(null)
                .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)changePhoneNumberView)
                .CommitAllowingStateLoss();
        }

        private void Offline()
        {
            Mivalor.ViewControllers.Settings.ISettingsOffline settingsOffline = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.Settings.ISettingsOffline>();

            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                .AddToBackStack(null)
                .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)settingsOffline)
                .CommitAllowingStateLoss();
        }

        private void LogOut()
        {
            // Shows a localized confirmation dialog and passes OnConfirmLogOut as its callback.
            userDialog.AlertWithCancel(localize.GetString("LogoutMessage"), localize.GetString("LogoutTitle"), localize.GetString("LogoutOk"), localize.GetString("LogoutCancel"), OnConfirmLogOut);
        }

        private void OnConfirmLogOut()
        {
            // The full-screen progress bar is shown before Logout, and nothing in this class hides
            // it again.
            DroidApplication.ShowProgressBarFullScreen();
            sessionManager.Logout();
        }

        private void OpenPremiumContent()
        {
            Mivalor.ViewControllers.Settings.Premium.IPremiumContentViewController premiumContentViewController = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.Settings.Premium.IPremiumContentViewController>();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
            .AddToBackStack(null)
                .Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)premiumContentViewController)
                .CommitAllowingStateLoss();

        }

        private void SetRecyclerView(View view)
        {
            settingsReclyclerView = (Android.Support.V7.Widget.RecyclerView)view.FindViewById(Resource.Id.options_recycler_view);
            // LinearLayoutManager lays items out vertically by default, using the hosting activity
            // as context.
            settingsReclyclerView.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(Activity));
        }

        private void SetToolBar(View view)
        {
            //Set title
            titleHeader = (TextView)view.FindViewById(Resource.Id.title_header_id);
            titleHeader.Text = this.localize.GetString("menusettings");
            // Reads the Grey5 colour resource through ContextCompat and wraps the int in a Color
            // for the title.
            var titleHeaderColor = new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.Grey5));
            titleHeader.SetTextColor(titleHeaderColor);
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
            titleHeader.SetTypeface(Fonts.Get(FontType.MINIONPRO_DISP), typefaceStyle);

            //Set back button
            this.backButton = (ImageView)view.FindViewById(Resource.Id.back_button_id);
            this.backButton.Click += (object sender, EventArgs e) =>
                {
                    // Pops the most recent back-stack entry, posted to the UI thread.
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                                {
                                    DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                                });
                };
        }

        private void SetLogoutButton(View view)
        {
            //Set Logout button
            logoutButton = (Button)view.FindViewById(Resource.Id.logout_button);
            logoutButton.Text = localize.GetString("LogoutButtonTitle");
            // Logout goes through the confirmation dialog rather than logging out directly.
            logoutButton.Click += (sender, e) => LogOut();
        }
    }
}
