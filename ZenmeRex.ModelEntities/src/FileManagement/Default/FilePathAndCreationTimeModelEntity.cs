/*
 * Pairs a file path with its creation time and original name. The empty constructor leaves all
 * three at their defaults.
 */
using System;
using ZenmeRex.ModelEntities.FileManagement.Interface;

namespace ZenmeRex.ModelEntities.FileManagement.Default
{
    public class FilePathAndCreationTimeModelEntity : IFilePathAndCreationTimeModelEntity
    {
        public FilePathAndCreationTimeModelEntity()
        {
        }

        public DateTime CreationTime { get; set; }
        public string FilePath { get; set; }
        public string OriginalName { get; set; }
    }
}
