/*
 * Declares two item callbacks: a move between two positions and a dismiss at one position.
 */
namespace Mivalor.Droid.CustomControls.Helpers
{
    public interface IItemTouchHelperAdapter
    {
        bool OnItemMove(int fromPosition, int toPosition);

        void OnItemDismiss(int position);
    }
}
