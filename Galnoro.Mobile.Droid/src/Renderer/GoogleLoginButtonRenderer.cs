/*
 * Renders the shared GoogleLoginButton on Android as a button that runs Google sign-in and hands
 * the outcome to the button's commands. Each renderer builds its own activity-managed
 * GoogleApiClient in its constructor. A click signs out of that client, records the renderer in
 * the static Instance and starts the sign-in activity. HandleActivityResult later decodes the
 * returned intent and runs OnSuccess with the email and ID token, or OnError. Results reach a
 * button only when the static HandleActivityResult is called with them.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Controls;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof (GoogleLoginButton), typeof (GoogleLoginButtonRenderer))]
namespace Galnoro.Mobile.Droid.Renderer;

public class GoogleLoginButtonRenderer : ButtonRenderer, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
{
  /// <summary>
  /// Tags the sign-in activity so HandleActivityResult can ignore results that carry any other
  /// request code.
  /// </summary>
  private const int REQUESTCODE_LOGIN_BUTTON = 9001;
  // An activity auto-manages one client per id, so each renderer takes the next one.
  private static int nextClientId;
  private static GoogleLoginButtonRenderer Instance
  {
    get;
    set;
  }

  public GoogleLoginButtonRenderer(Context context)
    : base(context)
  {
    // Built during construction, so the Context must already be a FragmentActivity, because
    // LoadApiClient casts it.
    this.ApiClient = this.LoadApiClient();
  }

  private GoogleApiClient ApiClient { get; set; }

  public void OnConnected(Bundle connectionHint)
  {
  }

  public void OnConnectionFailed(ConnectionResult result)
  {
  }

  public void OnConnectionSuspended(int cause)
  {
  }

  protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
  {
    base.OnElementChanged(e);
    // Moves the Clicked subscription from the old element to the new one, so a reused renderer
    // never reacts to a detached button.
    if (e.OldElement != null)
      e.OldElement.Clicked -= this.Handle_Click;
    if (e.NewElement == null)
      return;
    e.NewElement.Clicked += this.Handle_Click;
  }

  private void Handle_Click(object sender, EventArgs e)
  {
    // The result arrives later through the static HandleActivityResult with no renderer reference,
    // so the clicked renderer is stored here; the last button clicked receives the result.
    GoogleLoginButtonRenderer.Instance = this;
    // Signing out first clears the previously chosen account, so each click asks for an account
    // again.
    Auth.GoogleSignInApi.SignOut(this.ApiClient);
    Intent signInIntent = Auth.GoogleSignInApi.GetSignInIntent(this.ApiClient);
    ((Activity) this.Context).StartActivityForResult(signInIntent, REQUESTCODE_LOGIN_BUTTON);
  }

  private GoogleApiClient LoadApiClient()
  {
    // The ID token and email requested here are the two values copied into
    // ExternalLoginResponseModel on success.
    GoogleSignInOptions gso = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn).RequestIdToken(ConfigConstants.GoogleApiClientId).RequestEmail().Build();
    // Takes the current counter value and then increments it, so the first renderer gets id 0 and
    // the second gets id 1.
    return new GoogleApiClient.Builder(this.Context).EnableAutoManage((AndroidX.Fragment.App.FragmentActivity) this.Context, GoogleLoginButtonRenderer.nextClientId++, this).AddApi(Auth.GOOGLE_SIGN_IN_API, gso).AddConnectionCallbacks(this).Build();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.Element != null)
      this.Element.Clicked -= this.Handle_Click;
    base.Dispose(disposing);
    // The client is released once, and not from the finalizer.
    if (!disposing || this.ApiClient == null)
      return;
    // Cleared only when it points to this renderer, so a pending result for a button clicked later
    // is still delivered.
    if (GoogleLoginButtonRenderer.Instance == this)
      GoogleLoginButtonRenderer.Instance = null;
    this.ApiClient.StopAutoManage((AndroidX.Fragment.App.FragmentActivity) this.Context);
    this.ApiClient.Disconnect();
    this.ApiClient = null;
  }

  public static void HandleActivityResult(int requestCode, Intent data)
  {
    if (requestCode != REQUESTCODE_LOGIN_BUTTON)
      return;
    GoogleSignInResult result = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
    GoogleLoginButtonRenderer.HandleSignInResult(result);
  }

  private static void HandleSignInResult(GoogleSignInResult result)
  {
    GoogleLoginButton googleLoginButton = null;
    // With no recorded renderer the result is decoded but reaches no command.
    if (GoogleLoginButtonRenderer.Instance != null)
      googleLoginButton = (GoogleLoginButton) GoogleLoginButtonRenderer.Instance.Element;
    GoogleSignInAccount signInAccount = result.SignInAccount;
    if (result.IsSuccess)
    {
      ExternalLoginResponseModel externalLoginResponse = new ExternalLoginResponseModel()
      {
        Email = signInAccount.Email,
        Token = signInAccount.IdToken
      };
      if (googleLoginButton != null)
        googleLoginButton.OnSuccess?.Execute(externalLoginResponse);
    }
    else
    {
      // On failure OnError receives the result's SignInAccount rather than an error code.
      googleLoginButton?.OnError?.Execute(signInAccount);
    }
  }
}
