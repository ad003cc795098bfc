/*
 * Holds the views of one timeline row and loads its images. The constructor takes views that are
 * already located, keeps them in properties, and wires row, header, like and text clicks to
 * callbacks. Each callback receives the holder's Position, read at click time. LoadImageUrl and
 * LoadMusicImageUrl clear any earlier Glide request on the image view, map the source to a sized
 * URL through ImageFormatService and start a load with a placeholder and an error callback.
 * ClearGlide cancels the stored target. WaitForGarbageCollector delays a runnable until enough
 * heap is free, and CheckVideoPostInfo collapses the header of a post that has no text.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Refractored.Controls;
using Bellalix.Models.Views;
using XLabs.Ioc;
using Bellalix.Utils.Tools;
using Android.Content;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using System.Collections.Generic;
using System.Linq;
using Mivalor.Droid.CustomControls.GlideListeners;
using Android.Support.Percent;
using Bellalix.Models;
using Com.Bumptech.Glide.Request.Target;
using Android.Runtime;

namespace Mivalor.Droid.Views.TimelineView.ViewHolders
{
    public class TimeLineViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; set; }
        public TextView PostInfo { get; set; }
        public ImageView ShareButton { get; set; }
        public ImageView SocialMediaButton { get; set; }
        public TextView TimePost { get; set; }
        public FrameLayout YoutubeFrameLayout { get; set; }
        public TextureView VideoView { get; set; }
        public LinearLayout ViewOverWebView { get; set; }
        public TextView ChannelTitle { get; set; }
        public TextView ChannelDescription { get; set; }
        public TextView ItemTitle { get; set; }
        public TextView ItemDescription { get; set; }
        public RelativeLayout ParentRel { get; set; }
        public PercentRelativeLayout HeaderLayout { get; set; }
		public TextView IdNumberTextview { get; set; }
		public ImageView FacebookIcon { get; set; }
		public ImageView InstagramIcon { get; set; }
		public ImageView MivalorIcon { get; set; }
		public ImageView TwitterIcon { get; set; }
		public ImageView YoutubeIcon { get; set; }
        public ProgressBar progressBar { get; set; }
        public LinearLayout PremiumBlockerView { get; set; }
        public View ColorLayout { get; set; }
        public RelativeLayout PostHeaderLayout { get; set; }
        public TextView Location { get; set; }
        public ImageView ViewListIcon { get; set; }
        public TextView NumLikes { get; set; }
        public ImageView LikeImageView { get; set; }
        public ImageView LikeImageViewNoAction { get; set; }
        public View VideoViewBackground { get; set; }
        public RelativeLayout RelativeLayoutImageView { get; set; }

        /// <summary>
        /// The row's root view, also passed to the base class.
        /// </summary>
        private View itemView;
        private Context context;
        /// <summary>
        /// Target returned by the most recent Glide load, kept so ClearGlide can cancel it; it is
        /// null when nothing has been loaded or after ClearGlide.
        /// </summary>
        private ITarget contentsTarget;

        public TimeLineViewHolder(View parent, 
                                  Context context,
                                  ImageView imageView,
                                  TextView postInfo,
                                  ImageView shareButton,
				                  ImageView socialMediaButton,
                                  TextView timePost,
                                  FrameLayout youtubeFrameLayout,
                                  TextureView videoView,
                                  View videoViewBackground,
                                  LinearLayout viewOverWebView,
                                  TextView channelTitle,
                                  TextView channelDescription,
                                  TextView itemTitle,
                                  TextView itemDescription,
                                  RelativeLayout parentRel,
                                  PercentRelativeLayout headerLayout,
								  TextView idNumberTextview, 
                                  ImageView facebookIcon, 
                                  ImageView instagramIcon, 
                                  ImageView mivalorIcon, 
                                  ImageView twitterIcon, 
                                  ImageView youtubeIcon, 
                                  ProgressBar progressBar,
                                  Action<int> listener, 
                                  LinearLayout premiumBlockerView,
                                  View colorLayout,
                                  RelativeLayout postHeaderLayout,
                                  TextView location,
                                  ImageView viewListIcon,
                                  Action<int> HeaderItemClick,
                                  TextView likes,
                                  ImageView likeImageView,
                                  Action<int> clickLikeListener,
                                  ImageView likeImageViewNoAction,
                                  PercentRelativeLayout relativeLayoutImageView,
                                  Action<int> clickTextListener)
        
            : base(parent)
        {
            itemView = parent;
            this.context = context;
            ImageView = imageView;
            PostInfo = postInfo;
            ShareButton = shareButton;
            SocialMediaButton = socialMediaButton;
            TimePost = timePost;
            YoutubeFrameLayout = youtubeFrameLayout;
            VideoView = videoView;
            VideoViewBackground = videoViewBackground;
            ViewOverWebView = viewOverWebView;
            ChannelTitle = channelTitle;
            ChannelDescription = channelDescription;
            ItemTitle = itemTitle;
            ItemDescription = itemDescription;
            ParentRel = parentRel;
            HeaderLayout = headerLayout;
			IdNumberTextview = idNumberTextview;
            FacebookIcon = facebookIcon;
            InstagramIcon = instagramIcon;
            MivalorIcon = mivalorIcon;
            TwitterIcon = twitterIcon;
            YoutubeIcon = youtubeIcon;
            this.progressBar = progressBar;

			// The lambdas read Position when clicked, not at construction, so a recycled holder
			// reports its current position. listener is called without a null check, so it must be
			// supplied.
			itemView.Click += (sender, e) => listener(Position);
            
            // Header and like clicks are wired only when those views exist in this row's layout,
            // so row types without them get no such handlers.
            if (HeaderLayout != null)
            {
                HeaderLayout.Click += (sender, e) => HeaderItemClick(Position);
            }

            if (likeImageView != null)
            {
                LikeImageView = likeImageView;

                LikeImageView.Click += (sender, e) => clickLikeListener(Position);
            }

            // LikeImageViewNoAction keeps its default null when no view is passed, and no click is
            // attached to it.
            if(likeImageViewNoAction != null)
            {
                LikeImageViewNoAction = likeImageViewNoAction;
            }

            PremiumBlockerView = premiumBlockerView;
            ColorLayout = colorLayout;

            PostHeaderLayout = postHeaderLayout;
            Location = location;
            ViewListIcon = viewListIcon;
            NumLikes = likes;
            RelativeLayoutImageView = relativeLayoutImageView;

            // Text taps are wired to clickTextListener only for rows that have a video surface.
            if(VideoView != null)
            {
                PostInfo.Click += (sender, e) => clickTextListener(Position);
            }
        }

        /// <summary>
        /// Glide.Clear runs first so a recycled row cannot show an image from an earlier request. A
        /// blank URL shows the placeholder directly. Otherwise ImageFormatService maps the URL to
        /// the requested resolution, and an empty mapped result leaves the view cleared without
        /// starting a load. The error callback gets the unmapped URL along with the view. The
        /// processed result is cached on disk, and the placeholder covers both loading and failure.
        /// </summary>
        public void LoadImageUrl(string url, ResolutionType resolutionType)
        {
            Glide.Clear(ImageView);

            if (string.IsNullOrWhiteSpace(url) && ImageView != null)
            {
                ImageView.SetImageResource(Resource.Drawable.placeholder_channel);
            }
            else
            {
                var contentSplitted = ImageFormatService.ToSpecificFormat(url, resolutionType);

                if (!string.IsNullOrEmpty(contentSplitted))
                {

                    var listener = new ImageErrorCallback(ImageView, url);

                    contentsTarget = Glide.With(context).Load(contentSplitted).Listener(listener)
                        .DiskCacheStrategy(DiskCacheStrategy.Result)
                .Placeholder(Resource.Drawable.placeholder_channel).Error(Resource.Drawable.placeholder_channel)
                .Into(ImageView);
                }
            }

        }

        /// <summary>
        /// Same flow as LoadImageUrl but starts from a list of image entries. An empty list shows
        /// the placeholder, and the error callback gets the URL of the first entry rather than the
        /// mapped one.
        /// </summary>
        public void LoadMusicImageUrl(IList<ImageData> imageData, ResolutionMusicType resolutionType)
        {
            Glide.Clear(ImageView);
            if (!imageData.Any() && ImageView != null)
            {
                ImageView.SetImageResource(Resource.Drawable.placeholder_channel);
            }
            else
            {
                var contentSplitted = ImageFormatService.ToSpecificFormat(imageData, resolutionType);

                if (!string.IsNullOrEmpty(contentSplitted))
                {

                    var listener = new ImageErrorCallback(ImageView, imageData.FirstOrDefault().Url);

                    contentsTarget = Glide.With(context).Load(contentSplitted).Listener(listener)
                        .DiskCacheStrategy(DiskCacheStrategy.Result)
                .Placeholder(Resource.Drawable.placeholder_channel).Error(Resource.Drawable.placeholder_channel)
                .Into(ImageView);
                }

            }
        }

        /// <summary>
        /// Cancels the stored load, if any, and forgets the target, so a second call does nothing.
        /// </summary>
        public void ClearGlide()
        {
            if(contentsTarget != null)
                Glide.Clear(contentsTarget);

            contentsTarget = null;
        }

        /// <summary>
        /// Java IRunnable that, when run, loads the given URL into the given view through the
        /// current activity. It bypasses Glide's memory cache and skips the fade animation. The
        /// current activity must be a FragmentActivity for the cast to succeed.
        /// </summary>
        private class RunnableAnonymousInnerClassHelper : Java.Lang.Object, Java.Lang.IRunnable
        {

            private ImageView imageView;
            private string url;

            public RunnableAnonymousInnerClassHelper(ImageView imageView, String url)
            {
                this.imageView = imageView;
                this.url = url;
            }

            public void Run()
            {
                Com.Bumptech.Glide.Glide
                    .With((Android.Support.V4.App.FragmentActivity)DroidApplication.currentActivity)
                        .Load(url)
                            .SkipMemoryCache(true)
                            .DiskCacheStrategy(DiskCacheStrategy.Result)
                    .DontAnimate()
                    .Into(imageView);
            }
        }

        /// <summary>
        /// Blocks the calling thread until at least a tenth of the maximum heap is unused, then
        /// runs the callback on that same thread. It checks again every 5 seconds by calling
        /// itself, and an interrupted sleep is only logged before the next check.
        /// </summary>
        public void WaitForGarbageCollector(Java.Lang.IRunnable callback)
        { 
            double usedMemoryLimit = 0.1;

            int millisToWait = 5000;


            Java.Lang.Runtime runtime = Java.Lang.Runtime.GetRuntime();

            // Find how much memory is used
            long maxMemory = runtime.MaxMemory();
            // Despite its name this holds the memory in use: the allocated heap minus its free
            // part.
            long totalMemory = runtime.TotalMemory() - runtime.FreeMemory();

            // How much in % is free ?
            double unusedMemoryRatio = 1.0 - (double)totalMemory / (double)maxMemory;

            // Example: a 256 MB maximum with 240 MB in use gives 1 - 240/256 = 0.0625, which is
            // below 0.1, so the method waits. With 200 MB in use the ratio is about 0.22 and the
            // callback runs.
            if (unusedMemoryRatio < usedMemoryLimit)
            {

                // Threshold low, maybe the system considers that memory is not low enough to do gc, we will wait and check again
                try
                {
                    Java.Lang.Thread.Sleep(millisToWait);

                }
                catch (Java.Lang.InterruptedException e)
                {
                    e.PrintStackTrace();
                }

                // Check again in 5 sec
                this.WaitForGarbageCollector(callback);
            }
            else
            {
                // Memory usage is satisfying, run the callback
                callback.Run();
            }

        }

        /// <summary>
        /// Only hides: when PostInfo is null or empty, the header disappears and the image
        /// container's top margin is zeroed so the image moves up into the freed space. Nothing
        /// here restores them for a row that has text.
        /// </summary>
        public void CheckVideoPostInfo()
        {
            if (string.IsNullOrEmpty(PostInfo.Text))
            {
                PostHeaderLayout.Visibility = ViewStates.Gone;
                ((ViewGroup.MarginLayoutParams)(RelativeLayout.LayoutParams)RelativeLayoutImageView.LayoutParameters).TopMargin = 0;
            }

        }
    }
}
