// Stands in for Xamarin.Forms.Platform.Android's start: Forms.Init with the platform services,
// FormsAppCompatActivity, the export attributes and the extension helpers the renderers use.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Galnoro.Stubs.Android;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms
{
    /// <summary>
    /// Starts Forms with fixed services instead of ones read from the device: Init sets a phone
    /// idiom, a light theme and the display metrics. LoadApplication hooks the platform's refresh
    /// to the main looper's idle event.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var metrics = activity.Resources.DisplayMetrics;
            Device.PlatformServices = new AndroidPlatformServices();
            // The idiom is always Phone here, whereas Xamarin.Forms on Android picks Tablet on a
            // wide enough screen.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new AndroidDeviceInfo(metrics);
            DeviceDisplay.SetMainDisplayInfo(new DisplayInfo(metrics.WidthPixels, metrics.HeightPixels, metrics.Density));
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
            IsInitialized = true;
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light, unlike Xamarin.Forms on Android, which follows the system's night
            /// mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

            /// <summary>Like a Handler's postDelayed: the callback runs on the main thread and is
            /// scheduled again while it returns true.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                var looper = Looper.MainLooper;
                void Schedule() => Task.Delay(interval).ContinueWith(_ => looper.PostTick(() =>
                {
                    if (callback())
                        Schedule();
                }));
                Schedule();
            }

            public void OpenUriAction(Uri uri) => AndroidHost.OpenUri(uri);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            // Android's text sizes in sp.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body => 16,
                NamedSize.Caption => 12,
                NamedSize.Header => 96,
                NamedSize.Title => 24,
                NamedSize.Subtitle => 16,
                _ => 14,
            };

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

            /// <summary>
            /// Throws, where Xamarin.Forms on Android hands back the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void QuitApplication() => AndroidHost.Activity?.Finish();

            /// <summary>The text screen lays nothing out; a measure gets one line of 14-sp text.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // No native view is measured here, unlike Android: the width is 7 per character,
                // capped by the constraint, so 10 characters within a width of 50 give 50 by 20.
                var text = view.GetType().GetProperty("Text")?.GetValue(view) as string ?? string.Empty;
                return new SizeRequest(new Size(Math.Min(widthConstraint, text.Length * 7), 20));
            }
        }

        private class AndroidTicker : Ticker
        {
            private Timer timer;

            protected override void EnableTimer()
            {
                var looper = Looper.MainLooper;
                timer = new Timer(_ => looper.Post(() => SendSignals()), null, 0, 16);
            }

            protected override void DisableTimer() => timer?.Dispose();
        }

        private class AndroidDeviceInfo : DeviceInfo
        {
            private readonly DisplayMetrics metrics;

            public AndroidDeviceInfo(DisplayMetrics metrics)
            {
                this.metrics = metrics;
            }

            public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);

            public override double ScalingFactor => metrics.Density;
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // Each style is an empty Label style with no setters, where Android's system
                // styles carry text sizes and colours.
                var resources = new ResourceDictionary();
                foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                    Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                    resources[key] = new Style(typeof(Label));
                return resources;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        private Application application;
        private Platform platform;

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");
            // As on Android, the app must hand over a first page to show.
            if (application.MainPage == null)
                throw new InvalidOperationException("MainPage of the application is null");
            Application.Current = application;
            this.application = application;
            platform = new Platform(this);
            Looper.MainLooper.Idle += platform.Refresh;
        }

        protected override void OnStart()
        {
            base.OnStart();
            application.SendStart();
        }

        public override void OnBackPressed()
        {
            if (!platform.SendBackButtonPressed())
                base.OnBackPressed();
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
    }

    public static class ResourceManager
    {
        /// <summary>The drawable of res/drawable with this name (extension ignored), null if none.</summary>
        public static Drawable GetDrawable(this Context context, string name)
        {
            var id = context.Resources.GetIdentifier(name, "Drawable");
            return id == 0 ? null : context.Resources.GetDrawable(id);
        }
    }
}
