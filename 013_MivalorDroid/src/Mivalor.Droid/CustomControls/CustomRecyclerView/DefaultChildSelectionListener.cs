/*
 * Handles taps on carousel items. A tap on the centred item is passed to a listener supplied by
 * the caller. A tap on any other item smooth-scrolls the carousel to that item's adapter position.
 * The constructor is protected, so instances come from InitCenterItemListener or from subclasses.
 */
using Android.Support.V7.Widget;
using Android.Views;

namespace Mivalor.Droid.CustomControls.CustomRecyclerView
{
    public class DefaultChildSelectionListener : CarouselChildSelectionListener
    {
        private readonly OnCenterItemClickListener onCenterItemClickListener;

        protected DefaultChildSelectionListener(OnCenterItemClickListener onCenterItemClickListener, RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager) : base(recyclerView, carouselLayoutManager)
        {
            this.onCenterItemClickListener = onCenterItemClickListener;
        }

        public static DefaultChildSelectionListener InitCenterItemListener(OnCenterItemClickListener onCenterItemClickListener, RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager)
        {
            return new DefaultChildSelectionListener(onCenterItemClickListener, recyclerView, carouselLayoutManager);
        }

        protected override void OnCenterItemClicked(RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager, View view)
        {
            onCenterItemClickListener.OnCenterItemClicked(recyclerView, carouselLayoutManager, view);
        }

        protected override void OnBackItemClicked(RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager, View view)
        {
            // The scroll target is the tapped child's adapter position; a view no longer bound to
            // the adapter yields RecyclerView.NoPosition (-1).
            recyclerView.SmoothScrollToPosition(recyclerView.GetChildAdapterPosition(view));
        }

        /// <summary>
        /// Contract for the centred-item tap; the listener passed to the constructor is called
        /// without a null check.
        /// </summary>
        public interface OnCenterItemClickListener
        {
            void OnCenterItemClicked(RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager, View view);
        }
    }
}
