/*
 * Reports network connectivity from the Connectivity plugin's shared instance and raises its
 * change notifications again as this service's own event.
 */
using Galnoro.Mobile.Core.Services;
using Plugin.Connectivity.Abstractions;

namespace Galnoro.Mobile.Core.Services {
    public class ConnectionService : IConnectionService {
        private readonly IConnectivity connectivity;

        public event ConnectivityChangedEventHandler ConnectivityChanged;
        public ConnectionService() {
            connectivity = Plugin.Connectivity.CrossConnectivity.Current;
            connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        public bool IsConnected => connectivity.IsConnected;

        /// <summary>
        /// Builds new args holding only IsConnected, so subscribers see this service as the sender
        /// and get no other fields from the plugin's args.
        /// </summary>
        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e) {
            ConnectivityChanged?.Invoke(
                this,
                new ConnectivityChangedEventArgs {
                    IsConnected = e.IsConnected
                });
        }
    }
}
