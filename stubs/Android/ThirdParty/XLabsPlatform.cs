// Stands in for XLabs.Platform.Droid 2.x: the Android network service and the static reachability check.
// The device is reachable through Wi-Fi until SetStatus says otherwise (tests and the device stand-in call it).
using System;

namespace XLabs.Platform.Services
{
    public class Network : INetwork
    {
        static NetworkStatus status = NetworkStatus.ReachableViaWiFiNetwork;
        static event Action<NetworkStatus> changed;

        public event Action<NetworkStatus> ReachabilityChanged
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        public static void SetStatus(NetworkStatus networkStatus)
        {
            status = networkStatus;
            changed?.Invoke(networkStatus);
        }

        public NetworkStatus InternetConnectionStatus()
        {
            return status;
        }

        internal static NetworkStatus Status
        {
            get { return status; }
        }
    }

    public static class Reachability
    {
        public static NetworkStatus InternetConnectionStatus()
        {
            return Network.Status;
        }
    }
}
