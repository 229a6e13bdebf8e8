/*
 * Contract for entities that expose a read-only string Id.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public interface IEntityBase
    {
        string Id { get; }
    }
}
