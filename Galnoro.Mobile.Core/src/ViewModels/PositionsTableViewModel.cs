/*
 * Fetches a league group's team positions from the forecast service and shows them in a modal. The
 * filter passed to InitializeAsync is stored as Filter and also supplies GroupKey. GroupKey is set
 * before the connection check, so it is shown even when no table loads. The whole list is replaced
 * in one step, and Close dismisses the modal.
 */
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// The positions of a league group's teams as the user's scores would leave them.
    /// </summary>
    public class PositionsTableViewModel : BaseViewModel
    {
        #region Fields
        private readonly IForecastService forecastService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        /// <summary>
        /// A plain list: the view updates only when Positions is replaced, which the setter
        /// notifies.
        /// </summary>
        private IList<TeamGroupPointModel> positions;
        private string groupKey;
        #endregion

        #region Constructors
        public PositionsTableViewModel(IConnectionService connectionService, IForecastService forecastService, IDialogService dialogService, INavigationService navigationService) : base(connectionService)
        {
            this.forecastService = forecastService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }
        #endregion

        #region Properties
        public ForecastFilterModel Filter { get; set; }

        public IList<TeamGroupPointModel> Positions
        {
            get => positions;
            set => SetValue(ref positions, value);
        }

        public string GroupKey
        {
            get => groupKey;
            set => SetValue(ref groupKey, value);
        }
        #endregion

        #region Commands
        public ICommand CloseCommand => new Command(Close);
        #endregion

        #region Methods
        public override async Task InitializeAsync(object parameter)
        {
            Filter = (ForecastFilterModel)parameter;
            // Set before the connection check, so the group key is shown even offline.
            GroupKey = Filter.Group;

            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                dialogService.ShowLoading();
                // Positions stays null if the device is offline or the call fails.
                Positions = await forecastService.Get(Filter);
                dialogService.HideLoading();
            }
            catch (GalnoroException ex)
            {
                dialogService.HideLoading();
                // The modal stays open with an empty table after the error.
                await dialogService.ShowError(ex, "Error cargando la tabla. Intenta de nuevo.");
            }
        }

        private async void Close()
        {
            // Leaves Filter and Positions as they were.
            await navigationService.RemoveModalAsync();
        }
        #endregion
    }
}
