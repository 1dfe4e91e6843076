/*
 * Name, email and password of an account to register.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class NewUserModel
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }
    }
}
