/*
 * Gives every grid cell the same padding on all four sides, read once in pixels from a dimension
 * resource. Two neighbouring cells therefore sit twice that distance apart.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Mivalor.Droid.Views.MyChannels.ViewHolders
{
    public class ItemOffsetDecoration : RecyclerView.ItemDecoration
    {
        private readonly int itemOffset;

        public ItemOffsetDecoration(Context context)
        {
            itemOffset = context.Resources.GetDimensionPixelSize(Resource.Dimension.DiscoveryItem_RootPadding);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);
            // Set replaces whatever the base call wrote into outRect.
            outRect.Set(itemOffset, itemOffset, itemOffset, itemOffset);
        }
    }
}
