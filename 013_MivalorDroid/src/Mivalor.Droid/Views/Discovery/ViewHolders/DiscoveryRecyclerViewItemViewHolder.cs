/*
 * Binds one cell of the discovery list. The constructor looks up the image button, the caption,
 * the premium image and the plus/premium badge views once, and connects the button's click to the
 * onItemClicked event. InitItem is called for each bind. It posts to the current activity's UI
 * thread, sets the caption, loads the image through Glide and then updates the badge from the
 * access type.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using V7Widget = Android.Support.V7.Widget;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Mivalor.Droid.CustomControls.GlideListeners;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Load.Engine;
using Bellalix.Models;
using Bellalix.Models.Channels;
using Bellalix.Utils.Tools;

namespace Mivalor.Droid.Views.Discovery.ViewHolders
{
    public class DiscoveryRecyclerViewItemViewHolder : V7Widget.RecyclerView.ViewHolder
    {
        public delegate void OnItemClickedDelegate(int layoutIndex);
        /// <summary>
        /// Raised with AdapterPosition read at click time, not a position captured at bind, so the
        /// index follows the cell after it is recycled or moved.
        /// </summary>
        public event OnItemClickedDelegate onItemClicked;

        private ImageView button;
        private TextView text;
        private Context context;
        public ImageView PremiumChannelImage { get; set; }
        public View View { get; set; }
        public FrameLayout plusPremiumFrameLayout;
        public TextView plusPremiumTextView;

        public DiscoveryRecyclerViewItemViewHolder(View view, Context context) : base(view)
        {
            this.button = view.FindViewById<ImageView>(Resource.Id.button);
            this.text = view.FindViewById<TextView>(Resource.Id.text);
            this.PremiumChannelImage = view.FindViewById<ImageView>(Resource.Id.premiumChannelImage);

            plusPremiumFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.plus_premium_framelayout_id);
            plusPremiumTextView = view.FindViewById<TextView>(Resource.Id.plus_premium_textview_id);

            // The layout may lack the badge, hence the null check; the badge starts hidden and
            // only SetPremiumCell makes it visible.
            if (plusPremiumFrameLayout != null) plusPremiumFrameLayout.Visibility = ViewStates.Gone;

            this.View = view;

            this.context = context;
            // Subscribing in the constructor attaches one handler per holder, rather than adding
            // another on every bind.
            this.button.Click += (sender, e) =>
            {
                if (this.onItemClicked != null)
                {
                    this.onItemClicked(this.AdapterPosition);
                }
            };
        }

        /// <summary>
        /// The isPremium parameter is not read; the badge is decided by musicAccessTypeId alone.
        /// </summary>
        public void InitItem(string text, string imgUrl, MusicAccessTypeId musicAccessTypeId, bool isPremium = false) 
        {
            // All view changes are posted to DroidApplication.currentActivity's UI thread, so they
            // take effect when the posted action runs, not when InitItem returns.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    TypefaceStyle typefaceStyle = TypefaceStyle.Normal;

                    this.text.SetTypeface(Fonts.Get(FontType.Regular), typefaceStyle);

                    this.text.Text = text;
                }
                else
                {
                    // Clearing the caption stops a recycled cell from showing the previous item's
                    // text; the typeface keeps whatever was set before.
                    this.text.Text = string.Empty;
                }

                LoadImageUrl(imgUrl);

                SetPlusPremiumCell(musicAccessTypeId);
            });                       
        }

        private void LoadImageUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                ImageErrorCallback imageErrorCallback = new ImageErrorCallback(button, url);

             
                // Requests the 96x96 navigation variant of the url and caches the final resized
                // result on disk; the placeholder drawable shows while loading and also on
                // failure.
                Com.Bumptech.Glide.Glide.With(context)
                    .Load(ImageFormatService.ToSpecificFormat(url, ResolutionType.NAV_96x96))
                    .Listener(imageErrorCallback)
                    .DiskCacheStrategy(DiskCacheStrategy.Result)
                    .Placeholder(Resource.Drawable.placeholder_channel)
                    .Error(Resource.Drawable.placeholder_channel)
                    .Into(button);
            }

            else
            {
                // With no url, the placeholder still goes through Glide, so it replaces any
                // request still targeting the button from an earlier bind; DontAnimate skips the
                // fade-in.
                Com.Bumptech.Glide.Glide.With(context)
                                    .Load(Resource.Drawable.placeholder_channel)
                                    .DontAnimate()
                                    .Into(button);

            }
        }

        /// <summary>
        /// Plus shows "PLUS" and Premium shows "PREMIUM"; any other value leaves the badge as it
        /// was.
        /// </summary>
        private void SetPlusPremiumCell(MusicAccessTypeId musicAccessTypeId)
        {
            if (musicAccessTypeId == MusicAccessTypeId.Plus)
            {
                SetPremiumCell(false);
            }
            else if (musicAccessTypeId == MusicAccessTypeId.Premium)
            {
                SetPremiumCell(true);
            }
        }

        private void SetPremiumCell(bool isPremium)
        {
            // Both badge views must exist; if either is missing, nothing changes.
            if (plusPremiumFrameLayout != null && plusPremiumTextView != null)
            {
                plusPremiumFrameLayout.Visibility = ViewStates.Visible;
              

                if (isPremium)
                {
                    plusPremiumTextView.Text = "PREMIUM";
                }
                else
                {
                    plusPremiumTextView.Text = "PLUS";
                }
            }
        }
    }
}
