/*
 * A Glide request listener that reacts to load results. On success it copies the loaded bitmap
 * into the CircleImageView given through SetImage and hides the optional label. On failure it
 * shows that label. Both callbacks return false, so Glide still completes its own handling.
 */
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide.Load.Resource.Bitmap;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Target;
using Refractored.Controls;

namespace Mivalor.Droid.CustomControls.GlideListeners
{
    public class ImageLoadFinishedCallBack : Java.Lang.Object, IRequestListener
    {
        private TextView label;
        private CircleImageView target;

        public ImageLoadFinishedCallBack(ImageView imageView, string url)
        {
        }

        public ImageLoadFinishedCallBack(ImageView imageView, string url, TextView label) : this(imageView, url)
        {
            this.label = label;
        }

        public void SetImage(CircleImageView target)
        {
            this.target = target;
        }

        public void SetImage(CircleImageView target, TextView label)
        {
            this.target = target;
            this.label = label;
        }

        public bool OnException(Java.Lang.Exception p0, Java.Lang.Object p1, ITarget p2, bool p3)
        {
            if (label != null)
            {
                label.Visibility = ViewStates.Visible;
            }
            return false;
        }

        public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, bool p3, bool p4)
        {
            // Only a GlideBitmapDrawable is copied; any other result type, or no target set,
            // leaves the target untouched while the label is still hidden.
            var drawable = p0 as GlideBitmapDrawable;
            if (target != null && drawable != null)
            {
                target.SetImageBitmap(drawable.Bitmap);
            }
            if (label != null)
            {
                label.Visibility = ViewStates.Gone;
            }
            return false;
        }
    }
}
