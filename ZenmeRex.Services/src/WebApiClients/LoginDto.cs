/*
 * Login credentials; when passed as request data, Newtonsoft serializes them with the keys email
 * and password.
 */
namespace ZenmeRex.Services.WebApiClients
{
    public class LoginDto
    {
        public string email { get; set; }
        public string password { get; set; }
    }
}
