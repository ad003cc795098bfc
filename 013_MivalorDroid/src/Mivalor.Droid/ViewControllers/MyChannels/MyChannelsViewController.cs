/*
 * Shows the user's channels and keeps the list current. The view is built in OnCreateView and
 * filled from dataManager.MyChannels in OnViewCreated. After that, the list reloads whenever
 * updateManager raises OnMyChannelsChanged. A search tap reloads it with searchManager results for
 * the tapped channel type. Both reload paths post the view update to the current activity's UI
 * thread, and OnDestroy detaches both handlers.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Mivalor.Droid.Views.MyChannels;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.Logic.TutorialLogic;
using Mivalor.ViewControllers.MyChannels;
using System;
using Bellalix.Models.Channels;
using Fragment = Android.Support.V4.App.Fragment;

namespace Mivalor.Droid.ViewControllers.MyChannels
{
    public class MyChannelsViewController : Fragment, IMyChannelsViewController
    {
        private readonly IDataManager dataManager;
        private readonly ITutorialsManager tutorialManager;
        private readonly IUpdateManager updateManager;
        private View view;
        private MyChannelsView myChannelsView;
        private ISearchManager searchManager;

        public MyChannelsViewController(IDataManager dataManager,
            ITutorialsManager tutorialManager, IUpdateManager updateManager, ISearchManager searchManager)
        {
            this.dataManager = dataManager;
            this.tutorialManager = tutorialManager;
            this.updateManager = updateManager;
            this.searchManager = searchManager;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.MainMyChannels, container, false);
            myChannelsView = new MyChannelsView(view);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            myChannelsView.LoadChannels(dataManager.MyChannels);
            // Removing before adding means a view created again keeps exactly one handler on the
            // long-lived update manager, not one more per creation.
            updateManager.OnMyChannelsChanged -= OnReloadMyChannels;
            updateManager.OnMyChannelsChanged += OnReloadMyChannels;
            myChannelsView.OnSearchTap += OnFilterTap;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            updateManager.OnMyChannelsChanged -= OnReloadMyChannels;
            myChannelsView.OnSearchTap -= OnFilterTap;
        }

        private void OnReloadMyChannels(object sender, EventArgs e)
        {
            // The change event is not assumed to arrive on the UI thread, so the reload is posted
            // through the current activity.
            Activity activity = (Activity)DroidApplication.currentActivity;
            activity.RunOnUiThread(() => {
                myChannelsView.ReloadChannels(dataManager.MyChannels);
            });
        }

        private void OnFilterTap(object sender, ChannelType e)
        {
            // An empty query with the tapped type filters by type alone. The search runs on the
            // calling thread and only the view update is posted.
            var filteredChannels = searchManager.PredictiveChannel(string.Empty, e);
            Activity activity = (Activity)DroidApplication.currentActivity;
            activity.RunOnUiThread(() => {
                myChannelsView.ReloadChannels(filteredChannels);
            });
        }
    }
}
