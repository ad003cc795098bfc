// Stands in for Android.Content (Context, Intent, SharedPreferences, services and receivers), Android.Content.PM,
// Android.Content.Res, Android.Preferences, Android.Database and Android.Net.Uri as the droid code uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string TelephonyService = "phone";
        static readonly Dictionary<Type, App.Service> services = new Dictionary<Type, App.Service>();
        static readonly Dictionary<IServiceConnection, Intent> connections = new Dictionary<IServiceConnection, Intent>();
        static readonly List<Tuple<BroadcastReceiver, IntentFilter>> receivers = new List<Tuple<BroadcastReceiver, IntentFilter>>();
        static readonly Res.Resources resources = new Res.Resources();

        public virtual Context ApplicationContext
        {
            get { return App.Application.Context; }
        }

        public Res.AssetManager Assets
        {
            get { return new Res.AssetManager(); }
        }

        public virtual Res.Resources Resources
        {
            get { return resources; }
        }

        public PM.PackageManager PackageManager
        {
            get { return new PM.PackageManager(); }
        }

        public string PackageName
        {
            // The name is fixed here; on Android it is the package name from the app's manifest.
            get { return "com.selvavik.app"; }
        }

        public ContentResolver ContentResolver
        {
            get { return new ContentResolver(); }
        }

        /// <summary>
        /// Only these five names give an object, a new one on each call, and any other name gives
        /// null. Android serves many more service names.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService:
                    return new Views.LayoutInflater(this);
                case InputMethodService:
                    return new Views.InputMethods.InputMethodManager();
                case DownloadService:
                    return new App.DownloadManager();
                case TelephonyService:
                    return new Telephony.TelephonyManager();
                case AudioService:
                    return new Media.AudioManager();
            }
            return null;
        }

        public string GetString(int resId)
        {
            return AppResources.GetString(resId);
        }

        /// <summary>
        /// Only records the intent in Shell.StartedActivities. Android would launch the activity,
        /// or throw ActivityNotFoundException when nothing handles the intent.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            Shell.StartedActivities.Add(intent);
        }

        /// <summary>Creates the service once (OnCreate), then OnBind, and hands the binder to the connection on the UI queue.</summary>
        public bool BindService(Intent service, IServiceConnection connection, Bind flags)
        {
            // The flags are ignored, so a missing service is always created; Android creates one
            // on bind only with Bind.AutoCreate. OnBind also runs on every bind here, while
            // Android calls it once and reuses the binder.
            var instance = ServiceFor(service);
            lock (services)
            {
                connections[connection] = service;
            }
            var binder = instance.OnBind(service);
            UiThread.Post(() => connection.OnServiceConnected(new ComponentName(PackageName, service.Component), binder));
            return true;
        }

        /// <summary>Forgets the connection; when no other is bound to the service, OnUnbind then OnDestroy (it runs only while bound).</summary>
        public void UnbindService(IServiceConnection connection)
        {
            Intent service;
            App.Service instance;
            lock (services)
            {
                if (!connections.TryGetValue(connection, out service))
                {
                    throw new Java.Lang.IllegalArgumentException("Service not registered: " + connection);
                }
                connections.Remove(connection);
                if (connections.Values.Any(i => i.ComponentType == service.ComponentType))
                {
                    return;
                }
                instance = services[service.ComponentType];
                services.Remove(service.ComponentType);
            }
            instance.OnUnbind(service);
            instance.OnDestroy();
        }

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
            {
                receivers.Add(Tuple.Create(receiver, filter));
            }
            // Always null. Android returns the last sticky broadcast that matches the filter, if
            // there is one.
            return null;
        }

        public void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (receivers)
            {
                // Receivers are matched on the action alone. Android's filters also test
                // categories and data.
                targets = receivers.Where(r => r.Item2.Actions.Contains(intent.Action)).Select(r => r.Item1).ToList();
            }
            foreach (var receiver in targets)
            {
                UiThread.Post(() => receiver.OnReceive(this, intent));
            }
        }

        public PM.Permission CheckCallingOrSelfPermission(string permission)
        {
            // Every permission is granted here. Android answers from the permissions the app
            // holds.
            return PM.Permission.Granted;
        }

        static App.Service ServiceFor(Intent intent)
        {
            lock (services)
            {
                App.Service instance;
                if (!services.TryGetValue(intent.ComponentType, out instance))
                {
                    instance = (App.Service)Activator.CreateInstance(intent.ComponentType);
                    services[intent.ComponentType] = instance;
                    instance.OnCreate();
                }
                return instance;
            }
        }
    }

    public class ContextWrapper : Context
    {
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        NewTask = 268435456,
        ResetTaskIfNeeded = 2097152
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className)
        {
            PackageName = package;
            ClassName = className;
        }

        public string PackageName { get; }

        public string ClassName { get; }
    }

    public interface IServiceConnection : Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action)
        {
            Actions.Add(action);
        }

        public IList<string> Actions { get; } = new List<string>();
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
    }

    public interface IDialogInterface : Runtime.IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public interface IDialogInterfaceOnCancelListener : Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }

        public Net.Uri Data { get; set; }

        public string DataString
        {
            get { return Data?.ToString(); }
        }

        public string Scheme
        {
            get { return Data?.Scheme; }
        }

        public string Type { get; set; }

        public string Package { get; set; }

        public ActivityFlags Flags { get; set; }

        public Type ComponentType { get; }

        public string Component
        {
            get { return ComponentType?.FullName; }
        }

        public Bundle Extras { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetPackage(string package)
        {
            Package = package;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            return Put(name, value);
        }

        public Intent PutExtra(string name, string[] value)
        {
            return Put(name, value);
        }

        public Intent PutExtra(string name, long value)
        {
            return Put(name, value);
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            return Put(name, value);
        }

        public long GetLongExtra(string name, long defaultValue)
        {
            return Extras == null ? defaultValue : Extras.GetLong(name, defaultValue);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public override string ToString()
        {
            return "Intent { act=" + Action + " dat=" + DataString + " typ=" + Type + " pkg=" + Package + " cmp=" + Component + " }";
        }

        Intent Put(string name, object value)
        {
            (Extras = Extras ?? new Bundle()).Put(name, value);
            return this;
        }
    }

    public interface ISharedPreferences : Runtime.IJavaObject
    {
        ISharedPreferencesEditor Edit();

        int GetInt(string key, int defValue);

        bool GetBoolean(string key, bool defValue);

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutString(string key, string value);

        void Apply();

        bool Commit();
    }

    /// <summary>Preferences kept in memory for the life of the process, one store per name.</summary>
    public sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> stores = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static SharedPreferences Get(string name)
        {
            lock (stores)
            {
                SharedPreferences store;
                if (!stores.TryGetValue(name, out store))
                {
                    store = new SharedPreferences();
                    stores[name] = store;
                }
                return store;
            }
        }

        /// <summary>Forgets every store (a fresh install).</summary>
        public static void Reset()
        {
            lock (stores)
            {
                stores.Clear();
            }
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public int GetInt(string key, int defValue)
        {
            return Read(key, defValue);
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Read(key, defValue);
        }

        public string GetString(string key, string defValue)
        {
            return Read(key, defValue);
        }

        T Read<T>(string key, T defValue)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(key, out value) ? (T)value : defValue;
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences store;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            public Editor(SharedPreferences store)
            {
                this.store = store;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                // A null value is stored as null, so GetString then gives null instead of the
                // default. On Android a null value removes the key.
                changes[key] = value;
                return this;
            }

            public void Apply()
            {
                Commit();
            }

            public bool Commit()
            {
                lock (store.values)
                {
                    foreach (var change in changes)
                    {
                        store.values[change.Key] = change.Value;
                    }
                }
                return true;
            }
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Always null, whatever the uri. Android returns a cursor for a query that its
            // provider answers.
            return null;
        }
    }

    public static class ContentUris
    {
        public static Net.Uri WithAppendedId(Net.Uri contentUri, long id)
        {
            return Net.Uri.Parse(contentUri + "/" + id);
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        Sensor = 4,
        SensorLandscape = 6,
        FullSensor = 10
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum LaunchMode
    {
        SingleTask = 2
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureCameraFront = "android.hardware.camera.front";

        public bool HasSystemFeature(string name)
        {
            // No feature is ever reported. Android answers from the device's hardware.
            return false;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Gives the same fixed version for any package name. Android reads an installed
            // package's version from its manifest and throws NameNotFoundException for an unknown
            // package.
            return new PackageInfo();
        }

        /// <summary>Only the app itself is installed on the stand-in device.</summary>
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            // Throws for every name, the app's own included. Android returns the info of any
            // installed package.
            throw new NameNotFoundException(packageName);
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            // Always empty, so no intent resolves to an activity. Android lists the installed
            // activities that match.
            return new List<ResolveInfo>();
        }

        public class NameNotFoundException : Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName
        {
            get { return "1.0"; }
        }

        public int VersionCode
        {
            get { return 1; }
        }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Portrait = 1,
        Landscape = 2
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    /// <summary>The app's assets: the files the app copies to its output folder under Assets/.</summary>
    public class AssetManager : Java.Lang.Object
    {
        public System.IO.Stream Open(string fileName)
        {
            return System.IO.File.OpenRead(System.IO.Path.Combine(AppResources.Root, "Assets", fileName));
        }
    }

    public class Resources : Java.Lang.Object
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        public string GetString(int id)
        {
            return AppResources.GetString(id);
        }

        public string[] GetStringArray(int id)
        {
            return AppResources.GetStringArray(id);
        }

        public float GetDimension(int id)
        {
            // Every dimension is scaled by density. Android converts by the unit the value was
            // declared in: px stays as it is and sp also follows the font scale.
            return AppResources.GetDimension(id) * DisplayMetrics.Density;
        }

        public int GetDimensionPixelSize(int id)
        {
            // Truncates toward zero. Android rounds, and a nonzero size becomes at least one
            // pixel.
            return (int)GetDimension(id);
        }

        public Graphics.Drawables.Drawable GetDrawable(int id)
        {
            // Gives a new blank drawable for any id. Android loads the resource, and throws
            // NotFoundException for an unknown id.
            return new Graphics.Drawables.Drawable();
        }

        /// <summary>Looks the name up among the app's Resource constants ("drawable" -> Resource.Drawable); 0 for the framework's.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android")
            {
                return 0;
            }
            var kind = defType == "dimen" ? "Dimension" : defType == "anim" ? "Animation" : char.ToUpperInvariant(defType[0]) + defType.Substring(1);
            return AppResources.GetValue(kind, name);
        }

        public class NotFoundException : Util.AndroidException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Content.ISharedPreferences GetDefaultSharedPreferences(Content.Context context)
        {
            return Content.SharedPreferences.Get(context.PackageName + "_preferences");
        }
    }
}

namespace Android.Database
{
    public interface ICursor : Runtime.IJavaObject
    {
        int Count { get; }

        bool MoveToFirst();

        int GetColumnIndex(string columnName);

        int GetColumnIndexOrThrow(string columnName);

        int GetInt(int columnIndex);

        string GetString(int columnIndex);

        void Close();
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.AbsolutePath);
        }

        public string Scheme
        {
            get
            {
                var colon = text.IndexOf(':');
                return colon > 0 ? text.Substring(0, colon) : null;
            }
        }

        public string Authority
        {
            get { return Absolute?.Authority; }
        }

        public string Path
        {
            get { return Absolute != null ? System.Uri.UnescapeDataString(Absolute.AbsolutePath) : null; }
        }

        public IList<string> PathSegments
        {
            get { return (Path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        public string LastPathSegment
        {
            get { return PathSegments.LastOrDefault(); }
        }

        public override string ToString()
        {
            return text;
        }

        System.Uri Absolute
        {
            get
            {
                System.Uri uri;
                return System.Uri.TryCreate(text, UriKind.Absolute, out uri) ? uri : null;
            }
        }
    }
}
