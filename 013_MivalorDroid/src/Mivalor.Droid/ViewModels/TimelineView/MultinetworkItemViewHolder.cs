/*
 * View holder for a timeline item that can show an image, a text label, a video play icon and
 * audio title and artist rows. The constructor looks up the child views once and sets fonts on the
 * audio rows. Each image load first clears the previous Glide request on Image and then starts a
 * new load bound to the current activity. The returned target is kept in contentsTarget so that
 * ClearGlide can cancel it later. WaitForGarbageCollector blocks until enough heap is free and
 * then runs a callback, and the nested runnable is an IRunnable that performs a Glide load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Java.Lang;
using Mivalor.Droid.CustomControls.GlideListeners;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Android.Support.Constraints;
using Bellalix.Models;
using Bellalix.Utils.Tools;
using Bellalix.Models.Views;
using LinqToTwitter;

namespace Mivalor.Droid.ViewModels.TimelineView
{
    public class MultinetworkItemViewHolder : RecyclerView.ViewHolder
    {
        public View itemView;
        public ImageView Image { get; private set; }
        public TextView Label { get; private set; }
        public TextView Text { get; private set; }
        public ImageView VideoPlayIcon { get; private set; }
        public ConstraintLayout ContentConstraintLayout { get; private set; }
        public RecyclerView recyclerView { get; private set; }
        public TextView AudioTitle { get; private set; }
        public TextView AudioArtist { get; private set; }
        public RelativeLayout AudioData { get; private set; }
        public View bottomLineView { get; private set; }

        // Glide Target to be cancelled to release Activity reference
        private Com.Bumptech.Glide.Request.Target.ITarget contentsTarget;

        /// <summary>
        /// The item layout must contain the audioTitle and audioArtist views, because their
        /// typefaces are set here without a null check; the other lookups are only stored.
        /// </summary>
        public MultinetworkItemViewHolder(View itemView, RecyclerView recyclerView) : base(itemView)
        {
            this.Image = itemView.FindViewById<ImageView>(Resource.Id.imageView);
            this.Label = itemView.FindViewById<TextView>(Resource.Id.labelTextView);
            this.Text = itemView.FindViewById<TextView>(Resource.Id.textView);
            this.VideoPlayIcon = itemView.FindViewById<ImageView>(Resource.Id.videoPlayImageView);
            this.ContentConstraintLayout = itemView.FindViewById<ConstraintLayout>(Resource.Id.contentRelativeLayout);

            var regular = Android.Graphics.TypefaceStyle.Normal;
            var bold = Android.Graphics.TypefaceStyle.Bold;

            this.AudioTitle = itemView.FindViewById<TextView>(Resource.Id.audioTitle);
            this.AudioArtist = itemView.FindViewById<TextView>(Resource.Id.audioArtist);

            // Both audio rows use the same font family: the title in bold style, the artist in
            // normal style.
            this.AudioTitle.SetTypeface(Fonts.Get(FontType.AvenirNextLTProRegular), bold);
            this.AudioArtist.SetTypeface(Fonts.Get(FontType.AvenirNextLTProRegular), regular);

            this.AudioData = itemView.FindViewById<RelativeLayout>(Resource.Id.audio_data_relative_layout_id);

            this.itemView = itemView;

            this.recyclerView = recyclerView;
            this.bottomLineView = itemView.FindViewById<View>(Resource.Id.bottom_line_view_id);
        }

        /// <summary>
        /// Load an external image in the ImageView.
        /// </summary>
        /// <param name="url">Image url.</param>
        public void LoadImageUrl(string url, ResolutionType resolutionType)
        {
            // Cancelling the pending request and removing the drawable keeps a recycled holder
            // from briefly showing the previous item's picture.
            Glide.Clear(this.Image);
            this.Image.SetImageDrawable(null);

            // A null or blank url shows the placeholder and returns without a Glide request, so
            // contentsTarget keeps whatever target an earlier load stored.
            if (string.IsNullOrWhiteSpace(url) && this.Image != null)
            {
                this.Image.SetImageResource(Resource.Drawable.placeholder_channel);
                return;
            }

            // If the formatted url comes back empty, nothing is loaded and the image stays blank,
            // because its drawable was removed above.
            string finalUrl = ImageFormatService.ToSpecificFormat(url, resolutionType);

            if (!string.IsNullOrEmpty(finalUrl))
            {
                // The error callback receives the original url, not the formatted one.
                var callback = new ImageErrorCallback(this.Image, url);
                // DiskCacheStrategy.Result caches the final decoded image on disk; the placeholder
                // is shown both while loading and when the load fails.
                this.contentsTarget = Glide.With(DroidApplication.currentActivity)
                             .Load(finalUrl)
                            .Listener(callback)
                            .DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.Result)
                            .Placeholder(Resource.Drawable.placeholder_channel)
                            .Error(Resource.Drawable.placeholder_channel)
                            .Into(this.Image);
            }
        }

        /// <summary>
        /// Loads the music image URL.
        /// </summary>
        /// <param name="imageData">Image data.</param>
        /// <param name="resolutionType">Resolution type.</param>
        public void LoadMusicImageUrl(IList<ImageData> imageData, ResolutionMusicType resolutionType)
        {
            // Only the pending Glide request is cleared here; unlike LoadImageUrl, no explicit
            // null drawable is set.
            Glide.Clear(this.Image);

            // imageData must not be null, because Any() is called on it; an empty list shows the
            // placeholder and loads nothing.
            if (!imageData.Any() && this.Image != null)
            {
                this.Image.SetImageResource(Resource.Drawable.placeholder_channel);
                return;
            }

            string finalUrl = ImageFormatService.ToSpecificFormat(imageData, resolutionType);

            if (!string.IsNullOrEmpty(finalUrl))
            {
                // The list is known to be non-empty here, so the first entry's Url is passed to
                // the error callback.
                var callback = new ImageErrorCallback(this.Image, imageData.FirstOrDefault().Url);

                this.contentsTarget = Glide.With(DroidApplication.currentActivity)
                             .Load(finalUrl)
                            .Listener(callback)
                            .DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.Result)
                            .Placeholder(Resource.Drawable.placeholder_channel)
                            .Error(Resource.Drawable.placeholder_channel)
                            .Into(this.Image);
            }
        }

        /// <summary>
        /// Clears the Glide resources.
        /// </summary>
        public void ClearGlide()
        {
            // Cancels the last stored request; resetting the field to null makes a second call do
            // nothing.
            if (this.contentsTarget != null)
                Glide.Clear(this.contentsTarget);
            this.contentsTarget = null;
        }

        /// <summary>
        /// Waits for garbage collector.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void WaitForGarbageCollector(Java.Lang.IRunnable callback)
        {
            // Used memory is (TotalMemory − FreeMemory) / MaxMemory. With a 256 MB max and 240 MB
            // allocated, 0.9375 is used and only 0.0625 is free, which is below 0.1, so the method
            // sleeps 5 s and checks again. With 200 MB allocated, about 0.22 is free and the
            // callback runs at once. Every retry blocks the calling thread and adds one level of
            // recursion, and the callback runs on that same thread.
            double freeMemoryPercentage = 0.1;//A value between 0-1.0 to say percentage of free memory you want
            int sleepInterval = 5000;//How long should the program give a breather to reclaim memory
            Java.Lang.Runtime runtime = Java.Lang.Runtime.GetRuntime();
            long max = runtime.MaxMemory();
            long allocated = runtime.TotalMemory() - runtime.FreeMemory();
            double percentageUsed = (double)allocated / (double)max;
            if (1 - percentageUsed < freeMemoryPercentage)
            {
                try
                {
                    Java.Lang.Thread.Sleep(sleepInterval);
                }
                catch (InterruptedException e)
                {
                    // An interrupted sleep is only logged; the recursive check below still runs.
                    e.PrintStackTrace();
                }
                this.WaitForGarbageCollector(callback);
            }
            else
            {
                callback.Run();
            }
        }


        /// <summary>
        /// Runnable that captures an image view and a url and, when run, loads that url into the
        /// view; it can be passed as the callback to WaitForGarbageCollector.
        /// </summary>
        private class RunnableAnonymousInnerClassHelper : Java.Lang.Object, Java.Lang.IRunnable
        {
            private ImageView imageView;
            private string url;

            public RunnableAnonymousInnerClassHelper(ImageView imageView, string url)
            {
                this.imageView = imageView;
                this.url = url;
            }

            public void Run()
            {
                // SkipMemoryCache(true) keeps this bitmap out of Glide's in-memory cache while
                // still caching the result on disk.
                Glide.With(DroidApplication.currentActivity).
                Load(url).
                Placeholder(Resource.Drawable.icon).
                SkipMemoryCache(true).
                DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.Result).
                Into(imageView);
            }
        }
    }
}
