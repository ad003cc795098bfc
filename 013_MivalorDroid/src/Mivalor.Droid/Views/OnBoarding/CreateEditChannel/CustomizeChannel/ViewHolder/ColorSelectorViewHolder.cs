/*
 * Holds one swatch in the channel color gallery: a circular image painted with a color and a check
 * icon that marks the selection. A click anywhere on the item reports its position to the listener
 * given to the constructor.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Views;
using Bellalix.Utils.Tools;
using Refractored.Controls;
using XLabs.Ioc;
using Color = Android.Graphics.Color;

namespace Mivalor.Droid.Views.OnBoarding.CreateEditChannel.CustomizeChannel.ViewHolder
{
    public class ColorSelectorViewHolder : RecyclerView.ViewHolder
    {
        View itemView;
        public CircleImageView imageView { get; set; }
        ImageView checkIcon;

        public ColorSelectorViewHolder(View parent, CircleImageView imageView, ImageView checkIcon, Action<int> listener) : base(parent)
        {
            this.itemView = parent;
            this.imageView = imageView;
            this.checkIcon = checkIcon;
            // Detect user clicks on the item view and report which item
            // was clicked (by layout position) to the listener
            parent.Click += (sender, e) => listener(this.Position);
        }
        
        /// <summary>
        /// The color string is turned into an Android color through the registered IColorsServices;
        /// setIcon shows or hides the check in the same call.
        /// </summary>
        public void LoadColor(string color, bool setIcon = false)
        {
            this.imageView.SetImageDrawable(new ColorDrawable(Resolver.Resolve<IColorsServices<Color>>().GetColor(color)));
            this.checkIcon.Visibility = setIcon ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Moves the check without repainting the color, as UpdateColor does for each attached
        /// child.
        /// </summary>
        public void SetCheckIcon(bool iconChecked)
        {
            this.checkIcon.Visibility = iconChecked ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
