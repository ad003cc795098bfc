/*
 * Wraps the platform network service. It reports reachability and shows a localized alert when
 * there is no connection. It also re-raises reachability changes to subscribers, but only when the
 * previous status was NotReachable.
 */
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Ninject;
using XLabs.Platform.Services;

namespace Bellalix.Utils.Tools
{
    using System;

    using XLabs.Ioc;

    public class NetworkChecker : INetworkChecker
    {
        private readonly IUserDialogs userDialogs;

        private readonly INetwork network;

        private readonly ILocalize localizeService;

        /// <summary>
        /// Backing delegate for the interface event, which is implemented explicitly, so
        /// subscribers must go through INetworkChecker.
        /// </summary>
        private EventHandler<NetworkStatus> onReachabilityChanged;

        private NetworkStatus previousNetworkStatus;

        /// <summary>
        /// The handler raises the event only when the last recorded status was NotReachable, then
        /// records the new status. Before the first change, the recorded status is the enum's
        /// default value.
        /// </summary>
        public NetworkChecker(IUserDialogs userDialogs, INetwork network, ILocalize localizeService)
        {
            this.userDialogs = userDialogs;
            this.network = network;
            this.localizeService = localizeService;
            this.network.ReachabilityChanged += networkStatus =>
            {
                if (this.previousNetworkStatus == NetworkStatus.NotReachable)
                {
                    this.onReachabilityChanged?.Invoke(this, networkStatus);
                }

                this.previousNetworkStatus = networkStatus;
            };
        }

        /// <summary>
        /// Unlike IsOfflineMode, this also alerts the user with the "NoNetwork" string when there
        /// is no connection.
        /// </summary>
        public bool IsNetworkAvailable()
        {
            if (network.InternetConnectionStatus() == NetworkStatus.NotReachable)
            {
                userDialogs.Alert(3000, localizeService.GetString("NoNetwork"), null);

                return false;
            }

            return true;
        }

        public bool IsOfflineMode()
        {
            return network.InternetConnectionStatus() == NetworkStatus.NotReachable;
        }

        event EventHandler<NetworkStatus> INetworkChecker.OnReachabilityChanged
        {
            add
            {
                this.onReachabilityChanged += value;
            }

            remove
            {
                this.onReachabilityChanged -= value;
            }
        }
    }
}
