/*
 * Shows the live camera feed on this SurfaceView, which registers itself as its own holder
 * callback. The preview starts when the surface is created, restarts when the surface changes size
 * or format, and stops when the surface is destroyed.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Bellalix.Services.Droid.VideoPlayerServices
{
    /// <summary>
    /// The surface that shows what the camera sees while taking a photo or recording.
    /// </summary>
    public class CameraPreview : SurfaceView, ISurfaceHolderCallback
    {
        private readonly Android.Hardware.Camera camera;

        public CameraPreview(Context context, Android.Hardware.Camera camera) : base(context)
        {
            this.camera = camera;
            Holder.AddCallback(this);
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            camera.SetPreviewDisplay(holder);
            camera.StartPreview();
        }

        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
            // The preview is stopped before the camera is pointed at the changed holder again.
            camera.StopPreview();
            camera.SetPreviewDisplay(holder);
            camera.StartPreview();
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            camera.StopPreview();
        }
    }
}
