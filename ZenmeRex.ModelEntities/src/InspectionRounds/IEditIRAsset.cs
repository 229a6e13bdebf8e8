/*
 * An asset id with selected and expandable flags.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds
{
    public interface IEditIRAsset
    {
        string AssetId { get; set; }

        bool IsSelected { get; set; }

        bool IsExpandable { get; set; }
    }
}
