/*
 * Result row for feed search that receives its image and text views from the caller instead of
 * looking them up. It reports taps through a callback with the row's position and loads the row
 * image with Glide, falling back to the placeholder drawable when there is no url.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Bellalix.Utils.Tools;
using Mivalor.Droid.CustomControls.GlideListeners;

namespace Mivalor.Droid.Views.SearchFeeds.ViewHolders
{
	public class SearchFeedViewHolder : RecyclerView.ViewHolder
	{
		private View itemView;
		private Context context;

		public ImageView imageView { get; set; }
		public TextView textView { get; set; }

        public SearchFeedViewHolder(Context context, View parent, ImageView imageView, TextView textView, Action<int> listener)
			: base(parent)
		{
			this.imageView = imageView;
			this.itemView = parent;
			this.context = context;
		    this.textView = textView;

			// The position is read when the click happens, not at construction, so a holder
			// rebound to another row reports its current position.
			parent.Click += (object sender, EventArgs e) => { listener(base.Position); };
		}

        /// <summary>
        /// A non-empty url is loaded with disk caching of the final image, no memory cache and no
        /// animation, showing the placeholder while loading and on error. An empty or null url
        /// loads the placeholder through Glide, so it replaces any earlier request on the same
        /// view.
        /// </summary>
        public void LoadImageUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                Glide.With(context)
			                .Load(url)
			                .DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.Result)
                            .SkipMemoryCache(true)
                            .DontAnimate()
			                .Placeholder(Resource.Drawable.placeholder_channel)
			                .Error(Resource.Drawable.placeholder_channel)
			                .Into(this.imageView);
            }
            else{
                    Glide.With(context)
                        .Load(Resource.Drawable.placeholder_channel)
                        .DontAnimate()
                        .Into(this.imageView);
            }
        }
	}
}
