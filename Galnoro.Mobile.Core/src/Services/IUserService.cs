/*
 * Links a device Guid to a user or unlinks it by user id alone, looks up site registrations by
 * email, and creates users.
 */
using Galnoro.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IUserService
    {
        Task LinkDeviceToUserAsync(int userId, Guid deviceId);
        Task UnLinkDeviceToUserAsync(int userId);
        Task<IList<SiteRegistrationModel>> GetSiteRegistrations(string email);
        Task InsertUserAsync(NewUserModel model);
    }
}
