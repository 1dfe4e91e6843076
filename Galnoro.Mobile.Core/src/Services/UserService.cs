/*
 * Handles user-level calls: creating a user, linking or unlinking a device id, and looking up the
 * sites an e-mail is registered on. Linking and unlinking both go through one patch method, which
 * picks the target field from the platform the app is running on. The site lookup never throws to
 * the caller; on an exception or a null response it falls back to a one-entry default list.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class UserService : IUserService
    {
        readonly IRepository repository;
        private string BaseApiUrl { get => $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}users/"; }

        public UserService(IRepository repository)
        {
            this.repository = repository;
        }


        public async Task LinkDeviceToUserAsync(int userId, System.Guid deviceId)
        {
            await PatchLinkDevice(userId, deviceId);
        }

        /// <summary>
        /// Unlinking sends a null device id through the same patch, so the platform's device field
        /// is replaced with null.
        /// </summary>
        public async Task UnLinkDeviceToUserAsync(int userId)
        {
            await PatchLinkDevice(userId, null);
        }

        public async Task PatchLinkDevice(int userId, System.Guid? deviceId)
        {
            string userUri = $"{BaseApiUrl}{userId}";

            JsonPatchProperty json = null;

            // On iOS the id goes to /iosDeviceId, and on any other platform to /deviceId. Each
            // call touches only one of these fields.
            if (Device.RuntimePlatform == Device.iOS)
            {
                json = new JsonPatchProperty
                {
                    Op = JsonOption.replace,
                    Path = "/iosDeviceId",
                    Value = deviceId
                };
            }
            else
            {
                json = new JsonPatchProperty
                {
                    Op = JsonOption.replace,
                    Path = "/deviceId",
                    Value = deviceId
                };
            }



            var jsonPatch = new[] { json };
            await repository.PatchAsync(userUri, jsonPatch);
        }

        public async Task<IList<SiteRegistrationModel>> GetSiteRegistrations(string email)
        {
            // The e-mail is appended directly to the site-check URL, and the request is a POST
            // with a null body.
            string url = Galnoro.Mobile.Core.Constants.ApiConstants.SiteCheckUrl;
            string uri = url + email;

            var defaultSites = new List<SiteRegistrationModel>
            {
                new SiteRegistrationModel { Url = "https://play.example/", IsDefault = true }
            };

            // Both an exception from the request and a null response return the default list. A
            // non-null response, even an empty one, is returned as is.
            try
            {
                var response = await repository.PostAsync<IList<SiteRegistrationModel>, object>(uri, null);
                return response ?? defaultSites;
            }
            catch
            {
                return defaultSites;
            }
        }

        /// <summary>
        /// The InsertedModel returned by the server is discarded, unlike in the group service's
        /// InsertAsync.
        /// </summary>
        public async Task InsertUserAsync(NewUserModel model)
        {
            await repository.PostAsync<InsertedModel, NewUserModel>(BaseApiUrl, model);
        }
    }
}
