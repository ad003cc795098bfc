/*
 * Wraps a row whose content is a nested RecyclerView, passed in by whoever builds the row and
 * exposed through the recyclerView property. The context and row view are kept privately.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace Mivalor.Droid.Views.Search.ViewHolders
{
    public class HorizontalRecyclerViewHolder : RecyclerView.ViewHolder
    {
        #region Properties
        private View itemView;
        private Context context;
        public RecyclerView recyclerView { get; set; }
        #endregion

        public HorizontalRecyclerViewHolder(Context context,View parent, RecyclerView recyclerView) : base(parent)
        {
            this.context = context;
            this.itemView = parent;            
            this.recyclerView = recyclerView;
        }
    }
}
