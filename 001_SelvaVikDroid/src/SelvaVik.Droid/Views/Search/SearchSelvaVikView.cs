/*
 * Runs the Android search screen: a text box with category autocomplete, three filter tabs and a
 * results grid. User actions never fetch data here; they update TextToSearch, CategorySelected and
 * FilterSelected and then raise the public events, and a subscriber reads those properties and
 * answers by calling FillAutocompleteList, LoadAllChannels or LoadMoreChannels. Most UI changes
 * are posted through RunOnUiThread, so those answer methods can be called from a worker thread.
 * The instance also serves as the grid's span lookup, giving every cell two of the six columns,
 * and AddScrollListener wires a SearchOnScrollListener for paging and the scroll-to-top button.
 */
namespace SelvaVik.Droid.Views.Search
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Support.V7.Widget;
    using Android.Text;
    using Android.Util;
    using Android.Views;
    using Android.Views.Animations;
    using Android.Views.InputMethods;
    using Android.Widget;

    using Bellalix.Models.Channels;
    using Bellalix.Utils.Tools;

    using Mivalor.Droid;
    using Mivalor.Droid.Adapters.Search;
    using Mivalor.Droid.Factory;
    using Mivalor.Droid.Views.Discovery;
    using Mivalor.Droid.Views.MyChannels.ViewHolders;
    using Mivalor.Droid.Views.Search;
    using Mivalor.Factory;

    using XLabs.Ioc;

    using SearchView = Mivalor.Droid.Views.Search.ISearchView;

    /// <summary>
    /// Search SelvaVik view for android
    /// </summary>
    public class SearchSelvaVikView : GridLayoutManager.SpanSizeLookup, SearchView
    {
        /// <summary>
        /// The one input box serves both free-text searches, sent with the IME search action, and
        /// category searches, chosen from its autocomplete drop-down.
        /// </summary>
        private readonly AutoCompleteTextView editText; 

        private readonly ImageView clearButton;

        /// <summary>
        /// FillAutocompleteList replaces this adapter with a new one each time, so each new adapter
        /// gets its own OnScrollList subscription.
        /// </summary>
        private AutoCompleteAdapter autocompleteAdapter;

        private Android.Support.V7.Widget.RecyclerView resultsRecyclerView;

        /// <summary>
        /// Replaced by InitRecyclerViewAdapter on each new search or full reload, so results from
        /// an earlier search are never merged into a new one.
        /// </summary>
        private SearchResultsRecyclerViewAdapter resultChannelsAdapter;

        /// <summary>
        /// Kept so LoadMoreChannels can stop paging; it is cast to SearchOnScrollListener, so only
        /// that type may be passed to AddScrollListener.
        /// </summary>
        private Android.Support.V7.Widget.RecyclerView.OnScrollListener scrollListener;

        private readonly TextView filterSocialButton;

        private readonly TextView filterRadioButton;

        private readonly TextView filterPodcastButton;

        private readonly RelativeLayout filterSocial;

        private readonly RelativeLayout filterRadio;

        private readonly RelativeLayout filterPodcast;

        // Scroll to top button
        private readonly Android.Support.Design.Widget.FloatingActionButton floatingActionButton;

        // itemdecoration to add margin between items
        private ItemOffsetDecoration itemDecoration;

        // View that contains all this information
        private readonly View view;

        /// <summary>
        /// Resolved from the XLabs Resolver in the constructor, so ILocalize must be registered
        /// before this view is built.
        /// </summary>
        private readonly ILocalize localize;

        /// <summary>
        /// The OnSearchListTap handler
        /// </summary>
        public EventHandler OnSearchListTap;

        /// <summary>
        /// The on search tap handler
        /// </summary>
        public EventHandler OnSearchTap;

        /// <summary>
        /// The OnGetCategoryList handler
        /// </summary>
        public EventHandler OnGetCategoryList;

        /// <summary>
        /// The OnGetAllCategories handler
        /// </summary>
        public EventHandler<SelectedFilterType> OnGetAllCategories;

        /// <summary>
        /// The OnCategorySearch handler
        /// </summary>
        public EventHandler OnCategorySearch;

        /// <summary>
        /// The OnFilterChanged handler
        /// </summary>
        public EventHandler OnFilterChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SelvaVik.Droid.Views.Search.SearchSelvaVikView"/> class.
        /// </summary>
        /// <param name="view">View.</param>
        public SearchSelvaVikView(View view)
        {
            // Starts on the Social filter with no text or category; InitComponents marks the
            // Social tab as selected to match.
            this.TextToSearch = string.Empty;
            this.FilterSelected = SelectedFilterType.Social;
            this.CategorySelected = string.Empty;
            this.view = view;
            this.localize = Resolver.Resolve<ILocalize>();

            // Each cast assumes the inflated layout holds a view of that id and type; a missing id
            // or other type fails here, in the constructor.
            this.resultsRecyclerView = (Android.Support.V7.Widget.RecyclerView)this.view.FindViewById(Resource.Id.search_channels_recyclerview);
            this.ProgressBar = (RelativeLayout)this.view.FindViewById(Resource.Id.progressbar_layout);
            this.filterSocialButton = (TextView)this.view.FindViewById(Resource.Id.search_header_social_text);
            this.filterRadioButton = (TextView)this.view.FindViewById(Resource.Id.search_header_radio_text);
            this.filterPodcastButton = (TextView)this.view.FindViewById(Resource.Id.search_header_podcast_text);
            this.filterSocial = (RelativeLayout)this.view.FindViewById(Resource.Id.search_header_social_button);
            this.filterRadio = (RelativeLayout)this.view.FindViewById(Resource.Id.search_header_radio_button);
            this.filterPodcast = (RelativeLayout)this.view.FindViewById(Resource.Id.search_header_podcast_button);
            this.floatingActionButton = (Android.Support.Design.Widget.FloatingActionButton)this.view.FindViewById(Resource.Id.scroll_to_top_button);
            this.editText = (AutoCompleteTextView)this.view.FindViewById(Resource.Id.search_header_edittext);
            this.clearButton = (ImageView)this.view.FindViewById(Resource.Id.search_header_edittext_clear);
            // Autocomplete starts with an empty list; suggestions come only later, when a
            // subscriber answers OnGetAllCategories by calling FillAutocompleteList.
            this.autocompleteAdapter = new AutoCompleteAdapter(DroidApplication.currentActivity, Resource.Id.search_autocomplete_textview, new string[0]);
            this.editText.Adapter = this.autocompleteAdapter;
            this.autocompleteAdapter.OnScrollList += this.OnAutocompleteTouchList;

            this.floatingActionButton.Click += this.OnFloatingActionButtonClick;
            this.editText.EditorAction += this.HandleEditorAction;
            this.editText.TextChanged += this.OnTextChanged;
            this.editText.Click += this.OnEditTextClicked;
            this.editText.FocusChange += this.OnEditTextFocusChanged;
            // Both the label and the layout around it share one handler per filter, so a tap
            // anywhere on a tab switches the filter.
            this.filterSocialButton.Click += this.OnFilterSocialButtonClick;
            this.filterRadioButton.Click += this.OnFilterRadioButtonClick;
            this.filterPodcastButton.Click += this.OnFilterPodcastButtonClick;
            this.filterSocial.Click += this.OnFilterSocialButtonClick;
            this.filterRadio.Click += this.OnFilterRadioButtonClick;
            this.filterPodcast.Click += this.OnFilterPodcastButtonClick;
            this.clearButton.Click += this.OnClearSearchText;
            this.editText.ItemClick += this.OnAutocompleteClickItem;

            // InitComponents must run first because it creates LayoutManager and itemDecoration,
            // which the adapter setup and UpdateRecyclerView use.
            this.InitComponents();
            this.InitRecyclerViewAdapter();
            this.UpdateRecyclerView();
        }

        /// <summary>
        /// Gets the searched text.
        /// </summary>
        /// <value>The text to search.</value>
        public string TextToSearch { get; protected set; }

        /// <summary>
        /// Gets the selected filtered search
        /// </summary>
        public SelectedFilterType FilterSelected { get; protected set; }

        /// <summary>
        /// Gets the category selected.
        /// </summary>
        /// <value>The category selected.</value>
        public string CategorySelected { get; protected set; }

        /// <summary>
        /// Sets and gets LayoutManager
        /// </summary>
        public GridLayoutManager LayoutManager { get; set; }

        /// <summary>
        /// True if we are searching
        /// </summary>
        public bool IsSearching { get; set; }

        /// <summary>
        /// Sets and gets the progress bar
        /// </summary>
        public RelativeLayout ProgressBar { get; set; }

        /// <summary>
        /// Fills the autocomplete list.
        /// </summary>
        /// <param name="list">Categories list names</param>
        public void FillAutocompleteList(string[] list)
        {
            // Builds a fresh adapter rather than changing the items of the old one, then opens the
            // drop-down at once; an empty array clears the suggestions.
            DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    this.autocompleteAdapter = new AutoCompleteAdapter(DroidApplication.currentActivity, Resource.Id.search_autocomplete_textview, list);
                    this.autocompleteAdapter.OnScrollList += this.OnAutocompleteTouchList;
                    this.editText.Adapter = this.autocompleteAdapter;
                    this.editText.ShowDropDown();
                });
        }

        /// <summary>
        /// Stops the view.
        /// </summary>
        public void StopView()
        {
            // Detaches the text box, clear button, scroll-to-top and filter handlers so the view
            // stops reacting to them; the public events keep their subscribers.
            this.editText.EditorAction -= this.HandleEditorAction;
            this.editText.TextChanged -= this.OnTextChanged;
            this.editText.Click -= this.OnEditTextClicked;
            this.editText.FocusChange -= this.OnEditTextFocusChanged;
            this.clearButton.Click -= this.OnClearSearchText;
            this.floatingActionButton.Click -= this.OnFloatingActionButtonClick;
            this.filterSocialButton.Click -= this.OnFilterSocialButtonClick;
            this.filterRadioButton.Click -= this.OnFilterRadioButtonClick;
            this.filterPodcastButton.Click -= this.OnFilterPodcastButtonClick;
            this.filterSocial.Click -= this.OnFilterSocialButtonClick;
            this.filterRadio.Click -= this.OnFilterRadioButtonClick;
            this.filterPodcast.Click -= this.OnFilterPodcastButtonClick;
            this.filterSocial.Click -= this.OnFilterSocialButtonClick;
            this.filterRadio.Click -= this.OnFilterRadioButtonClick;
            this.filterPodcast.Click -= this.OnFilterPodcastButtonClick;
        }

        /// <summary>
        /// Loads all the channels after an action that needs to reset the channel list
        /// </summary>
        /// <param name="channels">Channels list</param>
        public void LoadAllChannels(IEnumerable<Channel> channels)
        {
            // Used for full resets: the new adapter is bound to the list, IsSearching goes false,
            // and the spinner is hidden. An empty list clears the grid.
            DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    // This overload does not bind the adapter itself, so SetAdapter on the next
                    // line is needed for the new items to appear.
                    this.InitRecyclerViewAdapter(channels.ToList());
                    this.resultsRecyclerView.SetAdapter(this.resultChannelsAdapter);
                    this.IsSearching = false;
                    this.UpdateRecyclerView();
                    this.ProgressBar.Visibility = ViewStates.Gone;
                });
        }

        /// <summary>
        /// Loads more channels for infinite scroll
        /// </summary>
        /// <param name="newChannels">New channels to add</param>
        public void LoadMoreChannels(IList<Channel> newChannels)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    // A null or empty page counts as the end of the results.
                    if (newChannels?.Any() == true)
                    {
                        // The spinner is removed before the new channels are added and put back
                        // after them, so it stays the last item.
                        this.resultChannelsAdapter.RemoveSpinnerAtEnd();
                        this.resultChannelsAdapter.AddChannels(newChannels);
                        this.resultChannelsAdapter.AddSpinnerAtEnd();
                        // Sets the span lookup again so the rows added to the adapter also use
                        // GetSpanSize.
                        this.LayoutManager.SetSpanSizeLookup(this);
                    }
                    else
                    {
                        // Paging is over: the adapter stops loading more, the last item (the
                        // spinner position) is redrawn, and the scroll listener stops asking for
                        // pages. AddScrollListener must have been called first.
                        this.resultChannelsAdapter.SetBoolLoadMore(false);
                        this.resultChannelsAdapter.NotifyItemChanged(this.resultChannelsAdapter.ItemCount - 1);
                        ((SearchOnScrollListener)this.scrollListener).SetListeningScroll(false);
                    }

                    this.ProgressBar.Visibility = ViewStates.Gone;
                });
        }

        /// <summary>
        /// Gets the spaning for each item, in this case 2
        /// </summary>
        /// <returns>Span</returns>
        /// <param name="position">Position of the item on the recyclerview</param>
        public override int GetSpanSize(int position)
        {
            // With the six-column grid built in InitComponents, a span of 2 places three channels
            // in each row (6 / 2 = 3), whatever the position.
            return 2;
        }

        /// <summary>
        /// Stops the progress bar
        /// </summary>
        public void StopProgressBar()
        {
            this.ProgressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Adds the scroll listener to the view
        /// </summary>
        /// <param name="scrollListener">Scroll listener</param>
        public void AddScrollListener(Android.Support.V7.Widget.RecyclerView.OnScrollListener scrollListener)
        {
            // Kept in a field as well so LoadMoreChannels can later switch the listener off.
            this.scrollListener = scrollListener;
            this.resultsRecyclerView.AddOnScrollListener(scrollListener);
            ((SearchOnScrollListener)this.scrollListener).OnHideUpButton += (sender, e) =>
                {
                    // The hide and show handlers animate the scroll-to-top button and write
                    // IsFabVisible back, so the listener knows the button's current state.
                    this.floatingActionButton.Visibility = ViewStates.Gone;
                    Animation animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.slidedown);
                    this.floatingActionButton.StartAnimation(animation);
                    ((SearchOnScrollListener)this.scrollListener).IsFabVisible = false;
                };

            ((SearchOnScrollListener)this.scrollListener).OnShowUpButton += (sender, e) =>
                {
                    this.floatingActionButton.Visibility = ViewStates.Visible;
                    Animation animation = AnimationUtils.LoadAnimation(DroidApplication.currentActivity, Resource.Animation.slideup);
                    this.floatingActionButton.StartAnimation(animation);
                    ((SearchOnScrollListener)this.scrollListener).IsFabVisible = true;
                };
        }

        private void OnEditTextFocusChanged(object sender, View.FocusChangeEventArgs focusChangeEventArgs)
        {
            // Taking focus asks for the category list of the current filter, for the autocomplete
            // drop-down.
            if (focusChangeEventArgs.HasFocus)
            {
                this.OnGetAllCategories?.Invoke(this, this.FilterSelected);
            }
        }

        private void OnEditTextClicked(object sender, EventArgs e)
        {
            // A click counts only when the box is empty, so it reopens the category list for a
            // focused box without interrupting typed text.
            if (this.editText.Text == string.Empty)
            {
                this.OnGetAllCategories?.Invoke(this, this.FilterSelected);
            }
        }

        private void OnAutocompleteTouchList(object sender, EventArgs e)
        {
            // Touching or scrolling the suggestion list hides the soft keyboard.
            this.HideKeyboard();
        }

        private void UpdateRecyclerView()
        {
            // Removing before adding keeps a single copy of the decoration, so the item offsets
            // are not added twice when this runs again.
            this.resultsRecyclerView.RemoveItemDecoration(this.itemDecoration);
            this.resultsRecyclerView.AddItemDecoration(this.itemDecoration);
        }

        private void OnAutocompleteClickItem(object sender, AdapterView.ItemClickEventArgs itemLayout)
        {
            // The chosen category is read from the row's own TextView, not from the adapter's
            // data.
            var text = itemLayout.View.FindViewById<TextView>(Resource.Id.search_autocomplete_textview).Text;
            // Setting Text also fires OnTextChanged, which sets CategorySelected to the same text
            // and shows the clear button.
            this.editText.Text = text;
            this.CategorySelected = text;
            // Empty TextToSearch with a set CategorySelected marks this as a category search, not
            // a free-text one.
            this.TextToSearch = string.Empty;
            this.IsSearching = true;
            this.ProgressBar.Visibility = ViewStates.Visible;
            this.OnCategorySearch?.Invoke(this, EventArgs.Empty);
            this.editText.DismissDropDown();
        }

        private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    // For the Search action the results grid is emptied, the keyboard and
                    // drop-down are closed and any category is cleared, then the typed text goes
                    // to PerformSearch; Handled ends as true in every case.
                    e.Handled = false;
                    if (e.ActionId == ImeAction.Search)
                    {
                        this.IsSearching = true;
                        this.InitRecyclerViewAdapter();
                        this.HideKeyboard();
                        this.editText.DismissDropDown();
                        CategorySelected = string.Empty;
                        this.PerformSearch(((TextView)sender).Text);
                        e.Handled = false;
                    }

                    e.Handled = true;
                });
        }

        private void OnClearSearchText(object sender, EventArgs e)
        {
            this.ClearSearchText();
        }

        private void ClearSearchText()
        {
            // The keyboard is hidden at once, while the text reset is posted to the UI thread.
            this.HideKeyboard();

            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                this.TextToSearch = string.Empty;
                // Emptying the text fires OnTextChanged, whose empty branch loads an empty list
                // and so clears the results grid.
                this.editText.Text = string.Empty;
                this.editText.Hint = this.localize.GetString("SearchForAnything");
                this.floatingActionButton.Visibility = ViewStates.Gone;
                this.clearButton.Visibility = ViewStates.Gone;
            });
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    // Any typed text becomes the category filter and clears TextToSearch, so
                    // free-text mode is kept only by PerformSearch after the Search key.
                    if (e.Text.ToString() != string.Empty)
                    {
                        this.CategorySelected = this.editText.Text;
                        this.TextToSearch = string.Empty;
                        this.clearButton.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        this.clearButton.Visibility = ViewStates.Gone;
                        this.CategorySelected = this.editText.Text;
                        this.TextToSearch = string.Empty;
                        // Emptying the box resets the grid to no channels, through the same path
                        // used for full reloads.
                        var channels = new List<Channel>();
                        this.LoadAllChannels(channels);
                    }
                });
        }

        private void HideKeyboard()
        {
            // Runs only when some view has focus, since that view's window token is needed to hide
            // the keyboard.
            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                var inputMethodManager = (InputMethodManager)DroidApplication.currentActivity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        private void InitComponents()
        {
            this.ProgressBar.Visibility = ViewStates.Gone;
            TypefaceStyle textNormalDefault = TypefaceStyle.Normal;

            this.filterSocialButton.SetTypeface(Fonts.Get(FontType.DEFAULTLIGHT), textNormalDefault);
            this.filterRadioButton.SetTypeface(Fonts.Get(FontType.DEFAULTLIGHT), textNormalDefault);
            this.filterPodcastButton.SetTypeface(Fonts.Get(FontType.DEFAULTLIGHT), textNormalDefault);
            this.editText.SetTypeface(Fonts.Get(FontType.DEFAULTLIGHT), textNormalDefault);

            this.resultsRecyclerView.HasFixedSize = true;
            // Keeps up to 20 off-screen item views, so scrolling back a short way does not rebind
            // them.
            this.resultsRecyclerView.SetItemViewCacheSize(20);
            this.resultsRecyclerView.DrawingCacheEnabled = true;
            // The grid has six columns; with GetSpanSize returning 2 this gives three channels per
            // row.
            int globalSpannedCount = 6;
            this.LayoutManager = new GridLayoutManager(DroidApplication.currentActivity, globalSpannedCount);
            this.resultsRecyclerView.SetLayoutManager(this.LayoutManager);

            this.filterSocialButton.Text = this.localize.GetString("FilterSearchSocial").ToUpper();
            this.filterRadioButton.Text = this.localize.GetString("FilterSearchRadio").ToUpper();
            this.filterPodcastButton.Text = this.localize.GetString("FilterSearchPodcast").ToUpper();
            this.editText.Hint = this.localize.GetString("SearchForAnything");
            this.FilterSelected = SelectedFilterType.Social;
            this.filterSocialButton.Selected = true;

            // Built once here and reused by UpdateRecyclerView, which removes and adds this same
            // object.
            this.itemDecoration = new ItemOffsetDecoration(DroidApplication.currentActivity);

            this.clearButton.Visibility = ViewStates.Gone;
            this.editText.Text = string.Empty;
        }

        private void SetFilterSelected(SelectedFilterType selectecFilterType, TextView socialButton)
        {
            // When the tab differs it becomes the filter and only its button stays selected; if it
            // is the same, every button is deselected. The three click handlers call this only for
            // a different tab.
            if (this.FilterSelected != selectecFilterType)
            {
                this.FilterSelected = selectecFilterType;
                this.SetFilterButton(socialButton);
            }
            else
            {
                this.SetFilterButton(null);
            }

            // A filter change clears the old suggestions and raises OnFilterChanged.
            this.FillAutocompleteList(new string[0]);
            this.OnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        private void PerformSearch(string textToSearch)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    // TextToSearch is set before the event so the subscriber can read the query
                    // from this property.
                    this.TextToSearch = textToSearch;

                    if (this.OnSearchTap != null)
                    {
                        // IsSearching is set before calling the subscriber and checked after it,
                        // so a subscriber that finishes at once and clears it (for example through
                        // LoadAllChannels on the UI thread) never shows the progress bar. Nothing
                        // happens without a subscriber.
                        this.IsSearching = true;
                        this.OnSearchTap.Invoke(this, EventArgs.Empty);
                        if (this.IsSearching)
                        {
                            this.ProgressBar.Visibility = ViewStates.Visible;
                        }
                    }
                });
        }

        private void SetFilterButton(TextView textViewSelected)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    // All three buttons are cleared first so at most one tab is shown as selected;
                    // null leaves none selected.
                    this.filterSocialButton.Selected = false;
                    this.filterRadioButton.Selected = false;
                    this.filterPodcastButton.Selected = false;
                    if (textViewSelected != null)
                    {
                        textViewSelected.Selected = true;
                    }
                });
        }

        private void InitRecyclerViewAdapter()
        {
            // Binds an empty adapter right away, which clears the grid before a new search or at
            // start-up.
            IEnumerable<Channel> channels = new List<Channel>();

            this.resultChannelsAdapter = new SearchResultsRecyclerViewAdapter(DroidApplication.currentActivity, channels, this.resultsRecyclerView, ChannelType.MySubscriptions, this.localize);
            this.resultsRecyclerView.SetAdapter(this.resultChannelsAdapter);
        }

        private void InitRecyclerViewAdapter(IEnumerable<Channel> channels)
        {
            this.resultChannelsAdapter = new SearchResultsRecyclerViewAdapter(DroidApplication.currentActivity, channels, this.resultsRecyclerView, ChannelType.MySubscriptions, this.localize);
            // Unlike the overload without parameters, this one does not call SetAdapter; the
            // caller binds the adapter.
            this.LayoutManager.SetSpanSizeLookup(this);
        }

        private void OnFloatingActionButtonClick(object sender, EventArgs e)
        {
            // Scrolls back to the first result with an animation.
            this.resultsRecyclerView.SmoothScrollToPosition(0);
        }

        private void OnFilterSocialButtonClick(object sender, EventArgs e)
        {
            // Tapping the tab that is already active does nothing. Otherwise the filter changes,
            // then the text is cleared, which also empties the results grid.
            if (this.FilterSelected != SelectedFilterType.Social)
            {
                this.SetFilterSelected(SelectedFilterType.Social, this.filterSocialButton);
                this.ClearSearchText();
            }
        }

        private void OnFilterRadioButtonClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Radio)
            {
                this.SetFilterSelected(SelectedFilterType.Radio, this.filterRadioButton);
                this.ClearSearchText();
            }
        }

        private void OnFilterPodcastButtonClick(object sender, EventArgs e)
        {
            if (this.FilterSelected != SelectedFilterType.Podcast)
            {
                this.SetFilterSelected(SelectedFilterType.Podcast, this.filterPodcastButton);
                this.ClearSearchText();
            }
        }
    }
}
