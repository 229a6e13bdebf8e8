/*
 * Links a measurement header id to an asset and to the descriptions of that asset and its
 * container.
 */
namespace ZenmeRex.ModelEntities.Assets
{
    public interface IMappedAssetDetail
    {
        string MeasurementHedaerId { get; set; }
        string AssetId { get; set; }
        string AssetDescription { get; set; }
        string AssetContainerDescription { get; set; }
    }
}
