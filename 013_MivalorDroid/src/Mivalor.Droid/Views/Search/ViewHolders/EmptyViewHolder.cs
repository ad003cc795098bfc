/*
 * Wraps a row view and holds nothing else, with no binding of its own.
 */
using Android.Support.V7.Widget;
using Android.Views;

namespace Mivalor.Droid.Views.Search.ViewHolders
{
    public class EmptyViewHolder : RecyclerView.ViewHolder
    {
        public EmptyViewHolder(View itemView) : base(itemView)
        {
           
        }
    }
}
