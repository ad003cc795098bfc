/*
 * Controls the "add feed" search screen: a white toolbar with a localized title, a search field
 * and a vertical result list. When the keyboard's search action fires, the keyboard is hidden and
 * EditingDidEndOnExit carries the typed text to the owner. The owner then passes results to
 * ReloadResults, which builds a fresh adapter and forwards its cell taps through OnTapCell.
 * Tapping the toolbar pops the fragment back stack.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Server;
using Bellalix.Models.Views;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Views.Adapters.SearchFeeds;
using XLabs.Ioc;
using Bellalix.Models.Server.AudioAsset;
using Mivalor.Droid.Factory;
using Mivalor.Factory;

namespace Mivalor.Droid.Views.SearchFeeds
{
    public class SearchFeedsView
    {
        private View view;
        private Android.Support.V7.Widget.Toolbar toolbar;
        private TextView titleHeader;
        private ILocalize localize;
        private RecyclerView recyclerView;
        private List<Feed> feedsToAdd;
        private SearchFeedAdapter adapter;
        private LinearLayoutManager linearLayoutManager;
        private AutoCompleteTextView autoCompleteTextView;

        /// <summary>
        /// Raised with the search field's text when the keyboard search action is pressed.
        /// </summary>
        public EventHandler<string> EditingDidEndOnExit;
        /// <summary>
        /// Raised with EventArgs.Empty, so subscribers do not learn which cell was tapped.
        /// </summary>
        public EventHandler OnTapCell;

        public SearchFeedsView(View view)
        {
            this.view = view;
            feedsToAdd = new List<Feed>();

            this.localize = Resolver.Resolve<ILocalize>();

            this.toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            this.toolbar.SetBackgroundColor(Android.Graphics.Color.White);

            this.titleHeader = view.FindViewById<TextView>(Resource.Id.toolbar_title);
            this.titleHeader.Text = localize.GetString("AddFeed");

            this.recyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.options_recycler_view);
            this.autoCompleteTextView = (AutoCompleteTextView)this.view.FindViewById(Resource.Id.searchFeedsField);
            this.toolbar.Click += (object sender, EventArgs e) =>
            {
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                });
            };
            this.linearLayoutManager = new LinearLayoutManager(DroidApplication.currentActivity);
            this.recyclerView.SetLayoutManager(this.linearLayoutManager);
            // Keeps up to 20 off-screen rows cached and draws with a high-quality drawing cache.
            this.recyclerView.SetItemViewCacheSize(20);
            this.recyclerView.DrawingCacheEnabled = true;
            this.recyclerView.DrawingCacheQuality = Android.Views.DrawingCacheQuality.High;

            var light = Android.Graphics.TypefaceStyle.Normal;
            this.autoCompleteTextView.SetTypeface(Fonts.Get(FontType.AvenirNextLTProRegular), light);

            this.autoCompleteTextView.EditorAction += HandleEditorAction;
        }

        public void ReloadResults(List<Feed> results)
        {
            // Unsubscribes from the old adapter before replacing it, so a discarded adapter no
            // longer forwards taps to this view.
            if (this.adapter != null)
            {
                this.adapter.OnTapCell -= TapCell;
            }
            adapter = new SearchFeedAdapter(results);
            adapter.OnTapCell += TapCell;
            this.recyclerView.SetAdapter(this.adapter);
        }

        #region private methods
        /// <summary>
        /// Only the Search action hides the keyboard and raises EditingDidEndOnExit. Whatever the
        /// action, the last assignment inside the UI-thread block leaves e.Handled set to true.
        /// </summary>
        private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                e.Handled = false;
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
                {
                    this.HideKeyboard();

                    this.EditingDidEndOnExit?.Invoke(this, ((TextView)sender).Text);

                    e.Handled = false;
                }
                e.Handled = true;
            });
        }

        /// <summary>
        /// Does nothing when no view has focus; otherwise it hides the soft keyboard using the
        /// focused view's window token.
        /// </summary>
        private void HideKeyboard()
        {

            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)DroidApplication.currentActivity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, 0);
            }
        }

        private void TapCell(object sender, EventArgs e)
        {
            this.OnTapCell?.Invoke(this, EventArgs.Empty);
        }




        #endregion
    }
}
