/*
 * Pairs an organization with its root container and the LastModified and LastLocallyModified
 * dates.
 */
using System;

namespace ZenmeRex.ModelEntities.Assets
{
    public interface IAssetRootContainerOrganizationInformation
    {
        string OrganizationId { get; set; }
        string RootContainerId { get; set; }
        DateTime LastModified { get; set; }
        DateTime LastLocallyModified { get; set; }
    }
}
