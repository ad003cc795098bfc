/*
 * Contract for a login video player. SetData gives it the progress bar, texture view, source and
 * video size before Play, Pause or StopVideo are used.
 */
using System;
using Android.Widget;
using Android.Views;

namespace Mivalor.Droid.ViewControllers.OnBoarding.Login
{
    public interface IVideoPlayerControllerLogin
    {
        event EventHandler FirstLoopHideIcon;

        void SetData(ProgressBar progressBar, TextureView videoView, Android.Net.Uri uri, int videoWidth, int videoHeight);

        void Play();

        void Pause();

        void StopVideo();
    }
}
