/*
 * Drives paging and the scroll-to-top button for the discovery results grid. On each scroll
 * callback it reads the item count and the last visible position from the view's layout manager.
 * It asks for more results when the end of the list is reached, and shows or hides the button
 * around a fixed position threshold.
 */
using System;
using Android.Support.V7.Widget;
using Android.Widget;
using Mivalor.Droid.Views.Discovery;

namespace Mivalor.Droid.Views.Discovery
{
    public class DiscoveryOnScrollListener : RecyclerView.OnScrollListener
    {
        private IDiscoveryView searchView;
        private int minimumResults = 20;
        private bool enableScroll = true;
        private int minimunVisibleItems = 15;

        public bool IsLoading { get; set; }
        public bool IsFabVisible { get; set; }
        public EventHandler OnBottomReached, OnShowUpButton, OnHideUpButton;


        public DiscoveryOnScrollListener(IDiscoveryView searchView)
        {
            this.searchView = searchView;
        }

        public void SetListeningScroll(bool enableScroll)
        {
            this.enableScroll = enableScroll;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            int totalItemCount = this.searchView.LayoutManager.ItemCount;
            int lastVisibleItem = ((LinearLayoutManager)this.searchView.LayoutManager).FindLastVisibleItemPosition();

            // Paging fires only when no load is pending, listening is on, no search is running,
            // the last item is visible and the list holds at least 20 items; e.g. 20 items with
            // last visible index 19 gives 20 <= 20 and 20 <= 20, so it fires. Handlers must be
            // attached beforehand, since the events are invoked without a null check.
            if (!this.IsLoading && this.enableScroll && !this.searchView.IsSearching && ((totalItemCount <= (lastVisibleItem + 1)) && (minimumResults <= totalItemCount)))
            {
                // Set before raising, so later scroll callbacks skip paging until the owner clears
                // IsLoading.
                this.IsLoading = true;
                this.OnBottomReached(this, EventArgs.Empty);
            }
            // IsFabVisible is flipped by the subscriber, so each crossing raises once; e.g. last
            // visible index 15 shows the button and 14 hides it.
            if ((!IsFabVisible && lastVisibleItem >= minimunVisibleItems) )
            {
                this.OnShowUpButton(this, EventArgs.Empty);
            }
            else if ((IsFabVisible && lastVisibleItem < minimunVisibleItems))
            {
                this.OnHideUpButton(this, EventArgs.Empty);
            }
        }
    }
}
