/*
 * Reports the device resolution as an unnamed pair of doubles.
 */
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Services
{
    public interface IDeviceService
    {
        (double, double) GetResolution();
    }
}
