using Newtonsoft.Json;

namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// Answer of the token endpoint, in OAuth's snake_case names.
    /// </summary>
    public class TokenModel
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Lifetime of the token in seconds.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
