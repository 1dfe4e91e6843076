using Android.App;
using Android.Content;
using Android.OS;
using Galnoro.Mobile.Core;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Droid.Renderer;
using Galnoro.Mobile.Droid.Services;
using Xamarin.Facebook;
using Xamarin.Forms.Platform.Android;

namespace Galnoro.Mobile.Droid
{
    [Activity(Label = "Galnoro", Name = "galnoro.mobile.droid.MainActivity", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Shared with the Facebook renderer, which registers its callback here.
        /// </summary>
        public static ICallbackManager CallbackManager { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CallbackManager = CallbackManagerFactory.Create();

            // Registered before the App builds the container.
            ServiceRegister.Instance.RegisterPlatform<IAppleLoginService, AppleLoginServiceAndroid>();
            LoadApplication(new App());
        }

        /// <summary>
        /// Sign-in results come back here: Facebook's to its callback manager, Google's to its
        /// renderer.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            CallbackManager.OnActivityResult(requestCode, (int)resultCode, data);
            GoogleLoginButtonRenderer.HandleActivityResult(requestCode, data);
        }
    }
}
