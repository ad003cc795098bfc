/*
 * Holds one grid cell's controls, which the code that builds the cell looks up and passes in, and
 * loads the cell's image with Glide. A click anywhere on the cell reports the holder's current
 * position to the supplied callback. LoadImageUrl converts the address to a sized format and falls
 * back to the channel placeholder while loading, on failure, or when there is no address. The
 * touch-helper interface methods have no effect.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;

using Mivalor.Droid.CustomControls.GlideListeners;
using Mivalor.Droid.CustomControls.Helpers;
using Bellalix.Utils.Tools;
using Bellalix.Models;

namespace Mivalor.Droid.Views.Search.ViewHolders
{
    public class SquareWithTextViewHolder : RecyclerView.ViewHolder,IItemTouchHelperViewHolder
    {
        #region Properties
        private View itemView;
        private Context context;
        public RelativeLayout relativeLayout { get; set; }
        public TextView textView { get; set; }
        public ImageView premiumChannelImage { get; set; }
        public ImageView imageView { get; set; }
        public FrameLayout plusPremiumFrameLayout { get; set; }
        public TextView plusPremiumTextView { get; set; }
        #endregion

        public SquareWithTextViewHolder(Context context,View parent, ImageView imageView, RelativeLayout relativeLayout, TextView textView, ImageView premiumChannelImage, FrameLayout plusPremiumFrameLayout, TextView plusPremiumTextView, Action<int> listener) : base(parent)
        {
            this.context = context;
            this.itemView = parent;
            this.imageView = imageView;
            this.relativeLayout = relativeLayout;
            this.textView = textView;
            this.premiumChannelImage = premiumChannelImage;
            this.plusPremiumFrameLayout = plusPremiumFrameLayout;
            this.plusPremiumTextView = plusPremiumTextView;

            // base.Position is read when the click happens, not when the holder is built, so a
            // recycled holder reports the item it currently shows.
            parent.Click += (sender, e) => listener(base.Position);
        }
        /// <summary>
        /// Glide loads the converted address, while the emptiness check and ImageErrorCallback use
        /// the raw url. The Result disk-cache strategy stores the final decoded image, and the
        /// placeholder covers both the loading and the error states.
        /// </summary>
        public void LoadImageUrl(string url)
        {
            var str = ImageFormatService.ToSpecificFormat(url, ResolutionType.Uno);
            if (!string.IsNullOrEmpty(url))
            {
                var listener = new ImageErrorCallback(this.imageView, url);

                Glide.With(context)
                    .Load(str)
                    .Listener(listener)
                    .DiskCacheStrategy(DiskCacheStrategy.Result)
                    .Placeholder(Resource.Drawable.placeholder_channel)
                    .Error(Resource.Drawable.placeholder_channel)
                    .Into(this.imageView);
            }
            else
            {
                // With no address, the placeholder is loaded directly without the fade-in
                // animation.
                Glide.With(context)
                    .Load(Resource.Drawable.placeholder_channel)
                    .DontAnimate()
                    .Into(this.imageView);
            }
        }
        public void OnItemSelected()
        {
            //Do Nothing
        }

        public void OnItemClear()
        {
            //Do Nothing
        }
    }
}
