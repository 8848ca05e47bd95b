using Newtonsoft.Json;

namespace Stories.Framework
{
    /// <summary>
    /// The answer of POST oauth/v2/token (password and refresh_token grants).
    /// </summary>
    public class AccessTokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
