/*
 * Holds one image cell of a recycler list. Tapping the item view calls the listener with the
 * holder's Position, and LoadImageUrl fills the image through Glide.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Android.App;
using Android.Support.V7.Widget;

namespace Mivalor.Droid.Views.Search.ViewHolders
{
    public class TuneMojiViewHolder : RecyclerView.ViewHolder
    {
        private View itemView;
        private Context context;

        public ImageView imageView { get; set; }

        public TuneMojiViewHolder(Context context, View parent, ImageView imageView, Action<int> listener) : base(parent)
        {
            this.context = context;
            itemView = parent;
            this.imageView = imageView;
            parent.Click += delegate { listener(Position);};
        }
     
        /// <summary>
        /// Follows the same Glide policy as the three-tile rows: the result is cached on disk and
        /// the memory cache is skipped. The placeholder shows while loading, on error, and whenever
        /// the URL is null or empty.
        /// </summary>
        public void LoadImageUrl(string url)
        {
            if (!String.IsNullOrEmpty(url))
            {
                Glide.With(context).Load(url).DiskCacheStrategy(DiskCacheStrategy.Result).SkipMemoryCache(true).DontAnimate().Placeholder(Resource.Drawable.placeholder_channel).Error(Resource.Drawable.placeholder_channel).Into(imageView);
            }
            else
            {
                Glide.With(context).Load(Resource.Drawable.placeholder_channel).DontAnimate().Into(imageView);
            }
        }
    }
}
