// Stand-in for the Xamarin.Essentials package: Connectivity. Answers Internet until the device
// stand-in changes it with SetNetworkAccess, which raises ConnectivityChanged.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4,
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        private static NetworkAccess _access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _access;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>Called by the device stand-in when the network comes or goes.</summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (_access == access)
                return;
            _access = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
