/*
 * Holds the asset id, name and type tagged to a measurement. The empty constructor leaves all
 * three null for filling through setters, and the other sets them in argument order. Dispose has
 * no work to do.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementGeneralTags : IAcousticMeasurementGeneralTags
    {
        public AcousticMeasurementGeneralTags()
        {
        }

        public AcousticMeasurementGeneralTags(string assetId, string assetName, string assetType)
        {
            AssetId = assetId;
            AssetName = assetName;
            AssetType = assetType;
        }

        public string AssetId { get; set; }
        public string AssetName { get; set; }
        public string AssetType { get; set; }

        public void Dispose()
        {
        }
    }
}
