/*
 * Reuses MyChannelsView for favorites by supplying a MyFavoritesAdapter and routing channel
 * updates and reorders to it.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Bellalix.Models.Channels;
using Mivalor.Droid.Views.Adapters.Favorites;
using Mivalor.Droid.Views.MyChannels;

namespace Mivalor.Droid.Views.Favorites
{
    public class FavoritesView : MyChannelsView
    {
        public FavoritesView(View view) : base(view)
        {
        }

        protected override RecyclerView.Adapter CreateAdapter(IList<Channel> channels)
        {
            return new MyFavoritesAdapter(DroidApplication.currentActivity, this, recyclerView, channels);
        }

        /// <summary>
        /// The cast expects the adapter built by CreateAdapter here; any other adapter type throws
        /// InvalidCastException.
        /// </summary>
        protected override void SetChannels(IEnumerable<Channel> channels)
        {
            ((MyFavoritesAdapter)adapter).SetChannel(channels);
        }

        protected override void ReorderItems()
        {
            ((MyFavoritesAdapter)adapter).ReorderItemsServer();
        }
    }
}
