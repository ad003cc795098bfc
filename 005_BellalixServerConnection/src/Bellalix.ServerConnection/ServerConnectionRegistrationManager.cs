/*
 * Registers the server connection services with a Ninject kernel, mapping each interface to its
 * implementation. Most bindings are singletons, so one shared instance serves every request for
 * that interface. The Twitter context retriever, timeline getter, retweets getter and search have
 * no scope, so Ninject's default transient scope builds a new one on each resolve.
 */
using Bellalix.ServerConnection.Managers;
using Bellalix.ServerConnection.Operations;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.ServerConnection.YoutubeConnection;
using Ninject;

namespace Bellalix.ServerConnection
{
    public static class ServerConnectionRegistrationManager
    {
        /// <summary>
        /// Must run before any of these interfaces is resolved from the kernel, or Ninject has no
        /// binding to use.
        /// </summary>
        public static void Register(StandardKernel kernel)
        {
            kernel.Bind<IRefreshTokenOperation>().To<RefreshTokenOperation>().InSingletonScope();
            kernel.Bind<ITokenManager>().To<TokenManager>().InSingletonScope();

            kernel.Bind<IRegistrationManager>().To<ConnectionUsersManager>().InSingletonScope();
            kernel.Bind<IConnectionChannelsManager>().To<ConnectionChannelsManager>().InSingletonScope();
            kernel.Bind<IConnectionChannelContentManager>().To<ConnectionChannelContentManager>().InSingletonScope();
            kernel.Bind<IConnectionChannelsMusicManager>().To<ConnectionChannelsMusicManager>().InSingletonScope();
            kernel.Bind<IConnectionSearchManager>().To<ConnectionSearchManager>().InSingletonScope();
            kernel.Bind<IConnectionRecommendedManager>().To<ConnectionRecommendedManager>().InSingletonScope();
            kernel.Bind<IConnectionTrendingManager>().To<ConnectionTrendingManager>().InSingletonScope();
            kernel.Bind<IConnectionStoriesManager>().To<ConnectionStoriesManager>().InSingletonScope();
            kernel.Bind<IGoogleLocationManager>().To<GoogleLocationManager>().InSingletonScope();

            kernel.Bind<IYoutubeManager>().To<YoutubeManager>().InSingletonScope();
            // Without InSingletonScope, each resolve creates a fresh retriever instead of sharing
            // one.
            kernel.Bind<ITwitterContextRetriever>().To<TwitterContextRetriever>();
            kernel.Bind<ITwitterUserTimelineGetter>().To<TwitterUserTimelineGetter>();
            kernel.Bind<ITwitterErrorManager>().To<TwitterErrorManager>().InSingletonScope();
            kernel.Bind<IRetweetsGetter>().To<RetweetsGetter>();
            kernel.Bind<ITwitterSearch>().To<TwitterSearch>();
        }
    }
}
