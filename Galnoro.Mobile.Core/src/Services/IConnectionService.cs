/*
 * Exposes whether the device is connected and raises the Connectivity plugin's event when that
 * changes.
 */
using Plugin.Connectivity.Abstractions;

namespace Galnoro.Mobile.Core.Services
{
    public interface IConnectionService
    {
        event ConnectivityChangedEventHandler ConnectivityChanged;
        bool IsConnected { get; }
    }
}
