/*
 * Reports whether the network is available or the app is offline, and raises an event with the
 * XLabs NetworkStatus when reachability changes.
 */
using System;
using XLabs.Platform.Services;

namespace Bellalix.Utils.Tools
{
    public interface INetworkChecker
    {
        event EventHandler<NetworkStatus> OnReachabilityChanged;

        bool IsNetworkAvailable();
        bool IsOfflineMode();
    }
}
