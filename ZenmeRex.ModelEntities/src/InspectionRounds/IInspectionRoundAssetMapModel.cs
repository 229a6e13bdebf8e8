/*
 * One map row: its id, parent id, asset id and container id, with expandable and selected flags.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds
{
  public interface IInspectionRoundAssetMapModel
    {
        string Id { get; set; }

        string ParentId { get; set; }

        string AssetId { get; set; }

        bool IsExpandable { get; set; }

        bool IsSelected { get; set; }

        string AssetContainerId { get; set; }
    }
}
