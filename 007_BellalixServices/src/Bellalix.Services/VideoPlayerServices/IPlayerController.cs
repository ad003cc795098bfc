/*
 * Playback contract for a player added to a view of type T, covering play, pause, stop, seeking by
 * whole seconds, state checks, float time queries and Dispose.
 */
namespace Bellalix.Services.VideoPlayerServices
{
    public interface IPlayerController<T>
    {
        void CheckVideoStatus();

        bool IsPlaying();

        bool IsPaused();

        void Play();

        void Pause();

        void Stop();

        void Seek(uint seconds);

        void AddVideoPlayer(T view);

        float GetTotalSeconds();

        float GetCurrentTime();

        float GetPreviousTime();

        void Dispose();
    }
}
