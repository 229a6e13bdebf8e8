/*
 * Pairs a file path with the sync file list type it belongs to.
 */
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.FileManagement.Default
{
    public class FswSkipTable : IFswSkipTable
    {
        public string FilePath { get; set; }
        public SyncFilesListType SyncFilesListType { get; set; }
    }
}
