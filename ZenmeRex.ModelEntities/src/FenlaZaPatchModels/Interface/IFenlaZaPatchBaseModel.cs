/*
 * Base fields for patch models: an int id, a user id and the patch type.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface
{
    public interface IFenlaZaPatchBaseModel
    {
        int Id { get; set; }

        string UserId { get; set; }

        FenlaZaPatchType PatchType { get; set; }
    }
}
