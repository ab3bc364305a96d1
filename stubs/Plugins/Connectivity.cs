// Stand-ins for Plugin.Connectivity (not served here) and for Xamarin.Essentials' Connectivity
// (served, but it throws NotImplementedInReferenceAssemblyException off a device). Both read this
// machine's network interfaces: connected when an interface is up, loopback included, since the
// sync server stand-in runs on this machine; Wi-Fi only for a wireless interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType
    {
        WiFi
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }

        IEnumerable<ConnectionType> ConnectionTypes { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new NetworkConnectivity();

        private class NetworkConnectivity : IConnectivity
        {
            public bool IsConnected => NetworkState.UpInterfaces().Any();

            public IEnumerable<ConnectionType> ConnectionTypes =>
                NetworkState.UpInterfaces().Where(i => i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211).Select(i => ConnectionType.WiFi);
        }
    }

    internal static class NetworkState
    {
        /// <summary>
        /// Linux reports the loopback interface as Unknown rather than Up, so it counts as up.
        /// </summary>
        public static IEnumerable<NetworkInterface> UpInterfaces() =>
            NetworkInterface.GetAllNetworkInterfaces().Where(i => i.OperationalStatus == OperationalStatus.Up
                || (i.NetworkInterfaceType == NetworkInterfaceType.Loopback && i.OperationalStatus == OperationalStatus.Unknown));
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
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
        static Connectivity()
        {
            NetworkChange.NetworkAddressChanged += (sender, e) =>
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
        }

        public static NetworkAccess NetworkAccess =>
            Plugin.Connectivity.NetworkState.UpInterfaces().Any() ? NetworkAccess.Internet : NetworkAccess.None;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
