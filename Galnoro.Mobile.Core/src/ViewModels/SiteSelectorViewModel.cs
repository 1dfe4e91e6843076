/*
 * Shows, in a modal, the sites an e-mail is registered on and reports which one the user picked.
 * InitializeAsync fills Sites from the list passed in, SelectSiteCommand closes the modal and then
 * broadcasts the chosen SiteRegistrationModel, and CloseCommand only closes the modal, so the
 * sign-in page gets no message when the user backs out.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Modal list of the sites an e-mail is registered on; the chosen one goes back to the sign-in
    /// page through SiteUrlSelected.
    /// </summary>
    public class SiteSelectorViewModel : BaseViewModel
    {
        #region Attributes

        private readonly INavigationService navigationService;

        #endregion Attributes

        #region Constructors

        public SiteSelectorViewModel(IConnectionService connectionService, INavigationService navigationService) : base(connectionService)
        {
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Properties

        public string Title => "Escoge tu sitio";

        /// <summary>
        /// An ObservableCollection, so each Add in InitializeAsync updates the bound list.
        /// </summary>
        public ObservableCollection<SiteRegistrationModel> Sites { get; } = new ObservableCollection<SiteRegistrationModel>();

        public ICommand SelectSiteCommand => new Command<SiteRegistrationModel>(SelectSite);
        public ICommand CloseCommand => new Command(Close);

        #endregion Properties

        #region Methods

        /// <summary>
        /// The parameter is the list of the e-mail's sites.
        /// </summary>
        public override Task InitializeAsync(object parameter)
        {
            // The parameter must be an IList of SiteRegistrationModel or the cast throws; entries
            // are appended to whatever Sites already holds.
            foreach (var site in (IList<SiteRegistrationModel>)parameter)
            {
                Sites.Add(site);
            }

            return base.InitializeAsync(parameter);
        }

        private async void SelectSite(SiteRegistrationModel site)
        {
            // The modal is removed before the message goes out, so subscribers react with the
            // selector already gone.
            await navigationService.RemoveModalAsync();
            MessagingCenter.Send(this, MessagingConstants.SiteUrlSelected, site);
        }

        private async void Close()
        {
            await navigationService.RemoveModalAsync();
        }

        #endregion Methods
    }
}
