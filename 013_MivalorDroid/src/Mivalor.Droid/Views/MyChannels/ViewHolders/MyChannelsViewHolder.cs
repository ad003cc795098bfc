/*
 * Holds the views of one channel cell and fills them. The image comes from raw bytes, from a URL
 * through Glide, from a placeholder, or is an add icon for the create cell. After that, the colour
 * view gets the background colour and both shadow layers are shown or hidden. A click reports the
 * holder's position at click time to the listener passed in.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Mivalor.Droid.CustomControls.GlideListeners;

namespace Mivalor.Droid.Views.MyChannels.ViewHolders
{
    public class MyChannelsViewHolder : RecyclerView.ViewHolder
    {
        #region Properties
        private readonly Context context;
        private readonly RelativeLayout gradientShadow;
        private readonly ImageView gradientImage;
        /// <summary>
        /// The colour and shadow views may be null; SetBackground checks each one before using it.
        /// </summary>
        private readonly View channelColor;
        public ImageView imageView { get; set; }
        public RelativeLayout relativeLayout { get; set; }
        public ImageView premiumChannelImage { get; set; }
        public TextView titleChannel { get; set; }
        #endregion

        public MyChannelsViewHolder(Context context, View itemView, ImageView imageView, RelativeLayout relativeLayout, ImageView premiumChannelImage, TextView titleChannel, RelativeLayout gradientShadow, ImageView gradientImage, View channelColor, Action<int> listener) : base(itemView)
        {
            this.context = context;
            this.imageView = imageView;
            this.relativeLayout = relativeLayout;
            this.premiumChannelImage = premiumChannelImage;
            this.titleChannel = titleChannel;
            this.gradientShadow = gradientShadow;
            this.gradientImage = gradientImage;
            this.channelColor = channelColor;

            // AdapterPosition is read when the click happens, so a cell moved by dragging reports
            // its new position. RecyclerView gives -1 while a layout is pending.
            itemView.Click += (sender, e) => listener(AdapterPosition);
        }

        public void LoadLocalImage(byte[] image)
        {
            // A null array throws at image.Length. Bytes that BitmapFactory cannot decode give a
            // null bitmap, which empties the image. Local images keep their shadow on a
            // transparent background.
            imageView.SetImageBitmap(BitmapFactory.DecodeByteArray(image, 0, image.Length));
            SetBackground(Color.Transparent, true);
        }

        public void LoadImageUrl(string url, Color backgroundColor, bool isCreateItem)
        {
            // The create cell gets the add icon and no shadow, but backgroundColor is still
            // applied to the colour view.
            if (isCreateItem)
            {
                imageView.SetImageResource(Resource.Drawable.ic_add_white);
            }
            else if (!string.IsNullOrEmpty(url))
            {
                // The placeholder shows while loading and again on failure; the loaded result is
                // cached on disk.
                Glide.With(context)
                    .Load(url)
                    .Listener(new ImageErrorCallback(imageView, url))
                    .DiskCacheStrategy(DiskCacheStrategy.Result)
                    .Placeholder(Resource.Drawable.placeholder_channel)
                    .Error(Resource.Drawable.placeholder_channel)
                    .Into(imageView);
            }
            else
            {
                // A null or empty URL makes no request and shows the placeholder.
                imageView.SetImageResource(Resource.Drawable.placeholder_channel);
            }
            SetBackground(backgroundColor, !isCreateItem);
        }

        public void HideBackground()
        {
            // Clears the colour view to transparent and hides both shadow layers.
            SetBackground(Color.Transparent, false);
        }

        private void SetBackground(Color color, bool showShadow)
        {
            channelColor?.SetBackgroundColor(color);
            if (gradientShadow != null)
            {
                gradientShadow.Visibility = showShadow ? ViewStates.Visible : ViewStates.Gone;
            }
            if (gradientImage != null)
            {
                gradientImage.Visibility = showShadow ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
