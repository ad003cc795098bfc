/*
 * Wraps a storage row whose tap is forwarded unchanged to OnClear, and exposes its two titles so
 * the owner can set their text.
 */
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Mivalor.Droid.Factory;
using Mivalor.Factory;

namespace Mivalor.Droid.Views.Settings.Offline
{
    public class StorageButtonView
    {
        public TextView ClearTitle { get; set; }
        public TextView StorageTitle { get; set; }
        /// <summary>
        /// A public delegate field, not an event: assigning it replaces the handler, and the click
        /// lambda reads it at tap time, so it can be set after construction.
        /// </summary>
        public EventHandler OnClear;

        private View view;
        private RelativeLayout clearButton;

        public StorageButtonView(View view)
        {
            this.view = view;

            this.clearButton = (RelativeLayout) this.view.FindViewById(Resource.Id.clearButton);
            this.clearButton.Click += (sender, e) =>
            {
                OnClear(sender, e);
            };

            ClearTitle = (TextView)this.view.FindViewById(Resource.Id.clearTitle);
            StorageTitle = (TextView)this.view.FindViewById(Resource.Id.storageTitle);
        }
    }
}
