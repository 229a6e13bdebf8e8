/*
 * A patch record carrying a patch type, raw content bytes, organization and user ids, and an
 * integer id.
 */
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.FenlaZaPatchModels.Default
{
    public class FenlaZaAssetMappingPatchModel : IFenlaZaAssetMappingPatchModel
    {
        public FenlaZaPatchType PatchType { get; set; }
        public byte[] Content { get; set; }
        public string OrganizationId { get; set; }
        public string UserId { get; set; }
        public int Id { get; set; }
    }
}
