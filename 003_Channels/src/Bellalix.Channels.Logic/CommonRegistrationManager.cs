/*
 * Registers the channel logic's services with the shared Ninject kernel, mapping each interface to
 * the class that implements it. Bindings without a scope are transient, so each resolution builds
 * a new instance. The premium manager, every data cache, the keys manager and the offline manager
 * are singletons, so all consumers share one instance and its in-memory state. Several
 * IAssetsCreator implementations are told apart by string names, and the social assets factory's
 * constructor is wired to those names. Register needs to run before anything resolves these
 * interfaces from the kernel.
 */
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Channels.Logic.Cache;
using Bellalix.Channels.Logic.Cache.Model;
using Bellalix.Channels.Logic.Helpers;
using Bellalix.Channels.Logic.Music.Keys;
using Bellalix.ServerConnection.Rss;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Services;
using Ninject;

namespace Bellalix.Channels.Logic
{
    public static class CommonRegistrationManager
    {
        /// <summary>
        /// Each call adds bindings and does not replace them, so a second call leaves Ninject with
        /// two matching bindings per interface and it cannot choose one when resolving. Call it
        /// once per kernel.
        /// </summary>
        public static void Register()
        {
            KernelContainer.StandardKernel.Bind<IDataComparer>().To<DataComparer>();

            KernelContainer.StandardKernel.Bind<IChannelSimplifiedFactory>().To<ChannelSimplifiedFactory>();
            KernelContainer.StandardKernel.Bind<IAssetSimplifiedFactory>().To<AssetSimpliedFactory>();

            KernelContainer.StandardKernel.Bind<IYoutubeVideosFactory>().To<YoutubeVideosFactory>();
            KernelContainer.StandardKernel.Bind<IMusicAssetBuilder>().To<MusicAssetBuilder>();
            KernelContainer.StandardKernel.Bind<IMivalorAssetBuilder>().To<MivalorAssetBuilder>();

            // Six creators share IAssetsCreator, so only the name picks one. Resolving
            // IAssetsCreator without a name would match all six.
            KernelContainer.StandardKernel.Bind<IAssetsCreator>().To<TwitterAssetCreator>().Named("Twitter");
            KernelContainer.StandardKernel.Bind<IAssetsCreator>().To<FacebookAssetCreator>().Named("Facebook");
            KernelContainer.StandardKernel.Bind<IAssetsCreator>().To<InstagramAssetCreator>().Named("Instagram");
            KernelContainer.StandardKernel.Bind<IAssetsCreator>().To<YoutubeAssetsCreator>().Named("Youtube");
            KernelContainer.StandardKernel.Bind<IAssetsCreator>().To<RssAssetsCreator>().Named("RSS");
            // The Mivalor creator has its own interface, so it needs no name.
            KernelContainer.StandardKernel.Bind<IMivalorAssetCreator>().To<MivalorAssetsCreator>();
            KernelContainer.StandardKernel.Bind<IAssetsCreator>().To<StoriesAssetsCreator>().Named("Story");
            // WithConstructorArgument matches constructor parameters by name, so each string here
            // must equal a parameter name of SocialAssetsFactory's constructor. The lambdas run at
            // each activation, and because the creators are transient, every new factory gets its
            // own creator instances.
            KernelContainer.StandardKernel.Bind<ISocialAssetsFactory>()
                .To<SocialAssetsFactory>()
                .WithConstructorArgument("twitterAssetsCreator", ctx => ctx.Kernel.Get<IAssetsCreator>("Twitter"))
                .WithConstructorArgument("facebookAssetsCreator", ctx => ctx.Kernel.Get<IAssetsCreator>("Facebook"))
                .WithConstructorArgument("instagramAssetsCreator", ctx => ctx.Kernel.Get<IAssetsCreator>("Instagram"))
                .WithConstructorArgument("youtubeAssetCreator", ctx => ctx.Kernel.Get<IAssetsCreator>("Youtube"))
                .WithConstructorArgument("storiesAssetCreator", ctx => ctx.Kernel.Get<IAssetsCreator>("Story"))
                .WithConstructorArgument("rssAssetCreator", ctx => ctx.Kernel.Get<IAssetsCreator>("RSS"));

            // A singleton, so state held by the premium manager is seen by every consumer.
            KernelContainer.StandardKernel.Bind<IPremiumManager>().To<PremiumManager>().InSingletonScope();

            KernelContainer.StandardKernel.Bind<IChannelDataManager>().To<ChannelDataManager>();
            KernelContainer.StandardKernel.Bind<IChannelManager>().To<ChannelManager>();
            // The caches are singletons so data cached by one consumer is still there when another
            // resolves the same interface.
            KernelContainer.StandardKernel.Bind<IMyChannelsCache>().To<MyChannelsCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<IChannelsDataCache>().To<ChannelsDataCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<ICategoriesDataCache>().To<CategoriesDataCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<ITuneMojisDataCache>().To<TuneMojisDataCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<IDiscoverySocialDataCache>().To<DiscoverySocialDataCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<IPodcastDataCache>().To<PodcastDataCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<IRadiosDataCache>().To<RadiosDataCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<IDiscoveryMusicCache>().To<DiscoveryMusicCache>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<IFavoritesTimeLineDataCache>().To<FavoritesTimeLineDataCache>().InSingletonScope();   
            // Transient, so each consumer gets its own reader.
            KernelContainer.StandardKernel.Bind<IRssReader>().To<RssReader>();

            // Both managers keep keys or offline state in memory once their setup methods have
            // loaded it. As singletons, that setup happens once and applies to every consumer.
            KernelContainer.StandardKernel.Bind<IKeysManager>().To<KeysManager>().InSingletonScope();
            KernelContainer.StandardKernel.Bind<IOfflineManager>().To<OfflineManager>().InSingletonScope();
        }
    }
}
