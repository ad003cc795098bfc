/*
 * Extends the login background video player. Once the player is prepared, it polls the playback
 * position every 100 ms and raises firstLoopHideIcon when playback reaches 3000 ms. On completion
 * it loops the video from the start, stopping it and clearing the completion listener once
 * isStopped is set.
 */
using System;
using Android.Media;
using Mivalor.Droid.ViewControllers.OnBoarding.Login;
using Android.Views;
using System.Timers;

namespace SelvaVik.Droid.ViewControllers.OnBoarding
{
    public class VideoPlayerSelvaVikControllerLogin : VideoPlayerControllerLogin
    {
        Timer playerTimer;
        MediaPlayer mp;

        protected override void OnPreparedAbstract(MediaPlayer mp)
        {
            base.OnPreparedAbstract(mp);
            this.mp = mp;
            // The null check stops a second prepare from adding another timer and handler.
            if (playerTimer == null)
            {
                playerTimer = new Timer(100);
                playerTimer.Elapsed += PlayerTimerHandleElapsed;
                playerTimer.Start();
            }
        }

        protected override void OnCompletionAbstract(MediaPlayer mp)
        {
            this.mp.SeekTo(0);
            this.mp.Start();
            if (isStopped)
            {
                StopVideo();
                this.mp.SetOnCompletionListener(null);
            }
        }

        void PlayerTimerHandleElapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers raises Elapsed on a thread-pool thread. The timer stops on the first
            // tick at or past 3000 ms, so the event fires once.
            if (mp.CurrentPosition >= 3000)
            {
                playerTimer.Stop();
                firstLoopHideIcon?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
