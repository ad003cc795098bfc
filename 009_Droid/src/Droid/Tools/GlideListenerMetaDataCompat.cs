/*
 * Glide request listener that writes a loaded album-art image into the media session metadata. The
 * builder it receives is compared by reference with the player's current builder. An image that
 * finishes loading after the track's builder was replaced is therefore dropped and does not
 * overwrite newer metadata.
 */
using Android.Graphics;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Load.Resource.Bitmap;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Animation;
using Com.Bumptech.Glide.Request.Target;
using Bellalix.Services.Droid.AudioPlayerServices;
using Bellalix.Services.Player.AudioPlayerServices;
using Java.Lang;
using Java.Util;
using MediaMetadata = Android.Media.MediaMetadata;
using MediaMetadataCompat = Android.Support.V4.Media.MediaMetadataCompat;

namespace Bellalix.Utils.Droid.Tools
{
    public class GlideListenerMetaDataCompat : Object, IRequestListener
    {
        MediaMetadataCompat.Builder builder;
        private MediaSessionCompat mediaSessionCompat;
        private IAudioPlayer audioPLayer;
        private int imageViewId;

        public GlideListenerMetaDataCompat (MediaMetadataCompat.Builder builder, int imageViewId, MediaSessionCompat mediaSessionCompat, IAudioPlayer audioPLayer)
        {
            this.builder = builder;
            this.mediaSessionCompat = mediaSessionCompat;
            this.imageViewId = imageViewId;
            this.audioPLayer = audioPLayer;
        }

        public bool OnException(Exception p0, Object p1, ITarget p2, bool p3)
        {
            // Returning false lets Glide go on with its default failure handling.
            return false;
        }

       

        public bool OnResourceReady(Object p0, Object p1, ITarget p2, bool p3, bool p4)
        {
          
            // Requires audioPLayer to be the concrete AudioPlayer; the cast throws otherwise.
            if(builder == ((AudioPlayer)audioPLayer).GetBuilder())
            {
                // The loaded resource must be a GlideBitmapDrawable for this cast to succeed.
                builder.PutBitmap(MediaMetadataCompat.MetadataKeyAlbumArt, ((GlideBitmapDrawable)p0).Bitmap);
                mediaSessionCompat.SetMetadata(builder.Build());
            }

            // Returning true tells Glide the resource was handled, so it is not also delivered to
            // the target, even when the builder was stale.
            return true;
        }
    }
}
