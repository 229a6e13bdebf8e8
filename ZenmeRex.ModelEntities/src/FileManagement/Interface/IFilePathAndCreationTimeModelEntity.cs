/*
 * Pairs a file path with its creation time and an original name.
 */
using System;

namespace ZenmeRex.ModelEntities.FileManagement.Interface
{
    public interface IFilePathAndCreationTimeModelEntity
    {
        string FilePath { get; set; }

        DateTime CreationTime { get; set; }

        string OriginalName { get; set; }
    }
}
