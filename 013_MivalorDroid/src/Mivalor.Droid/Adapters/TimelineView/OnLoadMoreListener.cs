/*
 * Handles the timeline's load-more requests. Each request makes sure a single handler is attached
 * to the content manager's old-content event, then asks for older posts. SetInfo must run first,
 * because the handler uses the shared post list, the adapter and the scroll listener it supplies.
 * Results are merged on the UI thread: new posts go to the end of the shared list, and the
 * trailing spinner moves to the new end. The scroll listener is then marked loaded and given the
 * list. Dispose detaches the handler once.
 */
using Android.Support.V7.Widget;
using Bellalix.Models.Views;
using Mivalor.Droid.Views.Adapters.General;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using XLabs.Ioc;

namespace Mivalor.Droid.Adapters.TimelineView
{
	public class OnLoadMoreListener: IDisposable, IOnLoadMoreListener
	{
        List<PostBase> posts;
        TimeLineAdapter adapter;
        Mivalor.Droid.Views.TimelineView.RecyclerViewOnScrollListener scrollListener;
        private IDataManager dataManager;
        private IChannelContentManager channelContentManager;

        /// <summary>
        /// Lets Dispose detach the handler only on its first call.
        /// </summary>
        bool disposed;

        public OnLoadMoreListener()
		{
            dataManager = Resolver.Resolve<IDataManager>();
            channelContentManager = Resolver.Resolve<IChannelContentManager>();
		}

        public void SetInfo(List<PostBase> posts, TimeLineAdapter adapter, Mivalor.Droid.Views.TimelineView.RecyclerViewOnScrollListener scrollListener)
        {
            this.posts = posts;
            this.adapter = adapter;
            this.scrollListener = scrollListener;
        }

        public void OnLoadMore()
        {
            // Removing before adding keeps exactly one subscription, however often load more
            // fires.
            channelContentManager.OnOldChannelContentRetrieved -= OldOnDataRetreived;
            channelContentManager.OnOldChannelContentRetrieved += OldOnDataRetreived;
            channelContentManager.GetOldChannelContent();
        }

        public void Dispose()
        {
            if (!disposed)
            {
                channelContentManager.OnOldChannelContentRetrieved -= OldOnDataRetreived;
                disposed = true;
            }
        }
        private void OldOnDataRetreived(object sender, IEnumerable<PostBase> e)
        {
            ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                // The cast requires the event to deliver an IList. Any other IEnumerable throws
                // InvalidCastException.
                IList<PostBase> postsList = (IList<PostBase>)e;
                // An empty batch only removes the spinner and does not call SetLoaded on the
                // scroll listener.
                if(!e.Any())
                {
                    if (posts.Count > 0)
                    {
                        adapter.RemoveSpinnerAtEnd();
                    }
                    return;
                }

                if (e.Any())
                {
                    // When the shared list is empty, the batch is not inserted; only the scroll
                    // listener is updated.
                    if (posts.Count > 0)
                    {
                        adapter.RemoveSpinnerAtEnd();
                        int oldPostsSize = posts.Count;
                        // For example, 20 old posts plus 10 new gives oldPostsSize 20 and
                        // newPostsSize 30.
                        int newPostsSize = oldPostsSize + postsList.Count;
                        posts.InsertRange(oldPostsSize, e);
                        adapter.SetPosts(posts);

                        //Notify posts added 
                        for (int i = oldPostsSize + 1; i <= newPostsSize; i++)
                        {
                            adapter.NotifyItemInserted(i);
                        }
                        // The spinner is added back after the new posts, so it stays the last row.
                        adapter.AddSpinnerAtEnd();
                    }
                    scrollListener.SetLoaded();
                    scrollListener.SetPots(posts);
                }              
            });
        }
    }
}
