// Stands in for Android.Media (MediaPlayer keeps its state only: nothing is decoded or heard), Android.Hardware
// (no camera), Android.Webkit (WebView records the url it loads and tells its client the page finished),
// Android.Telephony, Android.Provider, Android.Locations and Android.Text.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;

namespace Android.Media
{
    /// <summary>
    /// Keeps each player's state in fields and derives the position from the wall clock, so
    /// progress moves with no audio at all. A static count of playing players backs
    /// AudioManager.IsMusicActive.
    /// </summary>
    public class MediaPlayer : Java.Lang.Object
    {
        static int playing;
        IOnPreparedListener preparedListener;
        int position;
        DateTime startedAt;
        IOnCompletionListener completionListener;

        public event EventHandler Prepared;

        public event EventHandler Completion;

        public event EventHandler SeekComplete;

        public string DataSource { get; private set; }

        bool isPlaying;

        public bool IsPlaying
        {
            get
            {
                return isPlaying;
            }
            private set
            {
                if (isPlaying != value)
                {
                    System.Threading.Interlocked.Add(ref playing, value ? 1 : -1);
                }
                isPlaying = value;
            }
        }

        internal static bool AnyPlaying
        {
            get { return playing > 0; }
        }

        /// <summary>Where playback is: it moves on in real time while playing, up to the duration.</summary>
        public int CurrentPosition
        {
            get { return (int)Math.Min(Duration, position + (IsPlaying ? (DateTime.UtcNow - startedAt).TotalMilliseconds : 0)); }
        }

        /// <summary>Media is not decoded: every clip lasts three minutes.</summary>
        public int Duration
        {
            get { return DataSource == null ? 0 : 180000; }
        }

        /// <summary>Prepared at once; the prepared listener hears it on the UI queue, as from the real player's event loop.</summary>
        public static MediaPlayer Create(Context context, Net.Uri uri)
        {
            // Android's Create prepares synchronously and returns null on failure. This never
            // fails, and it raises Prepared later on the UI queue, so a listener set after Create
            // still hears it.
            var player = new MediaPlayer();
            player.DataSource = uri?.ToString();
            player.PrepareAsync();
            return player;
        }

        public void SetDataSource(string path)
        {
            DataSource = path;
        }

        public void Prepare()
        {
        }

        /// <summary>Ready on the next turn of the UI queue, as the real player reports asynchronously.</summary>
        public void PrepareAsync()
        {
            UiThread.Post(() =>
            {
                Prepared?.Invoke(this, EventArgs.Empty);
                preparedListener?.OnPrepared(this);
            });
        }

        public void Start()
        {
            // There are no state checks: Start works with no data source, after Stop or after
            // Release, where Android throws IllegalStateException. With no source, Duration is 0
            // and the position stays at 0.
            if (!IsPlaying)
            {
                startedAt = DateTime.UtcNow;
                IsPlaying = true;
            }
        }

        public void Pause()
        {
            position = CurrentPosition;
            IsPlaying = false;
        }

        public void Stop()
        {
            IsPlaying = false;
            position = 0;
        }

        public void Reset()
        {
            Stop();
            DataSource = null;
        }

        public void Release()
        {
            Reset();
        }

        public void SeekTo(int msec)
        {
            position = msec;
            startedAt = DateTime.UtcNow;
            // Raised before SeekTo returns; Android reports seek completion asynchronously.
            SeekComplete?.Invoke(this, EventArgs.Empty);
        }

        public void SetSurface(Views.Surface surface)
        {
        }

        public void SetOnPreparedListener(IOnPreparedListener listener)
        {
            preparedListener = listener;
        }

        public void SetOnCompletionListener(IOnCompletionListener listener)
        {
            completionListener = listener;
        }

        public void SetOnVideoSizeChangedListener(IOnVideoSizeChangedListener listener)
        {
        }

        /// <summary>The track plays to its end (the host's stand-in for time passing).</summary>
        public void Complete()
        {
            // Nothing calls this as time passes. Once 180000 ms have elapsed, CurrentPosition
            // stops there, but IsPlaying stays true until the host calls Complete.
            position = Duration;
            IsPlaying = false;
            Completion?.Invoke(this, EventArgs.Empty);
            completionListener?.OnCompletion(this);
        }

        public interface IOnPreparedListener : Runtime.IJavaObject
        {
            void OnPrepared(MediaPlayer mp);
        }

        public interface IOnCompletionListener : Runtime.IJavaObject
        {
            void OnCompletion(MediaPlayer mp);
        }

        public interface IOnVideoSizeChangedListener : Runtime.IJavaObject
        {
            void OnVideoSizeChanged(MediaPlayer mp, int width, int height);
        }
    }

    public class MediaMetadata : Java.Lang.Object
    {
    }

    /// <summary>No video is decoded: a thumbnail only for a file that exists.</summary>
    public static class ThumbnailUtils
    {
        public static Graphics.Bitmap CreateVideoThumbnail(string filePath, Provider.ThumbnailKind kind)
        {
            return System.IO.File.Exists(filePath) ? Graphics.BitmapFactory.DecodeFile(filePath) : null;
        }
    }

    public class AudioManager : Java.Lang.Object
    {
        /// <summary>
        /// This counts only this process's players, while Android's IsMusicActive reports music
        /// from any app.
        /// </summary>
        public bool IsMusicActive
        {
            get { return MediaPlayer.AnyPlaying; }
        }
    }

    public enum AudioSource
    {
        Camcorder = 5
    }

    public enum VideoSource
    {
        Camera = 1
    }

    public enum CamcorderQuality
    {
        High = 1
    }

    public class CamcorderProfile : Java.Lang.Object
    {
        public static CamcorderProfile Get(CamcorderQuality quality)
        {
            return new CamcorderProfile();
        }
    }

    /// <summary>
    /// Every call is ignored, so nothing is recorded and no file appears at the output path.
    /// </summary>
    public class MediaRecorder : Java.Lang.Object
    {
        public void SetCamera(Hardware.Camera camera)
        {
        }

        public void SetAudioSource(AudioSource audioSource)
        {
        }

        public void SetVideoSource(VideoSource videoSource)
        {
        }

        public void SetProfile(CamcorderProfile profile)
        {
        }

        public void SetOutputFile(string path)
        {
        }

        public void SetOrientationHint(int degrees)
        {
        }

        public void SetPreviewDisplay(Views.Surface surface)
        {
        }

        public void Prepare()
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Reset()
        {
        }

        public void Release()
        {
        }
    }

    public enum Orientation
    {
        Normal = 1
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        public ExifInterface(string filename)
        {
        }

        public int GetAttributeInt(string tag, int defaultValue)
        {
            return defaultValue;
        }
    }
}

namespace Android.Hardware
{
    /// <summary>The stand-in device has no camera: Open throws as Android does when none is available.</summary>
    public class Camera : Java.Lang.Object
    {
        public static Camera Open(int cameraId)
        {
            throw new Java.Lang.RuntimeException("Fail to connect to camera service");
        }

        public void SetPreviewDisplay(Views.ISurfaceHolder holder)
        {
        }

        public void Lock()
        {
        }

        public void Unlock()
        {
        }

        public void StartPreview()
        {
        }

        public void StopPreview()
        {
        }

        public void Release()
        {
        }

        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
        }

        public interface IShutterCallback : Runtime.IJavaObject
        {
        }

        public interface IPictureCallback : Runtime.IJavaObject
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Widget.AbsoluteLayout
    {
        WebViewClient client;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        /// <summary>Records the url; the client hears the page start and finish on the UI queue (nothing is fetched).</summary>
        public void LoadUrl(string url)
        {
            Url = url;
            // OnPageStarted runs inside LoadUrl here, before it returns, while Android calls it
            // later. No error callback is ever raised.
            client?.OnPageStarted(this, url, null);
            UiThread.Post(() => client?.OnPageFinished(this, url));
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }

        public bool AllowFileAccessFromFileURLs { get; set; }

        public bool AllowUniversalAccessFromFileURLs { get; set; }

        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 8.0; Stand-in)";
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Graphics.Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
        }
    }

    public interface IWebResourceRequest : Runtime.IJavaObject
    {
    }

    public class WebResourceError : Java.Lang.Object
    {
    }

    public class WebResourceResponse : Java.Lang.Object
    {
    }
}

namespace Android.Telephony
{
    public enum NetworkType
    {
        Iden = 11,
        Lte = 13,
        Hspap = 15
    }

    public class TelephonyManager : Java.Lang.Object
    {
        public NetworkType NetworkType
        {
            get { return NetworkType.Lte; }
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>Great-circle distance in metres.</summary>
        public float DistanceTo(Location dest)
        {
            const double radius = 6371000;
            var lat1 = Latitude * Math.PI / 180;
            var lat2 = dest.Latitude * Math.PI / 180;
            var dLat = lat2 - lat1;
            var dLon = (dest.Longitude - Longitude) * Math.PI / 180;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // This uses a sphere of radius 6371 km, while Android measures on the WGS84 ellipsoid.
            // One degree of latitude at the equator gives about 111195 m here and about 110574 m
            // on Android.
            return (float)(radius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class MediaColumns
        {
            public const string Data = "_data";
        }

        public static class Images
        {
            public static class Media
            {
                public static readonly Net.Uri ExternalContentUri = Net.Uri.Parse("content://media/external/images/media");

                public static Graphics.Bitmap GetBitmap(ContentResolver cr, Net.Uri url)
                {
                    // The resolver and url are ignored: every call decodes the same fixed one-byte
                    // array, where Android opens the stream of the uri.
                    return Graphics.BitmapFactory.DecodeByteArray(new byte[] { 1 }, 0, 1);
                }

                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                }
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static readonly Net.Uri ExternalContentUri = Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Audio
        {
            public static class Media
            {
                public static readonly Net.Uri ExternalContentUri = Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }

    public enum ThumbnailKind
    {
        MiniKind = 1
    }

    public static class Telephony
    {
        public static class Sms
        {
            /// <summary>The stand-in device has no SMS app.</summary>
            public static string GetDefaultSmsPackage(Context context)
            {
                return null;
            }
        }
    }

    public static class DocumentsContract
    {
        public static bool IsDocumentUri(Context context, Net.Uri uri)
        {
            return uri != null && uri.Scheme == "content" && uri.Path != null && uri.Path.Contains("/document/");
        }

        public static string GetDocumentId(Net.Uri documentUri)
        {
            return documentUri.LastPathSegment;
        }
    }
}

namespace Android.Text
{
    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;

        public SpannableString(string source)
        {
            text = source ?? string.Empty;
        }

        public int Length()
        {
            return text.Length;
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public override string ToString()
        {
            return text;
        }
    }

    [Flags]
    public enum SpanTypes
    {
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(SpannableString editable)
        {
            Editable = editable;
        }

        public SpannableString Editable { get; }
    }

    public static class TextUtils
    {
        public static bool Equals(string a, string b)
        {
            return a == b;
        }
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Graphics.Color color)
        {
            Color = color;
        }

        public Graphics.Color Color { get; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : Runtime.IJavaObject
    {
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        WebUrls = 1,
        All = 15
    }

    public static class Linkify
    {
        public static bool AddLinks(Widget.TextView text, MatchOptions mask)
        {
            // Adds no links and ignores the mask; the result only tells whether the text contains
            // http.
            return text.Text.Contains("http");
        }
    }
}
