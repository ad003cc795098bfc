/*
 * Receives Glide load results for an image shown in RemoteViews and copies the loaded bitmap into
 * the view id given at construction.
 */
using System;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request.Target;
using Android.Widget;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Load.Resource.Bitmap;
using Android.Graphics;

namespace Bellalix.Services.Droid.Tools
{
    public class GlideListener : Java.Lang.Object, IRequestListener
    {
        RemoteViews remoteView;
        int imageViewId;

        public GlideListener(RemoteViews remoteView, int imageViewId)
        {
            this.remoteView = remoteView;
            this.imageViewId = imageViewId;
        }

        public bool OnException(Java.Lang.Exception p0, Java.Lang.Object p1, ITarget p2, bool p3)
        {
            return false;
        }

        public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, bool p3, bool p4)
        {
            // The resource is expected to be a GlideBitmapDrawable. Returning true tells Glide the
            // result was handled, so Glide does not also pass it to the target.
            remoteView.SetImageViewBitmap(imageViewId, ((GlideBitmapDrawable)p0).Bitmap);
            return true;
        }
    }
}
