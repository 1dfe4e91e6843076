// Stands in for the Facebook SDK (Xamarin.Facebook): its login button starts the Facebook login
// activity, whose result reaches the registered callback through the activity's callback manager.
// The account signed in is the phone's (AndroidHost.FacebookAccount).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Galnoro.Stubs.Android;

namespace Xamarin.Facebook
{
    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();
    }

    internal class CallbackManager : Java.Lang.Object, ICallbackManager
    {
        private readonly Dictionary<int, Action<int, Intent>> callbacks = new Dictionary<int, Action<int, Intent>>();

        internal void Register(int requestCode, Action<int, Intent> callback) => callbacks[requestCode] = callback;

        internal void Unregister(int requestCode) => callbacks.Remove(requestCode);

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (!callbacks.TryGetValue(requestCode, out var callback))
                return false;
            callback(resultCode, data);
            return true;
        }
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public class FacebookException : Exception
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public class AccessToken : Java.Lang.Object
    {
        public AccessToken(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }
}

namespace Xamarin.Facebook.Login
{
    public enum LoginBehavior
    {
        NativeWithFallback,
    }

    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken)
        {
            AccessToken = accessToken;
        }

        public AccessToken AccessToken { get; }
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    public class LoginButton : Android.Widget.Button
    {
        // The request code the Facebook SDK uses for its login activity.
        private const int LoginRequestCode = 0xface;

        public LoginButton(Context context) : base(context)
        {
        }

        public LoginBehavior LoginBehavior { get; set; }

        /// <summary>
        /// Permissions are ignored here; the Facebook SDK asks the user for them at login.
        /// </summary>
        public void SetReadPermissions(params string[] permissions)
        {
        }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) =>
            ((CallbackManager)callbackManager).Register(LoginRequestCode, (resultCode, data) =>
            {
                // A result other than Ok is reported as a cancel, an "error" extra as an error,
                // and anything else as success with a token built from the "email" extra rather
                // than one issued by Facebook.
                if (resultCode != (int)Result.Ok)
                    callback.OnCancel();
                else if (data.GetStringExtra("error") != null)
                    callback.OnError(new FacebookException(data.GetStringExtra("error")));
                else
                    callback.OnSuccess(new LoginResult(new AccessToken("facebook-token:" + data.GetStringExtra("email"))));
            });

        public void UnregisterCallback(ICallbackManager callbackManager) => ((CallbackManager)callbackManager).Unregister(LoginRequestCode);

        /// <summary>Starts the Facebook login activity, which signs in the phone's account.</summary>
        public override bool PerformClick()
        {
            var login = new Intent { Target = () => AndroidHost.SignIn(AndroidHost.FacebookAccount) };
            ((Activity)Context).StartActivityForResult(login, LoginRequestCode);
            return true;
        }
    }
}
