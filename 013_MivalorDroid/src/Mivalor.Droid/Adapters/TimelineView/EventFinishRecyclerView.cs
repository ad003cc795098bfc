/*
 * On the first layout pass in which the list shows at least one fully visible item, scrolls to the
 * first item with a 100-pixel offset on the UI thread, then requests layout and focus. Later
 * layout passes do nothing.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Mivalor;

namespace Mivalor.Droid.Adapters.TimelineView
{
    public class EventFinishRecyclerView : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        LinearLayoutManager linearLayoutManger;
        RecyclerView recyclerView;
        bool isFirstTime = true;

        public EventFinishRecyclerView(RecyclerView recyclerView)
        {
            this.recyclerView = recyclerView;
            // The cast requires a LinearLayoutManager to be attached before this listener is
            // built. Any other manager type throws InvalidCastException here.
            linearLayoutManger = (LinearLayoutManager)recyclerView.GetLayoutManager();
        }

        public void OnGlobalLayout()
        {
            // FindFirstCompletelyVisibleItemPosition returns -1 (NoPosition) until some item is
            // fully laid out, so the scroll waits for that pass.
            if (isFirstTime && linearLayoutManger.FindFirstCompletelyVisibleItemPosition() != -1)
            {
                ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    linearLayoutManger.ScrollToPositionWithOffset(0, 100);
                });

                // Going from true to false makes the scroll run once for the life of this
                // listener.
                isFirstTime = !isFirstTime;
                recyclerView.RequestLayout();
                recyclerView.RequestFocus();
            }
        }
    }
}
