/*
 * Login form body sent as JSON, with the password under the key "pass".
 */
using Newtonsoft.Json;

namespace IxveTec.Models.Web.NormeviaWebService.V1
{
    public class LoginUserRequest
    {
        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("pass")]
        public string Password { get; set; }
    }
}
