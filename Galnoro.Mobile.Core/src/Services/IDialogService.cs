/*
 * Shows alerts, errors, yes-or-no confirmations, toasts and a loading indicator; ShowLoading and
 * HideLoading are separate calls, so callers must pair them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IDialogService
    {
        Task ShowDialog(string message, string title = null, string buttonLabel = null);
        Task ShowError(Exception e, string message = null);
        Task<bool> ShowConfirm(string message, string title, CancellationToken? cancellationToken = default);
        void ShowLoading();
        void HideLoading();
        void ShowToast(string message);
    }
}
