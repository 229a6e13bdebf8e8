using System;

namespace BriviFen.Model.Files
{
    /// <summary>
    /// Pairs a file's name on the device with its modified time and, after download, its local
    /// name.
    /// </summary>
    public class SelmetraFileInfo : ISelmetraFileInfo
    {
        #region Constructor

        internal SelmetraFileInfo(string fileName, DateTime dateTime)
        {
            FileName = fileName;
            ModifiedDate = dateTime;
        }

        /// <summary>
        /// Used when the downloaded copy was stored under a different name.
        /// </summary>
        internal SelmetraFileInfo(string fileName, DateTime dateTime, string updatedFileName)
        {
            FileName = fileName;
            ModifiedDate = dateTime;
            UpdatedFileName = updatedFileName;
        }

        #endregion Constructor

        /// <summary>
        /// The name of the file that from the device, used to read off the device
        /// </summary>
        public string FileName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Modified Date time of the file.
        /// </summary>
        public DateTime ModifiedDate
        {
            get;
            internal set;
        }

        public CameraDirEntry DirectoryEntry { get; set; }

        /// <summary>
        /// The filename of the downloaded file
        /// </summary>
        public string UpdatedFileName
        {
            get;
            set;
        }

    }
}
