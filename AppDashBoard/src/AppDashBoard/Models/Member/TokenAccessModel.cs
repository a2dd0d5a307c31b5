/*
 * Maps an OAuth 2.0 token response through Newtonsoft.Json. Each JsonProperty ties a property to
 * its snake_case key, such as access_token, and Error receives the error field.
 */
using Newtonsoft.Json;

namespace AppDashBoard.Models.Member
{
    public class TokenAccessModel
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
    }
}
