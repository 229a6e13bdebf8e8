/*
 * Defines an asset search query with a filter property list, a search mode and an organization id,
 * all read-only. It does not extend the base query.
 */
namespace ZenmeRex.ModelEntities.VirtualizationFramework
{
    using System.Collections.Generic;

    using ZenmeRex.ModelEntities.VirtualizationFramework.Default;

    public interface IAssetVirtualizationFrameworkModelEntity
    {
        List<FrameworkVmAssetFilterProperties> Filter { get; }
        SearchByType SearchByType { get; }
        string OrganizationId { get; }
    }
}
