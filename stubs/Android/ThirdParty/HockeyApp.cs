// Stands in for HockeySDK.Xamarin (crash reporting and custom events): registration and events go nowhere.
using System.Collections.Generic;

namespace HockeyApp
{
    public static class MetricsManager
    {
        public static void TrackEvent(string eventName, IDictionary<string, string> properties, IDictionary<string, double> measurements)
        {
        }
    }
}

namespace HockeyApp.Android
{
    public class CrashManagerListener : Java.Lang.Object
    {
        public virtual bool ShouldAutoUploadCrashes()
        {
            return false;
        }
    }

    public static class CrashManager
    {
        /// <summary>
        /// Does nothing here, whereas HockeySDK's CrashManager.Register installs the crash handler
        /// and looks for stored crash reports to send.
        /// </summary>
        public static void Register(global::Android.Content.Context context, string appIdentifier, CrashManagerListener listener)
        {
        }
    }
}

namespace HockeyApp.Android.Utils
{
    public static class HockeyLog
    {
        public static int LogLevel { get; set; }
    }
}
