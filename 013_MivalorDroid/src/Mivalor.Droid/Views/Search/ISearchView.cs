/*
 * Exposes a search view's grid layout manager and search state.
 */
using Android.Support.V7.Widget;

namespace Mivalor.Droid.Views.Search
{
    public interface ISearchView
    {
        GridLayoutManager LayoutManager { get; }

        bool IsSearching { get; }
    }
}
