/*
 * Abstract click handler for the items of a RecyclerView carousel. The constructor registers the
 * listener on the RecyclerView, so it receives attach and detach callbacks as soon as base
 * construction finishes. Each attached child view gets this object as its click listener and has a
 * layout request posted to the UI thread. Detached children lose the click listener. A click calls
 * OnCenterItemClicked with the stored RecyclerView and layout manager.
 */
using System;

using Android.Support.V7.Widget;
using Android.Views;

namespace Mivalor.Droid.CustomControls.CustomRecyclerView
{
    public abstract class CarouselChildSelectionListener : Java.Lang.Object, RecyclerView.IOnChildAttachStateChangeListener, global::Android.Runtime.IJavaObject, global::System.IDisposable, Android.Views.View.IOnClickListener
    {
        private RecyclerView recyclerView;
        private CarouselLayoutManager carouselLayoutManager;

        protected CarouselChildSelectionListener(RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager)
        {
            this.recyclerView = recyclerView;
            this.carouselLayoutManager = carouselLayoutManager;

            this.recyclerView.AddOnChildAttachStateChangeListener(this);
        }

        public void OnChildViewAttachedToWindow(View view)
        {
            view.SetOnClickListener(this);
            DroidApplication.currentActivity.RunOnUiThread(()=> {
                view.RequestLayout();
            });

        }

        public void OnChildViewDetachedFromWindow(View view)
        {
            // The listener is cleared when a view detaches, so a detached view no longer sends
            // clicks here while it is off screen.
            view.SetOnClickListener(null);
        }

        public void OnClick(View view)
        {
            OnCenterItemClicked(recyclerView, carouselLayoutManager, view);
        }

        protected abstract void OnCenterItemClicked(RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager, View view);

        protected abstract void OnBackItemClicked(RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager, View view);

    }
}
