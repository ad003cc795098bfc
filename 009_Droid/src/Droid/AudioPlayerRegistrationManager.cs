/*
 * Registers the audio player in a Ninject kernel, binds to the AudioPlayer Android service, and
 * announces when a player binder is available. SetUp starts a timer that polls the public
 * audioPlayer field, which no method here assigns. Once that field is non-null, the timer raises
 * OnAudioPlayerActivated and stops.
 */
using Android.Content;
using Android.OS;
using Bellalix.Services.Droid.AudioPlayerServices;
using Bellalix.Services.Player.AudioPlayerServices;
using Ninject;
using System;
using System.Timers;

namespace Bellalix.Services.Player.Droid
{
    public class AudioPlayerRegistrationManager : IAudioPlayerRegistrationManager
    {
        public AudioPlayerBinder audioPlayer;
        public bool isBound = false;
        private Intent mediaPlayerServiceIntent;
        private AudioPlayerServiceConnection mediaPlayerServiceConnection;

        public event EventHandler OnAudioPlayerActivated;
        private Timer playerTimer;

        public void SetUp(StandardKernel currentKernel)
        {
            currentKernel.Bind<IAudioPlayer>().To<AudioPlayer>().InSingletonScope();
            // System.Timers.Timer repeats by default, so the check runs every 200 ms on a
            // thread-pool thread until the callback stops it.
            playerTimer = new Timer(200);
            playerTimer.Elapsed += EndTimerCallback;
            playerTimer.Start();
        }

        public void InitAudioPlayerService()
        {
            mediaPlayerServiceIntent = new Intent(global::Android.App.Application.Context, typeof(AudioPlayer));
            mediaPlayerServiceConnection = new AudioPlayerServiceConnection(this);
            // AutoCreate creates the service if it is not running, so binding alone is enough to
            // start it.
            global::Android.App.Application.Context.BindService(mediaPlayerServiceIntent, mediaPlayerServiceConnection, Bind.AutoCreate);
        }

        public void StopAudioPlayerService()
        {
            // Uses the connection stored by InitAudioPlayerService, so that method must run first;
            // audioPlayer keeps its value.
            global::Android.App.Application.Context.UnbindService(mediaPlayerServiceConnection);
            isBound = false;
        }
        

        public IAudioPlayer AudioPlayer()
        {
            // Callers get null until a binder has been stored.
            if(audioPlayer!= null)
            {
                return audioPlayer.GetMediaPlayerService();
            }
            return null;
        }

        private void EndTimerCallback(object sender, ElapsedEventArgs e)
        {
            if (audioPlayer != null)
            {
                OnAudioPlayerActivated(this, EventArgs.Empty);
                playerTimer.Stop();
            }
        }

        
    }
}
