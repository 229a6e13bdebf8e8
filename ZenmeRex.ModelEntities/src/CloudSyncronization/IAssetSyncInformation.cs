/*
 * Tracks asset sync progress for one organization: totals, downloaded counts and offsets for asset
 * containers and asset lists, with if-modified-since dates. SaveData returns the result as an
 * ISyncStatusInformation.
 */
using ZenmeRex.Utils;

using System;

namespace ZenmeRex.ModelEntities.CloudSyncronization
{
    public interface IAssetSyncInformation
    {
        int Id { get; }
        /// <summary>
        /// Get-only, so only the implementation sets it.
        /// </summary>
        SyncStatusInfoDataType DataType { get; }
        DateTime IfModifiedSince { get; set; }
        DateTime CreatedTime { get; set; }
        string OrganizationId { get; set; }
        int TotalAssetConatinerCount { get; set; }
        int DownloadedAssetConatinerCount { get; set; }
        int UpdatedAssetConatinerOffset { get; set; }
        int UpdatedAssetListOffset { get; set; }
        int TotalAssetListCount { get; set; }
        int DownloadedAssetListCount { get; set; }
        DateTime AssetListIfModifedSince { get; set; }

        ISyncStatusInformation SaveData();
    }
}
