/*
 * Tool credentials: serial number, token, token validity as a long, PIN and user account.
 */
namespace ZenmeRex.ModelEntities.Membership
{
	public interface IToolAuthentication
	{
	    string SerialNumber { get; set; }

		string Token { get; set; }

		long TokenValidity { get; set; }

		string PIN { get; set; }

        string UserAccountId { get; set; }
	}
}
