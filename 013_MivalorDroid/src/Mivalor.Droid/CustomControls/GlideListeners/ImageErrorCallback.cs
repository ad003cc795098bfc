/*
 * A Glide request listener that handles a failed load by loading the stored URL into the same
 * ImageView, with a channel placeholder for both loading and error.
 */
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Target;

namespace Mivalor.Droid.CustomControls.GlideListeners
{
    public class ImageErrorCallback : Java.Lang.Object, IRequestListener
    {
        private readonly ImageView imageView;
        private readonly string url;

        public ImageErrorCallback(ImageView imageView, string url)
        {
            this.imageView = imageView;
            this.url = url;
        }

        public bool OnException(Java.Lang.Exception p0, Java.Lang.Object p1, ITarget p2, bool p3)
        {
            // Returning false leaves the error to Glide; this happens when no URL is stored or
            // when the failed model is already that URL, which ends the retry instead of looping.
            if (string.IsNullOrEmpty(url) || url == p1?.ToString())
            {
                return false;
            }
            Glide.With(imageView.Context)
                .Load(url)
                .Placeholder(Resource.Drawable.placeholder_channel)
                .Error(Resource.Drawable.placeholder_channel)
                .Into(imageView);
            // True tells Glide the failure has been handled here.
            return true;
        }

        public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, bool p3, bool p4)
        {
            return false;
        }
    }
}
