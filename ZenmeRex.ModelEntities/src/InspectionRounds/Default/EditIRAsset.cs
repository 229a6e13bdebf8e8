/*
 * Mutable holder for one asset id together with its selected and expandable flags.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class EditIRAsset : IEditIRAsset
    {
        public string AssetId { get; set; }

        public bool IsSelected { get; set; }

        public bool IsExpandable { get; set; }
    }
}
