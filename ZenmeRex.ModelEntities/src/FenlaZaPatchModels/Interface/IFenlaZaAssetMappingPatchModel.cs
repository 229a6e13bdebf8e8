/*
 * Patch model that adds an organization id and byte content to the base fields.
 */
namespace ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface
{
    public interface IFenlaZaAssetMappingPatchModel : IFenlaZaPatchBaseModel
    {
        string OrganizationId { get; set; }

        byte[] Content { get; set; }
    }
}
