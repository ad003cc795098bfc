/*
 * Holds the views of one live-event list row, so an adapter can fill them on each bind without
 * looking them up again. The caller finds the two images, the two texts and the minute text and
 * passes them in. The row's root view goes to the RecyclerView base class.
 */
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Android.Content;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Mivalor.Droid.Views.LiveEvent.ViewHolders
{
    public class LiveSoccerViewHolder : RecyclerView.ViewHolder
    {
        private View itemView;
        private Context context;
        /// <summary>
        /// parent is the row's root view, not its container. The child views must already be found
        /// inside it by the caller.
        /// </summary>
        public LiveSoccerViewHolder(Context context, View parent, ImageView leftImage, ImageView rightImage, TextView leftText, TextView rightText, TextView minutText) : base(parent)
        {
            this.context = context;
            itemView = parent;
            this.leftImageView = leftImage;
            this.rightImageView = rightImage;
            this.leftText = leftText;
            this.rightText = rightText;
            this.minutText = minutText;
        }

        public ImageView leftImageView
        {
            get;
            set;
        }

        public TextView leftText
        {
            get;
            set;
        }

        public TextView rightText
        {
            get;
            set;
        }

        public ImageView rightImageView
        {
            get;
            set;
        }

        public TextView minutText
        {
            get;
            set;
        }
    }
}
