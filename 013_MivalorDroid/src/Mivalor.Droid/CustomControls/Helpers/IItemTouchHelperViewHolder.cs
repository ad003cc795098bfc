/*
 * Declares two callbacks, for an item being selected and for it being cleared.
 */
namespace Mivalor.Droid.CustomControls.Helpers
{
    public interface IItemTouchHelperViewHolder
    {
        void OnItemSelected();

        void OnItemClear();
    }
}
