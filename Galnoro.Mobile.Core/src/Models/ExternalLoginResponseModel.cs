namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// What a social sign-in button hands back on success.
    /// </summary>
    public class ExternalLoginResponseModel
    {
        public string Email { get; set; }

        /// <summary>
        /// The provider's token, passed on to AuthenticateExternal.
        /// </summary>
        public string Token { get; set; }
    }
}
