using System;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IAppleLoginService
    {
        bool IsEnabled { get; }

        /// <summary>
        /// onError defaults to null, so callers need not pass a handler.
        /// </summary>
        Task<string> SignInAsync(Action<string> onError = null);
    }
}
