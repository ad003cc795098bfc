/*
 * Defines an audio player contract: playing an index within a playlist, transport controls, repeat
 * and shuffle flags, and queries for the current track, radio or podcast episode and the playback
 * position.
 */
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Server.AudioAsset.Radio;

namespace Bellalix.Services.Player.AudioPlayerServices
{
    public interface IAudioPlayer
    {
        IAudioPlaylist playlist { get; }

        void Play(IAudioPlaylist playlist, int index);

        void Stop();

        void Pause();

        void Next();

        void Prev();

        void SeekTo(int millisecond);

        void Repeat(bool repeat);

        void Shuffle(bool shuffle);

        bool IsPlaying();

        Track GetCurrentTrack();

        Radio GetCurrentRadio();

        PodcastEpisode GetCurrentEpisode();

        long GetTrackCurrentTime();

        int GetOriginalTrackPosition();

        void SetUrlImage(string urlImage, string bigUrlImage);

        void SetSessionId(int sessionId);
    }
}
