/*
 * Starts App Center with a secret and the service types to enable, reads the nullable install id,
 * and sets the user id.
 */
using System;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IAppCenterService
    {
        Task<Guid?> GetInstallIdAsync();
        void SetUserId(string userId);
        void Start(string appSecret, params Type[] services);
    }
}
