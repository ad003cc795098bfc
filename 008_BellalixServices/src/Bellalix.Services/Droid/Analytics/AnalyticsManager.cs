/*
 * Sends analytics hits to Google Analytics through one Android tracker. SetUp must run first: it
 * stores the Android context and creates the tracker that every sending method uses. SetInfo, or
 * SetUserId and SetCountryCode, fill in shared user and country values that later payloads
 * include. Each hit is an event with a fixed category string, and its action is a JSON string
 * built with Newtonsoft.Json. LogTimestamp also reads the phone's network type, device model, OS
 * release, reachability and app version, and sends them together.
 */
using System;
using Android.Content;
using Android.Gms.Analytics;
using Android.OS;
using Bellalix.Models.Analytics.Music;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Models.Views;
using Bellalix.Services.Analytics;
using Newtonsoft.Json;
using XLabs.Ioc;
using XLabs.Platform.Services;
using Bellalix.Utils.Tools;
using Android.Webkit;
using Android.Telephony;

namespace Bellalix.Services.Droid.Analytics
{
    /// <summary>
	/// Analytics manager.
	/// </summary>
	public class AnalyticsManager : IAnalyticsManager
    {
        /// <summary>
        /// The m tracker.
        /// </summary>
        public Tracker mTracker;
        /// <summary>
        /// Starts empty, so any hit sent before SetInfo or SetUserId runs carries an empty user id
        /// in its JSON.
        /// </summary>
        string userId = "";
        string appName = "";
        /// <summary>
        /// Starts empty and can become null, because SetInfo's default passes null through
        /// SetCountryCode.
        /// </summary>
        string countryCode = "";
        /// <summary>
        /// Supplies the elapsed-time, status and current-time strings that LogTimestamp puts into
        /// its payload.
        /// </summary>
        AnalyticsHelper analyticsHelper = new AnalyticsHelper();
        bool isRelease;
        /// <summary>
        /// Set only by SetUp. LogTimestamp gets the telephony service from it, so calling
        /// LogTimestamp before SetUp has no context to read.
        /// </summary>
        Android.Content.Context context;

        /// <summary>
        /// Set up the specified context and id.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="id">Identifier.</param>
        public void SetUp(object context, string id)
        {
            this.context = (global::Android.Content.Context)context;
            // GoogleAnalytics.GetInstance returns the app-wide analytics object, and NewTracker
            // binds a tracker to the given property id. The context is cast from object because
            // the interface is platform-neutral, so a non-Android argument fails the cast here.
            this.mTracker = GoogleAnalytics.GetInstance((global::Android.Content.Context)context).NewTracker(id);
        }

        /// <summary>
        /// Sets the screen.
        /// </summary>
        /// <param name="screenName">Screen name.</param>
        /// <param name="className">Class name.</param>
        /// <param name="activity">Activity.</param>
        public void LogScreen(string screenName, string className, object activity = null)
        {
            if (activity != null)
            {
                new Bundle().PutString("NameScreen", screenName);
            }

        }

        /// <summary>
        /// Logs the event channel.
        /// </summary>
        /// <param name="channel">Channel.</param>
        public void LogChannel(Channel channel)
        {
            var bundle = new Bundle();

            // Delegates to LogCategory once for each category of the channel. A channel with an
            // empty Categories collection leads to no calls.
            foreach (var categorySelected in channel.Categories)
            {
                LogCategory(categorySelected);
            }
        }

        
        public void LogTunemoji(TuneMoji tunemoji)
        {
     
             // The action is an anonymous object serialized to JSON. Its date is DateTime.Now in
             // device-local time, and it includes the userId and countryCode current at the time
             // of the call.
             mTracker.Send(new HitBuilders.EventBuilder().SetCategory("tunemoji").SetAction(JsonConvert.SerializeObject(new {
                date = DateTime.Now, TunemojiId = tunemoji.id, TunemojiName = tunemoji.title, userId=userId, countryCode=countryCode
             })).Build());   
        }
        /// <summary>
        /// Logs the event post.
        /// </summary>
        /// <param name="post">Post.</param>
        public void LogPost(PostBase post)
        {
            var bundle = new Bundle();
        }

        /// <summary>
        /// Logs the event category.
        /// </summary>
        /// <param name="category">Category.</param>
        public void LogCategory(Category category)
        {
            var bundle = new Bundle();
        }

        /// <summary>
        /// Logs the event search.
        /// </summary>
        /// <param name="text">Text.</param>
        public void LogSearch(string text)
        {
            var bundle = new Bundle();
        }

        /// <summary>
        /// Sets the userId.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void SetUserId(string id)
        {
            userId = id;
        }

        /// <summary>
        /// Sets the countryCode.
        /// </summary>
        /// <param name="countryCode">countryCode.</param>
        public void SetCountryCode(string countryCode)
        {
            this.countryCode = countryCode;
        }

        /// <summary>
        /// Logs the Track Play event.
        /// </summary>
        /// <param name="playTrack">Element to save in analytics.</param>
        public void LogTrackPlay(PlayTrackAnalytics playTrack)
        {
            if (playTrack != null)
            {

                // A null playTrack is skipped without sending anything. Otherwise the whole object
                // is serialized as the action under the playlist_play category.
                mTracker.Send(new HitBuilders.EventBuilder().SetCategory("playlist_play").SetAction(JsonConvert.SerializeObject(playTrack)).Build());
            }
        }

        /// <summary>
        /// Set the UserId and CountryCode obtained from ConfirmationPage.
        /// The <see cref="AnalyticsManager"/> requires the UserId to be set first.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <param name="countryCode">Country code.</param>
        public void SetInfo(string userId, string countryCode = null)
        {
            SetUserId(userId);
            // Called with one argument, this overwrites any earlier country code with null.
            SetCountryCode(countryCode);
        }

        public void LogTimestamp(string url, string request, int index, DateTime startTime) {
            // An index of 0 returns before any work, so neither timing nor network data is
            // gathered for it.
            if (index == 0) 
            {
                return;
            }

            string timeElapsed = analyticsHelper.GetTimeElapsedInMS(startTime, index);
            string status = analyticsHelper.GetStatus(index);
            string connectionType = "";
            TelephonyManager mTelephonyManager = (TelephonyManager)this.context.GetSystemService(Context.TelephonyService);
            NetworkType network = mTelephonyManager.NetworkType;
            // Only three network types get a generation label. Any other type falls back to its
            // enum name, so NetworkType.Umts is sent as "Umts".
            switch (network)
            {
                //2G
                case NetworkType.Iden:
                    connectionType = "2G";
                    break;

                //3G
                case NetworkType.Hspap:
                    connectionType = "3G";
                    break;

                //4G
                case NetworkType.Lte:
                    connectionType = "4G";
                    break;

                default:
                    connectionType = mTelephonyManager.NetworkType.ToString();
                    break;
            }

            // Resolved through the XLabs container on every call, so IAuxiliarMethods must be
            // registered before the first timestamp is logged.
            string version = XLabs.Ioc.Resolver.Resolve<IAuxiliarMethods>().CurrentVersion;

            // The request argument is stored under the currentTime key, and initDateEvent is the
            // helper's current time when the hit is built.
            mTracker.Send(new HitBuilders.EventBuilder().SetCategory("debug_time").SetAction(JsonConvert.SerializeObject(new {
                initDateEvent = analyticsHelper.GetCurrentTime(),
                elapsedTime = timeElapsed,
                UserID = userId,
                urlRequest = url,
                currentTime = request,
                deviceModel = Android.OS.Build.Model,
                OS = Android.OS.Build.VERSION.Release,
                hasConnection = XLabs.Platform.Services.Reachability.InternetConnectionStatus().ToString(),
                connectionType = connectionType,
                appVersion = version
            })).Build());   
        }
    }
    /// <summary>
    /// Xamarin turns these attributes into a manifest service entry with an intent filter on the
    /// Firebase messaging event action.
    /// </summary>
    [Android.App.Service]
    [Android.App.IntentFilter (new string[] {"com.google.firebase.MESSAGING_EVENT"})]
    public class MessagingService {
        public MessagingService() {
        }
    }
    /// <summary>
    /// Same registration as above, but filtered on the Firebase instance-id event action.
    /// </summary>
    [Android.App.Service]
    [Android.App.IntentFilter (new string[] {"com.google.firebase.INSTANCE_ID_EVENT"})]
    public class MessagingIdService {
        public MessagingIdService() {
        }
    }
}
