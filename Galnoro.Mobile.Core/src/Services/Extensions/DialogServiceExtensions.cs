/*
 * Extension helpers on IDialogService: a fixed no-connection dialog, and an error dialog that
 * shows the server's own message when a request was refused.
 */
using System;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Exceptions;

namespace Galnoro.Mobile.Core.Services.Extensions
{
    public static class DialogServiceExtensions
    {
        public static Task ShowConnectionError(this IDialogService dialogService)
            => dialogService.ShowDialog("No tienes conexión a internet. Revisa tu conexión e intenta de nuevo.", "Sin conexión");

        /// <summary>
        /// A refused request shows the server's message; any other error shows the given one.
        /// </summary>
        public static Task ShowDialogBadArgument(this IDialogService dialogService, Exception e, string message)
        {
            var error = e as GalnoroException;
            // Only a GalnoroException with code BadRequestException gives a server message; any
            // other exception, or a missing ApiError or Message, leaves null, so the given message
            // is shown.
            var serverMessage = error?.Code == GalnoroExceptionCode.BadRequestException ? error.ApiError?.Message : null;
            return dialogService.ShowError(e, serverMessage ?? message);
        }
    }
}
