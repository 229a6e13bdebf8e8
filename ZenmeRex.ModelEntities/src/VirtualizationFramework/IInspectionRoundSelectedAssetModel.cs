/*
 * Defines a selected asset that adds a serial number, a default composite view id and an asset
 * type id to the base selection's id and name.
 */
namespace ZenmeRex.ModelEntities.VirtualizationFramework
{
    using System;

    using Default;

    public interface IInspectionRoundSelectedAssetModel : ISelectedDataFrameworkBaseModel, IDisposable
    {
        string SerialNumber { get; set; }
        string DefaultCompositeViewId { get; set; }
        string AssetTypeId { get; set; }
    }
}
