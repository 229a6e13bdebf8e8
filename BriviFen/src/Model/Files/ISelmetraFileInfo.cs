/*
 * Defines a device file listing entry with a name, a modification time, a settable updated name
 * and a directory entry, plus enums for the entry kind and the storage root.
 */
using System;

namespace BriviFen.Model.Files
{
    public enum DirectoryEntryType
    {
        Unknown,
        DirectoryEntry,
        FileEntry
    }

    public enum FilesystemRoot
    {
        eMMC,
        USB,
        SD
    }

    public interface ISelmetraFileInfo
    {
        string FileName { get; }
        DateTime ModifiedDate { get; }
        string UpdatedFileName { get; set; }
        CameraDirEntry DirectoryEntry { get; set; }
    }
}
