/*
 * Returns the main display's width and height as an unnamed tuple, read from Xamarin.Essentials
 * each time it is called.
 */
using Xamarin.Essentials;

namespace Galnoro.Mobile.Core.Services {

    public class DeviceService : IDeviceService {
        public DeviceService() {
        }

        public (double, double) GetResolution() {
            var deviceDisplay = DeviceDisplay.MainDisplayInfo;
            return (deviceDisplay.Width, deviceDisplay.Height);
        }
    }
}
