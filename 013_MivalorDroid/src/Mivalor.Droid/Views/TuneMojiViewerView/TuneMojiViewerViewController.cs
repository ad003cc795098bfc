/*
 * Shows one TuneMoji video in a support-library fragment, saves a copy of that video to external
 * storage, and shares it to a messaging app picked by a button. The caller passes the item through
 * LoadTuneMoji before the view is built. OnCreateView builds the wrapper view from virtual layout
 * and button-visibility hooks, and OnViewCreated wires the video player, starts the download and
 * subscribes ShareUrl to the share service. A button press records the chosen target in
 * buttonClicked and asks the share service for a link. When OnUrlBuilded delivers the URL,
 * ShareUrl pairs it with the saved file in localPath to build an intent, and OnDestroyView
 * detaches the handler, stops playback, cancels the download and raises OnClose.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Services.Analytics;
using Bellalix.Services.ShareService;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using IO.Branch.Indexing;
using Java.IO;
using Java.Lang;
using Mivalor.Droid.CustomControls.Players;
using Mivalor.Droid.Views.TuneMojiViewerView;
using Mivalor.ViewControllers.TuneMojiViewer;
using XLabs.Ioc;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Object = Java.Lang.Object;

namespace Mivalor.Droid.ViewControllers.TuneMojiViewerViewController
{
    /// <summary>
    /// Subclasses can change the layout, the optional Kik and Line buttons, the share text and the
    /// Kik URL through the protected virtual methods. The base class uses the TuneMojiViewerJoin
    /// layout and hides both optional buttons.
    /// </summary>
    public class TuneMojiViewerViewController : Android.Support.V4.App.Fragment, ITuneMojiViewerViewController
    {
        View view;
        TuneMojiViewerView tuneMojiViewerView;
        VideoPlayerController videoPlayerController;
        /// <summary>
        /// Set by LoadTuneMoji. OnViewCreated and the button handler dereference it and its video,
        /// so it must be set before the view is created.
        /// </summary>
        TuneMoji tuneMoji;
        IShareService shareService;
        IUserDialogs userDialogs;
        protected ILocalize localize;
        readonly IAnalyticsManager analyticsManager;
        /// <summary>
        /// Target of the last button press. ShareUrl branches on it when the built URL arrives, so
        /// the press must come before the URL.
        /// </summary>
        ButtonClicked buttonClicked;
        /// <summary>
        /// A new client is created for each view in OnViewCreated and cancelled in OnDestroyView,
        /// so cancelling only affects this fragment's download.
        /// </summary>
        WebClient webClient;
        /// <summary>
        /// Path of the saved video. It stays null until a download succeeds and storage permission
        /// is granted, and ShareUrl does nothing while it is empty.
        /// </summary>
        string localPath;
        EventHandler onClose;
        /// <summary>
        /// ShowKikInPlayStore opens this URL when the Kik URL cannot be resolved. The second
        /// constant is tried if no activity handles this one.
        /// </summary>
        private static string KIK_MESSENGER_PLAY_STORE_URL = "market://details?id=kik.android";
        private static string KIK_MESSENGER_PLAY_STORE_WEB_URL = "market://details?id=kik.android";

        /// <summary>
        /// Explicit interface event backed by onClose, so subscribers reach it only through
        /// ITuneMojiViewerViewController. CloseTunemojiPlayerEvent raises it.
        /// </summary>
        event EventHandler ITuneMojiViewerViewController.OnClose
        {
            add { onClose += value; }
            remove { onClose -= value; }
        }

        public TuneMojiViewerViewController(IShareService shareService, IUserDialogs userDialogs, ILocalize localize)
        {
            this.shareService = shareService;
            this.userDialogs = userDialogs;
            this.localize = localize;
            // The analytics manager comes from the XLabs container rather than from a constructor
            // argument. It must be registered there before this fragment is constructed.
            this.analyticsManager = Resolver.Resolve<IAnalyticsManager>();
        }

        /// <summary>
        /// Must run before OnViewCreated, because that method reads tuneMoji.video for the player
        /// and the download.
        /// </summary>
        public void LoadTuneMoji(TuneMoji tuneMoji)
        {    
            analyticsManager.LogTunemoji(tuneMoji);
            this.tuneMoji = tuneMoji;

            if (DroidApplication.viewPlayer != null)
            {
                DroidApplication.viewPlayer.CheckStatusAndDismissPlayerIfNeeded();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(this.GetViewId(), container, false);
            // The visibility hooks are read only once, here, so an override decides its buttons at
            // view inflation time.
            tuneMojiViewerView = new TuneMojiViewerView(view, this.KikButtonVisible(), this.LineButtonVisible());

            return view;
        }

        /// <summary>
        /// Layout resource inflated by OnCreateView. It must contain whatever TuneMojiViewerView
        /// looks up, including the videoView used in OnViewCreated.
        /// </summary>
        protected virtual int GetViewId()
        {
            return Resource.Layout.TuneMojiViewerJoin;
        }

        protected virtual bool KikButtonVisible()
        {
            return false;
        }

        protected virtual bool LineButtonVisible()
        {
            return false;
        }

        protected virtual string GetShareText()
        {
            // The localized CheckItIn format receives the app label as its argument. ShareUrl
            // places this text before the shared URL, separated by a space.
            return string.Format(localize.GetString("CheckItIn"), "Mivalor By Northwind");
        }

        protected virtual string BuildKikUrl(string uriToShare)
        {
            // Builds a kik-share query string by plain concatenation. app_name is already
            // percent-encoded, and the icon is the join drawable compressed to JPEG and
            // base64-encoded behind an already encoded prefix. uriToShare is appended as it is. If
            // the drawable is not a BitmapDrawable the encoded icon is null, which C# concatenates
            // as nothing.
            string title = "LikwidbyNorthwind";
            string appName = "Mivalor%20by%20Northwind";
            string appPackage = "tv.seldaren.fenlafenbyjoin";
            string referer = "tv.seldaren.fenlafenbyjoin";
            Drawable icon = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.join);
            string encodedIcon = this.GenerateEncodedForImage(icon);
            return "kik-share://kik.com/send/article?app_name=" + appName
                + "&app_pkg=" + appPackage
                + "&icon_url=data%3Aimage%2Fjpg%3Bbase64%2C" + encodedIcon
                + "&referer=" + referer
                + "&forwardable=1&disallow_save=0&url=" + uriToShare
                + "&title=" + title;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            webClient = new WebClient();
            // Player setup runs on the current activity's UI thread because it touches the view's
            // texture view.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                var videoUrl = Android.Net.Uri.Parse(this.tuneMoji.video.url);
                // A missing dimension becomes 0. For example, a video with width 640 and no height
                // passes 640 and 0 to the controller.
                int width = this.tuneMoji.video.width.HasValue ? Convert.ToInt32(this.tuneMoji.video.width) : 0;
                int height = this.tuneMoji.video.height.HasValue ? Convert.ToInt32(this.tuneMoji.video.height) : 0;
                this.videoPlayerController = new VideoPlayerController(null, tuneMojiViewerView.videoView, videoUrl, width, height);
                // The controller is registered as the texture view's surface listener, so it is
                // told when the surface it plays into becomes available.
                this.tuneMojiViewerView.videoView.SurfaceTextureListener = this.videoPlayerController;
                // Removing before adding keeps exactly one subscription if the view is created
                // again for this fragment, so ShareUrl runs once per built URL.
                shareService.OnUrlBuilded -= ShareUrl;
                this.shareService.OnUrlBuilded += ShareUrl;
            });
            webClient.DownloadDataCompleted += async (object sender, DownloadDataCompletedEventArgs e) =>
            {
                // A cancelled or failed download leaves localPath unset, which keeps sharing
                // disabled.
                if (e.Cancelled == false && e.Error == null)
                {
                    var result = e.Result;
                    // Storage permission is checked, requested if missing, then checked again,
                    // because the user may deny the request. Only a grant leads to a write.
                    if (ContextCompat.CheckSelfPermission(DroidApplication.currentActivity, Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                    {
                        await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    }

                    if (ContextCompat.CheckSelfPermission(DroidApplication.currentActivity, Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted)
                    {
                        byte[] data = result;
                        // The folder and file name are fixed, so each download overwrites the
                        // previous video and localPath points at the latest saved item.
                        string filename = "downloaded.mp4";
                        File folder = new File(Android.OS.Environment.ExternalStorageDirectory.Path + "/" + "downloadedTuneMojis");
                        if (!folder.Exists())
                        {
                            folder.Mkdirs();
                        }
                        this.localPath = System.IO.Path.Combine(folder.Path, filename);
                        System.IO.File.WriteAllBytes(localPath, data); // writes to local storage
                    }
                }
            };
            // Starts the download without awaiting it. The returned bytes are not used here, and
            // localPath is set only by the DownloadDataCompleted handler above.
            Task.Run(async () =>
            {
                var rt = await webClient.DownloadDataTaskAsync(this.tuneMoji.video.url);
                return rt;
            });

            // Stores the pressed button for ShareUrl, then asks the share service for a link. The
            // last ShareLink argument is true only for LinkButton, and every other argument is the
            // same for each button.
            this.tuneMojiViewerView.OnButtonClick += (object sender, ButtonClicked buttonClicked) =>
            {
                this.buttonClicked = buttonClicked;
                if (buttonClicked == ButtonClicked.LinkButton)
                {
                    this.shareService.ShareLink("-2", this.tuneMoji.id.ToString(), null, this.tuneMoji.image.url, this.tuneMoji.title, true);
                    return;
                }
                this.shareService.ShareLink("-2", this.tuneMoji.id.ToString(), null, this.tuneMoji.image.url, this.tuneMoji.title, false);
            };
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Handles the URL delivered by OnUrlBuilded. Nothing happens until the video has been
        /// saved, or for LinkButton and any other button without a branch below. Each app branch
        /// checks that its package is installed and otherwise shows the NotInstalledShareApp alert.
        /// </summary>
        private void ShareUrl(object sender, string uriToShare)
        {
            if (!string.IsNullOrEmpty(this.localPath))
            {
                if (this.buttonClicked == ButtonClicked.FacebookButton)
                {
                    if (IsMessengerAvailable())
                    {
                        var intent = new Intent();
                        intent.SetAction(Intent.ActionSend);
                        intent.SetType("text/plain");
                        intent.SetPackage("com.facebook.orca");
                        string text = GetShareText();
                        intent.PutExtra(Intent.ExtraText, text + " " + uriToShare);
                        intent.PutExtra(Intent.ExtraSubject, "Video");
                        var file = new File((this.localPath));
                        intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));
                        intent.SetType("video/*");
                        // Grants the receiving app read access to the attached file URI.
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        // If the installed package has no activity for this send, the error is
                        // only written to the console.
                        try
                        {
                            DroidApplication.currentActivity.StartActivity(intent);
                        }
                        catch (ActivityNotFoundException e)
                        {
                            System.Console.Write(e.Message);
                        }
                    }
                    else
                    {
                        userDialogs.Alert(localize.GetString("NotInstalledShareApp"), null, null, null);
                    }
                }
                else if (this.buttonClicked == ButtonClicked.MessageButton)
                {
                    // From KitKat on, the default SMS app is targeted directly. If none is set, no
                    // package is applied and the system resolves the intent.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                    {
                        string defaultSmsPackageName = Telephony.Sms.GetDefaultSmsPackage(DroidApplication.currentActivity);
                        var intent = new Intent();
                        intent.SetAction(Intent.ActionSend);
                        intent.SetType("text/plain");
                        string text = GetShareText();
                        intent.PutExtra(Intent.ExtraText, text + " " + uriToShare);
                        intent.PutExtra(Intent.ExtraSubject, "Video");
                        var file = new File((this.localPath));
                        intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));
                        intent.SetType("video/*");
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        if (defaultSmsPackageName != null)
                        {
                            intent.SetPackage(defaultSmsPackageName);
                        }
                        DroidApplication.currentActivity.StartActivity(intent);
                    }
                    else
                    {
                        // Before KitKat, an sms: view intent is used instead of a send intent,
                        // carrying the same text and file extras.
                        var intent = new Intent();
                        intent.SetAction(Intent.ActionView);
                        intent.SetData(Android.Net.Uri.Parse("sms:"));
                        string text = GetShareText();
                        intent.PutExtra(Intent.ExtraText, text + " " + uriToShare);
                        intent.PutExtra(Intent.ExtraSubject, "Video");
                        var file = new File((this.localPath));
                        intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));
                        intent.SetType("video/*");
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        DroidApplication.currentActivity.StartActivity(intent);
                    }
                }
                else if (this.buttonClicked == ButtonClicked.LineButton)
                {
                    if (IsLineAvailable())
                    {
                        var intent = new Intent();
                        intent.SetAction(Intent.ActionSend);
                        intent.SetType("text/plain");
                        intent.SetPackage("jp.naver.line.android");
                        string text = GetShareText();
                        intent.PutExtra(Intent.ExtraText, text + " " + uriToShare);
                        intent.PutExtra(Intent.ExtraSubject, "Video");
                        var file = new File((this.localPath));
                        intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));
                        intent.SetType("video/*");
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        try
                        {
                            DroidApplication.currentActivity.StartActivity(intent);
                        }
                        catch (ActivityNotFoundException e)
                        {
                            System.Console.Write(e.Message);
                        }
                    }
                    else
                    {
                        userDialogs.Alert(localize.GetString("NotInstalledShareApp"), null, null, null);
                    }
                }
                else if (this.buttonClicked == ButtonClicked.WhatsappButton)
                {
                    if (IsWhatsappAvailable())
                    {
                        var intent = new Intent();
                        intent.SetAction(Intent.ActionSend);
                        intent.SetType("text/plain");
                        intent.SetPackage("com.whatsapp");
                        string text = GetShareText();
                        intent.PutExtra(Intent.ExtraText, text + " " + uriToShare);
                        intent.PutExtra(Intent.ExtraSubject, "Video");
                        var file = new File((this.localPath));
                        intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));
                        intent.SetType("video/*");
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        try
                        {
                            DroidApplication.currentActivity.StartActivity(intent);
                        }
                        catch (ActivityNotFoundException e)
                        {
                            System.Console.Write(e.Message);
                        }
                    }
                    else
                    {
                        userDialogs.Alert(localize.GetString("NotInstalledShareApp"), null, null, null);
                    }
                }
                else if (this.buttonClicked == ButtonClicked.KikButton)
                {
                    if (this.IsKikappAvailable())
                    {
                        // This target takes a URL rather than a send intent with a file, so only
                        // the shared link and the encoded icon reach it, not the file in
                        // localPath.
                        string kikUrl = this.BuildKikUrl(uriToShare);
                        this.SendKikMessage(Android.App.Application.Context, kikUrl);
                        return;
                    }
                    userDialogs.Alert(localize.GetString("NotInstalledShareApp"), null, null, null);
                }
            }
        }

        /// <summary>
        /// GetApplicationInfo throws NameNotFoundException when the package is not installed, so
        /// the catch turns absence into false. The three checks below follow the same pattern with
        /// their own package names.
        /// </summary>
        private bool IsMessengerAvailable()
        {
            try
            {
                DroidApplication.currentActivity.PackageManager.GetApplicationInfo("com.facebook.orca", 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                System.Console.Write(e.Message);
                return false;
            }
        }
        private bool IsWhatsappAvailable()
        {
            try
            {
                DroidApplication.currentActivity.PackageManager.GetApplicationInfo("com.whatsapp", 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                System.Console.Write(e.Message);
                return false;
            }
        }

        private bool IsLineAvailable()
        {
            try
            {
                DroidApplication.currentActivity.PackageManager.GetApplicationInfo("jp.naver.line.android", 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                System.Console.Write(e.Message);
                return false;
            }
        }
        private bool IsKikappAvailable()
        {
            try
            {
                DroidApplication.currentActivity.PackageManager.GetApplicationInfo("kik.android", 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                System.Console.Write(e.Message);
                return false;
            }
        }
        void ShowKikInPlayStore(Context context)
        {
            try
            {
                // Opens the store page through a view intent. If no activity handles that URI, the
                // fallback constant is tried.
                context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(KIK_MESSENGER_PLAY_STORE_URL)));
            }
            catch (ActivityNotFoundException e)
            {
                context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(KIK_MESSENGER_PLAY_STORE_WEB_URL)));
                System.Console.Write(e.Message);
            }
        }
        void OpenKikUrl(Context context, string url)
        {
            var intent = new Intent();
            intent.SetAction(Intent.ActionView);
            // NewTask is needed because SendKikMessage passes the application context, which is
            // not an activity.
            intent.AddFlags(
                            global::Android.Content.ActivityFlags.ResetTaskIfNeeded |
                            global::Android.Content.ActivityFlags.NewTask);
            intent.SetData(global::Android.Net.Uri.Parse(url));

            // Verify app exists - for incomplete app registrations
            if (this.CanLaunchIntent(context, intent))
            {
                context.StartActivity(intent);
            }
            else
            {
                // Presence of Kik installed app checks failed, send user to app store.
                ShowKikInPlayStore(context);
            }
        }

        /// <summary>
        /// Returns true when at least one activity resolves the intent, for example an installed
        /// app registered for kik-share URLs. Flags 0 means the query applies no filtering.
        /// </summary>
        bool CanLaunchIntent(Context context, Intent intent)
        {
            var resolveInfos = context.PackageManager.QueryIntentActivities(
                                   intent,
                                   0);
            return resolveInfos.Count > 0;
        }
        void SendKikMessage(Context context, string kikMessage)
        {
            OpenKikUrl(context, kikMessage);
        }

        /// <summary>
        /// Only bitmap-backed drawables can be encoded. Any other drawable, or null, yields null.
        /// </summary>
        protected string GenerateEncodedForImage(Drawable drawable)
        {
            if (drawable != null && drawable is BitmapDrawable)
            {
                var bitmapDrawable = (BitmapDrawable)drawable;
                Bitmap bitmap = bitmapDrawable.Bitmap;
                return this.GenerateEncodedForImage(bitmap);
            }
            return null;
        }
        public string GenerateEncodedForImage(Bitmap bitmap)
        {
            if (null != bitmap)
            {
                var stream = new System.IO.MemoryStream();
                // Compresses to JPEG at quality 80 into an in-memory stream, then passes the bytes
                // to the base64 overload.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 80, stream);
                byte[] bitMapData = stream.ToArray();
                return this.GenerateEncodedForImage(bitMapData);
            }
            return null;
        }
        string GenerateEncodedForImage(byte[] bitMapData)
        {
            string upload_content = null;
            if (null != bitMapData)
            {
                try
                {
                    // NoWrap keeps the base64 text on one line so it can sit inside a URL query.
                    // An AssertionError from the encoder yields null instead of propagating.
                    upload_content = Android.Util.Base64.EncodeToString(bitMapData, global::Android.Util.Base64Flags.NoWrap);
                }
                catch (Java.Lang.AssertionError) { upload_content = null; }
            }
            else { return null; }
            return upload_content;
        }

        public override void OnDestroyView()
        {
            // Unsubscribing first stops a URL that arrives later from launching a share for a
            // destroyed view. The controller and client used next are created in OnViewCreated,
            // which must have run.
            this.shareService.OnUrlBuilded -= ShareUrl;
            this.videoPlayerController.StopVideo();
            this.webClient.CancelAsync();
            this.CloseTunemojiPlayerEvent();
            base.OnDestroyView();
        }

        public void CloseTunemojiPlayerEvent()
        {
            // Raises nothing when no handler is attached. Otherwise each subscriber learns that
            // the viewer closed.
            this.onClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
