/*
 * Keeps the session token and the current user as JSON settings entries under two fixed keys.
 * There is no in-memory copy: each property read deserializes the stored value again, and each
 * setter overwrites its entry.
 */
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;

namespace Galnoro.Mobile.Core.Infraestructure
{
    /// <summary>
    /// The signed-in session, kept in settings so that it outlives the process.
    /// </summary>
    public class WorkContext : IWorkContext
    {
        private const string tokenKey = "core.session.token";
        private const string userKey = "core.session.user";

        private readonly ISettingsService settingsService;

        public WorkContext(ISettingsService settingsService)
        {
            this.settingsService = settingsService;
        }

        /// <summary>
        /// Null when no token is stored.
        /// </summary>
        public string Token => settingsService.GetItem<TokenModel>(tokenKey)?.AccessToken;

        public UserModel CurrentUser => settingsService.GetItem<UserModel>(userKey);

        /// <summary>
        /// Needs both a non-empty token and a stored user; either one alone reads as signed out.
        /// </summary>
        public bool IsAuthenticated => !string.IsNullOrEmpty(Token) && CurrentUser != null;

        public void SetNewToken(TokenModel token) => settingsService.AddJsonItem(tokenKey, token);

        public void SetCurrentUser(UserModel currentUser) => settingsService.AddJsonItem(userKey, currentUser);

        /// <summary>
        /// Removes both entries, after which Token is null and IsAuthenticated is false.
        /// </summary>
        public void UnsetCurrentUser()
        {
            settingsService.RemoveItem(tokenKey);
            settingsService.RemoveItem(userKey);
        }
    }
}
