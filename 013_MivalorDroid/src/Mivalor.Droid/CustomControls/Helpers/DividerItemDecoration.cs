/*
 * Draws a divider drawable between neighbouring items placed side by side. Every item except
 * adapter position 0 is pushed right by the divider's intrinsic width, and the divider is painted
 * in that gap across the parent's padded height.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;

namespace Mivalor.Droid.CustomControls.Helpers
{
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable divider;

        public DividerItemDecoration(Drawable divider)
        {
            this.divider = divider;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);
            if (divider != null && parent.GetChildAdapterPosition(view) > 0)
            {
                outRect.Left = divider.IntrinsicWidth;
            }
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            if (divider == null)
            {
                return;
            }
            var top = parent.PaddingTop;
            var bottom = parent.Height - parent.PaddingBottom;
            // Index 0 is skipped; each divider ends at a child's left edge, e.g. a child at Left
            // 120 with a 2-pixel divider gets horizontal bounds 118 to 120.
            for (var i = 1; i < parent.ChildCount; i++)
            {
                var child = parent.GetChildAt(i);
                var right = child.Left;
                divider.SetBounds(right - divider.IntrinsicWidth, top, right, bottom);
                divider.Draw(c);
            }
        }
    }
}
