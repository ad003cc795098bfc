/*
 * Shows the given settings entries in a RecyclerView, one row per entry, with only each entry's
 * label bound. Row taps reach OnClick through the view holder and are re-raised as ItemClick with
 * the adapter position.
 */
namespace Mivalor.Droid.Views.Adapters.Settings
{
    using Android.Support.V7.Widget;
    using Android.Views;
    using Mivalor.Droid.Factory;
    using Mivalor.Droid.ViewControllers.Settings;
    using Mivalor.Droid.Views.Settings.ViewHolders;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Settings adapter.
    /// </summary>
    public class SettingsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Subscribers receive the tapped adapter position; with no subscribers a tap does nothing.
        /// </summary>
        public event EventHandler<int> ItemClick;
        List<SettingsItem> settingsItems;

        public SettingsAdapter(List<SettingsItem> settingsItems)
        {
            this.settingsItems = settingsItems;
        }

        /// <summary>
        /// The list is never copied, so changes to the caller's list show up on the next count or
        /// bind.
        /// </summary>
        public override int ItemCount => settingsItems.Count();

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as SettingsViewHolder;

            var settingItem = settingsItems[position];

            viewHolder.labelTextView.Text = settingItem.settingsLabel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // OnClick is passed to every holder, so all rows report clicks through the same
            // ItemClick event.
            return new SettingsViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SettingsListItem, parent, false),
                                          new Action<int>(OnClick));
        }

        void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(this, position);
        }

        /// <summary>
        /// Only forwards to the base class; this adapter adds no disposal of its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
