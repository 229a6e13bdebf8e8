/*
 * Read-only role record with identifier, description and role key.
 */
namespace ZenmeRex.ModelEntities.Membership
{
	public interface IRole
	{
		string RoleId { get; }

		string Description { get; }

		string RoleKey { get; }
	}
}
