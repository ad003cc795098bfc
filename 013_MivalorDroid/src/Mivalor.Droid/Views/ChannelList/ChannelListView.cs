/*
 * Drives a grid screen that lists channels, tunemojis or tracks under a colored toolbar with a
 * back button and a floating "up" button. ChannelListView is its own span-size lookup and gives
 * every item one column. Each Load method runs on the UI thread, builds the matching adapter,
 * attaches the stored scroll listener, sets the adapter and hides the full-screen progress bar.
 * ChannelListOnSCrollListener reads ChannelListView's LayoutManager and raises show or hide events
 * when the last visible position crosses 15. ChannelListView answers those events by animating the
 * button and writing the new state back to the listener. AddScrollListener must therefore be
 * called before any Load method.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Channels;
using Android.Support.V7.Widget;
using Mivalor.Droid.Views.Adapters.ChannelList;
using Android.OS;
using Mivalor.Droid.Views.MyChannels.ViewHolders;
using Bellalix.Models.Server.AudioAsset.Music;
using Mivalor.Droid.Views.Adapters.TrackList;
using Mivalor.Droid.Views.Adapters.TunemojiList;
using Bellalix.Models.Server.TuneMojis;
using Android.Support.Design.Widget;
using Android.Animation;
using Android.Views.Animations;
using Android.Support.V4.Widget;
using XLabs.Ioc;
using Bellalix.Utils.Tools;
using Android.Graphics;
using Mivalor.Droid.Factory;
using Mivalor.Factory;

namespace Mivalor.Droid.Views.ChannelList
{
    public class ChannelListView : GridLayoutManager.SpanSizeLookup
    {
        private View view;
        private RecyclerView.OnScrollListener scrollListener;
        private RecyclerView recyclerView;
        private RecyclerView.Adapter listAdapter;
        private FloatingActionButton floatingActionButton;
        private TextView toolbarTitle;
        private Logic.DataLogic.IDataManager dataManager;
        private Android.Support.V7.Widget.Toolbar toolBar;
        private ImageButton backButton;

        /// <summary>
        /// Created in InitComponents during construction; the scroll listener reads it on every
        /// scroll.
        /// </summary>
        public GridLayoutManager LayoutManager { set; get; }

        /// <summary>
        /// The toolbar must contain the title and back-button views. InitComponents runs last
        /// because it uses the recycler view and toolbar fields assigned above.
        /// </summary>
        public ChannelListView(View view, Logic.DataLogic.IDataManager dataManager)
        {
            this.view = view;
            this.dataManager = dataManager;
            this.recyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.recyclerViewResults);
            this.floatingActionButton = (FloatingActionButton)this.view.FindViewById(Resource.Id.upFab);
            this.toolBar = (Android.Support.V7.Widget.Toolbar)this.view.FindViewById(Resource.Id.main_toolbar);
            this.toolbarTitle = (TextView)toolBar.FindViewById(Resource.Id.title_text_view_id);

            this.backButton = (ImageButton)this.toolBar.FindViewById(Resource.Id.back_image_button_id);
            this.backButton.Visibility = ViewStates.Visible;
            this.backButton.Click += (object sender, EventArgs e) =>
            {
                DroidApplication.currentActivity.OnBackPressed();
            };

            this.floatingActionButton.Click += (object sender, EventArgs e) =>
            {
                // The up button scrolls back to the first item with animation.
                this.recyclerView.SmoothScrollToPosition(0);
            };
            InitComponents();
        }

        /// <summary>
        /// Every item occupies one column, so a row holds three channels or tracks, or two
        /// tunemojis after LoadAllTunimojis changes the span count.
        /// </summary>
        public override int GetSpanSize(int position)
        {
            return 1;
        }

        /// <summary>
        /// The listener must be a ChannelListOnSCrollListener, because it is cast to subscribe its
        /// show and hide events; the Load methods reuse the listener stored here.
        /// </summary>
        public void AddScrollListener(RecyclerView.OnScrollListener scrollListener)
        {
            this.scrollListener = scrollListener;
            this.recyclerView.AddOnScrollListener(this.scrollListener);
            ((ChannelListOnSCrollListener)this.scrollListener).OnHideUpButton += (object sender, EventArgs e) =>
            {
                this.SetFabButton(Resource.Animation.ScaleReduce, false);
            };
            ((ChannelListOnSCrollListener)this.scrollListener).OnShowUpButton += (object sender, EventArgs e) =>
            {
				this.SetFabButton(Resource.Animation.ScaleGrow, true);
            };
        }

        public void SetHeaderTitle(string title)
        {
            this.toolbarTitle.Text = title;
            this.toolbarTitle.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Marshals to the UI thread, so it can be called with results that arrive on a background
        /// thread.
        /// </summary>
        public void LoadAllChannels(IEnumerable<Channel> channels)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {

                this.InitRecyclerViewAdapter(channels);
                this.recyclerView.AddOnScrollListener(this.scrollListener);
                this.recyclerView.SetAdapter(listAdapter);
                DroidApplication.HideProgressBarFullScreen();
            });

        }

        public void LoadAllTunimojis(IEnumerable<TuneMoji> tunemojis)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.InitRecyclerViewAdapter(tunemojis);
                this.recyclerView.AddOnScrollListener(this.scrollListener);
                this.recyclerView.SetAdapter(listAdapter);
                DroidApplication.HideProgressBarFullScreen();
                // Set after the adapter so that tunemojis lay out two per row, while channels and
                // tracks keep the initial three.
                this.LayoutManager.SpanCount = 2;
            });

        }

        public void LoadAllTracks(IEnumerable<Track> tracks)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.InitRecyclerViewAdapter(tracks);
                this.recyclerView.AddOnScrollListener(this.scrollListener);
                this.recyclerView.SetAdapter(listAdapter);
                DroidApplication.HideProgressBarFullScreen();
            });

        }

        /// <summary>
        /// Each overload replaces listAdapter, which the calling Load method then sets on the
        /// recycler view; re-registering this object as the span-size lookup points the grid at
        /// GetSpanSize.
        /// </summary>
        protected void InitRecyclerViewAdapter(IEnumerable<Channel> channels)
        {
            this.listAdapter = new ChannelListAdapter(this.dataManager, channels);
            this.LayoutManager.SetSpanSizeLookup(this);

        }


        protected void InitRecyclerViewAdapter(IEnumerable<TuneMoji> tunemojis)
        {
            this.listAdapter = new TunemojiListAdapter(this.dataManager, tunemojis);
            this.LayoutManager.SetSpanSizeLookup(this);
        }

        protected void InitRecyclerViewAdapter(IEnumerable<Track> tracks)
        {
            this.listAdapter = new TrackListAdapter(this.dataManager, tracks);
            this.LayoutManager.SetSpanSizeLookup(this);
        }

        /// <summary>
        /// Inits the components.
        /// </summary>
        private void InitComponents()
        {
            IColorsServices<Color> colorsServices = Resolver.Resolve<IColorsServices<Color>>();
            // The style actually applied to the toolbar title is Normal.
            var bold = Android.Graphics.TypefaceStyle.Normal;

            this.recyclerView.HasFixedSize = true;
            // Keeps up to 20 off-screen item views ready before they go back to the shared recycle
            // pool.
            this.recyclerView.SetItemViewCacheSize(20);
            this.recyclerView.DrawingCacheEnabled = true;
            int spanCount = 3;
            this.LayoutManager = new GridLayoutManager(DroidApplication.currentActivity, spanCount);
                        this.recyclerView.SetLayoutManager(this.LayoutManager);
                        ItemOffsetDecoration itemDecoration = new ItemOffsetDecoration(DroidApplication.currentActivity);
                        this.recyclerView.AddItemDecoration(itemDecoration);
			
            // The toolbar color comes from the profile's color name when a profile exists and
            // otherwise from the fixed "Mivalor" color key.
            if (this.dataManager.Profile != null)
            {
                this.toolBar.SetBackgroundColor(colorsServices.GetColor(this.dataManager.Profile.Color));
            }
            else
            {
                this.toolBar.SetBackgroundColor(colorsServices.GetColor("Mivalor"));
            }
            this.toolbarTitle.SetTypeface(Fonts.Get(FontType.AvenirNextLTProRegular), bold);
        }

        /// <summary>
        /// Sets visibility first and then plays the shrink or grow animation. Storing the state in
        /// the listener stops OnScrolled from raising the same event again on every scroll step.
        /// </summary>
        private void SetFabButton(int resourceId, bool isFabVisible)
        {
            this.floatingActionButton.Visibility = isFabVisible ? ViewStates.Visible : ViewStates.Gone;
            Animation animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, resourceId);
            this.floatingActionButton.StartAnimation(animation);
            ((ChannelListOnSCrollListener)this.scrollListener).IsFabVisible = isFabVisible;
        }
    }

    public class ChannelListOnSCrollListener : RecyclerView.OnScrollListener
    {
        public bool IsFabVisible { get; set; }
        private ChannelListView channelListView;
        public EventHandler OnShowUpButton;
        public EventHandler OnHideUpButton;

        /// <summary>
        /// Positions are zero-based. With the button hidden, a last visible position of 15 (the
        /// 16th item) shows it; scrolling back to position 14 hides it.
        /// </summary>
        private int minimunVisibleItems = 15;

        public ChannelListOnSCrollListener(ChannelListView channelListView)
        {
            this.channelListView = channelListView;
		}

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            // The cast works because GridLayoutManager derives from LinearLayoutManager.
            var lastVisibleItemPosition = ((LinearLayoutManager)this.channelListView.LayoutManager).FindLastVisibleItemPosition();
            if (!IsFabVisible && lastVisibleItemPosition >= this.minimunVisibleItems)
            {
                // Both events are invoked without a null check, so a handler must be subscribed
                // before scrolling starts, as AddScrollListener does.
                this.OnShowUpButton(this, EventArgs.Empty);
            }
            else if (IsFabVisible && lastVisibleItemPosition < this.minimunVisibleItems)
            {
                this.OnHideUpButton(this, EventArgs.Empty);
            }
        }
    }
}
