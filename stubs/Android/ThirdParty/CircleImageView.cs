// Stands in for Refractored.Controls.CircleImageView: an ImageView drawn as a circle on a device;
// here it is a plain ImageView (layouts name it refractored.controls.CircleImageView).
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Refractored.Controls
{
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context) : base(context)
        {
        }

        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
