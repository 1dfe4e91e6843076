/*
 * Backs the flyout menu with three commands: open the groups list, start the new group wizard, or
 * sign out. Signing out asks the server, behind a loading dialog, to unlink this device from the
 * current user. A GalnoroException from that call is swallowed. The current user is then cleared
 * from the work context and the app goes to the login view. Each command object is built anew
 * every time its property is read.
 */
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Views;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// The flyout menu of the main page.
    /// </summary>
    public class MenuViewModel : BaseViewModel
    {
        #region Attributes

        private readonly INavigationService navigationService;
        private readonly IAnalyticsService analyticsService;
        private readonly IUserService userService;
        private readonly IWorkContext workContext;
        private readonly IDialogService dialogService;

        #endregion Attributes

        #region Constructors

        public MenuViewModel(IConnectionService connectionService,
            INavigationService navigationService,
            IAnalyticsService analyticsService,
            IUserService userService,
            IWorkContext workContext,
            IDialogService dialogService) : base(connectionService)
        {
            this.navigationService = navigationService;
            this.analyticsService = analyticsService;
            this.userService = userService;
            this.workContext = workContext;
            this.dialogService = dialogService;
        }

        #endregion Constructors

        #region Properties

        public ICommand MyGroupsCommand => new Command(async () => await navigationService.NavigateToAsync<ListGroupsView>(true));
        public ICommand NewGroupCommand => new Command(NewGroup);
        public ICommand LogoutCommand => new Command(Logout);

        #endregion Properties

        #region Methods

        /// <summary>
        /// async void, so it can be a Command action. The click is tracked before navigation
        /// starts.
        /// </summary>
        private async void NewGroup()
        {
            analyticsService.Track(AnalyticsConstants.NewGroupClicked);
            await navigationService.NavigateToAsync<NewGroupView>();
        }

        /// <summary>
        /// Unlinks this device from the user so no more pushes reach it, then signs out even if
        /// the server could not be reached.
        /// </summary>
        private async void Logout()
        {
            try
            {
                dialogService.ShowLoading();
                // The current user's Id is read here, so this call has to run before
                // UnsetCurrentUser below clears the user.
                await userService.UnLinkDeviceToUserAsync(workContext.CurrentUser.Id);
            }
            catch (GalnoroException)
            {
            }
            finally
            {
                // The loading dialog is hidden whether the unlink succeeded or threw.
                dialogService.HideLoading();
            }

            // This runs after the try block on both paths, so a failed unlink still signs the user
            // out locally.
            workContext.UnsetCurrentUser();
            await navigationService.NavigateToAsync<LoginView>();
        }

        #endregion Methods
    }
}
