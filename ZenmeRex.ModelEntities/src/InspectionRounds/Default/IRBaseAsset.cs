
/*
 * Shared id, name and selection flag for containers, assets and test points. The constructor sets
 * the id and the selection, defaulting to unselected, and leaves Name null.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class IRBaseAsset : IIRBaseAsset
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }

        public IRBaseAsset(string id, bool isSelected = false)
        {
            Id = id;
            IsSelected = isSelected;
        }
    }
}
