using Galnoro.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Droid.Services
{
    /// <summary>
    /// Apple sign-in is off on Android. SignInAsync returns an empty string and never calls
    /// onError.
    /// </summary>
    public class AppleLoginServiceAndroid : IAppleLoginService
    {
        public bool IsEnabled => false;

        public async Task<string> SignInAsync(Action<string> onError = null)
        {
            return await Task.FromResult(string.Empty);
        }
    }
}
