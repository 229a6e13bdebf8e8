using System.Collections.Generic;
using Catel.Data;


namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This represents an asset.
    /// </summary>
    public interface IAsset
    {
        /// <summary>
        /// Id of the asset.
        /// </summary>
        string AssetId { get; set; }

        /// <summary>
        /// Asset id within the CMMS system.  Used to lookup and synchronize assets within the CMMS system.
        /// </summary>
        string Cmms_assetId { get; set; }

        /// <summary>
        /// Parent Asset which this asset belongs to.
        /// </summary>
        string RootAssetId { get; set; }

        /// <summary>
        /// Parent asset in containment hierarchy
        /// </summary>
        string ParentAssetId { get; set; }

        /// <summary>
        /// Root container in which this asset is located.
        /// </summary>
        string OrganizationId { get; set; }

        /// <summary>
        /// Immediate container of this asset.
        /// </summary>
        string ContainerId { get; set; }

        /// <summary>
        /// Asset type of this asset.
        /// </summary>
        string AssetTypeId { get; set; }

        /// <summary>
        /// Status ID of this asset.
        /// </summary>
        string ObjectStatusId { get; set; }

        /// <summary>
        /// Object status of this asset.
        /// </summary>
        ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Description of this asset.
        /// </summary>
        string AdminDesc { get; set; }

        /// <summary>
        /// Number of this asset.
        /// </summary>
        long AssetNum { get; set; }

        /// <summary>
        /// Phase number of the asset, which stays null when the asset has none.
        /// </summary>
        int? PhaseNum { get; set; }

        /// <summary>
        /// Date when asset was created.
        /// </summary>
        System.DateTime CreatedDate { get; set; }

        /// <summary>
        /// Last modified date of the asset.
        /// </summary>
        System.DateTime ModifiedDate { get; set; }

        /// <summary>
        /// This contains alarm severity of the asset.
        /// </summary>
        IAssetSeverity AssetSeverity { get; set; }

        /// <summary>
        /// Severity ID of asset.
        /// </summary>
        string AssetSeverityId { get; set; }

        /// <summary>
        /// List of Sub Assets.
        /// </summary>
        List<IAsset> SubAssets { get; set; }

        /// <summary>
        /// Default composite view of this asset, which is used to construct stacked tile in plant view.
        /// </summary>
        string DefaultCompositeViewId { get; set; }

        /// <summary>
        /// List of Composite views associated with this asset.
        /// </summary>
        List<ICompositeView> CompositeViews { get; set; }

        /// <summary>
        /// List of Views of this asset which are used to place them on the floor plan.
        /// </summary>
        List<IViewMarker> ViewMarkers { get; set; }

        /// <summary>
        /// Alarm configured at the asset level.
        /// </summary>
        List<IAssetAlarm> Alarms { get; set; }

        /// <summary>
        /// Tool configuration of this asset.
        /// </summary>
        List<IToolConfig> ToolConfigs { get; set; }

        /// <summary>
        /// Preview byte array.
        /// </summary>
        byte[] Preview { get; set; }

        /// <summary>
        /// Local data status of this container, whether it is downloaded partially or completely.
        /// </summary>
        LocalDataStatus DataStatus { get; set; }

        /// <summary>
        /// Alarm severity color of this asset.
        /// </summary>
        AssetSeverityColor AssetSeverityColor { get; set; }

        /// <summary>
        /// Alarm severity color ID of alarm.
        /// </summary>
        string AssetSeverityColorId { get; set; }

        /// <summary>
        /// Serial number of this asset.
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Search result count of this asset.
        /// </summary>
        long SearchResultCount { get; set; }
        /// <summary>
        /// Who last changed the asset. ModifiedDate gives the time.
        /// </summary>
        string LastModifiedBy { get; set; }
    }
}
