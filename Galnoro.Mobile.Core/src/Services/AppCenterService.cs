/*
 * Instance wrapper over the static App Center SDK calls, so callers can start the SDK, set the
 * user id and read the install id through an interface.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter;

namespace Galnoro.Mobile.Core.Services {

    public class AppCenterService : IAppCenterService {

        public AppCenterService() {
        }

        public Task<Guid?> GetInstallIdAsync() {
            return AppCenter.GetInstallIdAsync();
        }

        public void SetUserId(string userId) {
            AppCenter.SetUserId(userId);
        }

        public void Start(string appSecret, params Type[] services) {
            AppCenter.Start(appSecret, services);
        }
    }
}
