/*
 * Signs a user in with email and password, or with an external social network token; both return a
 * TokenModel. It also fetches the current user and refreshes that user's device id.
 */
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IAuthService
    {
        Task<TokenModel> Authenticate(string email, string password);
        Task<TokenModel> AuthenticateExternal(string token, string socialNetwork);
        Task<UserModel> GetCurrentUser();
        Task RefreshDeviceIdCurrentUser();
    }
}
