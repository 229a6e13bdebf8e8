/*
 * Describes one file on a tool, with a read-only name and modified date plus a settable tag,
 * updated name and directory.
 */
using System;

namespace ZenmeRex.Services.Tools
{
    public interface IToolFile
    {
        string FileName { get; }
        DateTime ModifiedDate { get; }
        object Tag { get; set; }

        string UpdatedFileName { get; set; }

        string DirectoryName { get; set; }

    }
}
