/*
 * Turns RecyclerView scroll callbacks into paging and up-button events for search results.
 * OnBottomReached fires once per load because IsLoading is set here and only a subscriber can
 * clear it; IsFabVisible must likewise be kept current by a subscriber for show and hide to
 * alternate.
 */
using System;
using Android.Support.V7.Widget;

namespace Mivalor.Droid.Views.Search
{	
	public class SearchOnScrollListener: RecyclerView.OnScrollListener
	{
		ISearchView searchView;
		int minimumResults = 20;
		bool enableScroll = true;
		public bool IsLoading  { get; set; }
		public bool IsFabVisible { get; set; }
		public EventHandler OnBottomReached;
		public EventHandler OnShowUpButton;
		public EventHandler OnHideUpButton;

		int minimunVisibleItems = 15;

		public SearchOnScrollListener(ISearchView searchView)
		{
			this.searchView = searchView;
		}

		public void SetListeningScroll (bool enableScroll) {
			this.enableScroll = enableScroll;
		}

		public override void OnScrolled (RecyclerView recyclerView, int dx, int dy)
		{
			base.OnScrolled (recyclerView, dx, dy);

			var totalItemCount = searchView.LayoutManager.ItemCount;
			var lastVisibleItem = searchView.LayoutManager.FindLastVisibleItemPosition();

			// A load starts only when the last item is visible and at least 20 are loaded; for
			// example, 20 items with last position 19 gives 20 <= 20, while 12 items never page.
			if (!IsLoading && enableScroll && !searchView.IsSearching && totalItemCount <= (lastVisibleItem + 1) && minimumResults <= totalItemCount) {
				IsLoading = true;
				OnBottomReached(this, EventArgs.Empty);
			}


			if (IsFabVisible == false && lastVisibleItem >= minimunVisibleItems)
			{
				OnShowUpButton(this, EventArgs.Empty);
			}
			else if (IsFabVisible == true && lastVisibleItem < minimunVisibleItems)
			{
				OnHideUpButton(this, EventArgs.Empty);
			}
		}
	}
}
