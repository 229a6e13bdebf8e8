/*
 * Holds plain settable asset fields for an image. IsiImageWrapper.LoadImage fills ModelName and
 * SerialNumber from the loaded image's info.
 */
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    public class ImageAssetInfo : IImageAssetInfo
    {
        public string MeasurementId { get; set; }
        public string ModelName { get; set; }
        public string SerialNumber { get; set; }
        public string AssetType { get; set; }
        public string AssetName { get; set; }
    }
}
