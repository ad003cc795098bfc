/*
 * Declares one callback that receives the view holder whose drag starts.
 */
using Android.Support.V7.Widget;

namespace Mivalor.Droid.CustomControls.Helpers
{
    public interface IOnStartDragListener
    {
        void OnStartDrag(RecyclerView.ViewHolder viewHolder);
    }
}
