/*
 * Specializes the main view controller and passes all eleven dependencies unchanged to the base
 * constructor. Its one addition is ShowMessage, which shows a one-time welcome alert. The alert is
 * shown only when the stored token exists, the token is marked as a new user, and the discovery
 * tutorial dialog flag is set. Once shown, both flags are cleared so later calls skip it.
 */
using Android.App;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models;
using Bellalix.Services.Analytics;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Mivalor.Droid.ViewControllers.Main;
using Mivalor.Logic;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.SessionLogic;
using Mivalor.Logic.Share;
using Mivalor.Logic.TutorialLogic;

namespace SelvaVik.Droid.ViewControllers.General
{
    public class MainSelvaVikViewController : MainViewController
    {

        public MainSelvaVikViewController(
            ITutorialsManager tutorialManager,
            ISessionManager sessionManager,
            IAnalyticsManager analyticsManager,
            IShareLinkParser shareLinkParser,
            IDataManager dataManager,
            IChannelContentManager channelContentManager,
            IMusicPostFactory musicFactory,
            IUpdateManager updateManager,
            IPremiumManager premiumManager,
            IUserDialogs userDialogs,
            ILocalize localizeServices
            ) : base(
                tutorialManager,
                sessionManager,
                analyticsManager,
                shareLinkParser,
                dataManager,
                channelContentManager,
                musicFactory,
                updateManager,
                premiumManager,
                userDialogs,
                localizeServices)
        {
        }

        /// <summary>
        /// Runs only when all three conditions hold; a null token short-circuits the check before
        /// NewUser is read, so the method then does nothing.
        /// </summary>
        public override void ShowMessage()
        {
            // Welcome message
            if (Mivalor.Logic.Settings.Token != null && Mivalor.Logic.Settings.Token.NewUser && Mivalor.Logic.Settings.ShowDialogTutorialDiscovery)
            {
                // The alert is posted to the current activity's UI thread, so it can run after the
                // flags below have been cleared. The localized text is read inside the callback,
                // and a null or empty string skips the alert.
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    string message = this.localizeServices.GetString("WellComeMessage");
                    if (!string.IsNullOrEmpty(message))
                    {
                        this.userDialogs.Alert(message);
                    }
                });
                // Clearing both flags makes the condition above false on later calls, so the
                // welcome is shown at most once.
                Mivalor.Logic.Settings.Token.NewUser = false;
                Mivalor.Logic.Settings.ShowDialogTutorialDiscovery = false;
            }
        }
    }
}
