/*
 * Shows confirmations, alerts, a loading indicator and toasts through the Acr.UserDialogs
 * singleton, with Spanish button and message texts fixed in code. ShowError first hands the
 * exception to the injected logger and then shows either the supplied message or a generic
 * connection error in an alert.
 */
using Plugin.Settings.Abstractions;
using Acr.UserDialogs;
using Xamarin.Forms;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Galnoro.Mobile.Core.Services {

    public class DialogService : IDialogService {

        private readonly ILoggerService loggerService;

        public DialogService(ILoggerService loggerService) {
            this.loggerService = loggerService;
        }

        public Task<bool> ShowConfirm(string message, string title, CancellationToken? cancellationToken = null)
        {
            // Resolves true when "Aceptar" is chosen and false for "Cancelar"; the optional token
            // can close the dialog early.
            return UserDialogs.Instance.ConfirmAsync(message, title, "Aceptar", "Cancelar", cancellationToken);
        }

        public Task ShowDialog(string message, string title = null, string buttonLabel = null)
        {
            return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }

        public void ShowLoading()
        {
            UserDialogs.Instance.ShowLoading("Cargando");
        }

        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }

        public void ShowToast(string message)
        {
            // Toasts appear at the top on iOS and at the bottom on every other platform, with a
            // fixed background colour and icon.
            var toastConfig = new ToastConfig(message)
            {
                Position = Device.RuntimePlatform == Device.iOS ? ToastPosition.Top : ToastPosition.Bottom,
                BackgroundColor = Xamarin.Forms.Color.FromHex("#FF1D45"),
                Icon = "ico_logo_white.png"
            };
            UserDialogs.Instance.Toast(toastConfig);
        }

        public async Task ShowError(Exception e, string message = null) {
            // The logger call is not awaited, so logging starts before the alert appears and
            // cannot delay it.
            loggerService.TrackError(e);
            await ShowDialog(message ?? "Error al conectarse al servidor. Intenta más tarde.", "Error");
        }
    }
}
