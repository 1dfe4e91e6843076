/*
 * Sends sign-in requests to the auth endpoint and returns the issued token, fetches the signed-in
 * user, and keeps that user's device id in step with this install. Both sign-in methods post a
 * URL-encoded form built from a dictionary, and the grant_type field selects the kind of grant.
 * RefreshDeviceIdCurrentUser uses GetCurrentUser and acts only when the work context reports a
 * signed-in session. It compares the server user, the locally stored user and the install id,
 * links the device when they differ, and then stores the server user.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;

namespace Galnoro.Mobile.Core.Services
{
    public class AuthService : IAuthService
    {
        private readonly IRepository repository;

        private readonly IUserService userService;

        private readonly IWorkContext workContext;

        private readonly IAppCenterService appCenterService;

        /// <summary>
        /// Each request goes to ApiConstants.BaseApiUrl with "auth/" appended, and GetCurrentUser
        /// adds "current" to that path.
        /// </summary>
        private string BaseApiUrl => ApiConstants.BaseApiUrl + "auth/";

        public AuthService(IRepository repository,
            IUserService userService,
            IWorkContext workContext,
            IAppCenterService appCenterService)
        {
            this.repository = repository;
            this.userService = userService;
            this.workContext = workContext;
            this.appCenterService = appCenterService;
        }

        /// <summary>
        /// Builds a password grant: the email travels in the "username" field, and
        /// repository.PostUrlEncoded sends the three fields as a form body.
        /// </summary>
        public async Task<TokenModel> Authenticate(string email, string password)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("username", email);
            parameters.Add("password", password);
            parameters.Add("grant_type", "password");

            return await repository.PostUrlEncoded<TokenModel>(BaseApiUrl, parameters);
        }

        /// <summary>
        /// The social network name is sent as the grant_type value, so the server picks the grant
        /// by it, and the external token goes in the "token" field.
        /// </summary>
        public async Task<TokenModel> AuthenticateExternal(string token, string socialNetwork)
        {

            var parameters = new Dictionary<string, string>();

            parameters.Add("token", token);
            parameters.Add("grant_type", socialNetwork);

            return await repository.PostUrlEncoded<TokenModel>(BaseApiUrl, parameters);
        }

        public async Task<UserModel> GetCurrentUser()
        {
            return await repository.GetAsync<UserModel>(BaseApiUrl + "current");
        }

        public async Task RefreshDeviceIdCurrentUser()
        {
            if (workContext.IsAuthenticated)
            {
                UserModel user = await GetCurrentUser();
                var userSaved = workContext.CurrentUser;
                var deviceId = await appCenterService.GetInstallIdAsync();
                
                // Links only when an install id exists and differs from either the stored or the
                // server DeviceId; for example, stored X, server X and install Y links the user to
                // Y, while a null install id links nothing.
                if (deviceId.HasValue && (deviceId != userSaved.DeviceId || user.DeviceId != deviceId))
                {
                    user.DeviceId = deviceId;
                    await userService.LinkDeviceToUserAsync(user.Id, deviceId.Value);
                }
                
                // The server user, with DeviceId updated in memory when a link was made, replaces
                // the stored user whether or not a link happened.
                workContext.SetCurrentUser(user);
            }
        }
    }
}
