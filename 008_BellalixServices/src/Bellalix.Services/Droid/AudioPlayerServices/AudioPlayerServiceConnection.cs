/*
 * Records binding state on an AudioPlayerRegistrationManager: a connected AudioPlayerBinder is
 * stored on it and marks it bound.
 */
using Android.Content;
using Android.OS;
using Bellalix.Services.Player.Droid;

namespace Bellalix.Services.Droid.AudioPlayerServices
{
    public class AudioPlayerServiceConnection : Java.Lang.Object, IServiceConnection
    {
        private readonly AudioPlayerRegistrationManager instance;

        public AudioPlayerServiceConnection(AudioPlayerRegistrationManager instance)
        {
            this.instance = instance;
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            var binder = service as AudioPlayerBinder;
            // Any other binder type is ignored and leaves the manager unbound.
            if (binder != null)
            {
                instance.audioPlayer = binder;
                instance.isBound = true;
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            // Only the flag is cleared; the stored binder stays referenced.
            instance.isBound = false;
        }
    }
}
