// Stands in for Glide 3.7 (Xamarin.Android.Glide): the image-loading chain. Nothing is downloaded or drawn:
// Into shows the placeholder or the drawable id, then runs the listener (ready with no image, or an error when no url).
using Android.Content;
using Android.Widget;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Load.Resource.Bitmap;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Target;

namespace Com.Bumptech.Glide
{
    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context)
        {
            return new RequestManager();
        }

        public static Glide Get(Context context)
        {
            return new Glide();
        }

        /// <summary>
        /// Does nothing here; Glide cancels the view's pending load and frees its resources.
        /// </summary>
        public static void Clear(Android.Views.View view)
        {
        }

        public static void Clear(ITarget target)
        {
        }

        /// <summary>
        /// Empty here; Glide empties its memory cache and bitmap pool, and must be called on the
        /// main thread.
        /// </summary>
        public void ClearMemory()
        {
        }
    }

    public class RequestManager : Java.Lang.Object
    {
        public DrawableTypeRequest Load(string url)
        {
            return new DrawableTypeRequest(url, 0);
        }

        public DrawableTypeRequest Load(int resourceId)
        {
            return new DrawableTypeRequest(null, resourceId);
        }
    }

    public class DrawableTypeRequest : Java.Lang.Object
    {
        readonly string url;
        readonly int resourceId;
        int placeholderId;
        int errorId;
        IRequestListener listener;

        public DrawableTypeRequest(string url, int resourceId)
        {
            this.url = url;
            this.resourceId = resourceId;
        }

        public DrawableTypeRequest Placeholder(int resourceId)
        {
            placeholderId = resourceId;
            return this;
        }

        public DrawableTypeRequest Error(int resourceId)
        {
            errorId = resourceId;
            return this;
        }

        public DrawableTypeRequest DontAnimate()
        {
            return this;
        }

        public DrawableTypeRequest SkipMemoryCache(bool skip)
        {
            return this;
        }

        public DrawableTypeRequest DiskCacheStrategy(DiskCacheStrategy strategy)
        {
            return this;
        }

        public DrawableTypeRequest Listener(IRequestListener requestListener)
        {
            listener = requestListener;
            return this;
        }

        public ITarget Into(ImageView imageView)
        {
            var target = new ImageViewTarget();
            var shown = resourceId != 0 ? resourceId : string.IsNullOrEmpty(url) && errorId != 0 ? errorId : placeholderId;
            if (shown != 0)
            {
                imageView.SetImageResource(shown);
            }
            // The listener runs before Into returns, for every request; in Glide a load that
            // misses the memory cache reports later, on the main thread.
            Deliver(target);
            return target;
        }

        public ITarget Into(int width, int height)
        {
            var target = new ImageViewTarget();
            Deliver(target);
            return target;
        }

        void Deliver(ITarget target)
        {
            if (listener == null)
            {
                return;
            }
            if (resourceId == 0 && string.IsNullOrEmpty(url))
            {
                listener.OnException(new Java.Lang.Exception("No url to load"), url, target, true);
            }
            else
            {
                listener.OnResourceReady(new GlideBitmapDrawable(), url, target, false, true);
            }
        }
    }

    class ImageViewTarget : Java.Lang.Object, ITarget
    {
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public class DiskCacheStrategy : Java.Lang.Object
    {
        public static readonly DiskCacheStrategy Result = new DiskCacheStrategy();
    }
}

namespace Com.Bumptech.Glide.Load.Resource.Bitmap
{
    public class GlideBitmapDrawable : global::Android.Graphics.Drawables.Drawable
    {
        public global::Android.Graphics.Bitmap Bitmap
        {
            // Always null here; Glide's drawable wraps the decoded bitmap.
            get { return null; }
        }
    }
}

namespace Com.Bumptech.Glide.Request
{
    public interface IRequestListener : global::Android.Runtime.IJavaObject
    {
        bool OnException(Java.Lang.Exception p0, Java.Lang.Object p1, Target.ITarget p2, bool p3);

        bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Target.ITarget p2, bool p3, bool p4);
    }
}

namespace Com.Bumptech.Glide.Request.Target
{
    public interface ITarget : global::Android.Runtime.IJavaObject
    {
    }
}

namespace Com.Bumptech.Glide.Request.Animation
{
    internal interface IGlideAnimation
    {
    }
}
