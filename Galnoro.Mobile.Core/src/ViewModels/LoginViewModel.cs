/*
 * Backs the sign-in page. E-mail sign-in first asks which sites the address is registered on and
 * points the endpoint service at the right one, using SiteSelectorView when there are several.
 * Sign-up creates the account on the current site, and Facebook, Google and Apple each hand over a
 * provider token. All of these end in SignIn, which takes a token from the given authenticate
 * call, loads the user, links the device, tracks the event and opens ListGroupsView.
 * InitializeAsync also opens the first-run help until HelpCarouselViewModel has recorded it as
 * seen.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Sign-in page: e-mail and password, the social buttons and the sign-up part. Every way in
    /// ends in SignIn, which stores the session and opens My groups.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        #region Attributes

        /// <summary>
        /// Grant names the game server expects for each social network.
        /// </summary>
        private const string facebookGrant = "facebook";
        private const string googleGrant = "google";
        private const string appleGrant = "apple";

        private readonly IAuthService authService;
        private readonly IUserService userService;
        private readonly IEndpointService endpointService;
        private readonly IWorkContext workContext;
        private readonly IAppCenterService appCenterService;
        private readonly IAnalyticsService analyticsService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        private readonly ISettingsService settingsService;
        private readonly IAppleLoginService appleLoginService;

        /// <summary>
        /// Form fields bound to the page; the e-mail and the name are trimmed when sent, the
        /// password never is.
        /// </summary>
        private string name;
        private string email;
        private string password;
        private bool isRegistering;
        private bool isAppleLoginEnabled;

        #endregion Attributes

        #region Constructors

        public LoginViewModel(IConnectionService connectionService,
            IAuthService authService,
            IUserService userService,
            IEndpointService endpointService,
            IWorkContext workContext,
            IAppCenterService appCenterService,
            IAnalyticsService analyticsService,
            IDialogService dialogService,
            INavigationService navigationService,
            ISettingsService settingsService,
            IAppleLoginService appleLoginService) : base(connectionService)
        {
            this.authService = authService;
            this.userService = userService;
            this.endpointService = endpointService;
            this.workContext = workContext;
            this.appCenterService = appCenterService;
            this.analyticsService = analyticsService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
            this.settingsService = settingsService;
            this.appleLoginService = appleLoginService;
        }

        #endregion Constructors

        #region Properties

        public string Name
        {
            get => name;
            set => SetValue(ref name, value);
        }

        public string Email
        {
            get => email;
            set => SetValue(ref email, value);
        }

        public string Password
        {
            get => password;
            set => SetValue(ref password, value);
        }

        /// <summary>
        /// True while the sign-up part is shown instead of the sign-in one.
        /// </summary>
        public bool IsRegistering
        {
            get => isRegistering;
            set
            {
                SetValue(ref isRegistering, value);
                // IsSigningIn is computed from isRegistering and has no setter of its own, so its
                // change is raised here.
                OnPropertyChanged(nameof(IsSigningIn));
            }
        }

        public bool IsSigningIn => !isRegistering;

        public bool IsAppleLoginEnabled
        {
            get => isAppleLoginEnabled;
            set => SetValue(ref isAppleLoginEnabled, value);
        }

        public ICommand LoginCommand => new Command(Login);
        public ICommand RegisterCommand => new Command(Register);
        /// <summary>
        /// Flips between the sign-in and sign-up parts without clearing the fields.
        /// </summary>
        public ICommand ToggleRegisterCommand => new Command(() => IsRegistering = !IsRegistering);
        public ICommand ForgotPasswordCommand => new Command(ForgotPassword);
        public ICommand AppleLoginCommand => new Command(LoginApple);

        /// <summary>
        /// Facebook reports success off the main thread.
        /// </summary>
        public ICommand FacebookSuccessCommand => new Command<string>(token =>
            Device.BeginInvokeOnMainThread(() => LoginExternal(token, facebookGrant)));
        /// <summary>
        /// Google hands over a response object, and only its Token is used.
        /// </summary>
        public ICommand GoogleSuccessCommand => new Command<ExternalLoginResponseModel>(response => LoginExternal(response.Token, googleGrant));
        public ICommand ExternalErrorCommand => new Command<string>(ExternalError);
        /// <summary>
        /// A cancelled social sign-in only shows a toast and stays on the page.
        /// </summary>
        public ICommand ExternalCancelCommand => new Command(() => dialogService.ShowToast("Inicio de sesión cancelado"));

        #endregion Properties

        #region Methods

        /// <summary>
        /// The first-run help is shown over this page until it has been closed once.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            // Set from the Apple sign-in service each time the page initializes.
            IsAppleLoginEnabled = appleLoginService.IsEnabled;

            if (!settingsService.GetBoolean(Constants.AppSettings.HasSeenInitHelp))
            {
                await navigationService.NavigateToModalAsync<HelpCarouselView>(null);
            }
        }

        /// <summary>
        /// Points the app at the e-mail's site before asking for the token; with several sites
        /// the user picks one and SiteUrlSelected carries on.
        /// </summary>
        private async void Login()
        {
            // Only blank values are rejected; the e-mail format is not checked on sign-in.
            if (string.IsNullOrWhiteSpace(Email) || string.IsNullOrWhiteSpace(Password))
            {
                await dialogService.ShowDialog("Ingresa tu correo y tu contraseña");
                return;
            }

            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            // The loading shown here stays up through SignIn, which shows it again and hides it
            // when done.
            dialogService.ShowLoading();
            // Asks, with the trimmed e-mail, which sites hold an account for it; the answer
            // decides the host.
            var sites = await userService.GetSiteRegistrations(Email.Trim());

            if (sites.Count > 1)
            {
                dialogService.HideLoading();
                // Removes any handler left by an earlier attempt, so one selection signs in only
                // once.
                MessagingCenter.Unsubscribe<SiteSelectorViewModel, SiteRegistrationModel>(this, MessagingConstants.SiteUrlSelected);
                MessagingCenter.Subscribe<SiteSelectorViewModel, SiteRegistrationModel>(this, MessagingConstants.SiteUrlSelected, async (sender, site) =>
                {
                    // The handler drops itself first, so a later selection cannot trigger a second
                    // sign-in; the chosen site's host is set before authenticating.
                    MessagingCenter.Unsubscribe<SiteSelectorViewModel, SiteRegistrationModel>(this, MessagingConstants.SiteUrlSelected);
                    endpointService.ChangeHostName(site.Url);
                    await SignIn(() => authService.Authenticate(Email.Trim(), Password));
                });
                await navigationService.NavigateToModalAsync<SiteSelectorView>(sites);
                return;
            }

            // With exactly one site, its host is used; with none, the current host stays and
            // authentication runs against it.
            if (sites.Count == 1)
            {
                endpointService.ChangeHostName(sites[0].Url);
            }

            await SignIn(() => authService.Authenticate(Email.Trim(), Password));
        }

        /// <summary>
        /// Creates the account on the current site, then signs in with it.
        /// </summary>
        private async void Register()
        {
            if (string.IsNullOrWhiteSpace(Name) || !Email.IsValidEmail() || string.IsNullOrWhiteSpace(Password))
            {
                await dialogService.ShowDialog("Ingresa tu nombre, un correo válido y una contraseña");
                return;
            }

            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                dialogService.ShowLoading();
                // The account is created on whatever host is currently set; sign-up does no site
                // lookup.
                await userService.InsertUserAsync(new NewUserModel
                {
                    Name = Name.Trim(),
                    Email = Email.Trim(),
                    Password = Password
                });
            }
            catch (GalnoroException ex)
            {
                dialogService.HideLoading();
                await dialogService.ShowDialogBadArgument(ex, "No fue posible crear tu cuenta, intenta de nuevo");
                // A failed sign-up stops here. Success leaves the loading shown and signs in with
                // the same e-mail and password.
                return;
            }

            await SignIn(() => authService.Authenticate(Email.Trim(), Password));
        }

        private async void LoginExternal(string token, string socialNetwork)
        {
            await SignIn(() => authService.AuthenticateExternal(token, socialNetwork));
        }

        private async void LoginApple()
        {
            // ExternalError is passed in so a failed Apple sign-in shows the same dialog as the
            // other providers; a null or empty token skips SignIn.
            var token = await appleLoginService.SignInAsync(ExternalError);

            if (!string.IsNullOrEmpty(token))
            {
                await SignIn(() => authService.AuthenticateExternal(token, appleGrant));
            }
        }

        private async void ExternalError(string error)
        {
            // The error text is not shown; every provider failure gives the same fixed message.
            await dialogService.ShowDialog("No fue posible ingresar con tu cuenta, intenta de nuevo", "Error");
        }

        private async void ForgotPassword()
        {
            // Opens the web address from the endpoint service in BrowserView.
            await navigationService.NavigateToAsync<BrowserView>(endpointService.GetWebSiteUrl());
        }

        /// <summary>
        /// Stores the token and the user, links this device and opens My groups. A refused
        /// request shows the server's message and stays on this page.
        /// </summary>
        private async Task SignIn(Func<Task<TokenModel>> authenticate)
        {
            try
            {
                dialogService.ShowLoading();
                // authenticate is passed as a deferred call, so each caller's request runs inside
                // this try and its failure reaches the same handler.
                workContext.SetNewToken(await authenticate());

                var user = await authService.GetCurrentUser();
                workContext.SetCurrentUser(user);
                // Passes the user's id, as a string, to the App Center service.
                appCenterService.SetUserId(user.Id.ToString());

                await authService.RefreshDeviceIdCurrentUser();
                analyticsService.Track(AnalyticsConstants.UserAuthenticated);
                dialogService.HideLoading();

                // Navigation happens only when every step above succeeded; a GalnoroException at
                // any step skips the rest, including the device link.
                await navigationService.NavigateToAsync<ListGroupsView>();
            }
            catch (GalnoroException ex)
            {
                dialogService.HideLoading();
                // ShowDialogBadArgument receives the exception along with a fallback text.
                await dialogService.ShowDialogBadArgument(ex, "No fue posible iniciar sesión, intenta de nuevo");
            }
        }

        #endregion Methods
    }
}
