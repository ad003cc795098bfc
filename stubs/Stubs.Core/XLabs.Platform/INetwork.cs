// Stand-in for XLabs.Platform.Services 2.x: the network reachability service the code injects.
using System;

namespace XLabs.Platform.Services
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork
    }

    public interface INetwork
    {
        event Action<NetworkStatus> ReachabilityChanged;

        NetworkStatus InternetConnectionStatus();
    }
}
