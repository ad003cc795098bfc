// Stands in for Android.App (Activity with its lifecycle and content view, Application, Service, the manifest
// attributes, DownloadManager) and Android.OS (Bundle, Binder, Build, Environment).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        readonly Widget.FrameLayout decor;

        public Activity()
        {
            decor = new Widget.FrameLayout(this);
            decor.Id = AppResources.IdFor("content");
            decor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            decor.Attached = true;
            Window = new Window(decor);
        }

        public Intent Intent { get; set; }

        public Window Window { get; }

        public IWindowManager WindowManager
        {
            get { return new WindowManagerImpl(); }
        }

        public View CurrentFocus { get; internal set; }

        public ScreenOrientation RequestedOrientation { get; set; }

        public bool IsFinishing { get; private set; }

        public LayoutInflater LayoutInflater
        {
            get { return new LayoutInflater(this); }
        }

        public override Context ApplicationContext
        {
            get { return Application.Context; }
        }

        /// <summary>The window's content frame (android.R.id.content) that SetContentView fills.</summary>
        public ViewGroup ContentFrame
        {
            get { return decor; }
        }

        public void SetContentView(int layoutResId)
        {
            decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResId, decor, true);
        }

        public View FindViewById(int id)
        {
            return decor.FindViewById(id);
        }

        public void RunOnUiThread(Action action)
        {
            UiThread.Run(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action)
        {
            UiThread.Run(action.Run);
        }

        /// <summary>The other app (sign-in and the like) answers at once: Ok with the intent it was given, on the UI queue.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            Shell.StartedActivities.Add(intent);
            UiThread.Post(() => OnActivityResult(requestCode, Result.Ok, intent));
        }

        /// <summary>
        /// This stub only sets IsFinishing; in Android, finishing then takes the activity through
        /// OnPause, OnStop and OnDestroy.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        #region Host
        public void PerformCreate(Bundle savedInstanceState)
        {
            Shell.CurrentActivity = this;
            OnCreate(savedInstanceState);
            DispatchFragments(1);
        }

        public void PerformStart()
        {
            DispatchFragments(2);
        }

        public void PerformResume()
        {
            OnResume();
            DispatchFragments(3);
            Application.Resumed(this);
        }

        public void PerformPause()
        {
            DispatchFragments(2);
            OnPause();
        }

        public void PerformStop()
        {
            DispatchFragments(1);
        }

        public void PerformDestroy()
        {
            DispatchFragments(0);
            OnDestroy();
        }

        internal virtual void DispatchFragments(int state)
        {
        }

        public void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        public void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        #endregion

        sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay
            {
                get { return new Display(); }
            }
        }
    }

    public class Application : ContextWrapper
    {
        static readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();
        static Context context;

        public Application()
        {
            context = this;
        }

        public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : this()
        {
        }

        public static Context Context
        {
            get { return context ?? (context = new Application()); }
        }

        public virtual void OnCreate()
        {
        }

        /// <summary>The callbacks hear each activity resume (a new intent, such as a link, is read there).</summary>
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Add(callback);
        }

        internal static void Resumed(Activity activity)
        {
            foreach (var callback in callbacks.ToList())
            {
                callback.OnActivityResumed(activity);
            }
        }

        /// <summary>
        /// Only the resume callback exists here. Android's interface also reports created, started,
        /// paused, stopped, saved-state and destroyed.
        /// </summary>
        public interface IActivityLifecycleCallbacks : Runtime.IJavaObject
        {
            void OnActivityResumed(Activity activity);
        }
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent)
        {
            return false;
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// StartForeground and StopForeground do nothing in this stub. In Android, StartForeground
        /// makes the service a foreground service and shows the notification, and StopForeground
        /// takes it out of the foreground and can remove the notification.
        /// </summary>
        public void StartForeground(int id, Notification notification)
        {
        }

        public void StopForeground(bool removeNotification)
        {
        }
    }

    public class Notification : Java.Lang.Object
    {
    }

    /// <summary>A window above the activity: while showing it is listed by the shell, which prints and taps it first.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public View DecorView { get; protected set; }

        public bool Cancelable { get; set; } = true;

        public IDialogInterfaceOnCancelListener CancelListener { get; set; }

        public virtual void Show()
        {
            if (DecorView != null)
            {
                DecorView.Attached = true;
            }
            Shell.Dialogs.Add(this);
        }

        public virtual void Dismiss()
        {
            Shell.Dialogs.Remove(this);
        }

        public virtual void Cancel()
        {
            Dismiss();
            CancelListener?.OnCancel(this);
        }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    /// <summary>Downloads on a background thread into external storage, then broadcasts ActionDownloadComplete; queries answer the status.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ColumnStatus = "status";
        public const string ExtraDownloadId = "extra_download_id";
        const int StatusRunning = 2;
        const int StatusSuccessful = 8;
        const int StatusFailed = 16;
        static readonly System.Collections.Concurrent.ConcurrentDictionary<long, int> statuses = new System.Collections.Concurrent.ConcurrentDictionary<long, int>();
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
        static long nextId;

        public long Enqueue(Request request)
        {
            var id = System.Threading.Interlocked.Increment(ref nextId);
            statuses[id] = StatusRunning;
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var message = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, request.Uri.ToString());
                    foreach (var header in request.Headers)
                    {
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    var response = await client.SendAsync(message);
                    response.EnsureSuccessStatusCode();
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(request.Destination));
                    System.IO.File.WriteAllBytes(request.Destination, await response.Content.ReadAsByteArrayAsync());
                    statuses[id] = StatusSuccessful;
                }
                catch (Exception)
                {
                    statuses[id] = StatusFailed;
                }
                var done = new Intent(ActionDownloadComplete);
                done.PutExtra(ExtraDownloadId, id);
                Application.Context.SendBroadcast(done);
            });
            return id;
        }

        public Database.ICursor InvokeQuery(Query query)
        {
            int status;
            return new StatusCursor(query.Ids.Where(i => statuses.ContainsKey(i)).Select(i => statuses.TryGetValue(i, out status) ? status : StatusFailed).ToList());
        }

        public class Request : Java.Lang.Object
        {
            public Request(Net.Uri uri)
            {
                Uri = uri;
            }

            public Net.Uri Uri { get; }

            internal Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

            internal string Destination { get; private set; }

            public Request AddRequestHeader(string header, string value)
            {
                Headers[header] = value;
                return this;
            }

            /// <summary>
            /// The title is ignored here, whereas Android shows it in the download's notification.
            /// </summary>
            public Request SetTitle(string title)
            {
                return this;
            }

            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                Destination = System.IO.Path.Combine(global::Android.OS.Environment.GetExternalStoragePublicDirectory(dirType).Path, subPath);
                return this;
            }
        }

        public class Query : Java.Lang.Object
        {
            internal long[] Ids { get; private set; } = new long[0];

            public Query SetFilterById(params long[] ids)
            {
                Ids = ids;
                return this;
            }
        }

        sealed class StatusCursor : Java.Lang.Object, Database.ICursor
        {
            readonly List<int> rows;
            int row = -1;

            public StatusCursor(List<int> rows)
            {
                this.rows = rows;
            }

            public int Count
            {
                get { return rows.Count; }
            }

            public bool MoveToFirst()
            {
                row = 0;
                return rows.Count > 0;
            }

            public int GetColumnIndex(string columnName)
            {
                return columnName == ColumnStatus ? 0 : -1;
            }

            /// <summary>
            /// An unknown column gives -1 here; Android throws IllegalArgumentException.
            /// </summary>
            public int GetColumnIndexOrThrow(string columnName)
            {
                return GetColumnIndex(columnName);
            }

            /// <summary>
            /// The column index is ignored, and the status is returned for any column. Android
            /// reads the requested column.
            /// </summary>
            public int GetInt(int columnIndex)
            {
                return rows[row];
            }

            public string GetString(int columnIndex)
            {
                return rows[row].ToString();
            }

            public void Close()
            {
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }

        public string Icon { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public interface IParcelable : Runtime.IJavaObject
    {
    }

    public interface IBinder : Runtime.IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value)
        {
            Put(key, value);
        }

        public long GetLong(string key, long defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public string GetString(string key)
        {
            return Get<string>(key, null);
        }

        public Java.Lang.Object GetParcelable(string key)
        {
            return Get<Java.Lang.Object>(key, null);
        }

        public string[] GetStringArray(string key)
        {
            return Get<string[]>(key, null);
        }

        internal void Put(string key, object value)
        {
            values[key] = value;
        }

        T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        O = 26
    }

    public static class Build
    {
        /// <summary>
        /// These are fixed strings, whereas Android reports the values of the device it runs on.
        /// </summary>
        public const string Model = "Stand-in";
        public const string Fingerprint = "standin/device:8.0/OPR1/1:user/release-keys";
        public const string Serial = "0123456789";

        public static class VERSION
        {
            public const string Release = "8.0";

            /// <summary>
            /// This always reports O, so every SDK version check in the app takes the same branch,
            /// whatever the host.
            /// </summary>
            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.O; }
            }
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>The stand-in's shared storage: a folder under the system temp folder unless the host sets one.</summary>
        public static string StorageRoot { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-storage");

        public static Java.IO.File ExternalStorageDirectory
        {
            get { return new Java.IO.File(StorageRoot); }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(StorageRoot, type);
        }
    }
}
