/*
 * Drives the discovery screen: five filter tabs, a three-column results grid, a progress indicator
 * and a scroll-to-top button. A filter tap goes through PerformSearch, which raises OnSearchTap.
 * The subscriber hands results back through LoadAllChannels or LoadMoreChannels, which swap or
 * extend adapters and hide the progress bar on the UI thread. The class is its own span-size
 * lookup, so the holderType set by each load decides how many columns every grid item spans.
 * Paging state is shared with the listener given to AddScrollListener, which is cast to
 * DiscoveryOnScrollListener.
 */
using Android.App;
using System;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using Mivalor.Droid.Views.Adapters.Discovery;
using Bellalix.Models.Channels;
using Bellalix.Utils.Tools;
using XLabs.Ioc;
using System.Linq;
using Mivalor.Factory;
using Mivalor.Droid.Factory;
using Android.Graphics;
using Android.Content;
using Mivalor.Logic.SessionLogic;
using Bellalix.Services.Droid.AppSettingsServices;
using Bellalix.Models.Server.AudioAsset.Music;
using Android.Support.Design.Widget;
using Bellalix.Models.Server.TuneMojis;
using Android.Views.Animations;

namespace Mivalor.Droid.Views.Discovery
{
    /// <summary>
    /// Extends SpanSizeLookup so the view can register itself on the grid layout manager.
    /// </summary>
    public class DiscoveryView : GridLayoutManager.SpanSizeLookup, IDiscoveryView
    {
        private DiscoveryRecyclerViewAdapter discoveryRecyclerViewAdapter;
        private MusicReciclerViewAdapter resultChannelsAdapter;
        private TextView filterSocialButton, filterMusicButton, filterRadioButton, filterPodcastButton, filterTunemojiButton;
        private FloatingActionButton floatingActionButton;

        public string TextToSearch { get; protected set; }
        public SelectedFilterType FilterSelected { get; protected set; }
        public string CategorySelected { get; protected set; }
        protected global::Android.Support.V7.Widget.RecyclerView resultsRecyclerView;
        public GridLayoutManager LayoutManager { get; set; }
        protected RecyclerView.OnScrollListener scrollListener;
        public EventHandler OnSearchListTap, OnSearchTap;
        public EventHandler OnLoadAllChannelsEnded;
        protected Mivalor.Droid.Views.MyChannels.ViewHolders.ItemOffsetDecoration itemDecoration;
        public bool IsSearching { get; set; }
        public RelativeLayout ProgressBar { get; set; }
        /// <summary>
        /// Row while grouped rows are shown, Cell while the flat channel grid with its trailing
        /// spinner is shown; GetSpanSize reads it.
        /// </summary>
        protected HolderType holderType;
        protected View view;
        protected ILocalize localize;

        public DiscoveryView(View view)
        {
            // Starts with no search text, the Social filter and no category.
            this.TextToSearch = string.Empty;
            this.FilterSelected = SelectedFilterType.Social;
            this.CategorySelected = string.Empty;

            this.view = view;

            this.localize = Resolver.Resolve<ILocalize>();
            this.resultsRecyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.recyclerViewResults);
            this.ProgressBar = (RelativeLayout)this.view.FindViewById(Resource.Id.progressBar);

            this.filterSocialButton = (TextView)this.view.FindViewById(Resource.Id.filterAllButton);
            this.filterMusicButton = (TextView)this.view.FindViewById(Resource.Id.filterMusicButton);
            this.filterRadioButton = (TextView)this.view.FindViewById(Resource.Id.filterRadioButton);
            this.filterPodcastButton = (TextView)this.view.FindViewById(Resource.Id.filterPodcastButton);
            this.filterTunemojiButton = (TextView)this.view.FindViewById(Resource.Id.filterTunemojiButton);

            RelativeLayout filterAllContainer, filterMusicContainer, filterRadioContainer, filterPodcastContainer, filterTunemojiContainer;

            filterAllContainer = (RelativeLayout)this.view.FindViewById(Resource.Id.filterAll);
            filterMusicContainer = (RelativeLayout)this.view.FindViewById(Resource.Id.filterMusic);
            filterRadioContainer = (RelativeLayout)this.view.FindViewById(Resource.Id.filterRadio);
            filterPodcastContainer = (RelativeLayout)this.view.FindViewById(Resource.Id.filterPodcast);
            filterTunemojiContainer = (RelativeLayout)this.view.FindViewById(Resource.Id.filterTunemoji);

            // The container and its label are wired to the same handler, so a tap on either area
            // switches the filter.
            filterAllContainer.Click += (sender, e) => this.OnFilterSocialClick(sender, e);
            filterMusicContainer.Click += (sender, e) => this.OnFilterMusicClick(sender, e);
            filterRadioContainer.Click += (sender, e) => this.OnFilterRadioClick(sender, e);
            filterPodcastContainer.Click += (sender, e) => this.OnFilterPodcastClick(sender, e);
            filterTunemojiContainer.Click += (sender, e) => this.OnFilterTunemojiClick(sender, e);

            this.floatingActionButton = (FloatingActionButton)this.view.FindViewById(Resource.Id.upFab);
            // The up button scrolls the results back to the first position.
            this.floatingActionButton.Click += (sender, e) => this.resultsRecyclerView.SmoothScrollToPosition(0);

            this.filterSocialButton.Click += (sender, e) => this.OnFilterSocialClick(sender, e);
            this.filterMusicButton.Click += (sender, e) => this.OnFilterMusicClick(sender, e);
            this.filterRadioButton.Click += (sender, e) => this.OnFilterRadioClick(sender, e);
            this.filterPodcastButton.Click += (sender, e) => this.OnFilterPodcastClick(sender, e);
            this.filterTunemojiButton.Click += (sender, e) => this.OnFilterTunemojiClick(sender, e);

            // InitComponents creates the grid layout manager and the item decoration that later
            // loads use; the empty adapter gives the list an adapter before any results arrive.
            InitComponents();
            InitRecyclerViewAdapter();

            // After the loads that raise this event, the item decoration is re-evaluated for the
            // current filter.
            this.OnLoadAllChannelsEnded += (sender, e) =>
            {
                UpdateRecyclerView();
            };
        }

        public void LoadAllChannels(IDictionary<string, IList<Channel>> discoveryElements)
        {
            // holderType changes at once, while the adapter swap is posted to the UI thread.
            this.holderType = HolderType.Row;
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // Builds the grouped adapter and registers this lookup, so each row spans all 3
                // columns.
                this.InitRecyclerViewAdapter(discoveryElements);

                this.resultsRecyclerView.SetAdapter(this.discoveryRecyclerViewAdapter);
                // Clearing IsSearching lets the scroll listener page again.
                this.IsSearching = false;
                this.OnLoadAllChannelsEnded(this, EventArgs.Empty);
                this.ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Unlike the other two load methods, this overload does not raise OnLoadAllChannelsEnded,
        /// so the item decoration stays as the previous load left it.
        /// </summary>
        public void LoadAllChannels(IDictionary<string, IList<TuneMoji>> discoveryElements)
        {
            this.holderType = HolderType.Row;
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.InitRecyclerViewAdapter(discoveryElements);

                this.resultsRecyclerView.SetAdapter(this.discoveryRecyclerViewAdapter);
                this.IsSearching = false;
                this.ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        public void LoadAllChannels(IEnumerable<Channel> channels)
        {
            this.holderType = HolderType.Cell;
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.InitRecyclerViewAdapter(channels);

                // The spinner becomes the last position, which GetSpanSize widens to the full row.
                this.resultChannelsAdapter.AddSpinnerAtEnd();

                // Music results are not paged, so load-more is switched off on the adapter from
                // the start.
                if (FilterSelected == SelectedFilterType.Music)
                {
                    this.resultChannelsAdapter.SetBoolLoadMore(false);
                }

                // Removing before adding keeps the listener registered only once however often
                // results load; this relies on AddScrollListener having set scrollListener.
                this.resultsRecyclerView.RemoveOnScrollListener(this.scrollListener);
                this.resultsRecyclerView.AddOnScrollListener(this.scrollListener);
                this.resultsRecyclerView.SetAdapter(this.resultChannelsAdapter);
                this.IsSearching = false;
                this.OnLoadAllChannelsEnded(this, EventArgs.Empty);
                this.ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        public void LoadMoreChannels(IList<Channel> newChannels)
        {
            this.holderType = HolderType.Cell;
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // A null list and an empty list both count as the end of the results.
                if (newChannels?.Any() == true)
                {
                    // The spinner is taken off and re-added so it stays at the last position,
                    // after the new channels.
                    this.resultChannelsAdapter.RemoveSpinnerAtEnd();
                    this.resultChannelsAdapter.AddChannels(newChannels);
                    this.resultChannelsAdapter.AddSpinnerAtEnd();
                    this.LayoutManager.SetSpanSizeLookup(this);
                }
                else
                {
                    // No more results: load-more is turned off, the last item (the spinner slot)
                    // is rebound to show that, and the scroll listener stops asking for pages.
                    this.resultChannelsAdapter.SetBoolLoadMore(false);
                    this.resultChannelsAdapter.NotifyItemChanged(this.resultChannelsAdapter.ItemCount - 1);
                    ((DiscoveryOnScrollListener)this.scrollListener).SetListeningScroll(false);
                }

                this.ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// In Cell mode with 10 items, position 9 (the spinner) spans SpanCount = 3, position 0
        /// spans 3, and positions 1 to 8 span 1 each, filling rows of three. In Row mode every item
        /// spans 3, one per row.
        /// </summary>
        public override int GetSpanSize(int position)
        {
            if (this.holderType == HolderType.Cell)
            {
                if (position == this.resultChannelsAdapter.ItemCount - 1)
                {
                    return this.LayoutManager.SpanCount;
                }
                else if (position == 0)
                {
                    return 3;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// The listener must be a DiscoveryOnScrollListener, because its events are reached by
        /// casting.
        /// </summary>
        public void AddScrollListener(RecyclerView.OnScrollListener scrollListener)
        {
            this.scrollListener = scrollListener;
            this.resultsRecyclerView.AddOnScrollListener(scrollListener);

            ((DiscoveryOnScrollListener)this.scrollListener).OnHideUpButton += (sender, e) =>
            {
                // The button is hidden, then shrinks; resetting IsFabVisible lets the listener
                // raise OnShowUpButton again the next time the threshold is crossed.
                this.floatingActionButton.Visibility = ViewStates.Gone;
                Animation scaleReduce = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.ScaleReduce);
                this.floatingActionButton.StartAnimation(scaleReduce);
                ((DiscoveryOnScrollListener)this.scrollListener).IsFabVisible = false;
            };

            ((DiscoveryOnScrollListener)this.scrollListener).OnShowUpButton += (sender, e) =>
            {
                // The mirror of hiding: the button grows in, and setting IsFabVisible stops the
                // listener from raising show again on each scroll.
                this.floatingActionButton.Visibility = ViewStates.Visible;
                Animation scaleGrow = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.ScaleGrow);
                this.floatingActionButton.StartAnimation(scaleGrow);
                ((DiscoveryOnScrollListener)this.scrollListener).IsFabVisible = true;
            };
        }

        /// <summary>
        /// Tapping the active filter does nothing; any other filter is stored, highlighted and the
        /// current text is searched again under it.
        /// </summary>
        private void OnFilterSocialClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Social)
            {
                this.SetFilterSelected(SelectedFilterType.Social, this.filterSocialButton);
                this.PerformSearch(this.TextToSearch);
            }
        }

        private void OnFilterMusicClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Music)
            {
                this.SetFilterSelected(SelectedFilterType.Music, this.filterMusicButton);
                this.PerformSearch(this.TextToSearch);
            }
        }

        private void OnFilterRadioClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Radio)
            {
                this.SetFilterSelected(SelectedFilterType.Radio, this.filterRadioButton);
                this.PerformSearch(this.TextToSearch);
            }
        }

        private void OnFilterPodcastClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Podcast)
            {
                this.SetFilterSelected(SelectedFilterType.Podcast, this.filterPodcastButton);
                this.PerformSearch(this.TextToSearch);
            }
        }

        private void OnFilterTunemojiClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Tunemoji)
            {
                this.SetFilterSelected(SelectedFilterType.Tunemoji, this.filterTunemojiButton);
                this.PerformSearch(this.TextToSearch);
            }
        }

        /// <summary>
        /// Removing first keeps the decoration from being added twice; only Music results get the
        /// item offsets.
        /// </summary>
        private void UpdateRecyclerView()
        {
            this.resultsRecyclerView.RemoveItemDecoration(this.itemDecoration);
            if (FilterSelected == SelectedFilterType.Music)
            {
                this.resultsRecyclerView.AddItemDecoration(itemDecoration);
            }
        }

        /// <summary>
        /// Hides the progress bar, styles and labels the five tabs and builds the grid layout
        /// manager the other methods rely on.
        /// </summary>
        private void InitComponents()
        {
            this.ProgressBar.Visibility = ViewStates.Gone;

            var typeFaceStyle = TypefaceStyle.Normal;
            this.filterSocialButton.SetTypeface(Fonts.Get(FontType.MontserratBold), typeFaceStyle);
            this.filterMusicButton.SetTypeface(Fonts.Get(FontType.MontserratBold), typeFaceStyle);
            this.filterRadioButton.SetTypeface(Fonts.Get(FontType.MontserratBold), typeFaceStyle);
            this.filterPodcastButton.SetTypeface(Fonts.Get(FontType.MontserratBold), typeFaceStyle);
            this.filterTunemojiButton.SetTypeface(Fonts.Get(FontType.MontserratBold), typeFaceStyle);

            // HasFixedSize tells the list that adapter changes don't resize it; up to 20
            // off-screen item views are kept ready for reuse.
            this.resultsRecyclerView.HasFixedSize = true;
            this.resultsRecyclerView.SetItemViewCacheSize(20);
            this.resultsRecyclerView.DrawingCacheEnabled = true;

            // Three columns match the spans returned by GetSpanSize.
            var columnCount = 3;

            this.LayoutManager = new GridLayoutManager(DroidApplication.currentActivity, columnCount);
            this.resultsRecyclerView.SetLayoutManager(this.LayoutManager);

            this.filterSocialButton.Text = this.localize.GetString("FilterSearchSocial").ToUpper();
            this.filterMusicButton.Text = this.localize.GetString("FilterSearchMusic").ToUpper();
            this.filterRadioButton.Text = this.localize.GetString("FilterSearchRadio").ToUpper();
            this.filterPodcastButton.Text = this.localize.GetString("FilterSearchPodcast").ToUpper();
            this.filterTunemojiButton.Text = this.localize.GetString("FilterSearchTunemoji").ToUpper();

            // Social is the starting filter in both the stored state and the highlighted tab.
            this.FilterSelected = SelectedFilterType.Social;
            this.filterSocialButton.Selected = true;
            this.itemDecoration = new MyChannels.ViewHolders.ItemOffsetDecoration(DroidApplication.currentActivity);
        }

        /// <summary>
        /// A different filter is stored and its button highlighted; passing the current filter
        /// instead clears every highlight and leaves FilterSelected unchanged.
        /// </summary>
        private void SetFilterSelected(SelectedFilterType selectecFilterType, TextView socialButton)
        {
            if (this.FilterSelected != selectecFilterType)
            {
                this.FilterSelected = selectecFilterType;
                this.SetFilterButton(socialButton);
            }
            else
            {
                this.SetFilterButton(null);
            }
        }

        /// <summary>
        /// Marks the tutorial as shown for the signed-in user by saving FullName under key_tutorial
        /// plus FullName; without a session nothing is saved.
        /// </summary>
        private void SetShowTutorial()
        {
            ISessionManager sessionManager = Resolver.Resolve<ISessionManager>();

            if (sessionManager.Session != null)
            {
                AppSettings appSettings = new AppSettings();
                appSettings.Save(AppSettings.key_tutorial + sessionManager.Session.FullName, sessionManager.Session.FullName);
            }
        }

        /// <summary>
        /// True only when a session exists and nothing is stored under that user's tutorial key;
        /// with no session the result is false.
        /// </summary>
        private bool GetShowTutorial()
        {
            var result = false;
            ISessionManager sessionManager = Resolver.Resolve<ISessionManager>();

            if (sessionManager.Session != null)
            {
                AppSettings appSettings = new AppSettings();
                result = string.IsNullOrEmpty(appSettings.LoadString(AppSettings.key_tutorial + sessionManager.Session.FullName));
            }

            return result;
        }

        /// <summary>
        /// The grouped adapter gets the filter that is active when the results arrive.
        /// </summary>
        protected void InitRecyclerViewAdapter(IDictionary<string, IList<Channel>> discoveryElements)
        {
            this.discoveryRecyclerViewAdapter = new DiscoveryRecyclerViewAdapter(DroidApplication.currentActivity, discoveryElements, this.resultsRecyclerView, this.localize, FilterSelected);
            this.LayoutManager.SetSpanSizeLookup(this);
            this.discoveryRecyclerViewAdapter.OnGetMore += (sender, e) =>
            {
            };
        }

        protected void InitRecyclerViewAdapter(IDictionary<string, IList<TuneMoji>> discoveryElements)
        {
            this.discoveryRecyclerViewAdapter = new DiscoveryRecyclerViewAdapter(DroidApplication.currentActivity, discoveryElements, this.resultsRecyclerView, this.localize, FilterSelected);
            this.LayoutManager.SetSpanSizeLookup(this);
            this.discoveryRecyclerViewAdapter.OnGetMore += (sender, e) =>
            {
            };
        }

        /// <summary>
        /// Runs on the UI thread, and starts a search only when OnSearchTap has a subscriber.
        /// </summary>
        protected void PerformSearch(string textToSearch)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.TextToSearch = textToSearch;

                if (this.OnSearchTap != null)
                {
                    // IsSearching is set before raising, so a handler that finishes synchronously
                    // and clears it keeps the progress bar hidden; otherwise the bar shows until a
                    // load method hides it.
                    this.IsSearching = true;
                    this.OnSearchTap(this, EventArgs.Empty);

                    if (this.IsSearching)
                    {
                        this.ProgressBar.Visibility = ViewStates.Visible;
                    }
                }
            });
        }

        /// <summary>
        /// All five tabs are cleared before one is selected, so at most one stays highlighted; null
        /// leaves none selected.
        /// </summary>
        protected void SetFilterButton(TextView textViewSelected)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.filterSocialButton.Selected = false;
                this.filterMusicButton.Selected = false;
                this.filterRadioButton.Selected = false;
                this.filterPodcastButton.Selected = false;
                this.filterTunemojiButton.Selected = false;
                if (textViewSelected != null)
                {
                    textViewSelected.Selected = true;
                }
            });
        }

        /// <summary>
        /// An empty music adapter is attached so the list has an adapter before any results arrive.
        /// </summary>
        protected void InitRecyclerViewAdapter()
        {
            var channels = new List<Channel>();
            this.resultChannelsAdapter = new MusicReciclerViewAdapter(DroidApplication.currentActivity, channels, this.resultsRecyclerView, ChannelType.Music, this.localize);
            this.resultsRecyclerView.SetAdapter(this.resultChannelsAdapter);
        }

        /// <summary>
        /// Unlike the parameterless overload, this one does not attach the adapter; LoadAllChannels
        /// attaches it after adding the spinner.
        /// </summary>
        protected void InitRecyclerViewAdapter(IEnumerable<Channel> channels)
        {
            this.resultChannelsAdapter = new MusicReciclerViewAdapter(DroidApplication.currentActivity, channels, this.resultsRecyclerView, ChannelType.Music, this.localize);
            this.LayoutManager.SetSpanSizeLookup(this);
        }
    }
}
