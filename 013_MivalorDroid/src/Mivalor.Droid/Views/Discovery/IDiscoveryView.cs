/*
 * Exposes a discovery view's grid layout manager and search state.
 */
using Android.Support.V7.Widget;

namespace Mivalor.Droid.Views.Discovery
{
    public interface IDiscoveryView
    {
        GridLayoutManager LayoutManager { get; }

        bool IsSearching { get; }
    }
}
