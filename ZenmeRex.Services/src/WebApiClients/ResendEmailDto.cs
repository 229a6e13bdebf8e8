/*
 * Single-field request body; when sent as request data, Newtonsoft serializes it with the key
 * email.
 */
namespace ZenmeRex.Services.WebApiClients
{
    public class ResendEmailDto
    {
        public string email { get; set; }
    }
}
