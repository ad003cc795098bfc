/*
 * Declares the analytics operations: setup with an instance and an id, user identification, and
 * one logging method each for screens, channels, tunemojis, posts, categories, searches, track
 * plays and request timings. LogTimestamp uses the index convention of AnalyticsHelper, and
 * ExceptionManager passes -1 to it for a timeout.
 */
using Bellalix.Models.Analytics.Music;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Models.Views;
using System;

namespace Bellalix.Services.Analytics
{
    public interface IAnalyticsManager
    {
        void SetUp(object analyticsInstace, string id);

        void SetUserId(string id);

        void LogScreen(string screenName, string className, Object activity = null);

        void LogChannel(Channel channel);

        void LogTunemoji(TuneMoji tunemoji);

        void LogPost(PostBase post);

        void LogCategory(Category category);

        void LogSearch(string text);

        void LogTrackPlay(PlayTrackAnalytics playTrackStrem);

        void LogTimestamp(string url, string request, int index, DateTime start);

        void SetInfo(string userId, string countryCode = null);
    }
}
