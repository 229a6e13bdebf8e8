/*
 * Joins the feed event and feed change fields and adds a FullName.
 */
namespace ZenmeRex.ModelEntities.Assets
{
    public interface IAssetFeedModel : IAssetFeed, IAssetFeedChange
    {
        string FullName { get; set; }
    }
}
