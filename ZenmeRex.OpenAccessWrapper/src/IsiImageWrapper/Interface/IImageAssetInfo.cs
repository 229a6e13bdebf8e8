/*
 * Holds the model name, measurement ID, serial number, asset type and asset name of an image;
 * every property can be set.
 */
namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IImageAssetInfo
    {
        string ModelName { get; set; }
        string MeasurementId { get; set; }
        string SerialNumber { get; set; }
        string AssetType { get; set; }
        string AssetName { get; set; }
    }
}
