/*
 * Defines the shared query fields: id, search text and sort order, plus start and end dates held
 * as strings.
 */
namespace ZenmeRex.ModelEntities.VirtualizationFramework
{
    public interface IBaseVirtualizationFrameworkModelEntity
    {
        string Id { get; set; }
        string SerachText { get; set; }
        SortType SortType { get; set; }
        string StartDate { get; set; }
        string EndDate { get; set; }
    }
}
