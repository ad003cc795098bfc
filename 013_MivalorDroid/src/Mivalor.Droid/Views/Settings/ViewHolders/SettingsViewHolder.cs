/*
 * Holds one settings row: it finds the label view and, on a tap anywhere on the row, passes the
 * holder's position to the listener given at construction.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using Mivalor.Droid.Factory;
using Mivalor.Factory;

namespace Mivalor.Droid.Views.Settings.ViewHolders
{
    public class SettingsViewHolder : RecyclerView.ViewHolder
    {
        public TextView labelTextView { get; set; }
        public ImageView iconImageView { get; set; }

        public SettingsViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            labelTextView = itemView.FindViewById<TextView>(Resource.Id.settings_label_row_id);
            itemView.Click += (sender, e) => listener(base.Position);
        }
    }
}
