/*
 * An ImageView that keeps its measured width and sets its height from the drawable's aspect ratio.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Mivalor.Droid.CustomControls.Helpers
{
    public class ScaleImageView : ImageView
    {
        public ScaleImageView(Context context) : base(context)
        {
        }

        public ScaleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            if (Drawable != null && Drawable.IntrinsicWidth > 0)
            {
                // For example, a 300-wide view with a 400x200 drawable measures 300x150; integer
                // division drops any fraction.
                SetMeasuredDimension(MeasuredWidth, MeasuredWidth * Drawable.IntrinsicHeight / Drawable.IntrinsicWidth);
            }
        }
    }
}
