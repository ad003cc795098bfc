/*
 * A player controller that hands its progress bar, texture view, stream URI and video size
 * straight to the inherited SetData.
 */
using Android.Views;
using Android.Widget;
using Mivalor.Droid.ViewControllers.OnBoarding.Login;

namespace Mivalor.Droid.CustomControls.Players
{
    public class VideoPlayerController : VideoPlayerControllerLogin
    {
        public VideoPlayerController(ProgressBar progressBar, TextureView videoView, Android.Net.Uri uri, int videoWidth, int videoHeight)
        {
            SetData(progressBar, videoView, uri, videoWidth, videoHeight);
        }
    }
}
