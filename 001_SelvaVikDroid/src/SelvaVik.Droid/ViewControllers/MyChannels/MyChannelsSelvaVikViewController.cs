/*
 * Fragment that lists the user's channels and refreshes the list from two sources. OnCreateView
 * inflates the layout and wraps it in a view object. OnViewCreated then subscribes to the update
 * manager's channel-change event and to the view's search tap, and loads the data manager's
 * current channels. Each handler pushes a new channel list to the view on the UI thread, and
 * OnDestroy removes both subscriptions. OnCreateView must run before OnViewCreated because the
 * view object it creates is used there.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Models.Channels;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Mivalor.Logic;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.Logic.TutorialLogic;
using Mivalor.ViewControllers.MyChannels;
using XLabs.Ioc;
using SelvaVik.Droid.Views.MyChannels;

namespace SelvaVik.Droid.ViewControllers.MyChannels
{
    public class MyChannelsSelvaVikViewController : Android.Support.V4.App.Fragment, IMyChannelsViewController
    {
        private readonly IDataManager dataManager;
        private readonly ITutorialsManager tutorialManager;
        private readonly IUpdateManager updateManager;
        private View view;
        private MyChannelSelvaVikView myChannelsView;
        private readonly ISearchManager searchManager;

        /// <summary>
        /// Only stores the dependencies; the view object stays null until OnCreateView runs.
        /// </summary>
        public MyChannelsSelvaVikViewController( IDataManager dataManager, ITutorialsManager tutorialManager, IUpdateManager updateManager, ISearchManager searchManager )
        {
            this.dataManager = dataManager;
            this.tutorialManager = tutorialManager;
            this.updateManager = updateManager;
            this.searchManager = searchManager;
        }

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            view = inflater.Inflate( Resource.Layout.MyChannelsFragment, container, false );
            myChannelsView = new MyChannelSelvaVikView( view );
            return view;
        }

        public override void OnViewCreated( View view, Bundle savedInstanceState )
        {
            base.OnViewCreated( view, savedInstanceState );
            // Removing the handler before adding it keeps a single subscription if OnViewCreated
            // runs again for the same fragment.
            updateManager.OnMyChannelsChanged -= OnReloadMyChannels;
            updateManager.OnMyChannelsChanged += OnReloadMyChannels;

            myChannelsView.OnSearchTap += OnFilterTap;

            myChannelsView.LoadChannels( dataManager.MyChannels );
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Detaching here stops the update manager from calling back into this fragment after
            // it is destroyed.
            updateManager.OnMyChannelsChanged -= OnReloadMyChannels;
            myChannelsView.OnSearchTap -= OnFilterTap;
        }

        private void OnReloadMyChannels( object sender, EventArgs e )
        {
            // The change event can be raised from any thread, so the reload is posted to the UI
            // thread. MyChannels is read when the callback runs, not when the event fires.
            DroidApplication.currentActivity.RunOnUiThread( () =>
            {
                myChannelsView.ReloadChannels( dataManager.MyChannels );
            } );
        }

        private void OnFilterTap( object sender, ChannelType e )
        {
            // Empty search text combined with the tapped channel type asks the search manager for
            // all channels of that type. The query runs on the calling thread, and only the view
            // update is posted to the UI thread.
            IEnumerable<Channel> channels = this.searchManager.PredictiveChannel( string.Empty, e );
            DroidApplication.currentActivity.RunOnUiThread( () =>
            {
                myChannelsView.ReloadChannels( channels );
            } );
        }
    }
}
