// Stands in for Google Play services (Android.Gms.*): the API client and the Google sign-in API,
// whose sign-in activity signs in the phone's account (AndroidHost.GoogleAccount).
using Android.Content;
using Android.OS;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common.Apis;
using Galnoro.Stubs.Android;

namespace Android.Gms.Common
{
    /// <summary>
    /// Connects to nothing: every builder call returns the same builder and drops its arguments, so
    /// the connection callbacks are never called. Sign-in reads only an email extra, and its token
    /// is "google-token:" plus the email rather than a signed ID token.
    /// </summary>
    public class ConnectionResult : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
        public interface IApiOptionsHasOptions
        {
        }
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        public void StopAutoManage(AndroidX.Fragment.App.FragmentActivity activity)
        {
        }

        public void Disconnect()
        {
        }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public Builder EnableAutoManage(AndroidX.Fragment.App.FragmentActivity activity, int clientId, IOnConnectionFailedListener listener) => this;

            public Builder AddApi(Api api, Api.IApiOptionsHasOptions options) => this;

            public Builder AddConnectionCallbacks(IConnectionCallbacks callbacks) => this;

            public GoogleApiClient Build() => new GoogleApiClient();
        }
    }
}

namespace Android.Gms.Auth.Api
{
    public static class Auth
    {
        public static Common.Apis.Api GOOGLE_SIGN_IN_API { get; } = new Common.Apis.Api();

        public static IGoogleSignInApi GoogleSignInApi { get; } = new GoogleSignInApi();
    }

    public interface IGoogleSignInApi
    {
        void SignOut(GoogleApiClient client);
        Intent GetSignInIntent(GoogleApiClient client);
        GoogleSignInResult GetSignInResultFromIntent(Intent data);
    }

    internal class GoogleSignInApi : IGoogleSignInApi
    {
        public void SignOut(GoogleApiClient client)
        {
        }

        /// <summary>The sign-in activity: it signs in the phone's account.</summary>
        public Intent GetSignInIntent(GoogleApiClient client) =>
            new Intent { Target = () => AndroidHost.SignIn(AndroidHost.GoogleAccount) };

        public GoogleSignInResult GetSignInResultFromIntent(Intent data)
        {
            var email = data?.GetStringExtra("email");
            return email == null ? new GoogleSignInResult(null) : new GoogleSignInResult(new GoogleSignInAccount(email, "google-token:" + email));
        }
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInOptions : Java.Lang.Object, Common.Apis.Api.IApiOptionsHasOptions
    {
        public static GoogleSignInOptions DefaultSignIn { get; } = new GoogleSignInOptions();

        public class Builder : Java.Lang.Object
        {
            public Builder(GoogleSignInOptions options)
            {
            }

            public Builder RequestIdToken(string serverClientId) => this;

            public Builder RequestEmail() => this;

            public GoogleSignInOptions Build() => new GoogleSignInOptions();
        }
    }

    public class GoogleSignInAccount : Java.Lang.Object
    {
        public GoogleSignInAccount(string email, string idToken)
        {
            Email = email;
            IdToken = idToken;
        }

        public string Email { get; }
        public string IdToken { get; }
    }

    public class GoogleSignInResult : Java.Lang.Object
    {
        public GoogleSignInResult(GoogleSignInAccount account)
        {
            SignInAccount = account;
        }

        public bool IsSuccess => SignInAccount != null;

        public GoogleSignInAccount SignInAccount { get; }
    }
}
