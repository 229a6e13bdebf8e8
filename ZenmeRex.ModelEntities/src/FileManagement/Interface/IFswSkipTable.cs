/*
 * Pairs a file path with the sync file list type.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.FileManagement.Interface
{
    public interface IFswSkipTable
    {
        string FilePath { get; set; }

        SyncFilesListType SyncFilesListType { get; set; }
    }
}
