/*
 * Shows a user's channels in a three-column grid that can be reordered by dragging, plus up to
 * three filter buttons. LoadChannels has to run first. It builds the adapter and attaches an
 * ItemTouchHelper, and that helper's drop event calls ReorderItems. Until an adapter exists,
 * ReloadChannels hands its work to LoadChannels; after that it only swaps the data and redraws.
 * The adapter receives this object as its drag listener, so OnStartDrag passes a holder on to that
 * same helper. Filter taps raise OnSearchTap with the chosen ChannelType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Channels;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Adapters.MyChannels;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.MyChannels.ViewHolders;
using XLabs.Ioc;

namespace Mivalor.Droid.Views.MyChannels
{
    public class MyChannelsView : IOnStartDragListener
    {
        #region Members
        public EventHandler<ChannelType> OnSearchTap;
        protected readonly View view;
        protected readonly RecyclerView recyclerView;
        protected RecyclerView.Adapter adapter;
        private readonly GridLayoutManager layoutManager;
        /// <summary>
        /// Only buttons found in the layout are added; the click handlers use this list to keep at
        /// most one filter selected.
        /// </summary>
        private readonly List<TextView> filterButtons = new List<TextView>();
        /// <summary>
        /// This is null until LoadChannels runs, so OnStartDrag ignores any drag request that comes
        /// earlier.
        /// </summary>
        private ItemTouchHelper itemTouchHelper;
        #endregion

        #region Construction
        public MyChannelsView(View view)
        {
            this.view = view;
            recyclerView = (RecyclerView)view.FindViewById(Resource.Id.recyclerView);
            // The span count of 3 gives three cells per row.
            layoutManager = new GridLayoutManager(DroidApplication.currentActivity, 3);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new ItemOffsetDecoration(DroidApplication.currentActivity));

            var localize = Resolver.Resolve<ILocalize>();
            SetFilter(Resource.Id.filterAllButton, ChannelType.All, localize.GetString("FilterSearchSocial"));
            SetFilter(Resource.Id.filterRadioButton, ChannelType.Radio, localize.GetString("FilterSearchRadio"));
            SetFilter(Resource.Id.filterPodcastButton, ChannelType.Podcast, localize.GetString("FilterSearchPodcast"));
        }
        #endregion

        #region Public methods
        public void LoadChannels(IList<Channel> channels)
        {
            // A null list becomes an empty one, so the adapter never receives null.
            adapter = CreateAdapter(channels ?? new List<Channel>());
            recyclerView.SetAdapter(adapter);

            // The adapter must implement IItemTouchHelperAdapter or this cast throws. Each call to
            // LoadChannels builds and attaches a new helper.
            var callback = new SimpleItemTouchHelperMoveCallback((IItemTouchHelperAdapter)adapter, layoutManager);
            callback.OnItemDropped += (sender, e) => ReorderItems();
            itemTouchHelper = new ItemTouchHelper(callback);
            itemTouchHelper.AttachToRecyclerView(recyclerView);
        }

        public void ReloadChannels(IEnumerable<Channel> channels)
        {
            // On the first call this builds the adapter and drag support. channels?.ToList()
            // leaves null as null, and LoadChannels turns that into an empty list.
            if (adapter == null)
            {
                LoadChannels(channels?.ToList());
                return;
            }
            SetChannels(channels ?? Enumerable.Empty<Channel>());
            adapter.NotifyDataSetChanged();
        }

        public void OnStartDrag(RecyclerView.ViewHolder viewHolder)
        {
            itemTouchHelper?.StartDrag(viewHolder);
        }
        #endregion

        #region Adapter
        /// <summary>
        /// SetChannels and ReorderItems cast the adapter to MyChannelsAdapter. An override that
        /// returns another adapter type must also override both, or they throw
        /// InvalidCastException.
        /// </summary>
        protected virtual RecyclerView.Adapter CreateAdapter(IList<Channel> channels)
        {
            return new MyChannelsAdapter(DroidApplication.currentActivity, this, recyclerView, channels);
        }

        protected virtual void SetChannels(IEnumerable<Channel> channels)
        {
            ((MyChannelsAdapter)adapter).SetChannel(channels);
        }

        protected virtual void ReorderItems()
        {
            ((MyChannelsAdapter)adapter).ReorderItemsServer();
        }
        #endregion

        #region Filters
        /// <summary>
        /// A layout may leave out any filter button: a missing id is skipped silently and gets no
        /// handler.
        /// </summary>
        private void SetFilter(int buttonId, ChannelType channelType, string text)
        {
            var button = (TextView)view.FindViewById(buttonId);
            if (button == null)
            {
                return;
            }
            button.Text = text?.ToUpper();
            filterButtons.Add(button);
            button.Click += (sender, e) =>
            {
                // The tap toggles this button and clears all the others. For example, with Radio
                // selected, tapping Radio deselects it and raises All. Tapping Podcast instead
                // selects Podcast alone and raises Podcast.
                var select = !button.Selected;
                filterButtons.ForEach(b => b.Selected = false);
                button.Selected = select;
                OnSearchTap?.Invoke(this, select ? channelType : ChannelType.All);
            };
        }
        #endregion
    }
}
