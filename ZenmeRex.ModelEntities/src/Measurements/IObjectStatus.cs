/*
 * Read-only lookup pair of an object status identifier and its description.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
	public interface IObjectStatus
	{
		string ObjectStatusId { get; }
		
		string Description { get; }
	}
}
