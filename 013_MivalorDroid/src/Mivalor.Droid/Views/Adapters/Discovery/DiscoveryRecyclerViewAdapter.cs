/*
 * Shows discovery sections, one row per dictionary key, each with the key as title, a localized
 * "more" label and a nested list of either channels or TuneMojis. filterSelected decides which
 * dictionary every method reads: Tunemoji uses tuneMojisElements, anything else discoveryElements,
 * and each constructor fills only one of them. A row position is turned into a key by its place in
 * Keys. Item taps come back from DiscoveryViewHolder as a row and item index and open the TuneMoji
 * viewer or a channel timeline, while a "more" tap opens the channel list fragment with the whole
 * section.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Services.Player;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.Discovery;
using Mivalor.Droid.Views.Discovery.ViewHolders;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.SessionLogic;
using Mivalor.ViewControllers.ChannelList;
using Mivalor.ViewControllers.Timeline;
using Mivalor.ViewControllers.TuneMojiViewer;
using Newtonsoft.Json;
using XLabs.Ioc;
using XLabs.Platform.Services;
using Mivalor.Droid.Views.Adapters.ChannelList;
using System;

namespace Mivalor.Droid.Views.Adapters.Discovery
{
    public class DiscoveryRecyclerViewAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Holds the viewer opened last so OnCloseTunemoji can detach from it.
        /// </summary>
        ITuneMojiViewerViewController tuneMojiViewerViewController;

        Context context;
        RecyclerView recyclerView;

        /// <summary>
        /// Busca itens de descoberta
        /// </summary>
        IDictionary<string, IList<Channel>> discoveryElements;
        /// <summary>
        /// Busca itens de tunemojis
        /// </summary>
        IDictionary<string, IList<TuneMoji>> tuneMojisElements;

        ILocalize localize;
        IDataManager dataManager;

        public System.EventHandler OnGetMore;

        /// <summary>
        /// Must match the constructor used, since the other dictionary stays null.
        /// </summary>
        public SelectedFilterType filterSelected;

        /// <summary>
        /// Create DiscoveryRecyclerViewAdapter via IDictionary with Channel elements
        /// </summary>
        public DiscoveryRecyclerViewAdapter(Context context, IDictionary<string, IList<Channel>> discoveryElement, RecyclerView recyclerView, ILocalize localize, SelectedFilterType filterSelected)
        {
            this.context = context;
            this.discoveryElements = discoveryElement;
            this.recyclerView = recyclerView;
            this.localize = localize;
            this.filterSelected = filterSelected;

            dataManager = Resolver.Resolve<IDataManager>();
        }

        /// <summary>
        /// Create DiscoveryRecyclerViewAdapter via IDictionary with TuneMoji elements, if you passed a IDictionary with TumeMoji you must set to Tunemoji in the filter
        /// </summary>
        public DiscoveryRecyclerViewAdapter(Context context, IDictionary<string, IList<TuneMoji>> discoveryElement, RecyclerView recyclerView, ILocalize localize, SelectedFilterType filterSelected)
        {
            this.context = context;
            this.tuneMojisElements = discoveryElement;
            this.recyclerView = recyclerView;
            this.localize = localize;
            this.filterSelected = filterSelected;

            dataManager = Resolver.Resolve<IDataManager>();
        }

        /// <summary>
        /// The channel dictionary is counted when set, otherwise the TuneMoji one, otherwise 0; for
        /// example three channel keys give three rows.
        /// </summary>
        public override int ItemCount => discoveryElements == null ? tuneMojisElements == null ? 0 : tuneMojisElements.Count : discoveryElements.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (filterSelected == SelectedFilterType.Tunemoji)
            {
                // The row position picks the key by its place in the key enumeration, which
                // OnMoreClick and the item click handler repeat, so the dictionary must keep the
                // same order between binding and clicks.
                string key = tuneMojisElements.Keys.ElementAt(position);
                tuneMojisElements.TryGetValue(key, out IList<TuneMoji> element);
                // Empty sections are not filled in.
                if (element.Count > 0)
                {
                    ((DiscoveryViewHolder)holder).Title.Text = key;
                    ((DiscoveryViewHolder)holder).MoreText.Text = localize.GetString("DiscoveryMore");
                    ((DiscoveryViewHolder)holder).InitRecyclerViewAdapter(element);
                }
            }
            else
            {
                string key = discoveryElements.Keys.ElementAt(position);
                discoveryElements.TryGetValue(key, out IList<Channel> element);
                if (element.Count > 0)
                {
                    ((DiscoveryViewHolder)holder).Title.Text = key;
                    ((DiscoveryViewHolder)holder).MoreText.Text = localize.GetString("DiscoveryMore");
                    ((DiscoveryViewHolder)holder).InitRecyclerViewAdapter(element);
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.DiscoveryItem, parent, false);
            // Each new holder reports "more" taps through OnMoreClick and item taps through
            // DiscoveryViewHolder_OnItemClicked.
            RecyclerView.ViewHolder hold = new DiscoveryViewHolder(context, view, OnMoreClick);
            ((DiscoveryViewHolder)hold).onItemClicked += DiscoveryViewHolder_OnItemClicked;

            // Only channel rows get the snap helper.
            if (filterSelected != SelectedFilterType.Tunemoji)
            {
                ((DiscoveryViewHolder)hold).AddRecyclerViewSnapHelper();
            }

            return hold;
        }

        void OnMoreClick(int position)
        {
            // The section key becomes the list title and the whole section is passed to the
            // channel list, which is opened through OpenFragmentTimeLine.
            IChannelListViewController frag = Resolver.Resolve<IChannelListViewController>();
            string title = string.Empty;

            if (filterSelected == SelectedFilterType.Tunemoji)
            {
                title = tuneMojisElements.Keys.ElementAt(position);
                tuneMojisElements.TryGetValue(title, out IList<TuneMoji> elements);
                frag.LoadAllChannels(elements, title);
            }
            else
            {
                title = discoveryElements.Keys.ElementAt(position);
                discoveryElements.TryGetValue(title, out IList<Channel> elements);
                frag.LoadAllChannels(elements, title);
            }
            DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)frag);
        }

        /// <summary>
        /// Listener from DiscoveryViewHolder
        /// </summary>
        void DiscoveryViewHolder_OnItemClicked(int layoutIndex, int itemIndex)
        {
            // layoutIndex picks the section and itemIndex the entry in it: for example 1 and 3
            // give the fourth element of the second key.
            if (filterSelected == SelectedFilterType.Tunemoji)
            {
                // The shared flag is set before the work is posted to the UI thread, so further
                // taps are ignored until the viewer's OnClose clears it.
                if(!DroidApplication.tunemojiActive)
                {
                    DroidApplication.tunemojiActive = true;
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        string key = tuneMojisElements.Keys.ElementAt(layoutIndex);
                        tuneMojisElements.TryGetValue(key, out IList<TuneMoji> channel);

                        tuneMojiViewerViewController = Resolver.Resolve<ITuneMojiViewerViewController>();
                        tuneMojiViewerViewController.OnClose += OnCloseTunemoji;

                        tuneMojiViewerViewController.LoadTuneMoji(channel[itemIndex]);

                        // The viewer is added over the MainPageDroid container and put on the back
                        // stack, so Back removes it; CommitAllowingStateLoss lets the commit go
                        // ahead even after the activity has saved its state.
                        DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)tuneMojiViewerViewController).AddToBackStack(null).CommitAllowingStateLoss();
                    });
                }
            }
            else
            {
                string key = discoveryElements.Keys.ElementAt(layoutIndex);
                discoveryElements.TryGetValue(key, out IList<Channel> channel);
                // Stores the channel id and channel in DroidApplication, loads the timeline with
                // the channel and then opens it.
                DroidApplication.id = channel[itemIndex].Id;
                var timelineFragment = Resolver.Resolve<ITimelineViewController>();
                timelineFragment.Load(channel[itemIndex]);
                DroidApplication.CurrentChannel = channel[itemIndex];
                DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)timelineFragment);
            }
        }

        void OnCloseTunemoji(object sender, System.EventArgs e)
        {
            // Clears the flag so another TuneMoji can be opened, and unsubscribes so the handler
            // is not left on the closed viewer.
            DroidApplication.tunemojiActive = false;
            tuneMojiViewerViewController.OnClose -= OnCloseTunemoji;
        }
    }
}
