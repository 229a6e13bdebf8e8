/*
 * Job role record with a sort order and a visibility flag.
 */
namespace ZenmeRex.ModelEntities.Membership
{
	public interface IJobRole
	{
		string JobRoleId { get; set; }

		string Name { get; set; }

		int SortOrder { get; set; }

		bool VisibilityFlag { get; set; }
	}
}
