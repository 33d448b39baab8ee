/*
 * Registration form body sent as JSON, with the password under the key "pass" as in LoginUserRequest.
 */
using Newtonsoft.Json;

namespace IxveTec.Models.Web.NormeviaWebService.V1
{
    public class RegisterUserRequest
    {
        [JsonProperty("customerId")]
        public int CustomerId { get; set; }

        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("patronymic")]
        public string Patronymic { get; set; }

        [JsonProperty("pass")]
        public string Password { get; set; }
    }
}
