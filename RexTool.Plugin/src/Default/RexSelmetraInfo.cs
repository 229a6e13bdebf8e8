using BriviFen.Model.Files;
using System;

namespace RexTool.Plugin.Default
{
    public class RexSelmetraInfo : ISelmetraFileInfo
    {
        public string FileName { get; set; }

        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Set alongside FileName when the tool's listing is built; both are handed to ToolFile.
        /// </summary>
        public string UpdatedFileName { get; set;  }

        public CameraDirEntry DirectoryEntry { get; set; }
    }
}
