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
    }
}
