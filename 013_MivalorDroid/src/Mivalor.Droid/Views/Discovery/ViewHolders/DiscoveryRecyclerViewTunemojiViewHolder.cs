/*
 * Binds a single tunemoji tile made of an image button and a label. The constructor finds both
 * views and turns taps on the image into onItemClicked with the holder's adapter position.
 * InitItem then sets the label in bold and, when a URL is given, loads the image through Glide.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Support.V7.Widget;
using Com.Bumptech.Glide;
using Mivalor.Factory;
using Mivalor.Droid.Factory;
using Bellalix.Models.Channels;

namespace Mivalor.Droid.Views.Discovery.ViewHolders
{
    public class DiscoveryRecyclerViewTunemojiViewHolder : RecyclerView.ViewHolder
    {
        private ImageView button;
        private TextView text;
        private Context context;

        public View View { get; set; }

        public event OnItemClickedDelegate onItemClicked;
        public delegate void OnItemClickedDelegate(int layoutIndex);

        public DiscoveryRecyclerViewTunemojiViewHolder(View view, Context context) : base(view)
        {
            this.button = (ImageView)view.FindViewById(Resource.Id.button);
            this.text = (TextView)view.FindViewById(Resource.Id.text);
            this.View = view;
            this.context = context;

            // The position is read when the tap happens, so it matches the tile's current place in
            // the list; nothing is raised without a subscriber.
            this.button.Click += (sender, e) =>
            {
                if (onItemClicked != null)
                {
                    this.onItemClicked(AdapterPosition);
                }
            };
        }
    
        public void InitItem(string text, string imgUrl)
        {
            var typeFaceStyle = TypefaceStyle.Normal;

            this.text.SetTypeface(Fonts.Get(FontType.MontserratBold), typeFaceStyle);

            this.text.Text = text;

            // With an empty URL the image view is left as it is.
            if (!string.IsNullOrEmpty(imgUrl))
            {
                this.LoadImageUrl(imgUrl);
            }
        }

        private void LoadImageUrl(string url)
        {
            if (!String.IsNullOrEmpty(url))
            {
                // Caches the transformed result on disk, bypasses the memory cache, skips the
                // fade, and shows the placeholder while loading and on failure.
                Glide.With(this.context).Load(url).DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.Result).SkipMemoryCache(true).DontAnimate().Placeholder(Resource.Drawable.placeholder_channel).Error(Resource.Drawable.placeholder_channel).Into(this.button);
            }
            else
            {
                Glide.With(this.context).Load(Resource.Drawable.placeholder_channel).DontAnimate().Into(this.button);
            }
        }
    }
}
