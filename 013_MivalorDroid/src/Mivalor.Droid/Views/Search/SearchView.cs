/*
 * Drives the search screen. It wraps an already-inflated layout and looks up its controls. Typing,
 * the keyboard's search key, suggestion picks and filter taps become the events OnSearchTap,
 * OnCategorySearch, OnGetAllCategories and OnFilterChanged. Subscribers answer through the
 * ISearchView methods, which post onto the UI thread of DroidApplication.currentActivity, swap in
 * a new SearchResultsRecyclerViewAdapter and hide the progress overlay. TextToSearch,
 * CategorySelected, FilterSelected and IsSearching are the shared state that subscribers read when
 * an event fires. The class is its own grid span lookup, so FilterSelected decides how wide each
 * result is. StopView detaches most of the handlers the constructor attaches.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;

using XLabs.Ioc;

using Bellalix.Models.Server.TuneMojis;

using Mivalor.Droid.CustomControls.Helpers;

using Mivalor.Droid.Adapters.Search;

using Mivalor.Droid.Factory;
using Mivalor.Factory;

using Bellalix.Utils.Tools;
using Bellalix.Services;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Mivalor.Droid.Views.Discovery;
using Mivalor.Droid.Views.MyChannels.ViewHolders;

namespace Mivalor.Droid.Views.Search
{
    /// <summary>
    /// Subclasses SpanSizeLookup so GetSpanSize can read FilterSelected directly. The
    /// adapter-building overloads and LoadMoreChannels register this instance on LayoutManager.
    /// </summary>
    public class SearchView : GridLayoutManager.SpanSizeLookup, ISearchView
    {
        #region Fields
        private AutoCompleteTextView editText;
        private ImageView clearButton;
        /// <summary>
        /// Starts with no suggestions, and FillAutocompleteList replaces it with a new instance
        /// each time suggestions arrive.
        /// </summary>
        private AutoCompleteAdapter autocompleteAdapter;

        private RecyclerView resultsRecyclerView;
        /// <summary>
        /// Replaced on every full load by an InitRecyclerViewAdapter overload, while
        /// LoadMoreChannels appends to whichever instance is current.
        /// </summary>
        private SearchResultsRecyclerViewAdapter resultChannelsAdapter = null;
        /// <summary>
        /// Set by AddScrollListener. The code casts it to SearchOnScrollListener, so it must be
        /// that type, and it must be set before LoadMoreChannels receives an empty page.
        /// </summary>
        private RecyclerView.OnScrollListener scrollListener;

        /// <summary>
        /// Each filter has a text button and an enclosing layout, and both raise the same click
        /// handler. Only the text buttons carry the Selected highlight.
        /// </summary>
        private TextView filterSocialButton;
        private TextView filterMusicButton;
        private TextView filterRadioButton;
        private TextView filterPodcastButton;
        private TextView filterTunemojiButton;
        private RelativeLayout filterSocial;
        private RelativeLayout filterMusic;
        private RelativeLayout filterRadio;
        private RelativeLayout filterPodcast;
        private RelativeLayout filterTunemoji;
        private FloatingActionButton floatingActionButton;

        /// <summary>
        /// Created in InitComponents, and UpdateRecyclerView relies on it already existing.
        /// </summary>
        private ItemOffsetDecoration itemDecoration;
        private View view = null;

        private Bellalix.Utils.Tools.ILocalize localize;
        #endregion

        #region Events
        public EventHandler OnSearchListTap;
        public EventHandler OnSearchTap;
        public EventHandler OnGetCategoryList;
        /// <summary>
        /// Raised with the current filter when the search box gains focus, or when it is clicked
        /// while empty.
        /// </summary>
        public EventHandler<SelectedFilterType> OnGetAllCategories;
        public EventHandler OnCategorySearch;
       

        public EventHandler OnFilterChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Typed query read by OnSearchTap subscribers. The paths that raise OnSearchTap or
        /// OnCategorySearch clear the other of TextToSearch and CategorySelected first, so one of
        /// the two carries the request.
        /// </summary>
        public string TextToSearch { get; protected set; }       
        public SelectedFilterType FilterSelected { get; protected set; }
        public string CategorySelected { get; protected set; }
        /// <summary>
        /// Created in InitComponents with a span count of 6.
        /// </summary>
        public GridLayoutManager LayoutManager { get; set; }

        /// <summary>
        /// Set to true when a search starts and back to false by each LoadAllChannels overload.
        /// PerformSearch reads it again right after invoking OnSearchTap.
        /// </summary>
        public bool IsSearching { get; set; }
        public RelativeLayout ProgressBar { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Every id looked up below must exist in the view, because a missing one leaves a null and
        /// the event subscriptions that follow would throw.
        /// </summary>
        public SearchView(View view)
        {
            this.TextToSearch = string.Empty;
            this.FilterSelected = SelectedFilterType.Social;
            this.CategorySelected = string.Empty;
            this.view = view;

            this.localize = Resolver.Resolve<Bellalix.Utils.Tools.ILocalize>();

            resultsRecyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.recyclerViewResults);

            ProgressBar = (RelativeLayout)this.view.FindViewById(Resource.Id.progressBar);

            filterSocialButton = (TextView)this.view.FindViewById(Resource.Id.filterAllButton);
            filterMusicButton = (TextView)this.view.FindViewById(Resource.Id.filterMusicButton);
            filterRadioButton = (TextView)this.view.FindViewById(Resource.Id.filterRadioButton);
            filterPodcastButton = (TextView)this.view.FindViewById(Resource.Id.filterPodcastButton);
            filterTunemojiButton = (TextView)this.view.FindViewById(Resource.Id.filterTunemojiButton);
            filterSocial = (RelativeLayout)this.view.FindViewById(Resource.Id.filterAll);
            filterMusic = (RelativeLayout)this.view.FindViewById(Resource.Id.filterMusic);
            filterRadio = (RelativeLayout)this.view.FindViewById(Resource.Id.filterRadio);
            filterPodcast = (RelativeLayout)this.view.FindViewById(Resource.Id.filterPodcast);
            filterTunemoji = (RelativeLayout)this.view.FindViewById(Resource.Id.filterTunemoji);
            floatingActionButton = (FloatingActionButton)this.view.FindViewById(Resource.Id.upFab);

            editText = (AutoCompleteTextView)this.view.FindViewById(Resource.Id.searchField);
            clearButton = (ImageView)this.view.FindViewById(Resource.Id.clearSearchImage);

            // Starts empty until FillAutocompleteList supplies suggestions.
            autocompleteAdapter = new AutoCompleteAdapter(DroidApplication.currentActivity, Resource.Id.textView, new string[] { });
            editText.Adapter = autocompleteAdapter;
            autocompleteAdapter.OnScrollList += this.OnAutocompleteTouchList;

            this.floatingActionButton.Click += OnFloatingActionButtonClick;

            this.editText.EditorAction += this.HandleEditorAction;
            this.editText.TextChanged += this.OnTextChanged;
            this.editText.Click += this.OnEditTextClicked;
            this.editText.FocusChange += this.OnEditTextFocusChanged;
            
            this.filterSocialButton.Click += this.OnFilterSocialButtonClick;
            this.filterMusicButton.Click += this.OnFilterMusicButtonClick;
            this.filterRadioButton.Click += this.OnFilterRadioButtonClick;
            this.filterPodcastButton.Click += this.OnFilterPodcastButtonClick;
            this.filterTunemojiButton.Click += this.OnFilterTunemojiButtonClick;
            this.filterSocial.Click += this.OnFilterSocialButtonClick;
            this.filterMusic.Click += this.OnFilterMusicButtonClick;
            this.filterRadio.Click += this.OnFilterRadioButtonClick;
            this.filterPodcast.Click += this.OnFilterPodcastButtonClick;
            this.filterTunemoji.Click += this.OnFilterTunemojiButtonClick;

            this.clearButton.Click += this.OnClearSearchText;
            this.editText.ItemClick += this.OnAutocompleteClickItem;

            // Order matters here. InitComponents creates LayoutManager and itemDecoration, which
            // UpdateRecyclerView and the later loads use.
            this.InitComponents();
            this.InitRecyclerViewAdapter();
            this.UpdateRecyclerView();
        }
        #endregion

        #region ISearchView Implementation
        public void FillAutocompleteList(string[] list)
        {
            // Builds a fresh adapter instead of updating the old one, so its scroll event is
            // subscribed again; scrolling the suggestions still hides the keyboard. The dropdown
            // opens immediately. An empty array, as SetFilterSelected passes, empties the
            // suggestions.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.autocompleteAdapter = new AutoCompleteAdapter(DroidApplication.currentActivity, Resource.Id.textView, list);
                autocompleteAdapter.OnScrollList += this.OnAutocompleteTouchList;
                editText.Adapter = autocompleteAdapter;
                this.editText.ShowDropDown();
            });
        }
        
        /// <summary>
        /// Detaches the text-box, clear-button, up-button and filter click handlers so the view
        /// stops raising search events.
        /// </summary>
        public void StopView()
        {
            this.editText.EditorAction -= this.HandleEditorAction;
            this.editText.TextChanged -= this.OnTextChanged;
            this.editText.Click -= this.OnEditTextClicked;
            this.editText.FocusChange -= this.OnEditTextFocusChanged;

            this.clearButton.Click -= this.OnClearSearchText;
            this.floatingActionButton.Click -= this.OnFloatingActionButtonClick;

            this.filterSocialButton.Click -= this.OnFilterSocialButtonClick;
            this.filterMusicButton.Click -= this.OnFilterMusicButtonClick;
            this.filterRadioButton.Click -= this.OnFilterRadioButtonClick;
            this.filterPodcastButton.Click -= this.OnFilterPodcastButtonClick;
            this.filterTunemojiButton.Click -= this.OnFilterTunemojiButtonClick;
            this.filterSocial.Click -= this.OnFilterSocialButtonClick;
            this.filterMusic.Click -= this.OnFilterMusicButtonClick;
            this.filterRadio.Click -= this.OnFilterRadioButtonClick;
            this.filterPodcast.Click -= this.OnFilterPodcastButtonClick;
            this.filterTunemoji.Click -= this.OnFilterTunemojiButtonClick;

            this.filterSocial.Click -= this.OnFilterSocialButtonClick;
            this.filterMusic.Click -= this.OnFilterMusicButtonClick;
            this.filterRadio.Click -= this.OnFilterRadioButtonClick;
            this.filterPodcast.Click -= this.OnFilterPodcastButtonClick;
            this.filterTunemoji.Click -= this.OnFilterTunemojiButtonClick;
        }
        
        /// <summary>
        /// Replaces the results with the given channels, clears IsSearching and hides progress.
        /// OnTextChanged also uses it to empty the list by passing an empty sequence. Of the three
        /// overloads, only this one reapplies the item decoration.
        /// </summary>
        public void LoadAllChannels(IEnumerable<Bellalix.Models.Channels.Channel> channels)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.InitRecyclerViewAdapter(channels.ToList());
                resultsRecyclerView.SetAdapter(resultChannelsAdapter);
                this.IsSearching = false;
                this.UpdateRecyclerView();
                ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Builds a Tunemoji-type adapter. Under the Tunemoji filter GetSpanSize gives each item 3
        /// of the 6 spans, so two fit per row.
        /// </summary>
        public void LoadAllChannels(IEnumerable<TuneMoji> Tunemojis)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.InitRecyclerViewAdapter(Tunemojis);
                resultsRecyclerView.SetAdapter(resultChannelsAdapter);
                this.IsSearching = false;
                ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Channels and tracks go into a single Traditional-type adapter.
        /// </summary>
        public void LoadAllChannels(IEnumerable<Bellalix.Models.Channels.Channel> channels, IEnumerable<Track> tracks)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.InitRecyclerViewAdapter(channels, tracks);
                resultsRecyclerView.SetAdapter(resultChannelsAdapter);
                this.IsSearching = false;
                ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Appends a further page of results. A non-empty page removes the trailing spinner item,
        /// appends the channels and adds the spinner back so it stays last. A null or empty page
        /// turns off load-more, redraws the last row and tells the scroll listener to stop asking
        /// for more.
        /// </summary>
        public void LoadMoreChannels(IList<Channel> newChannels)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // Comparing with true treats a null list the same as an empty one, as the end of
                // results.
                if (newChannels?.Any() == true)
                {
                    resultChannelsAdapter.RemoveSpinnerAtEnd();
                    resultChannelsAdapter.AddChannels(newChannels);
                    resultChannelsAdapter.AddSpinnerAtEnd();

                    LayoutManager.SetSpanSizeLookup(this);
                }
                else
                {
                    resultChannelsAdapter.SetBoolLoadMore(false);
                    resultChannelsAdapter.NotifyItemChanged(resultChannelsAdapter.ItemCount - 1);
                    ((SearchOnScrollListener)this.scrollListener).SetListeningScroll(false);
                }

                ProgressBar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Returns spans out of the grid's 6. Tunemoji gets 3, so two items per row. Music gets 6,
        /// so one full-width item per row. Every other filter gets 2, so three per row. The
        /// position is ignored, so all items share one width.
        /// </summary>
        public override int GetSpanSize(int position)
        {
            if (this.FilterSelected == SelectedFilterType.Tunemoji)
                return 3;
            if (this.FilterSelected == SelectedFilterType.Music)
                return 6;
            else
                return 2;
        }

        public void StopProgressBar()
        {
            this.ProgressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Keeps the listener and ties its hide and show events to the up button's shrink and grow
        /// animations. The cast to SearchOnScrollListener throws InvalidCastException for any other
        /// listener type.
        /// </summary>
        public void AddScrollListener(RecyclerView.OnScrollListener scrollListener)
        {
            this.scrollListener = scrollListener;
            this.resultsRecyclerView.AddOnScrollListener(scrollListener);

            ((SearchOnScrollListener)this.scrollListener).OnHideUpButton += (sender, e) =>
            {
                // The button's visibility is set before the animation starts, and IsFabVisible on
                // the listener is kept in step with it.
                this.floatingActionButton.Visibility = ViewStates.Gone;
                var animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.ScaleReduce);
                this.floatingActionButton.StartAnimation(animation);
                ((SearchOnScrollListener)this.scrollListener).IsFabVisible = false;
            };

            ((SearchOnScrollListener)this.scrollListener).OnShowUpButton += (sender, e) =>
            {
                this.floatingActionButton.Visibility = ViewStates.Visible;
                var animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.ScaleGrow);
                this.floatingActionButton.StartAnimation(animation);
                ((SearchOnScrollListener)this.scrollListener).IsFabVisible = true;
            };
        }
        #endregion

        #region Events
        /// <summary>
        /// Gaining focus asks for the full category list of the current filter, and losing focus
        /// does nothing.
        /// </summary>
        private void OnEditTextFocusChanged(object sender, View.FocusChangeEventArgs focusChangeEventArgs)
        {
            if (focusChangeEventArgs.HasFocus == true)
            {
                this.OnGetAllCategories?.Invoke(this, this.FilterSelected);
            }
        }

        /// <summary>
        /// A click asks for categories only when the box is empty.
        /// </summary>
        private void OnEditTextClicked(object sender, EventArgs e)
        {
            if (editText.Text == string.Empty)
            {
                this.OnGetAllCategories?.Invoke(this, this.FilterSelected);
            }
        }

        private void OnAutocompleteTouchList(object sender, EventArgs e)
        {
            this.HideKeyboard();
        }

        /// <summary>
        /// Removing before adding keeps a single copy of the decoration. RecyclerView keeps every
        /// decoration added, so repeated adds would apply the offsets again on each load.
        /// </summary>
        private void UpdateRecyclerView()
        {
            this.resultsRecyclerView.RemoveItemDecoration(itemDecoration);
            this.resultsRecyclerView.AddItemDecoration(itemDecoration);
        }

        /// <summary>
        /// Turns a picked suggestion into a category search. The row's text becomes both the box
        /// text and CategorySelected, TextToSearch is cleared, and the progress overlay shows until
        /// a load hides it. Setting the box text also runs OnTextChanged, which stores the same
        /// text as CategorySelected.
        /// </summary>
        private void OnAutocompleteClickItem(object sender, AdapterView.ItemClickEventArgs itemLayout)
        {
            string t = itemLayout.View.FindViewById<TextView>(Resource.Id.textView).Text;
            this.editText.Text = t;
            this.CategorySelected = t;
            this.TextToSearch = string.Empty;

            this.IsSearching = true;

            this.ProgressBar.Visibility = ViewStates.Visible;
            this.OnCategorySearch?.Invoke(this, EventArgs.Empty);
            this.editText.DismissDropDown();
        }

        /// <summary>
        /// Only the keyboard's Search action starts a search. It resets the results to an empty
        /// adapter, hides the keyboard and suggestions, clears CategorySelected and passes the
        /// sender's text to PerformSearch. Handled ends up true for every action.
        /// </summary>
        private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                e.Handled = false;

                if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    this.IsSearching = true;
                    this.InitRecyclerViewAdapter();

                    this.HideKeyboard();
                    this.editText.DismissDropDown();
                    this.CategorySelected = string.Empty;
                    this.PerformSearch(((TextView)sender).Text);
                    e.Handled = false;
                }

                e.Handled = true;
            });
        }

        private void OnClearSearchText(object sender, EventArgs e)
        {
            ClearSearchText();
        }

        /// <summary>
        /// Hides the keyboard before posting the reset. The posted reset clears the query and the
        /// box, restores the hint and hides the up and clear buttons. Clearing the box runs
        /// OnTextChanged, whose empty branch loads an empty channel list.
        /// </summary>
        private void ClearSearchText()
        {
            HideKeyboard();
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.TextToSearch = string.Empty;
                this.editText.Text = String.Empty;
                this.editText.Hint = this.localize.GetString("SearchForAnything");
                this.floatingActionButton.Visibility = ViewStates.Gone;
                this.clearButton.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Non-empty text is stored as CategorySelected, clears TextToSearch and shows the clear
        /// button. Empty text hides the clear button and empties the results by loading no
        /// channels.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                if (e.Text.ToString() != string.Empty)               
                {
                    this.CategorySelected = editText.Text;
                    this.TextToSearch = string.Empty;
                    this.clearButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.clearButton.Visibility = ViewStates.Gone;
                    this.CategorySelected = editText.Text;
                    this.TextToSearch = string.Empty;

                    IEnumerable<Channel> l = Enumerable.Empty<Channel>();
                    this.LoadAllChannels(l);
                }
            });
        }
        #endregion

        #region Private
        /// <summary>
        /// Needs the focused view's window token, so with nothing focused it does nothing.
        /// </summary>
        private void HideKeyboard()
        {
            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                var inputMethodManager = (InputMethodManager)DroidApplication.currentActivity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Must run before any load, because the overloads that build adapters and LoadMoreChannels
        /// use LayoutManager.
        /// </summary>
        private void InitComponents()
        {
            this.ProgressBar.Visibility = ViewStates.Gone;

            var style = TypefaceStyle.Normal;
            this.filterSocialButton.SetTypeface(Fonts.Get(FontType.MuliSemiBold), style);
            this.filterMusicButton.SetTypeface(Fonts.Get(FontType.MuliSemiBold), style);
            this.filterRadioButton.SetTypeface(Fonts.Get(FontType.MuliSemiBold), style);
            this.filterPodcastButton.SetTypeface(Fonts.Get(FontType.MuliSemiBold), style);
            this.filterTunemojiButton.SetTypeface(Fonts.Get(FontType.MuliSemiBold), style);

            this.editText.SetTypeface(Fonts.Get(FontType.MuliSemiBold), style);

            this.resultsRecyclerView.HasFixedSize = true;
            this.resultsRecyclerView.SetItemViewCacheSize(20);
            this.resultsRecyclerView.DrawingCacheEnabled = true;

            // 6 divides evenly by the item widths GetSpanSize returns (6, 3 and 2), giving rows of
            // 1, 2 or 3 items.
            int spanCount = 6;
            this.LayoutManager = new GridLayoutManager(DroidApplication.currentActivity, spanCount);

            this.resultsRecyclerView.SetLayoutManager(LayoutManager);

            this.filterSocialButton.Text = this.localize.GetString("FilterSearchSocial").ToUpper();
            this.filterMusicButton.Text = this.localize.GetString("FilterSearchMusic").ToUpper();
            this.filterRadioButton.Text = this.localize.GetString("FilterSearchRadio").ToUpper();
            this.filterPodcastButton.Text = this.localize.GetString("FilterSearchPodcast").ToUpper();
            this.filterTunemojiButton.Text = this.localize.GetString("FilterSearchTunemoji").ToUpper();
            this.editText.Hint = this.localize.GetString("SearchForAnything");

            // Social is the starting filter, so its text button starts highlighted.
            this.FilterSelected = SelectedFilterType.Social;
            this.filterSocialButton.Selected = true;
            this.itemDecoration = new ItemOffsetDecoration(DroidApplication.currentActivity);
            this.clearButton.Visibility = ViewStates.Gone;
            this.editText.Text = String.Empty;
        }
        /// <summary>
        /// A different filter is stored and its button highlighted. The same filter instead clears
        /// every highlight and leaves FilterSelected unchanged. In both cases the suggestions are
        /// emptied, and OnFilterChanged is raised after FilterSelected has been updated.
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

            this.FillAutocompleteList(new string[] { });

            this.OnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// IsSearching is set before OnSearchTap is invoked, so a subscriber can reset it
        /// synchronously, and the progress overlay shows only if it is still true afterwards. With
        /// no subscriber, only TextToSearch changes.
        /// </summary>
        private void PerformSearch(string textToSearch)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.TextToSearch = textToSearch;                

                if (OnSearchTap != null)
                {
                    IsSearching = true;
                    OnSearchTap(this, EventArgs.Empty);

                    if (IsSearching)
                    {
                        this.ProgressBar.Visibility = ViewStates.Visible;
                    }
                }
            });
        }

        /// <summary>
        /// Deselects all five text buttons and then selects the given one, so passing null leaves
        /// none selected.
        /// </summary>
        private void SetFilterButton(TextView textViewSelected)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.filterSocialButton.Selected = false;
                this.filterMusicButton.Selected = false;
                this.filterRadioButton.Selected = false;
                this.filterPodcastButton.Selected = false;
                this.filterTunemojiButton.Selected = false;

                if (textViewSelected != null)
                    textViewSelected.Selected = true;
            });
        }
        
        /// <summary>
        /// Builds and attaches an empty Unknown-type adapter, used at startup and when a typed
        /// search begins. It does not reregister the span lookup.
        /// </summary>
        private void InitRecyclerViewAdapter()
        {
            List<Channel> c = new List<Channel>();

            this.resultChannelsAdapter = new SearchResultsRecyclerViewAdapter(DroidApplication.currentActivity, c, resultsRecyclerView, ChannelType.Unknown, localize);
            resultsRecyclerView.SetAdapter(resultChannelsAdapter);
        }
        
        /// <summary>
        /// This overload and the two below only build the adapter, and their LoadAllChannels
        /// callers attach it. Each reregisters this instance as the span lookup so GetSpanSize
        /// applies to the new content.
        /// </summary>
        private void InitRecyclerViewAdapter(IEnumerable<Channel> channels)
        {
            this.resultChannelsAdapter = new SearchResultsRecyclerViewAdapter(DroidApplication.currentActivity, channels, resultsRecyclerView, ChannelType.Unknown, localize);
            this.LayoutManager.SetSpanSizeLookup(this);
        }
        
        private void InitRecyclerViewAdapter(IEnumerable<TuneMoji> tuneMojis)
        {
            this.resultChannelsAdapter = new SearchResultsRecyclerViewAdapter(DroidApplication.currentActivity, tuneMojis, resultsRecyclerView, ChannelType.Tunemoji, localize);
            this.LayoutManager.SetSpanSizeLookup(this);
        }
        
        private void InitRecyclerViewAdapter(IEnumerable<Channel> channels, IEnumerable<Track> tracks)
        {
            this.resultChannelsAdapter = new SearchResultsRecyclerViewAdapter(DroidApplication.currentActivity, channels, tracks, resultsRecyclerView, ChannelType.Traditional, localize);
            this.LayoutManager.SetSpanSizeLookup(this);
        }

        /// <summary>
        /// Smooth-scrolls the results back to the first item.
        /// </summary>
        private void OnFloatingActionButtonClick(object sender, EventArgs e)
        {
            this.resultsRecyclerView.SmoothScrollToPosition(0);
        }

        /// <summary>
        /// The text button and its layout both route here, and tapping the active filter again is
        /// ignored. Otherwise the filter switches, raising OnFilterChanged, before the search text
        /// is cleared.
        /// </summary>
        private void OnFilterSocialButtonClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Social)
            {
                SetFilterSelected(SelectedFilterType.Social, filterSocialButton);
                this.ClearSearchText();
            }    
        }

        /// <summary>
        /// Same flow as the Social handler, for Music.
        /// </summary>
        private void OnFilterMusicButtonClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Music)
            {
                SetFilterSelected(SelectedFilterType.Music, filterMusicButton);
                this.ClearSearchText();
            }
        }

        /// <summary>
        /// Same flow as the Social handler, for Radio.
        /// </summary>
        private void OnFilterRadioButtonClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Radio)
            {
                SetFilterSelected(SelectedFilterType.Radio, filterRadioButton);
                this.ClearSearchText();
            }
        }

        /// <summary>
        /// Same flow as the Social handler, for Podcast.
        /// </summary>
        private void OnFilterPodcastButtonClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Podcast)
            {
                SetFilterSelected(SelectedFilterType.Podcast, filterPodcastButton);                
                this.ClearSearchText();
            }
        }

        /// <summary>
        /// Same flow as the Social handler, for Tunemoji.
        /// </summary>
        private void OnFilterTunemojiButtonClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Tunemoji)
            {
                SetFilterSelected(SelectedFilterType.Tunemoji, filterTunemojiButton);                
                this.ClearSearchText();
            }
        }
        #endregion
    }
}
