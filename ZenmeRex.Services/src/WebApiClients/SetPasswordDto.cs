/*
 * Password change request carrying the new and old values plus a reset id.
 */
namespace ZenmeRex.Services.WebApiClients
{
    public class SetPasswordDto
    {
        public string newPword { get; set; }
        public string oldPword { get; set; }
        public string passwordResetId { get; set; }
    }
}
