// Stand-in for Xamarin.Essentials' DeviceDisplay: the stand-in phone's display, set by the Android
// stand-in from its display metrics.
namespace Xamarin.Essentials
{
    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; private set; }

        public static void SetMainDisplayInfo(DisplayInfo info)
        {
            MainDisplayInfo = info;
        }
    }
}
