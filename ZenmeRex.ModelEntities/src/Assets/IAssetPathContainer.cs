/*
 * Asset and its group with assigned-asset fields, a full path string in CompeltePath, and serial
 * number and asset type as text.
 */
namespace ZenmeRex.ModelEntities.Assets
{
    public interface IAssetPathContainer
    {
        string AssetName { get; set; }
        string AssetId { get; set; }
        string GroupName { get; set; }
        string GroupId { get; set; }
        string AssignedAssetId { get; set; }
        string AssignedAssetName { get; set; }
        string CompeltePath { get; set; }

        string SerialNumber { get; set; }

        string AssetType { get; set; }
    }
}
