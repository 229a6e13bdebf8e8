namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Struct for creating json object.
    /// <param name="assetId">asset id</param>
    /// <param name="cmms_assetId">Asset Mapping CmmsID</param>
    /// <param name="rootAssetId">root Asset Id</param>
    /// <param name="parentAssetId">parent asset id</param>
    /// <param name="organizationId">organization id</param>
    /// <param name="containerId">container id</param>
    /// <param name="assetTypeId">asset type id</param>
    /// <param name="objectStatusId">object status Id</param>
    /// <param name="adminDesc">admin description</param>
    /// <param name="assetNum">asset Num</param>
    /// <param name="phaseNum">phase Num</param>
    /// <param name="createdDate">created date</param>
    /// <param name="modifiedDate">modified date</param>
    /// <param name="assetSeverity">asset severity object</param>
    /// <param name="subAssets">sub asset list</param>
    /// <param name="defaultCompositeViewId">composite view is added in asset list</param>
    /// <param name="compositeViews">compisite view is added in asset list</param>
    /// <param name="viewMarkers">view marker list is added in asset list object</param>
    /// <param name="alarms">alarm list is added in asset list object</param>
    /// <param name="toolConfigs">tool config list is added in asset list object</param>
    /// <param name="cmmsIntegrationType">Mapping_Type</param>
    /// <param name="serialNum">Serial Number</param>
    /// </summary>
    public class AssetDto
    {
        /// <summary>
        /// asset id
        /// </summary>
        public string assetId { get; set; }

        /// <summary>
        /// CMMS_AssetId
        /// </summary>
        public string cmms_assetId { get; set; }

        /// <summary>
        /// root asset id
        /// </summary>
        public string rootAssetId { get; set; }

        /// <summary>
        /// parent asset id
        /// </summary>
        public string parentAssetId { get; set; }

        /// <summary>
        /// organization id
        /// </summary>
        public string organizationId { get; set; }

        /// <summary>
        /// container id
        /// </summary>
        public string containerId { get; set; }

        /// <summary>
        /// Asset type id
        /// </summary>
        public string assetTypeId { get; set; }

        /// <summary>
        /// object status id
        /// </summary>
        public string objectStatusId { get; set; }

        /// <summary>
        /// admin description
        /// </summary>
        public string adminDesc { get; set; }

        /// <summary>
        /// asset number
        /// </summary>
        public long assetNum { get; set; }

        /// <summary>
        /// phase number
        /// </summary>
        public int? phaseNum { get; set; }

        /// <summary>
        /// created date
        /// </summary>
        public long? createdDate { get; set; }

        /// <summary>
        /// modified date
        /// </summary>
        public long? modifiedDate { get; set; }

        /// <summary>
        /// asset severity object
        /// </summary>
        public AssetSeverityDto assetSeverity { get; set; }

        /// <summary>
        /// sub asset list is added in asset list received from service
        /// </summary>
        public List<AssetDto> subAssets { get; set; }

        /// <summary>
        /// default composite view id is added in asset list object
        /// </summary>
        public string defaultCompositeViewId { get; set; }

        /// <summary>
        /// composite view list is added in asset list object
        /// </summary>
        public List<CompositeViewDto> compositeViews { get; set; }

        /// <summary>
        /// view marker list is added in asset list object
        /// </summary>
        public List<ViewMarkerDto> viewMarkers { get; set; }

        /// <summary>
        /// alarm list is added in asset list object
        /// </summary>
        public List<AssetAlarmDto> alarms { get; set; }

        /// <summary>
        /// tool config list is added in asset list object
        /// </summary>
        public List<ToolConfigDto> toolConfigs { get; set; }

        /// <summary>
        /// Mapping_Type
        /// </summary>
        public string cmmsIntegrationType { get; set; }

        /// <summary>
        /// Serial Number
        /// </summary>
        public string serialNum { get; set; }
    }
}
