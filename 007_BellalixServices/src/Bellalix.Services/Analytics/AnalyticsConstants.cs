/*
 * Declares shared string constants, one per analytics event or category key, so every caller uses
 * the same spelling.
 */
namespace Bellalix.Services.Analytics
{
	public static class AnalyticsConstants
	{
		public const string CategoryEvent = "category";
		public const string ChannelEvent = "opened_channel";
		public const string OpenPostEvent = "opened_post";
		public const string PlayStreamTrack = "play_streaming_track";
		public const string PlayOfflineTrack = "play_offline_track";
	}
}
