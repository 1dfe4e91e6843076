// Stand-in for Plugin.Connectivity: connected, unless a test or the phone turns it off.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        event ConnectivityChangedEventHandler ConnectivityChanged;

        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly StandInConnectivity current = new StandInConnectivity();

        public static IConnectivity Current => current;

        /// <summary>
        /// Turns the connection on or off, raising the change event when it changes.
        /// </summary>
        public static void SetConnected(bool connected)
        {
            if (current.IsConnected == connected)
                return;
            current.IsConnected = connected;
            current.Raise();
        }

        private class StandInConnectivity : IConnectivity
        {
            public event ConnectivityChangedEventHandler ConnectivityChanged;

            public bool IsConnected { get; set; } = true;

            public void Raise() => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
        }
    }
}
