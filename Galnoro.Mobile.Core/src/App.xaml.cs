/*
 * Starts the Xamarin.Forms app by loading its XAML, building the shared service register and
 * showing an empty page. OnStart then starts App Center crash and analytics reporting and resolves
 * services from that register in turn.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Build runs in the constructor, so the register is ready before OnStart resolves
            // services from it.
            ServiceRegister.Instance.Build();

            SetMainPage();
        }

        /// <summary>
        /// Gives the host a first page to show until OnStart navigates to the real one.
        /// </summary>
        private void SetMainPage()
        {
            MainPage = new ContentPage();
        }

        protected override async void OnStart()
        {
            AppCenter.Start("android={ANDROID_APP_SECRET};ios={IOS_APP_SECRET}",
                  typeof(Crashes), typeof(Analytics));

            ServiceRegister.Instance.Resolve<IEndpointService>().Initialize();

            // Awaiting navigation setup means the device-id refresh starts only after it finishes.
            await ServiceRegister.Instance.Resolve<INavigationService>().InitializeAsync();

            await ServiceRegister.Instance.Resolve<IAuthService>().RefreshDeviceIdCurrentUser();
        }

        /// <summary>
        /// Sleep and resume do no work here.
        /// </summary>
        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
