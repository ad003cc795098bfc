/*
 * Wires the logic layer's interfaces to their implementations in the Ninject kernel exposed by
 * KernelContainer, so a later resolution of an interface returns the bound class. Register has to
 * run before anything resolves these interfaces. Bindings marked InSingletonScope hand every
 * resolver the same instance, so state such as cached data or event subscribers is shared.
 * Bindings without a scope create a new instance on each resolution.
 */
using Ninject;
using Bellalix.Services;
using Mivalor.Logic.Music;
using Mivalor.Logic.Factories;
using Mivalor.Logic.GPSLogic;
using Mivalor.Logic.LiveFeed;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.TutorialLogic;
using Mivalor.Logic.Premium;
using Mivalor.Logic.Share;
using Mivalor.Logic.DownloadManager;


namespace Mivalor.Logic
{
	public static class LogicRegistrationManager
	{
		/// <summary>
		/// Call this a single time: a second call adds a duplicate binding for each interface, and
		/// Ninject then reports several matching bindings when resolving.
		/// </summary>
		public static void Register ()
		{
			//Factories
			KernelContainer.StandardKernel.Bind<IFakePostFactory> ().To<FakePostFactory>();

			//SessionLogic
			KernelContainer.StandardKernel.Bind<SessionLogic.ISessionManager> ().To<SessionLogic.SessionManager> ().InSingletonScope ();

			//DataLogic
			KernelContainer.StandardKernel.Bind<DataLogic.IServerDataLoader> ().To<DataLogic.ServerDataLoader>();
			// Every binding from here through IDataManager is a singleton, so all consumers share
			// one copy of each manager's state.
			KernelContainer.StandardKernel.Bind<DataLogic.ChannelLogic.ISubscriptionManager> ().To<DataLogic.ChannelLogic.SubscriptionManager>().InSingletonScope(); 
			KernelContainer.StandardKernel.Bind<DataLogic.SearchLogic.ICategoriesManager> ().To<DataLogic.SearchLogic.CategoriesManager> ().InSingletonScope ();
			KernelContainer.StandardKernel.Bind<DataLogic.SearchLogic.ISearchManager> ().To<DataLogic.SearchLogic.SearchManager> ().InSingletonScope ();
			KernelContainer.StandardKernel.Bind<DataLogic.DiscoveryLogic.IDiscoveryLogic> ().To<DataLogic.DiscoveryLogic.DiscoveryLogic>().InSingletonScope();
			// As a singleton, MusicDiscoveryLogic keeps one cancellation source and one set of
			// OnMusicDiscovery subscribers for all callers of LoadServerMusicDiscovery.
			KernelContainer.StandardKernel.Bind<DataLogic.MusicDiscoveryLogic.IMusicDiscoveryLogic> ().To<MusicDiscoveryLogic>().InSingletonScope();

			KernelContainer.StandardKernel.Bind<DataLogic.PodcastLogic.IPodcastLogic> ().To<DataLogic.PodcastLogic.PodcastLogic>().InSingletonScope();
			KernelContainer.StandardKernel.Bind<DataLogic.RadioLogic.IRadioLogic> ().To<DataLogic.RadioLogic.RadioLogic>().InSingletonScope(); 
			KernelContainer.StandardKernel.Bind<DataLogic.TuneMojis.ITuneMojisLogic> ().To<DataLogic.TuneMojis.TuneMojisLogic>().InSingletonScope();

			KernelContainer.StandardKernel.Bind<DataLogic.ChannelLogic.IUpdateManager> ().To<DataLogic.ChannelLogic.UpdateManager> ().InSingletonScope ();
			KernelContainer.StandardKernel.Bind<DataLogic.ChannelContentLogic.IChannelContentManager> ().To<DataLogic.ChannelContentLogic.ChannelContentManager> ().InSingletonScope ();
			KernelContainer.StandardKernel.Bind<Music.IMusicManager> ().To<MusicManager>().InSingletonScope();
			KernelContainer.StandardKernel.Bind<DataLogic.IDataManager> ().To<DataLogic.DataManager> ().InSingletonScope ();
			// Bindings without InSingletonScope, such as this one and the creators below, give
			// each requester its own new instance.
			KernelContainer.StandardKernel.Bind<SessionLogic.ISocialAccountsManager> ().To<SessionLogic.SocialAccountsManager>();

			KernelContainer.StandardKernel.Bind<IChannelCreator> ().To<ChannelCreator>();
			KernelContainer.StandardKernel.Bind<Logic.DataLogic.ChannelLogic.IChannelCustomization> ().To<Logic.DataLogic.ChannelLogic.ChannelCustomization>();
			KernelContainer.StandardKernel.Bind<IMultinetworkCreator> ().To<MultinetworkCreator>();
			KernelContainer.StandardKernel.Bind<ITopPostCreator> ().To<TopPostCreator>();
			KernelContainer.StandardKernel.Bind<DataLogic.ChannelLogic.IChannelsOrdering> ().To<Logic.DataLogic.ChannelLogic.ChannelsOrdering>();
			// The GPS, cache and social-interaction managers are shared singletons, unlike the
			// transient creators above.
			KernelContainer.StandardKernel.Bind<IGpsManager> ().To<GpsManager>().InSingletonScope();
			KernelContainer.StandardKernel.Bind<DataLogic.ICacheLogicManager> ().To<DataLogic.CacheLogicManager>().InSingletonScope();
			KernelContainer.StandardKernel.Bind<DataLogic.ChannelContentLogic.ISocialInteractionManager> ().To<DataLogic.ChannelContentLogic.SocialInteractionManager>().InSingletonScope();
			// This binding is transient; SettingsManager has no fields beyond a constant, so
			// separate instances behave alike.
			KernelContainer.StandardKernel.Bind<Options.ISettingsManager> ().To<Options.SettingsManager>();

			// The factories are transient, so each consumer gets a new factory.
			KernelContainer.StandardKernel.Bind<IMusicPostFactory> ().To<MusicPostFactory>();
			KernelContainer.StandardKernel.Bind<IPostsFactory> ().To<PostsFactory>();
			KernelContainer.StandardKernel.Bind<IMatchFactory> ().To<MatchFactory>();
			KernelContainer.StandardKernel.Bind<ISocialMediaFactory> ().To<SocialMediaFactory>();


			//LiveFeed
			KernelContainer.StandardKernel.Bind<LiveFeed.ILiveFeedManager> ().To<LiveFeedManager>();

			//OnBoarding
			KernelContainer.StandardKernel.Bind<OnBoarding.ICustomizeChannelManager> ().To<OnBoarding.CustomizeChannelManager>();
			KernelContainer.StandardKernel.Bind<OnBoarding.IFeedYourChannelManager> ().To<OnBoarding.FeedYourChannelManager>();
			KernelContainer.StandardKernel.Bind<OnBoarding.ISignInViewManager> ().To<OnBoarding.SignInViewManager>();
			// From here the onboarding managers are singletons, so create-channel, email-check and
			// login state persists between resolutions, unlike the transient onboarding managers
			// above.
			KernelContainer.StandardKernel.Bind<OnBoarding.ICreateChannelManager> ().To<OnBoarding.CreateChannelManager> ().InSingletonScope ();
			KernelContainer.StandardKernel.Bind<OnBoarding.ICheckYourEmailViewManager> ().To<OnBoarding.CheckYourEmailViewManager>().InSingletonScope();
			KernelContainer.StandardKernel.Bind<OnBoarding.ILoginViewManager> ().To<OnBoarding.LoginViewManager> ().InSingletonScope ();

			//Tutorial
			KernelContainer.StandardKernel.Bind <ITutorialsManager> ().To<TutorialManager> ().InSingletonScope ();

			//Premium Controls
			KernelContainer.StandardKernel.Bind <IVisualElementsAvailabilityManager> ().To<VisualElementsAvailabilityManager> ();
			// The availability manager above is transient, but the premium logic is one shared
			// instance.
			KernelContainer.StandardKernel.Bind<IPremiumLogicManager> ().To<PremiumLogicManager>().InSingletonScope();

			// The share link parser and the download manager logic are also singletons.
			KernelContainer.StandardKernel.Bind<IShareLinkParser> ().To<ShareLinkParser> ().InSingletonScope ();

			KernelContainer.StandardKernel.Bind<IDownloadManagerLogic> ().To<DownloadLogicManager> ().InSingletonScope ();
		}
	}

}
