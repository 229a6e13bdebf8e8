/*
 * Holds counters, offsets and if-modified-since timestamps for syncing asset containers, asset
 * lists and general data for one organization. DataType is fixed at construction and has no
 * setter, while every other value stays mutable.
 */
using System;

namespace ZenmeRex.ModelEntities.CloudSyncronization.Default
{
    public class AssetSyncInformation : IAssetSyncInformation
    {
        public AssetSyncInformation(int id , SyncStatusInfoDataType dataType)
        {
            DataType = dataType;
            Id = id;
        }

        public DateTime AssetListIfModifedSince { get; set; }

        public DateTime CreatedTime { get; set; }

        public SyncStatusInfoDataType DataType { get; }

        public int DownloadedAssetConatinerCount { get; set; }

        public int DownloadedAssetListCount { get; set; }

        public int DownloadedDataCount { get; set; }

        public int Id { get; set; }

        public DateTime IfModifiedSince { get; set; }

        public string OrganizationId { get; set; }

        public int TotalAssetConatinerCount { get; set; }

        public int TotalAssetListCount { get; set; }

        public int TotalDataCount { get; set; }

        public int UpdatedAssetConatinerOffset { get; set; }

        public int UpdatedAssetListOffset { get; set; }

        /// <summary>
        /// Builds nothing: it returns null whatever the object's state, so callers get no
        /// ISyncStatusInformation from it.
        /// </summary>
        public ISyncStatusInformation SaveData()
        {
            return null;
        }
    }
}
