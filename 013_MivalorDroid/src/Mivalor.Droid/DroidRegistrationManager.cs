/*
 * Builds the app's dependency-injection container on Android and fills it with every binding the
 * app resolves later. A Ninject kernel is created and published twice, through the XLabs Resolver
 * and through the static KernelContainer. Registration managers from the shared libraries then add
 * their bindings. The remaining lines map platform services and view-controller interfaces to
 * Android implementations. Order matters: the resolver must be set before the audio player
 * registration manager is resolved partway through.
 */
using Android.Graphics;
using Bellalix.Channels.Logic;
using Bellalix.Services;
using Bellalix.Services.AppSettingsServices;
using Bellalix.Services.Droid.AppSettingsServices;
using Bellalix.Services.Droid;
using Bellalix.Services.Player;
using Bellalix.Services.Player.Droid;
using Bellalix.ServerConnection.Droid;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Droid;
using Bellalix.Utils.Droid.AppMessage;
using Java.IO;
using Mivalor.Droid.Views.Adapters.General;
using Mivalor.Droid.ViewControllers.ChannelList;
using Mivalor.Droid.ViewControllers.Discovery;
using Mivalor.Droid.ViewControllers.Favorites;
using Mivalor.Droid.ViewControllers.OnBoarding.CreateEditChannel;
using Mivalor.Droid.ViewControllers.OnBoarding.Login;
using Mivalor.Droid.ViewControllers.OnBoarding.Login.GettingStarted;
using Mivalor.Droid.ViewControllers.Main;
using Mivalor.Droid.ViewControllers.FullPosts;
using Mivalor.Droid.ViewControllers.TimelineView;
using Mivalor.Droid.ViewControllers.Music;
using Mivalor.Droid.ViewControllers.Music.MusicCreator;
using Mivalor.Droid.ViewControllers.MusicList;
using Mivalor.Droid.ViewControllers.MyChannels;
using Mivalor.Droid.ViewControllers.PhoneNumber;
using Mivalor.Droid.ViewControllers.Search;
using Mivalor.Droid.ViewControllers.SearchFeeds;
using Mivalor.Droid.ViewControllers.Settings;
using Mivalor.Droid.ViewControllers.Settings.About;
using Mivalor.Droid.ViewControllers.Settings.Offline;
using Mivalor.Droid.ViewControllers.Settings.Premium;
using Mivalor.Droid.ViewControllers.Settings.StreamQualitySelector;
using Mivalor.Droid.ViewControllers.Timeline;
using Mivalor.Droid.ViewControllers.TuneMojiViewerViewController;
using Mivalor.Droid.Views.OnBoarding.Login;
using Mivalor.Logic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.ViewControllers.ChannelList;
using Mivalor.ViewControllers.Discovery;
using Mivalor.ViewControllers.Favorites;
using Mivalor.ViewControllers.Main;
using Mivalor.ViewControllers.Music;
using Mivalor.ViewControllers.Music.MusicCreator;
using Mivalor.ViewControllers.Music.MusicList;
using Mivalor.ViewControllers.MyChannels;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.ViewControllers.Search;
using Mivalor.ViewControllers.SearchFeeds;
using Mivalor.ViewControllers.PhoneNumber;
using Mivalor.ViewControllers.Settings;
using Mivalor.ViewControllers.Settings.Premium;
using Mivalor.ViewControllers.Timeline;
using Mivalor.ViewControllers.TuneMojiViewer;
using Ninject;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using XLabs.Ioc;
using XLabs.Ioc.Ninject;

namespace Mivalor.Droid
{
    public static class DroidRegistrationManager
    {
        public static void Register()
        {
            // Once a resolver has been set, later calls return at once. This keeps the bindings
            // below from being added to the container a second time.
            if (Resolver.IsSet)
            {
                return;
            }

            // Ninject's StandardKernel creates a new instance per request unless a binding asks
            // for another scope, so only the bindings marked InSingletonScope below share one
            // instance.
            var kernel = new StandardKernel();

            // The resolver is set before any binding exists. This works because Ninject looks
            // bindings up at resolve time, and it is needed by the Resolver.Resolve call further
            // down.
            Resolver.SetResolver(new NinjectContainer(kernel).GetResolver());

            // Every Bind call later in this method goes through this static property, so it must
            // hold the kernel before them.
            KernelContainer.StandardKernel = kernel;

            // Shared utilities and services get the kernel passed in directly and register before
            // anything platform-specific that may depend on them.
            IUtilsRegistrationManager utilRegistration = new UtilsRegistrationManager();
            utilRegistration.SetUp(kernel);

            IServicesManager servicesManager = new ServicesManager();
            servicesManager.SetUp(kernel);

            ServerConnectionDroidRegistrationManager.Register(kernel);
            // The manager is bound, then resolved immediately so its SetUp can add the audio
            // player bindings. Singleton scope means any later resolution returns this same
            // manager.
            KernelContainer.StandardKernel.Bind<IAudioPlayerRegistrationManager>().To<AudioPlayerRegistrationManager>()
                           .InSingletonScope();

            Resolver.Resolve<IAudioPlayerRegistrationManager>().SetUp(kernel);

            // Runs after utilities, services, server connection and player bindings, and takes no
            // kernel argument.
            LogicRegistrationManager.Register();

            // IAppSettings is bound before CommonRegistrationManager runs, and each request
            // creates a fresh AppSettings.
            KernelContainer.StandardKernel.Bind<IAppSettings>().To<AppSettings>();
            CommonRegistrationManager.Register();

            // ToConstant captures the geolocator instance current at registration time and hands
            // that one object to every request.
            KernelContainer.StandardKernel.Bind<IGeolocator>().ToConstant(CrossGeolocator.Current);

            // The uploader is closed over Android Bitmap and Java.IO.File, and one instance is
            // shared for the app's lifetime.
            KernelContainer.StandardKernel.Bind<IChannelContentUploader>()
                           .To<ChannelContentUploader<Bitmap, File>>()
                           .InSingletonScope();

            // A single dialog service instance is shared by every consumer.
            KernelContainer.StandardKernel.Bind<IUserDialogs>().To<UserDialogs>().InSingletonScope();

            // From here on, bindings have no scope, so each resolution builds a new controller;
            // these cover login and onboarding screens.
            KernelContainer.StandardKernel.Bind<IVideoPlayerControllerLogin>().To<VideoPlayerControllerLogin>();
            KernelContainer.StandardKernel.Bind<ILoginViewController>().To<LoginViewController>();
            KernelContainer.StandardKernel.Bind<ICheckYourEmailViewController>().To<CheckYourEmailViewController>();
            KernelContainer.StandardKernel.Bind<ISignInViewController>().To<SignInViewController>();
            KernelContainer.StandardKernel.Bind<ISignUpViewController>().To<SignUpViewController>();
            // Interface and class names differ here: channel customization resolves to the
            // edit-profile controller.
            KernelContainer.StandardKernel.Bind<ICustomizeChannelViewController>()
                           .To<EditProfileChannelViewController>();
            KernelContainer.StandardKernel.Bind<IForgotPasswordViewController>().To<ForgotPasswordViewController>();

            KernelContainer.StandardKernel.Bind<IMainViewController>().To<MainViewController>();
            KernelContainer.StandardKernel.Bind<IMyChannelsViewController>().To<MyChannelsViewController>();
            // The full-screen interface resolves to the full-posts controller, not a class named
            // after the interface.
            KernelContainer.StandardKernel.Bind<IFullScreenViewController>().To<FullPostsViewController>();
            KernelContainer.StandardKernel.Bind<ISearchViewController>().To<SearchViewController>();
            KernelContainer.StandardKernel.Bind<ITimelineViewController>().To<TimeLineViewController>();

            // Helpers used when building full posts and timeline views, also created per request.
            KernelContainer.StandardKernel.Bind<IFullPostLoader>().To<FullPostLoader>();
            KernelContainer.StandardKernel.Bind<ITimeLineViewGenerator>().To<TimeLineViewGenerator>();

            KernelContainer.StandardKernel.Bind<IMusicListViewController>().To<MusicListViewController>();
            KernelContainer.StandardKernel.Bind<ICreateChannelViewController>().To<CreateChannelViewController>();

            KernelContainer.StandardKernel.Bind<IMusicUserCreatorViewController>()
                           .To<MusicUserCreatorViewController>();
            KernelContainer.StandardKernel.Bind<ICreatePlaylistViewController>()
                           .To<CreatePlaylistViewController>();

            KernelContainer.StandardKernel.Bind<ISettingsViewController>().To<SettingsViewController>();
            KernelContainer.StandardKernel.Bind<IStreamQualitySelectorViewController>()
                           .To<StreamQualitySelectorViewController>();
            KernelContainer.StandardKernel.Bind<IAboutViewController>().To<AboutViewController>();
            KernelContainer.StandardKernel.Bind<IEnterPhoneNumberViewController>().To<EnterPhoneNumberViewController>();
            KernelContainer.StandardKernel.Bind<IEnterCodeNumberViewController>().To<EnterCodeNumberViewController>();

            // Offline settings are requested through ISettingsOffline, which lacks the
            // ViewController suffix the other interfaces use.
            KernelContainer.StandardKernel.Bind<ISettingsOffline>().To<SettingsOfflineViewController>();

            KernelContainer.StandardKernel.Bind<IFavoritesViewController>().To<FavoritesViewController>();
            KernelContainer.StandardKernel.Bind<IDiscoveryViewController>().To<DiscoveryViewController>();
            KernelContainer.StandardKernel.Bind<IGroupStoryViewController>().To<GroupStoryViewController>();
            KernelContainer.StandardKernel.Bind<IChannelListViewController>().To<ChannelListViewController>();
            KernelContainer.StandardKernel.Bind<IPremiumContentViewController>().To<PremiumContentViewController>();
            KernelContainer.StandardKernel.Bind<ITuneMojiViewerViewController>()
                           .To<TuneMojiViewerViewController>();
            // Class name is singular (MyChannel) while the interface is plural (MyChannels).
            KernelContainer.StandardKernel.Bind<ICreateChannelMyChannelsViewController>()
                           .To<CreateChannelMyChannelViewController>();
            
            // Last binding; since Register returns early on later calls, new bindings must be
            // added within this single pass.
            KernelContainer.StandardKernel.Bind<ISearchFeedsViewController>()
                           .To<SearchFeedsViewController>();
        }
    }
}
