/*
 * Container in an asset hierarchy, linked to its parent container and organization, with path,
 * status and dates, plus download bookkeeping: data status, total and downloaded asset counts, an
 * update offset and an if-modified-since date.
 */
using System;
using Catel.Data;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This class stores information about asset container
    /// </summary>
    public interface IAssetContainer
    {
        string ContainerId { get; set; }
        string ParentContainerId { get; set; }
        string ContainerPath { get; set; }
        string OrganizationId { get; set; }

        string AdminDesc { get; set; }
        string CompositeViewId { get; set; }
        string ObjectStatusId { get; set; }
        DateTime CreatedDate { get; set; }
        DateTime ModifiedDate { get; set; }
        /// <summary>
        /// LastModified and LastLocallyModified are kept apart from CreatedDate and ModifiedDate.
        /// </summary>
        DateTime LastModified { get; set; }
        DateTime LastLocallyModified { get; set; }
        LocalDataStatus DataStatus { get; set; }
        ObjectStatus ObjectStatus { get; set; }
        int TotalAssetCount { get; set; }
        int DownloadedAssetCount { get; set; }
        int UpdatedAssetOffset { get; set; }
        DateTime AssetIfModifiedSince { get; set; }
    }
}
