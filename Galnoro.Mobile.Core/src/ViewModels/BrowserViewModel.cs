using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Views;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Shows a page of the website (the forgotten password) in place of the sign-in page.
    /// </summary>
    public class BrowserViewModel : BaseViewModel
    {
        #region Attributes

        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        private string url;

        #endregion Attributes

        #region Constructors

        public BrowserViewModel(IConnectionService connectionService,
            IDialogService dialogService,
            INavigationService navigationService) : base(connectionService)
        {
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Properties

        public string Url
        {
            get => url;
            set => SetValue(ref url, value);
        }

        public ICommand BackCommand => new Command(Back);
        public ICommand WebLoadedCommand => new Command(() => dialogService.HideLoading());

        #endregion Properties

        #region Methods

        /// <summary>
        /// The parameter is the address to open; the loading overlay stays until the page has
        /// loaded.
        /// </summary>
        public override Task InitializeAsync(object parameter)
        {
            dialogService.ShowLoading();
            Url = parameter as string;

            return base.InitializeAsync(parameter);
        }

        private async void Back()
        {
            dialogService.HideLoading();
            await navigationService.NavigateToAsync<LoginView>();
        }

        #endregion Methods
    }
}
