/*
 * Starts the test container and resolves every manager interface in the list. It then checks that
 * the data manager, server data loader and settings manager are SelvaVik's own types. A failing
 * check's message names the interface that did not resolve to an instance of itself.
 */
using System;
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Channels.Logic.Music.Offline;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.DataLogic.DiscoveryLogic;
using Mivalor.Logic.DataLogic.MusicDiscoveryLogic;
using Mivalor.Logic.DataLogic.PodcastLogic;
using Mivalor.Logic.DataLogic.RadioLogic;
using Mivalor.Logic.DataLogic.SearchLogic;
using Mivalor.Logic.DataLogic.TuneMojis;
using Mivalor.Logic.DownloadManager;
using Mivalor.Logic.Factories;
using Mivalor.Logic.GPSLogic;
using Mivalor.Logic.LiveFeed;
using Mivalor.Logic.Music;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.Options;
using Mivalor.Logic.Premium;
using Mivalor.Logic.SessionLogic;
using Mivalor.Logic.Share;
using Mivalor.Logic.TutorialLogic;
using Ninject;
using SelvaVik.Logic.DataLogic;
using SelvaVik.Logic.Options;
using Xunit;

namespace SelvaVik.Tests.Logic
{
    [Collection("Resolver")]
    public class RegistrationTests
    {
        [Fact]
        public void TheAppsContainerGivesEveryManagerTheScreensUseWithSelvaViksOwnOnes()
        {
            var kernel = LogicContainer.Start();
            // The interfaces are checked in this order, and the first failure stops the test.
            Type[] managers =
            {
                typeof(ISessionManager), typeof(ICacheLogicManager), typeof(ICategoriesManager), typeof(IChannelContentManager),
                typeof(ICheckYourEmailViewManager), typeof(ICreateChannelManager), typeof(ICustomizeChannelManager),
                typeof(IDiscoveryLogic), typeof(IDownloadManagerLogic), typeof(IFeedYourChannelManager), typeof(IGpsManager),
                typeof(ILiveFeedManager), typeof(ILoginViewManager), typeof(IMusicDiscoveryLogic), typeof(IMusicManager),
                typeof(IMusicPostFactory), typeof(IOfflineManager), typeof(IPodcastLogic), typeof(IPostsFactory),
                typeof(IPremiumLogicManager), typeof(IPremiumManager), typeof(IRadioLogic), typeof(ISearchManager),
                typeof(IShareLinkParser), typeof(ISignInViewManager), typeof(ISocialInteractionManager), typeof(ISubscriptionManager),
                typeof(ITuneMojisLogic), typeof(ITutorialsManager), typeof(IUpdateManager), typeof(IVisualElementsAvailabilityManager),
                typeof(IChannelManager), typeof(IChannelsOrdering), typeof(ISocialAssetsFactory)
            };

            foreach (var manager in managers)
            {
                // IsInstanceOfType is false for null, so a binding that yields null fails here
                // just as one of the wrong type does.
                Assert.True(manager.IsInstanceOfType(kernel.Get(manager)), manager.Name);
            }

            Assert.IsType<DataSelvaVikManager>(kernel.Get<IDataManager>());
            // Two resolutions return the same object, so everything that asks for IDataManager
            // shares one instance.
            Assert.Same(kernel.Get<IDataManager>(), kernel.Get<IDataManager>());
            Assert.IsType<ServerDataLoaderSelvaVik>(kernel.Get<IServerDataLoader>());
            // The settings manager must be the SelvaVik type too, not only resolvable.
            Assert.IsType<SettingsSelvaVikManager>(kernel.Get<ISettingsManager>());
        }
    }
}
