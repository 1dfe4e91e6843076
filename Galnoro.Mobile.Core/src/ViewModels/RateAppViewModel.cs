/*
 * Backs a modal that invites the user to rate the app. Rate opens the Android store listing for
 * the package, writes ListGroupsViewModel's cap into the rate-shown setting, and closes the modal.
 * Close only dismisses it. Both commands are built anew on each read.
 */
using System;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// The rate prompt, shown as a modal by ListGroupsViewModel.
    /// </summary>
    public class RateAppViewModel : BaseViewModel
    {
        #region Constants

        private const string AppPackageName = "galnoro.mobile.droid";
        /// <summary>
        /// The market scheme is handed to Device.OpenUri, which opens the store app's page for this
        /// package id.
        /// </summary>
        private const string StoreUrl = "market://details?id=" + AppPackageName;

        #endregion

        #region Fields

        private readonly INavigationService navigationService;
        private readonly ISettingsService settingsService;

        #endregion

        #region Constructors

        public RateAppViewModel(IConnectionService connectionService, INavigationService navigationService, ISettingsService settingsService) : base(connectionService)
        {
            this.navigationService = navigationService;
            this.settingsService = settingsService;
        }

        #endregion

        #region Properties

        public ICommand RateCommand => new Command(Rate);
        public ICommand CloseCommand => new Command(Close);

        #endregion

        #region Methods

        /// <summary>
        /// Opens the store page and stops asking.
        /// </summary>
        private async void Rate()
        {
            Device.OpenUri(new Uri(StoreUrl));
            // The cap itself is stored, as a string, rather than a count raised by one.
            settingsService.AddItem(AppSettings.RateShowedTimes, ListGroupsViewModel.RateMaxShowedTimes.ToString());
            await navigationService.RemoveModalAsync();
        }

        private async void Close()
        {
            // The setting is left untouched, so declining doesn't count as rating.
            await navigationService.RemoveModalAsync();
        }

        #endregion
    }
}
