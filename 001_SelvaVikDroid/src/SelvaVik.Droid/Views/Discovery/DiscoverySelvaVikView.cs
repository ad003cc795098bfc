/*
 * Drives the discovery screen: a three-column grid of results, three filter tabs (social, radio,
 * podcast), a progress overlay and a scroll-to-top button. The class also acts as the grid's
 * span-size lookup. Tapping a filter updates FilterSelected and raises OnSearchTap through
 * PerformSearch. Results come back through the public LoadAllChannels overloads or
 * LoadMoreChannels, which replace or extend the adapter on the UI thread and hide the progress
 * overlay. holderType records which kind of adapter is showing and drives GetSpanSize.
 * AddScrollListener must be given a DiscoveryOnScrollListener before channel results load, because
 * the loading methods cast and reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Bellalix.Models.Channels;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.Adapters.Discovery;
using Mivalor.Droid.Views.Discovery;
using Mivalor.Droid.Views.MyChannels.ViewHolders;
using Mivalor.Factory;
using Mivalor.Logic.SessionLogic;
using XLabs.Ioc;
using SelvaVik.Droid;
using Bellalix.Services.Droid.AppSettingsServices;


namespace SelvaVik.Droid.Views.Discovery
{
    public class DiscoverySelvaVikView : GridLayoutManager.SpanSizeLookup, IDiscoveryView
    {
        /// <summary>
        /// Holds the text last passed to PerformSearch; starts empty. The filter handlers reuse it,
        /// so switching tabs repeats the same search under the new filter.
        /// </summary>
        public string TextToSearch { get; protected set; }
        /// <summary>
        /// Starts as Social. The Post value turns off load-more in LoadAllChannels and turns on the
        /// spacing decoration in UpdateRecyclerView.
        /// </summary>
        public SelectedFilterType FilterSelected { get; protected set; }
        public string CategorySelected { get; protected set; }
        public GridLayoutManager LayoutManager { get; set; }
        /// <summary>
        /// Set true just before OnSearchTap is raised and set false when results load. If a handler
        /// loads results synchronously, the flag is already false afterwards and the progress bar
        /// stays hidden.
        /// </summary>
        public bool IsSearching { get; set; }
        public RelativeLayout ProgressBar { get; set; }

        private DiscoveryRecyclerViewAdapter discoveryRecyclerViewAdapter;

        private TextView filterSocialButton;
        private TextView filterRadioButton;
        private TextView filterPodcastButton;

        private FloatingActionButton floatingActionButton;

        private MusicReciclerViewAdapter resultChannelsAdapter;

        protected RecyclerView resultsRecyclerView;

        protected RecyclerView.OnScrollListener scrollListener;

        protected View view;

        protected ILocalize localize;

        protected ItemOffsetDecoration itemDecoration;

        protected HolderType holderType;

        public EventHandler OnSearchListTap;

        public EventHandler OnSearchTap;
        /// <summary>
        /// Raised by both LoadAllChannels overloads. The constructor subscribes UpdateRecyclerView,
        /// so the event is non-null when invoked.
        /// </summary>
        public EventHandler OnLoadAllChannelsEnded;

        /// <summary>
        /// Views are looked up first because InitComponents and InitRecyclerViewAdapter use them,
        /// for example ProgressBar and the three filter labels.
        /// </summary>
        public DiscoverySelvaVikView(View view)
        {
            TextToSearch = string.Empty;
            FilterSelected = SelectedFilterType.Social;
            CategorySelected = string.Empty;

            this.view = view;
            localize = Resolver.Resolve<ILocalize>(); 

            resultsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.curatedChannelsRecyclerView);

            ProgressBar = view.FindViewById<RelativeLayout>(Resource.Id.progressBarSearch);

            filterSocialButton = view.FindViewById<TextView>(Resource.Id.filterSocialButton);
            filterRadioButton = view.FindViewById<TextView>(Resource.Id.filterRadioButton);
            filterPodcastButton = view.FindViewById<TextView>(Resource.Id.filterPodcastButton);

            RelativeLayout socialFilter = view.FindViewById<RelativeLayout>(Resource.Id.socialFilter);
            RelativeLayout radioFilter = view.FindViewById<RelativeLayout>(Resource.Id.radioFilter);
            RelativeLayout podcastFilter = view.FindViewById<RelativeLayout>(Resource.Id.podcastFilter);
            // The filter containers and their text labels both route to the same handlers, so a
            // tap on either area switches the filter.
            socialFilter.Click += (sender, e) => OnFilterSocialClick(sender, e);
            radioFilter.Click += (sender, e) => OnFilterRadioClick(sender, e);
            podcastFilter.Click += (sender, e) => OnFilterPodcastClick(sender, e);

            floatingActionButton = view.FindViewById<FloatingActionButton>(Resource.Id.floatingActionButton);
            floatingActionButton.Click += (sender, e) => {
                resultsRecyclerView.SmoothScrollToPosition(0);
            };
			filterSocialButton.Click += (sender, e) => OnFilterSocialClick(sender, e);
			filterRadioButton.Click += (sender, e) => OnFilterRadioClick(sender, e);
			filterPodcastButton.Click += (sender, e) => OnFilterPodcastClick(sender, e);

            InitComponents();
            InitRecyclerViewAdapter();

            OnLoadAllChannelsEnded += (sender, e) => { 
                UpdateRecyclerView();
            };
        }

        /// <summary>
        /// Dictionary results use the grouped discovery adapter. holderType Collection makes
        /// GetSpanSize give every position all three columns.
        /// </summary>
        public void LoadAllChannels(IDictionary<string, IList<Channel>> discoveryElements)
        {
            holderType = HolderType.Collection;
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                InitRecyclerViewAdapter(discoveryElements);
                resultsRecyclerView.SetAdapter(discoveryRecyclerViewAdapter);

                IsSearching = false;
                // Raising this reapplies or removes the item decoration for the current filter
                // through UpdateRecyclerView.
                OnLoadAllChannelsEnded(this, EventArgs.Empty);

                ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// A flat list uses the channel adapter. holderType Channel gives a full-width first row,
        /// one column per channel, and a full-width trailing spinner.
        /// </summary>
        public void LoadAllChannels(IEnumerable<Channel> channels)
        {
            holderType = HolderType.Channel;
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                InitRecyclerViewAdapter(channels);
                resultChannelsAdapter.AddSpinnerAtEnd();

                if (FilterSelected == SelectedFilterType.Post)
                {
                    resultChannelsAdapter.SetBoolLoadMore(false);
                }

                // Removing before adding leaves exactly one registration when results load
                // repeatedly. scrollListener must already have been set by AddScrollListener.
                resultsRecyclerView.RemoveOnScrollListener(scrollListener);
                resultsRecyclerView.AddOnScrollListener(scrollListener);
                resultsRecyclerView.SetAdapter(resultChannelsAdapter);

                IsSearching = false;
                OnLoadAllChannelsEnded(this, EventArgs.Empty);

                ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// A non-empty page is appended between a removed and a re-added spinner, so the spinner
        /// stays last. A null or empty page turns off load-more, redraws the last slot and stops
        /// scroll listening.
        /// </summary>
        public void LoadMoreChannels(IList<Channel> newChannels)
        {
            holderType = HolderType.Channel;
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                if (newChannels?.Any() == true)
                {
                    // render the new page of channels
                    resultChannelsAdapter.RemoveSpinnerAtEnd();
                    resultChannelsAdapter.AddChannels(newChannels);
                    resultChannelsAdapter.AddSpinnerAtEnd();

                    LayoutManager.SetSpanSizeLookup(this);
                }
                else
                {
                    // update the recycler view to reflect there are no more channels
                    resultChannelsAdapter.SetBoolLoadMore(false);
                    // ItemCount - 1 is the spinner slot, redrawn after load-more has been turned
                    // off.
                    resultChannelsAdapter.NotifyItemChanged(resultChannelsAdapter.ItemCount - 1);

                    ((DiscoveryOnScrollListener)scrollListener).SetListeningScroll(false);
                }
                ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// With 10 items in channel mode, position 0 spans 3 columns, positions 1 to 8 span 1 each
        /// (three per row), and position 9 spans SpanCount, which is 3. The last-item check comes
        /// first, so a single-item list gets SpanCount at position 0. Collection mode puts one item
        /// on each row.
        /// </summary>
        public override int GetSpanSize(int position)
        {
            if (holderType == HolderType.Channel) 
			{
				if (position == resultChannelsAdapter.ItemCount - 1)
				{
					return LayoutManager.SpanCount;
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
            return 3;
        }

        /// <summary>
        /// Wires the listener's hide and show events to fade the scroll-to-top button out or in and
        /// record IsFabVisible on the listener. Any other listener type fails the cast.
        /// </summary>
        public void AddScrollListener(RecyclerView.OnScrollListener scrollListener)
        {
            this.scrollListener = scrollListener;
            resultsRecyclerView.AddOnScrollListener(scrollListener);

            ((DiscoveryOnScrollListener)this.scrollListener).OnHideUpButton += (sender, e) => {
                floatingActionButton.Visibility = ViewStates.Gone;
                Animation animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.fab_disappear);
                floatingActionButton.StartAnimation(animation);
                ((DiscoveryOnScrollListener)this.scrollListener).IsFabVisible = false;
            };

            ((DiscoveryOnScrollListener)this.scrollListener).OnShowUpButton += (sender, e) => {
                floatingActionButton.Visibility = ViewStates.Visible;
                Animation animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.fab_appear);
                floatingActionButton.StartAnimation(animation);
                ((DiscoveryOnScrollListener)this.scrollListener).IsFabVisible = true;
            };

        }

        /// <summary>
        /// Tapping the tab that is already selected does nothing; otherwise the filter switches and
        /// the last search runs again.
        /// </summary>
        private void OnFilterSocialClick(object sender, EventArgs e)
        {
            if (FilterSelected != SelectedFilterType.Social)
            {
                SetFilterSelected(SelectedFilterType.Social, filterSocialButton);

                PerformSearch(TextToSearch);
            }
        }

        private void OnFilterRadioClick(object sender, EventArgs e)
        {
            if (FilterSelected != SelectedFilterType.Radio)
            {
                SetFilterSelected(SelectedFilterType.Radio, filterRadioButton);

                PerformSearch(TextToSearch);
            }
        }

        private void OnFilterPodcastClick(object sender, EventArgs e)
        {
            if (FilterSelected != SelectedFilterType.Podcast)
            {
                SetFilterSelected(SelectedFilterType.Podcast, filterPodcastButton);

                PerformSearch(TextToSearch);
            }
        }

        /// <summary>
        /// Removing the decoration first means it is never added twice; only the Post filter keeps
        /// the spacing.
        /// </summary>
        private void UpdateRecyclerView()
        {
            resultsRecyclerView.RemoveItemDecoration(itemDecoration);

            if (FilterSelected == SelectedFilterType.Post)
            {
                resultsRecyclerView.AddItemDecoration(itemDecoration);
            }
        }

        /// <summary>
        /// Hides the progress bar, caches up to 20 off-screen item views, and sets up the
        /// three-column grid that GetSpanSize divides.
        /// </summary>
        private void InitComponents()
        {
            ProgressBar.Visibility = ViewStates.Gone;

            TypefaceStyle typeface = TypefaceStyle.Normal;
            filterSocialButton.SetTypeface(Fonts.Get(FontType.SemiBold), typeface);
            filterRadioButton.SetTypeface(Fonts.Get(FontType.SemiBold), typeface);
            filterPodcastButton.SetTypeface(Fonts.Get(FontType.SemiBold), typeface);

            resultsRecyclerView.HasFixedSize = true;
            resultsRecyclerView.SetItemViewCacheSize(20);
            resultsRecyclerView.DrawingCacheEnabled = true;

            int numberOfColums = 3;
            LayoutManager = new GridLayoutManager(DroidApplication.currentActivity, numberOfColums);
            resultsRecyclerView.SetLayoutManager(LayoutManager);

            filterSocialButton.Text = localize.GetString("FilterSearchSocial").ToUpper();
            filterRadioButton.Text = localize.GetString("FilterSearchRadio").ToUpper();
            filterPodcastButton.Text = localize.GetString("FilterSearchPodcast").ToUpper();

            // Matches the constructor default, so the highlighted Social tab agrees with
            // FilterSelected.
            FilterSelected = SelectedFilterType.Social;
            filterSocialButton.Selected = true;

            itemDecoration = new ItemOffsetDecoration(DroidApplication.currentActivity);
        }

        /// <summary>
        /// Each caller has already checked that the filter differs, so the else branch, which
        /// clears every highlight, is reached only when the current filter is passed in.
        /// </summary>
        private void SetFilterSelected(SelectedFilterType selectecFilterType, TextView socialButton)
        {
            if (FilterSelected != selectecFilterType)
            {
                FilterSelected = selectecFilterType;
                SetFilterButton(socialButton);
            }
            else
            {
                SetFilterButton(null);
            }
        }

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
        /// Returns true only when a session exists and nothing is stored under the tutorial key
        /// combined with the session's full name. After SetShowTutorial stores a non-empty name
        /// under that key, this returns false for that user.
        /// </summary>
        private bool GetShowTutorial()
        {
            bool ShowTutorial = false;

            ISessionManager sessionManager = Resolver.Resolve<ISessionManager>();
            if (sessionManager.Session != null)
            {
                AppSettings appSettings = new AppSettings();
                string value = appSettings.LoadString(AppSettings.key_tutorial + sessionManager.Session.FullName);

                ShowTutorial = string.IsNullOrEmpty(value);
            }

            return ShowTutorial;
        }
 
        /// <summary>
        /// Builds the grouped adapter using the current filter. The empty handler makes OnGetMore
        /// have no effect on this view.
        /// </summary>
        protected void InitRecyclerViewAdapter(IDictionary<string, IList<Channel>> discoveryElements)
        {
            discoveryRecyclerViewAdapter = new DiscoveryRecyclerViewAdapter(DroidApplication.currentActivity, discoveryElements, resultsRecyclerView, localize, FilterSelected);

            LayoutManager.SetSpanSizeLookup(this);

            discoveryRecyclerViewAdapter.OnGetMore += (sender, e) => { }; 
        }

        /// <summary>
        /// Posted to the UI thread. With no OnSearchTap subscribers, only TextToSearch changes:
        /// IsSearching keeps its value and the progress bar is not shown.
        /// </summary>
        protected void PerformSearch(string textToSearch)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {                
                TextToSearch = textToSearch;

                if (OnSearchTap != null)
                {
                    IsSearching = true;
                    OnSearchTap(this, EventArgs.Empty);

                    if (IsSearching)
                    {
                        ProgressBar.Visibility = ViewStates.Visible;
                    }
                }
            });
        }

        /// <summary>
        /// Clears all three highlights before setting one, so at most one tab is highlighted;
        /// passing null leaves none highlighted.
        /// </summary>
        protected void SetFilterButton(TextView textViewSelected)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                filterSocialButton.Selected = false;
                filterRadioButton.Selected = false;
                filterPodcastButton.Selected = false;

                if (textViewSelected != null)
                {
                    textViewSelected.Selected = true;
                }
            });
        }

        /// <summary>
        /// Attaches an empty channel adapter so the list has an adapter before any results arrive.
        /// </summary>
        protected void InitRecyclerViewAdapter()
        {
            List<Channel> Posts = new List<Channel>();

            resultChannelsAdapter = new MusicReciclerViewAdapter(DroidApplication.currentActivity, Posts, resultsRecyclerView, ChannelType.Curated, localize);
            resultsRecyclerView.SetAdapter(resultChannelsAdapter);
        }

        /// <summary>
        /// Unlike the dictionary overload, this only builds the adapter; LoadAllChannels attaches
        /// it after adding the spinner.
        /// </summary>
        protected void InitRecyclerViewAdapter(IEnumerable<Channel> channels)
        {
            resultChannelsAdapter = new MusicReciclerViewAdapter(DroidApplication.currentActivity, channels, resultsRecyclerView, ChannelType.Curated, localize);
            LayoutManager.SetSpanSizeLookup(this);
        }
    }
}
