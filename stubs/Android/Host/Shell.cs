// Stands in for the parts of the Android system UI the app reaches: the foreground activity, the dialog windows
// shown above it, the toasts shown, the intents handed to other apps (which the stand-in device does not have) and the
// result the app waits for from one of them.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Host
{
    public static class Shell
    {
        public static Activity CurrentActivity { get; set; }

        public static List<Dialog> Dialogs { get; } = new List<Dialog>();

        public static List<string> Toasts { get; } = new List<string>();

        /// <summary>The permissions the person allowed when the app asked (none on a phone just started).</summary>
        public static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();

        public static List<Intent> StartedActivities { get; } = new List<Intent>();

        /// <summary>The request code of a result the app waits for (a picture picked), until the host answers it.</summary>
        public static int? PendingRequest { get; set; }

        /// <summary>The window roots, bottom first: the activity's content frame, then each dialog shown.</summary>
        public static IList<View> Windows
        {
            get
            {
                var windows = new List<View>();
                if (CurrentActivity != null)
                {
                    windows.Add(CurrentActivity.ContentFrame);
                }
                windows.AddRange(Dialogs.Where(d => d.DecorView != null).Select(d => d.DecorView));
                return windows;
            }
        }

        public static void Reset()
        {
            CurrentActivity = null;
            Dialogs.Clear();
            Toasts.Clear();
            StartedActivities.Clear();
            PendingRequest = null;
            GrantedPermissions.Clear();
        }
    }
}
