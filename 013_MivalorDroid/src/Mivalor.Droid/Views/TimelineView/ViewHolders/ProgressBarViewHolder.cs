/*
 * RecyclerView view holder for a row whose only tracked view is a ProgressBar, passed in already
 * located by the caller.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Mivalor.Droid.Views.TimelineView.ViewHolders
{
    public class ProgressBarViewHolder : RecyclerView.ViewHolder

    {
        public ProgressBarViewHolder(View itemView, ProgressBar progressBar) : base(itemView)
        {
            ProgressBar = progressBar;
        }

        public ProgressBar ProgressBar { get; set; }

    }
}
