/*
 * Registers the Android implementations of the app's service interfaces in a Ninject kernel.
 * INetwork is bound before the base setup runs, and the platform services are bound after it.
 * Singleton-scoped bindings give every consumer the same instance, which lets state set through
 * one reference be seen through another. Examples are the analytics user id and the download
 * receiver's pending item.
 */
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using BranchXamarinSDK;
using Com.OneSignal.Abstractions;
using Bellalix.Models.Download;
using Bellalix.Services.Analytics;
using Bellalix.Services.Download;
using Bellalix.Services.MediaServices;
using Bellalix.Services.PushNotifications;
using Bellalix.Services.SecurityServices;
using Bellalix.Services.ShareService;
using Bellalix.Services.SongsServices;
using Bellalix.Services.VideoPlayerServices;
using Bellalix.Utils.Tools;
using Ninject;
using XLabs.Platform.Services;

namespace Bellalix.Services.Droid
{
    /// <summary>
    /// Services manager Android.
    /// </summary>
    public class ServicesManager : ServicesManagerBase
    {
        /// <summary>
        /// Raises the set up event.
        /// </summary>
        /// <param name="currentKernel">The container to be used by Services Manager.</param>
        public override void SetUp(StandardKernel currentKernel)
        {
            // Transient binding: each resolution creates a new Network.
            currentKernel.Bind<INetwork>().To<Network>();
            base.SetUp(currentKernel);
            // InSingletonScope makes the kernel return one shared instance for every request of
            // this interface.
            currentKernel.Bind<IEncripterService>().To<global::Bellalix.Services.SecurityServices.EncripterService>().InSingletonScope();
            currentKernel.Bind<IKeyService>().To<global::Bellalix.Services.SecurityServices.KeyService>().InSingletonScope();
            currentKernel.Bind<ILyricsServices>().To<global::Bellalix.Services.SongsServices.LyricsServices>().InSingletonScope();
            currentKernel.Bind<ICameraManager<Android.Hardware.Camera, Android.Views.View>>().To<global::Bellalix.Services.Droid.VideoPlayerServices.CameraManager>().InSingletonScope();
            // The image editor, video editor and media storage are transient, so each consumer
            // gets its own instance.
            currentKernel.Bind<IImageEditor<Bitmap>>().To<global::Bellalix.Services.Droid.MediaServices.ImageEditor>();
            currentKernel.Bind<IVideoEditor<Bitmap, Java.IO.File>>().To<global::Bellalix.Services.Droid.MediaServices.VideoEditor>();
            // Singleton, so user and country values set once through SetInfo apply to every later
            // hit from any caller.
            currentKernel.Bind<IAnalyticsManager>().To<global::Bellalix.Services.Droid.Analytics.AnalyticsManager>().InSingletonScope();
            currentKernel.Bind<IMessagingManager>().To<global::Bellalix.Services.Droid.PushNotifications.MessagingManager>().InSingletonScope();
            currentKernel.Bind<IMediaStorage>().To<global::Bellalix.Services.Droid.MediaServices.MediaStorage>();
            // DownloadService takes IDownloadCompleted in its constructor, so Ninject resolves the
            // binding below when it builds the service.
            currentKernel.Bind<IDownloadService>().To<global::Bellalix.Services.Droid.Download.DownloadService>().InSingletonScope();
            currentKernel.Bind<IShareService>()
                         .To<global::Bellalix.Services.Droid.ShareService.ShareService>()
                         .InSingletonScope();
            // Must be a singleton: DownloadService registers this instance as the broadcast
            // receiver and sets its pending item, so a second instance would never see the item.
            currentKernel.Bind<IDownloadCompleted<global::Android.App.DownloadManager>>()
                .To<Bellalix.Services.Droid.Download.DownloadCompleted>()
                .InSingletonScope();
        }
    }
}
