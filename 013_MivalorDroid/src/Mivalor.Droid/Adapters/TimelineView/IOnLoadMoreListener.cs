/*
 * Interface with a single callback, OnLoadMore, for listeners that are asked to load more items.
 */
namespace Mivalor.Droid.Adapters.TimelineView
{
    public interface IOnLoadMoreListener
    {
        void OnLoadMore();
    }
}
