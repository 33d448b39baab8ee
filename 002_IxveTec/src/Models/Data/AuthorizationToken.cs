/*
 * Plain holder for an authorization token string. The parameterless constructor sets it to an
 * empty string, not null.
 */
namespace IxveTec.Models.Data
{
    public class AuthorizationToken
    {
        public string Token { get; set; }

        public AuthorizationToken(string token)
        {
            this.Token = token;
        }

        public AuthorizationToken()
        {
            this.Token = "";
        }
    }
}
