// Stands in for the parts of Azoft's carousel-layout-manager (Apache-2.0) that the code's partial port
// (013 CustomRecyclerView: CarouselChildSelectionListener, DefaultChildSelectionListener) leaves out.
// Nothing is laid out or zoomed: the layout manager keeps the centred position, moved by ScrollToPosition,
// and tells the selection listeners when it changes.
using System.Collections.Generic;
using Android.Support.V7.Widget;

namespace Mivalor.Droid.CustomControls.CustomRecyclerView
{
    public class CarouselLayoutManager : RecyclerView.LayoutManager
    {
        private readonly List<OnCenterItemSelectionListener> selectionListeners = new List<OnCenterItemSelectionListener>();
        private int centerItemPosition;

        public CarouselLayoutManager(int orientation, bool circleLayout)
        {
        }

        public void SetPostLayoutListener(PostLayoutListener postLayoutListener)
        {
        }

        public void SetMaxVisibleItems(int maxVisibleItems)
        {
        }

        public void AddOnItemSelectionListener(OnCenterItemSelectionListener listener)
        {
            selectionListeners.Add(listener);
        }

        public override void ScrollToPosition(int position)
        {
            base.ScrollToPosition(position);
            if (position != centerItemPosition)
            {
                centerItemPosition = position;
                foreach (var listener in selectionListeners)
                {
                    listener.OnCenterItemChanged(position);
                }
            }
        }

        public interface PostLayoutListener
        {
        }

        public interface OnCenterItemSelectionListener
        {
            void OnCenterItemChanged(int adapterPosition);
        }
    }

    public class CarouselZoomPostLayoutListener : Java.Lang.Object, CarouselLayoutManager.PostLayoutListener
    {
    }

    public class CenterScrollListener : RecyclerView.OnScrollListener
    {
    }
}
