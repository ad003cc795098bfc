/*
 * Shows every colour of the palette as a selectable bubble and tracks one selected position. A tap
 * from a holder goes to OnClick, which marks the position, redraws all rows so only that one shows
 * its check, and raises OnColorSelected with the colour. SetItemSelected does the same without
 * raising the event.
 */
using Android.Support.V7.Widget;
using System;
using Mivalor.Logic.Factories;
using Android.Views;
using Android.Widget;
using Mivalor.Droid.Views.OnBoarding.CreateEditChannel.CustomizeChannel.ViewHolder;

namespace Mivalor.Droid.Adapters.OnBoarding.CustomizeChannel
{
    public class CustomizeChannelColorAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// -1 means no colour is checked.
        /// </summary>
        int positionSelected = -1;
        public EventHandler<string> OnColorSelected;

        public override int ItemCount
        {
            get { return ColorsFactory.ColorList.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var token = holder as ColorSelectorViewHolder;

            // Only the row equal to the stored selection is drawn checked; every other row is
            // drawn unchecked, which clears a check left on a reused holder.
            if (positionSelected == position)
                token.LoadColor(ColorsFactory.ColorList[position], true);
            else
                token.LoadColor(ColorsFactory.ColorList[position], false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CustomizeChannelBubbleColorItem, parent, false);
            var imageView = view.FindViewById<Refractored.Controls.CircleImageView>(Resource.Id.imageView);
            var checkIcon = view.FindViewById<ImageView>(Resource.Id.checkIcon);
            var viewHolder = new ColorSelectorViewHolder(view, imageView, checkIcon, OnClick);
            return viewHolder;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public void SetItemSelected(int position)
        {
            positionSelected = position;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// OnColorSelected is invoked directly, so it needs a subscriber before any tap, or the
        /// call throws.
        /// </summary>
        void OnClick(int position)
        {
            positionSelected = position;
            NotifyDataSetChanged();
            OnColorSelected(this, ColorsFactory.ColorList[position]);
        }
    }
}
