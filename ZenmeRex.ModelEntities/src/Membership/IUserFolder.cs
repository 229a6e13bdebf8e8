/*
 * Holds a user's parent, mail id and cloud folder names.
 */
namespace ZenmeRex.ModelEntities.Membership
{
	public interface IUserFolder
	{
		string UserId { get; set; }

		string ParentFolder { get; set; }

		string MailIdFolder { get; set; }

		string CloudFolder { get; set; }
	}
}
