using System;

namespace Galnoro.Mobile.Core.Models
{
    public class UserModel : BaseNamedModel
    {
        public string Email { get; set; }

        /// <summary>
        /// App Center install id of the device linked to the user, for push notifications.
        /// </summary>
        public Guid? DeviceId { get; set; }
    }
}
