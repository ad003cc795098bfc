/*
 * Tracks scrolling of the timeline RecyclerView to drive inline video playback, paging and an up
 * button. PlayVideo swaps a row's text and header for its TextureView and builds a
 * VideoPlayerController, which is also stored on DroidApplication. StopPreviousVideo undoes that
 * swap, and OnScrolled calls it once the playing row leaves the visible range. OnScrolled also
 * asks IOnLoadMoreListener for more items near the end and then stays quiet until SetLoaded clears
 * the loading flag. It also raises show, hide and reach-position events for the floating button.
 * SetPots must supply the post list before PlayVideo indexes it.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Mivalor.Droid.Adapters.TimelineView;
using Android.App;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Views;
using Bellalix.Utils.Tools;
using Mivalor.Droid.CustomControls.Players;
using Mivalor.Droid.Views.TimelineView.ViewHolders;
using Android.Net;

namespace Mivalor.Droid.Views.TimelineView
{
    public class RecyclerViewOnScrollListener : RecyclerView.OnScrollListener
    {
        Context ctx;

        public bool IsFabVisible {get;set;}

        /// <summary>
        /// -1 means no video is playing; otherwise it holds the post index passed to PlayVideo.
        /// </summary>
        private int positionVideoPlaying = -1;
        /// <summary>
        /// Paging and the up button both use this value: paging starts when four or fewer items
        /// remain past the last visible one, and the button shows once the last visible position
        /// reaches 4.
        /// </summary>
        private int visibleThreshold = 4;
        /// <summary>
        /// Last visible position captured by SetFabScrollStartPosition; while it is -1 the
        /// reach-position check in OnScrolled cannot pass.
        /// </summary>
        private int fabScrollStartPosition = -1;

        private LinearLayoutManager layoutManager;

        private TimeLineAdapter adapter;

        private RecyclerView recyclerView;

        public EventHandler OnShowUpButton { get; set; }
        public EventHandler OnHideUpButton { get; set; }
        public EventHandler OnFabScrollReachPosition { get; set; }

        private IList<PostBase> posts;
        private VideoPlayerController videoPlayerController;
        /// <summary>
        /// Set when a load-more request goes out and cleared only by SetLoaded, so only one request
        /// is made per page.
        /// </summary>
        private bool loading;

        private IOnLoadMoreListener onLoadMoreListener;
        /// <summary>
        /// Holder whose views were switched to video mode, kept so StopPreviousVideo can restore
        /// exactly that row.
        /// </summary>
        private TimeLineViewHolder timeLineViewHolderVideo;

        private bool isTimeLine = true;

        /// <summary>
        /// Only the layout manager is set here; ctx, adapter and recyclerView stay null, so
        /// OnScrolled, which casts ctx, and StopPreviousVideo, which checks recyclerView, need the
        /// other constructor.
        /// </summary>
        public RecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
        {
            this.layoutManager = layoutManager;
        }

        public RecyclerViewOnScrollListener(Context ctx, LinearLayoutManager layoutmanager, TimeLineAdapter adapter, RecyclerView recyclerView, IOnLoadMoreListener onLoadMoreListener)
        {
            layoutManager = layoutmanager;
            this.adapter = adapter;
            this.ctx = ctx;
            this.recyclerView = recyclerView;
            this.onLoadMoreListener = onLoadMoreListener;
        }

        public void SetPots(IList<PostBase> posts)
        {
            this.posts = posts;
        }

        public void SetLoaded()
        {
            loading = false;
        }

        /// <summary>
        /// Runs on the UI thread because it touches views. In timeline mode the adapter position is
        /// one past the post index, so post 3 is looked up at adapter position 4. Only posts whose
        /// runtime type is exactly VideoPost are switched. Because RunOnUiThread runs inline when
        /// already on the UI thread, the earlier video is fully stopped before the new holder is
        /// set up.
        /// </summary>
        public void PlayVideo(int position, bool isTimeline = true)
        {
            ((Android.App.Activity) DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                isTimeLine = isTimeline;

                TimeLineViewHolder holder;

                if (isTimeline)
                {
                    holder = (TimeLineViewHolder) recyclerView.FindViewHolderForAdapterPosition(position + 1);

                }
                else
                {
                    holder = (TimeLineViewHolder) recyclerView.FindViewHolderForAdapterPosition(position);

                }

                if (posts[position].GetType() == typeof(VideoPost))
                {
                    StopPreviousVideo();
                    holder.PostInfo.Visibility = ViewStates.Gone;
                    holder.VideoView.Visibility = ViewStates.Visible;
                    holder.VideoViewBackground.Visibility = ViewStates.Visible;
                    holder.PostHeaderLayout.Visibility = ViewStates.Gone;

                    var uri = Android.Net.Uri.Parse(((VideoPostBase)posts[position]).StremUrl);

                    // The controller receives the stream URI and the video's own width and height,
                    // and is installed below as the TextureView's surface texture listener,
                    // through which it receives the surface to draw on.
                    videoPlayerController = new VideoPlayerController(holder.progressBar, holder.VideoView, uri, ((VideoPostBase)posts[position]).VideoWidth, ((VideoPostBase)posts[position]).VideoHeight);

                    // StopPreviousVideo sets this shared reference back to null.
                    DroidApplication.videoPlayerController = videoPlayerController;

                    holder.VideoView.SurfaceTextureListener = videoPlayerController;

                    positionVideoPlaying = position;
                    timeLineViewHolderVideo = holder;
                }

            });
        }

        public void StopVideo()
        {
            StopPreviousVideo();
        }

        public int ItemPositionPlaying()
        {
            return positionVideoPlaying;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            // RecyclerView also reports a zero-distance scroll after layout changes; those calls
            // are ignored here.
            if (dx == 0 && dy == 0) return;

            // Any vertical scroll slides the full-post frame back to Y 0 over 300 ms when it is
            // offset; ctx must be the AppCompatActivity that hosts that frame.
            FrameLayout mFullPostFrame = (FrameLayout)((AppCompatActivity)ctx).FindViewById(Resource.Id.fullpostFrame);
            if (dy != 0 && mFullPostFrame.GetY() != 0)
                mFullPostFrame.Animate().Y(0).SetDuration(300);

            int firstVisibleItem = layoutManager.FindFirstVisibleItemPosition();

            int lastVisibleItem = layoutManager.FindLastVisibleItemPosition();

            int totalItemCount = layoutManager.ItemCount;
                   

            // The video stops as soon as its position lies entirely above the first or below the
            // last visible item.
            if (positionVideoPlaying != -1 && positionVideoPlaying < firstVisibleItem)
            {
                StopPreviousVideo();
            }

            else if (positionVideoPlaying != -1 && positionVideoPlaying > lastVisibleItem)
            {
                StopPreviousVideo();
            }

            // Example: 20 items with the last visible at 16 gives 20 <= 20, so loading begins. The
            // flag is set even when no listener is attached.
            if (!loading && totalItemCount <= lastVisibleItem + visibleThreshold)
            {
                if (onLoadMoreListener != null)
                    onLoadMoreListener.OnLoadMore();
                loading = true;
            }

            // IsFabVisible is only read in this class, so the owner must update it after handling
            // the show and hide events, or they are raised again on each scroll.
            if (!IsFabVisible && lastVisibleItem >= visibleThreshold)
            {
                if (OnShowUpButton != null)
                    OnShowUpButton.Invoke(this, EventArgs.Empty);
            }
            else if (IsFabVisible && lastVisibleItem < visibleThreshold)
            {
                OnHideUpButton(this, EventArgs.Empty);

            }

            // Fires when the user has scrolled up more than 9 items from the captured start. With
            // a start of 30 it fires once the last visible position drops to 20 or lower.
            if (OnFabScrollReachPosition != null && fabScrollStartPosition - lastVisibleItem > 9)
            { 
                OnFabScrollReachPosition(this, EventArgs.Empty);
            }
        }

        public void SetFabScrollStartPosition()
        {
            fabScrollStartPosition = layoutManager.FindLastVisibleItemPosition();
        }

        /// <summary>
        /// Does nothing unless a video is marked playing and a RecyclerView was supplied. The views
        /// are restored and positionVideoPlaying is reset only when the saved holder still has a
        /// VideoView; otherwise the position stays marked.
        /// </summary>
        void StopPreviousVideo()
        {
            if (positionVideoPlaying != -1 && recyclerView != null)
            {
                ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    if (timeLineViewHolderVideo != null && timeLineViewHolderVideo.VideoView != null)
                    {
                        videoPlayerController?.StopVideo();

                        timeLineViewHolderVideo.PostInfo.Visibility = ViewStates.Visible;
                        timeLineViewHolderVideo.VideoView.Visibility = ViewStates.Gone;
                        timeLineViewHolderVideo.VideoViewBackground.Visibility = ViewStates.Gone;
                        timeLineViewHolderVideo.PostHeaderLayout.Visibility = ViewStates.Visible;

                        positionVideoPlaying = -1;
                        DroidApplication.videoPlayerController = null;
                    }
                });
            }
        }
    }
}
