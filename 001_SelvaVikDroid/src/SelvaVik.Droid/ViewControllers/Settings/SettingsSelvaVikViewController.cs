/*
 * Settings screen variant that passes its four dependencies to the base controller and keeps its
 * own references to them. FillList appends two entries: editing the profile channel and About.
 * OnItemClick maps a tapped position to the matching action by index, so the order of the Add
 * calls and the case numbers must stay aligned.
 */
using Android.App;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Mivalor.Droid.ViewControllers.Settings;
using Mivalor.Droid.Views;
using Mivalor.Droid.Views.Settings;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.SessionLogic;

namespace SelvaVik.Droid.ViewControllers.Settings
{
    public class SettingsSelvaVikViewController : SettingsViewController
    {
        private readonly IDataManager dataManager;
        private readonly ILocalize localize;
        private readonly ISessionManager sessionManager;
        private readonly IUserDialogs userDialog;

        public SettingsSelvaVikViewController(
            ILocalize localize,
            IDataManager dataManager,
            ISessionManager sessionManager,
            IUserDialogs userDialog
            ) : base(localize,
             dataManager,
             sessionManager,
             userDialog)
        {
            this.localize = localize;
            this.dataManager = dataManager;
            this.sessionManager = sessionManager;
            this.userDialog = userDialog;
        }

        /// <summary>
        /// Appends to the inherited settingsItems list without clearing it first. The labels come
        /// from localized string keys.
        /// </summary>
        public override void FillList()
        {
            SettingsItem editProfileChannel = new SettingsItem();
            editProfileChannel.settingsLabel = localize.GetString("EditProfileChannel");

            SettingsItem about = new SettingsItem();
            about.settingsLabel = localize.GetString("About");

            settingsItems.Add( editProfileChannel );
            settingsItems.Add( about );

        }

        /// <summary>
        /// Position 0 is the first item added in FillList and position 1 the second; any other
        /// position does nothing.
        /// </summary>
        public override void OnItemClick( object sender, int position )
        {
            switch ( position )
            {
                case 0:
                    OpenEditProfileChannel();
                    break;
                case 1:
                    OpenAboutViewController();
                    break;
            }
        }

    }
}
