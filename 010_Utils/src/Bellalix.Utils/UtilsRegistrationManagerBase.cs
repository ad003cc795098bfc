/*
 * Registers the utility services in a Ninject kernel. The color parser is a singleton, so its
 * loaded table is shared. The factories and creators use Ninject's default transient scope.
 */
namespace Bellalix.Utils
{
    using Bellalix.Utils.Factories;
    using Bellalix.Utils.Factories.Music;
    using Bellalix.Utils.Tools;
    using Ninject;

    public abstract class UtilsRegistrationManagerBase : IUtilsRegistrationManager
    {
        /// <summary>
        /// Virtual so subclasses can add or override bindings. AudioPlaylistFactory receives the
        /// three creators bound below through its constructor.
        /// </summary>
        public virtual void SetUp(StandardKernel currentKernel)
        {
            currentKernel.Bind<IParseXmlColor>().To<ParseXmlColor>().InSingletonScope();
            currentKernel.Bind<INetworkChecker>().To<NetworkChecker>();
            currentKernel.Bind<IChannelFactory>().To<ChannelFactory>();
            currentKernel.Bind<IStoryFactory>().To<StoryFactory>();
            currentKernel.Bind<IAudioPlaylistFactory>().To<AudioPlaylistFactory>();
            currentKernel.Bind<IPlaylistCreator>().To<PlaylistCreator>();
            currentKernel.Bind<IPodcastCreator>().To<PodcastCreator>();
            currentKernel.Bind<IRadiosCreator>().To<RadiosCreator>();
        }
    }
}
