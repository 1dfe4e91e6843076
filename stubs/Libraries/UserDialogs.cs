// Stand-in for Acr.UserDialogs: an alert or confirm stays open until answered (Answer), as on a
// phone; toasts and the loading overlay are recorded so the phone's screen can show them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum ToastPosition
    {
        Top,
        Bottom
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public ToastPosition Position { get; set; }

        public Color BackgroundColor { get; set; }

        public string Icon { get; set; }
    }

    public class OpenDialog
    {
        internal readonly TaskCompletionSource<bool> Completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public string Title { get; internal set; }

        public string Message { get; internal set; }

        public string OkText { get; internal set; }

        /// <summary>
        /// Null for an alert.
        /// </summary>
        public string CancelText { get; internal set; }
    }

    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        void ShowLoading(string title = null);

        void HideLoading();

        void Toast(ToastConfig config);
    }

    public class UserDialogs : IUserDialogs
    {
        private static readonly List<OpenDialog> openDialogs = new List<OpenDialog>();
        private static readonly List<string> toasts = new List<string>();

        public static IUserDialogs Instance { get; } = new UserDialogs();

        public static IReadOnlyList<OpenDialog> OpenDialogs
        {
            get { lock (openDialogs) return openDialogs.ToArray(); }
        }

        public static IReadOnlyList<string> Toasts
        {
            get { lock (toasts) return toasts.ToArray(); }
        }

        public static string LoadingTitle { get; private set; }

        /// <summary>
        /// Answers the dialog on top; false when none is open.
        /// </summary>
        public static bool Answer(bool ok)
        {
            OpenDialog dialog;
            lock (openDialogs)
            {
                dialog = openDialogs.LastOrDefault();
                if (dialog == null)
                    return false;
                openDialogs.Remove(dialog);
            }
            dialog.Completion.TrySetResult(ok || dialog.CancelText == null);
            return true;
        }

        /// <summary>
        /// Forgets open dialogs, toasts and the overlay, for a new start of the app.
        /// </summary>
        public static void Reset()
        {
            lock (openDialogs) openDialogs.Clear();
            lock (toasts) toasts.Clear();
            LoadingTitle = null;
        }

        /// <summary>
        /// The cancel token is ignored, so only Answer closes the alert, unlike Acr.UserDialogs,
        /// where cancelling the token dismisses the dialog; ConfirmAsync below ignores its token
        /// the same way.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            => Open(message, title, okText ?? "OK", null);

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            => Open(message, title, okText ?? "OK", cancelText ?? "Cancel");

        public void ShowLoading(string title = null)
        {
            LoadingTitle = title ?? string.Empty;
        }

        public void HideLoading()
        {
            LoadingTitle = null;
        }

        /// <summary>
        /// Only the message is recorded, and position, color and icon are dropped with nothing
        /// drawn, unlike Acr.UserDialogs, which shows the styled toast on screen.
        /// </summary>
        public void Toast(ToastConfig config)
        {
            lock (toasts) toasts.Add(config.Message);
        }

        private static Task<bool> Open(string message, string title, string okText, string cancelText)
        {
            var dialog = new OpenDialog { Message = message, Title = title, OkText = okText, CancelText = cancelText };
            lock (openDialogs) openDialogs.Add(dialog);
            return dialog.Completion.Task;
        }
    }
}
