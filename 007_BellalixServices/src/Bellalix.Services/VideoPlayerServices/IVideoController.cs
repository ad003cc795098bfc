/*
 * Declares video playback prepared from a VideoAsset on a view of type T, with a bool-returning
 * Play, pause, stop, seek, state checks and float time queries.
 */
using Bellalix.Models.Channels;

namespace Bellalix.Services.VideoPlayerServices
{
	public interface IVideoController<T>
	{
		void SetupVideo(VideoAsset videoAsset, T view);

		void CheckVideoStatus();

		void LoadVideo(VideoAsset videoAsset);

		bool Play();

		void Pause();

		void Stop();

		void Seek(uint seconds);

		bool IsPlaying();

		bool IsPaused();

		float GetCurrentTime();

		float GetTotalSeconds();

		float GetPreviousTime();
	}

	/// <summary>
	/// Each member has an explicit integer value, so a raw status code casts straight to a member.
	/// No member has the value 4.
	/// </summary>
	public enum YoutubeVideoStatus
	{
		Unstarted = -1,
		Ended = 0,
		Playing = 1,
		Paused = 2,
		Buffering = 3,
		Queded = 5
	}
}
