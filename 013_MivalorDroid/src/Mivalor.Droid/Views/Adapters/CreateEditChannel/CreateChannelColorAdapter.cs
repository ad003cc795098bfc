/*
 * Lists the colours from ColorsFactory.ColorList and marks the selected one with a check.
 * SetItemSelected and a tap both write positionSelected and call NotifyDataSetChanged, so every
 * visible item rebinds and only the matching position is drawn as selected; only a tap raises
 * OnColorSelected.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Mivalor.Droid.Views.OnBoarding.CreateEditChannel.CustomizeChannel.ViewHolder;
using Mivalor.Logic.Factories;
namespace Mivalor.Droid.Views.Adapters.CreateEditChannel
{
    public class CreateChannelColorAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// -1 matches no position, so no colour is checked until one is chosen.
        /// </summary>
        int positionSelected = -1;

        public delegate void OnColorSelectdDelegate(string color, int position);
        public event OnColorSelectdDelegate OnColorSelected;

        public override int ItemCount => ColorsFactory.ColorList.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ColorSelectorViewHolder;

            // For example with positionSelected 2, only the third colour is loaded with true.
            if(positionSelected == position)
            {
                viewHolder.LoadColor(ColorsFactory.ColorList[position], true);
            }
            else
            {
                viewHolder.LoadColor(ColorsFactory.ColorList[position], false);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CreateEditChannelColorItem, parent, false);
            var colorCircleImageView = view.FindViewById<Refractored.Controls.CircleImageView>(Resource.Id.colorItem);
            var checkImageView = view.FindViewById<ImageView>(Resource.Id.checkIcon);

            return new ColorSelectorViewHolder(view, colorCircleImageView, checkImageView, OnClick);
        }

        /// <summary>
        /// Metodo usado quando precisamos ter ids no OnBindViewHolder
        /// </summary>
        public override long GetItemId(int position)
        {
            // The position itself is the item id, so item n has id n.
            return position;
        }

        /// <summary>
        /// Selects a colour from code without raising OnColorSelected.
        /// </summary>
        public void SetItemSelected(int position)
        {
            positionSelected = position;
            NotifyDataSetChanged();
        }

        void OnClick(int position)
        {
            positionSelected = position;
            NotifyDataSetChanged();
            // The event gets the colour string and its index after the redraw is requested.
            OnColorSelected(ColorsFactory.ColorList[position], position);
        }
    }
}
