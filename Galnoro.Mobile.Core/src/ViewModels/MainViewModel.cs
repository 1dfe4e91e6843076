using System.Threading.Tasks;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Views;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Initialised only when the app starts signed in; signing in fills the detail itself.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        #region Attributes

        private readonly INavigationService navigationService;

        #endregion Attributes

        #region Constructors

        public MainViewModel(IConnectionService connectionService, INavigationService navigationService) : base(connectionService)
        {
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The main page starts with an empty detail: My groups takes its place.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            await navigationService.NavigateToAsync<ListGroupsView>();
        }

        #endregion Methods
    }
}
