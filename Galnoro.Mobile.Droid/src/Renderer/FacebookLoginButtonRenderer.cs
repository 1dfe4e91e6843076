/*
 * Renders the shared Facebook login button as a Forms button that drives a native Facebook
 * LoginButton, which this class never adds to the layout. On attach it builds that native button
 * with the public_profile and email read permissions and registers it with the activity's shared
 * callback manager. Clicking the Forms button then clicks the native one. SDK results come back
 * through the nested callback, which runs the element's OnCancel, OnError or OnSuccess command.
 * Replacing the element and disposing both unregister the click handler and the callback before
 * disposing the native button.
 */
using Android.Content;
using Galnoro.Mobile.Core.Controls;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Login.Widget;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(FacebookLoginButton), typeof(Galnoro.Mobile.Droid.Renderer.FacebookLoginButtonRenderer))]

namespace Galnoro.Mobile.Droid.Renderer
{
    public class FacebookLoginButtonRenderer : ButtonRenderer
    {
        private bool disposed;
        /// <summary>
        /// Kept so the native LoginButton is created with the same Android context the renderer
        /// received.
        /// </summary>
        private readonly Context TheContext;

        public LoginButton FbLoginButton { get; set; }

        public FacebookLoginButtonRenderer(Context ctx) : base(ctx)
        {
            TheContext = ctx;
        }

        /// <summary>
        /// Turns Facebook SDK results into the Forms element's commands, skipping any command that
        /// is null. It derives from Java.Lang.Object so it can be passed to the Java SDK as an
        /// IFacebookCallback.
        /// </summary>
        class MyFacebookCallback : Java.Lang.Object, IFacebookCallback
        {
            private readonly FacebookLoginButton view;

            public MyFacebookCallback(FacebookLoginButton view)
            {
                this.view = view;
            }

            public void OnCancel()
            {
                view.OnCancel?.Execute(null);
            }
            public void OnError(FacebookException fbException)
            {
                // Only the exception's message text reaches the error command.
                view.OnError?.Execute(fbException.Message);
            }
            public void OnSuccess(Java.Lang.Object result)
            {
                // The success command runs on a thread-pool thread rather than the UI thread and
                // receives only the access token string. Any UI work it does must be sent back to
                // the main thread.
                System.Threading.Tasks.Task.Run(() => {
                    var loginResult = (LoginResult)result;
                    view.OnSuccess?.Execute(loginResult.AccessToken.Token);
                
                });
            }
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            // The earlier element's button and callback are released before a new one is built.
            if (e.OldElement != null)
            {
                e.OldElement.Clicked -= OnFacebookButtonClicked;
                FbLoginButton.UnregisterCallback(MainActivity.CallbackManager);
                FbLoginButton.Dispose();
            }

            if (e.NewElement != null)
            {
                FbLoginButton = new Xamarin.Facebook.Login.Widget.LoginButton(TheContext)
                {
                    LoginBehavior = Xamarin.Facebook.Login.LoginBehavior.NativeWithFallback,
                };
                FbLoginButton.SetReadPermissions("public_profile", "email");
                // After base.OnElementChanged, Element already refers to the new element, so the
                // callback reports to it.
                FbLoginButton.RegisterCallback(MainActivity.CallbackManager, new MyFacebookCallback(Element as FacebookLoginButton));
                e.NewElement.Clicked += OnFacebookButtonClicked;
            }
        }

        void OnFacebookButtonClicked(object sender, System.EventArgs e)
        {
            // Clicking the native button starts the SDK's login flow with the behavior and
            // permissions set on attach.
            FbLoginButton.PerformClick();
        }

        /// <summary>
        /// The Forms button's click and the callback are unregistered before the native button is
        /// disposed. The flag makes repeated calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                if (Element != null)
                {
                    Element.Clicked -= OnFacebookButtonClicked;
                }

                if (FbLoginButton != null)
                {
                    FbLoginButton.UnregisterCallback(MainActivity.CallbackManager);
                    FbLoginButton.Dispose();
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
