/*
 * Drives the legacy Android Camera API for photo capture and video recording inside a FrameLayout
 * supplied by the caller. SetActivity must run before SetUpCamera, which opens a camera and adds a
 * CameraPreview built from that activity to the layout. Photos arrive asynchronously through the
 * IPictureCallback implementation. Recordings go through a MediaRecorder that borrows the unlocked
 * camera and hands it back on release. Both results are reported through OnMediaStored as
 * MediaItem objects with paths under the public Pictures directory.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.MediaServices;
using Bellalix.Services.VideoPlayerServices;
using Java.IO;
using Java.Lang;
using Java.Text;
using Java.Util;
using Xamarin.MP4Transcoder;
using XLabs.Platform.Services;

namespace Bellalix.Services.Droid.VideoPlayerServices
{
    /// <summary>
    /// Camera manager.
    /// </summary>
    public class CameraManager : Java.Lang.Object, ICameraManager<global::Android.Hardware.Camera, View>,
                                 global::Android.Hardware.Camera.IPictureCallback
    {
        Android.Hardware.Camera camera;
        FrameLayout viewParent;
        CameraPreview cameraPreview;
        MediaRecorder mediaRecorder;
        /// <summary>
        /// Names the camera the next GetCameraInstance call will open, not the one open now. It
        /// flips on every open, so after index 0 is opened it reads false.
        /// </summary>
        bool isFront = true;
        AppCompatActivity activity;
        string localPathVideo;

        /// <summary>
        /// Camera indices passed to Camera.Open.
        /// </summary>
        const int camaraFront = 0;
        const int camaraBack = 1;

        public event EventHandler OnError;
        public event EventHandler<MediaItem> OnMediaStored;

        /// <summary>
        /// Selectors for GetOutputMediaFile; any other value makes it return null.
        /// </summary>
        public const int MEDIA_TYPE_IMAGE = 1;
        public const int MEDIA_TYPE_VIDEO = 2;

        /// <summary>
        /// Sets the current activity. can be null
        /// </summary>
        /// <param name="activity">Activity.</param>
        public void SetActivity(AppCompatActivity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// Capturephoto.
        /// </summary>
        public Task CapturePhoto()
        {
            // Returns a completed task right away. The picture arrives later in OnPictureTaken,
            // which this instance receives as the JPEG callback.
            camera.TakePicture(null, null, this);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Determines whether this instance is running.
        /// </summary>
        /// <returns><c>true</c> if this instance is running; otherwise, <c>false</c>.</returns>
        public bool IsRunning()
        {
            if (camera != null)
                return true;
            return false;
        }

        /// <summary>
        /// Setups the camera.
        /// </summary>
        /// <param name="view">View</param>
        public Task SetUpCamera(View view, Android.Hardware.Camera camera)
        {
            this.viewParent = (Android.Widget.FrameLayout)view;
            // GetCameraInstance releases any camera already held and opens the other index, so
            // calling SetUpCamera twice also switches cameras.
            this.camera = GetCameraInstance();
            if (this.camera != null)
            {
                // When no camera could be opened, no preview is added to the layout.
                this.cameraPreview = new CameraPreview(this.activity, this.camera);
                this.viewParent.AddView(this.cameraPreview);
            }
            return Task.FromResult(0);
        }

        public void StartCamera()
        {
            this.camera = GetCameraInstance();
        }

        /// <summary>
        /// Start recording.
        /// </summary>
        public void StartRecording()
        {
            // PrepareVideoRecorder leaves mediaRecorder ready only on success. The else branch
            // releases it again, which relocks the camera when a recorder exists.
            if (PrepareVideoRecorder())
            {
                this.mediaRecorder.Start();
                this.isRecording = true;
            }
            else
            {
                ReleaseMediaRecorder();
            }
        }

        /// <summary>
        /// Stops the camera.
        /// </summary>
        public void StopCamera()
        {
            if (camera != null)
            {
                camera.Release();
                camera = null;
            }
        }

        /// <summary>
        /// Stops the recording.
        /// </summary>
        public void StopRecording()
        {
            // Expects a recording started by StartRecording, since it uses mediaRecorder directly.
            mediaRecorder.Stop();
            ReleaseMediaRecorder();
            // Locks the camera again for this class's preview and capture use.
            camera.Lock();
            isRecording = false;

            // The item carries only the video path set in PrepareVideoRecorder; the file bytes and
            // type are left unset.
            var mediaItem = new MediaItem
            {
                LocalPath = this.localPathVideo
            };
            OnMediaStored?.Invoke(this, mediaItem);
        }

        public void ToggleFlash()
        {
        }

        public void ToggleFrontBackCamera()
        {
            // Switching needs a front-facing camera and an open camera. The old preview surface is
            // destroyed and removed before a new preview is built for the newly opened camera.
            if (this.activity.PackageManager.HasSystemFeature(PackageManager.FeatureCameraFront) && this.camera != null)
            {
                this.cameraPreview.SurfaceDestroyed(this.cameraPreview.Holder);
                this.cameraPreview.Holder.RemoveCallback(this.cameraPreview);
                this.viewParent.RemoveView(this.cameraPreview);

                // Opening releases the current camera first and opens the other index, following
                // the isFront toggle.
                this.camera = GetCameraInstance();
                this.cameraPreview = new CameraPreview(this.activity, this.camera);
                this.viewParent.AddView(this.cameraPreview);
            }
        }

        /// <summary>
        /// Raises the picture taken event.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="camera">Camera.</param>
        public void OnPictureTaken(byte[] data, Android.Hardware.Camera camera)
        {
            // Android stops the preview after a picture is taken, so it is restarted here to keep
            // the view live.
            this.camera.StopPreview();
            this.camera.StartPreview();
            // A null result means the storage folder could not be created; the callback then ends
            // without raising OnMediaStored.
            File pictureFile = GetOutputMediaFile(MEDIA_TYPE_IMAGE);
            if (pictureFile == null)
            {
                return;
            }

            // FileNotFoundException and IOException end the callback silently, so no OnMediaStored
            // event is raised on those failures.
            try
            {
                FileOutputStream fos = new FileOutputStream(pictureFile);
                var bitmapImage = BitmapFactory.DecodeByteArray(data, 0, data.Length);
                var exif = new ExifInterface(pictureFile.ToString());
                // Because isFront already flipped when the camera opened, false here follows
                // opening index 0, and that case is rotated 90 degrees.
                if (!this.isFront)
                {
                    bitmapImage = Rotate(bitmapImage, 90);
                }
                else
                {
                    bitmapImage = Rotate(bitmapImage, -90, true);
                }
                byte[] bitmapData;
                using (var stream = new System.IO.MemoryStream())
                {
                    // Android ignores the quality argument for PNG, so 0 does not reduce the
                    // image.
                    bitmapImage.Compress(Bitmap.CompressFormat.Png, 0, stream);
                    bitmapData = stream.ToArray();
                }

                // The file on disk receives the camera's original bytes, while MediaItem.File
                // carries the rotated PNG bytes.
                fos.Write(data);
                fos.Close();

                var mediaItem = new MediaItem();
                mediaItem.LocalPath = pictureFile.AbsolutePath;
                mediaItem.File = bitmapData;
                mediaItem.FileExtension = ".png";
                mediaItem.Type = MediaType.Image;
                OnMediaStored?.Invoke(this, mediaItem);

            }
            catch (FileNotFoundException)
            {
            }
            catch (IOException)
            {
            }

        }

        /// <summary>
        /// Rotate the specified bitmap, degree and isFrontImage.
        /// </summary>
        /// <param name="bitmap">Bitmap.</param>
        /// <param name="degree">Degree.</param>
        /// <param name="isFrontImage">If set to <c>true</c> is front image.</param>
        private Bitmap Rotate(Bitmap bitmap, int degree, bool isFrontImage = false)
        {
            int w = bitmap.Width;
            int h = bitmap.Height;

            Matrix mtx = new Matrix();

            // A 90-degree rotation swaps the sides, so a 1920×1080 bitmap becomes 1080×1920. The
            // final true turns on filtering while the new bitmap is built.
            mtx.SetRotate(degree);

            return Bitmap.CreateBitmap(bitmap, 0, 0, w, h, mtx, true);
        }

        /// <summary>
        /// Gets the camera instance.
        /// </summary>
        /// <returns>The camera instance.</returns>
        private Android.Hardware.Camera GetCameraInstance()
        {
            // An open camera is released first, because Camera.Open fails while this process still
            // holds a camera.
            if (camera != null)
            {
                camera.Release();
                camera = null;
            }
            Android.Hardware.Camera c = null;
            try
            {
                if (isFront)
                {
                    c = Android.Hardware.Camera.Open(camaraFront); // attempt to get a Camera instance
                    isFront = false;
                }
                else
                {
                    c = Android.Hardware.Camera.Open(camaraBack); // attempt to get a Camera instance
                    isFront = true;
                }
            }
            catch (Java.Lang.Exception)
            {
                // Camera is not available (in use or does not exist)
            }

            // Open errors are caught, so callers must check for null before using the result.
            return c; // returns null if camera is unavailable
        }

        bool isRecording;
        bool PrepareVideoRecorder()
        {
            this.mediaRecorder = new MediaRecorder();
            // Unlocking hands the camera to MediaRecorder. ReleaseMediaRecorder and StopRecording
            // call Lock to take it back.
            camera.Unlock();
            this.mediaRecorder.SetOrientationHint(90);

            this.mediaRecorder.SetCamera(camera);

            // The audio and video sources must be set before SetProfile, because the profile
            // configures encoders for the sources already chosen.
            mediaRecorder.SetAudioSource(AudioSource.Camcorder);
            mediaRecorder.SetVideoSource(VideoSource.Camera);
            mediaRecorder.SetProfile(CamcorderProfile.Get(CamcorderQuality.High));

            // Stores the path that StopRecording later reports. A new timestamped file is used for
            // each recording.
            localPathVideo = GetOutputMediaFile(MEDIA_TYPE_VIDEO).ToString();
            mediaRecorder.SetOutputFile(localPathVideo);

            // Uses the preview's surface, so SetUpCamera must have created cameraPreview first.
            mediaRecorder.SetPreviewDisplay(this.cameraPreview.Holder.Surface);
            try
            {
                mediaRecorder.Prepare();
            }
            catch (Java.Lang.IllegalStateException)
            {
                // On a failed Prepare the recorder is reset, released and nulled, and the camera
                // is locked again.
                ReleaseMediaRecorder();
                return false;
            }
            catch (IOException)
            {
                ReleaseMediaRecorder();
                return false;
            }

            return true;
        }

        private void ReleaseMediaRecorder()
        {
            if (mediaRecorder != null)
            {
                mediaRecorder.Reset();
                mediaRecorder.Release();
                mediaRecorder = null;
                // Taking the camera back here pairs with the Unlock in PrepareVideoRecorder.
                camera.Lock();
            }
        }

        private void ReleaseCamera()
        {
            if (camera != null)
            {
                camera.Release();        // release the camera for other applications
                camera = null;
            }
        }

        private global::Android.Net.Uri GetOutputMediaFileUri(int type)
        {
            return global::Android.Net.Uri.FromFile(GetOutputMediaFile(type));
        }

        private File GetOutputMediaFile(int type)
        {
            // To be safe, you should check that the SDCard is mounted
            // using Environment.getExternalStorageState() before doing this.
            File mediaStorageDir = new File(global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryPictures), "Mivalor");

            // This location works best if you want the created images to be shared
            // between applications and persist after your app has been uninstalled.

            // Create the storage directory if it does not exist
            if (!mediaStorageDir.Exists())
            {
                // Returns null when the folder is missing and cannot be created.
                if (!mediaStorageDir.Mkdirs())
                {
                    return null;
                }
            }

            // Create a media file name
            string timeStamp = DateTime.UtcNow.Ticks.ToString();
            File mediaFile;
            // Names are built from UtcNow ticks, so an image taken at tick 638000000000000000 is
            // saved as IMG_638000000000000000.jpg.
            if (type == MEDIA_TYPE_IMAGE)
            {
                mediaFile = new File(mediaStorageDir.Path + File.Separator + "IMG_" + timeStamp + ".jpg");
            }
            else if (type == MEDIA_TYPE_VIDEO)
            {
                mediaFile = new File(mediaStorageDir.Path + File.Separator + "VID_" + timeStamp + ".mp4");
            }
            else
            {
                return null;
            }

            return mediaFile;
        }

        private bool CheckCameraHardware()
        {
            if (this.activity.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
            {
                return true;
            }

            return false;
        }
    }
}
