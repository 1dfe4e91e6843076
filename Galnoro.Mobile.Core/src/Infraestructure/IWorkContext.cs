/*
 * Describes shared session state: a token and the current user, written through the Set methods
 * and reset through UnsetCurrentUser.
 */
using Galnoro.Mobile.Core.Models;


namespace Galnoro.Mobile.Core.Infraestructure
{
    public interface IWorkContext
    {
        string Token { get; }
        UserModel CurrentUser { get; }

        bool IsAuthenticated { get; }

        void SetNewToken(TokenModel token);
        void SetCurrentUser(UserModel currentUser);

        void UnsetCurrentUser();
    }
}
