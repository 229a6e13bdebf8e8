namespace ZenmeRex.Services.Tools.Default
{
    using System;

    /// <summary>
    /// Plain data holder; no argument is validated, so FileName may be null.
    /// </summary>
    public class ToolFile : IToolFile
    {
        #region Fields

        private string _fileName;

        private DateTime _modifiedDate;

        private object _tag;

        private string _directoryName;

        #endregion

        public ToolFile(string fileName)
        {
            this.FileName = fileName;
        }

        public ToolFile(string fileName, DateTime modifiedDate)
        {
            this.FileName = fileName;
            this.ModifiedDate = modifiedDate;
        }

        /// <summary>
        /// DirectoryName is optional and stays null when omitted; UpdatedFileName is not set here.
        /// </summary>
        public ToolFile(string fileName, DateTime modifiedDate, object tag, string directoryName = null)
        {
            this.FileName = fileName;
            this.ModifiedDate = modifiedDate;
            this.Tag = tag;
            DirectoryName = directoryName;
        }

        /// <summary>
        /// The tag comes before the date here, unlike the other constructor, so argument order
        /// picks the overload; DirectoryName stays null.
        /// </summary>
        public ToolFile(string fileName, object tag, DateTime modifiedDate, string updatedFileName)
        {
            this.FileName = fileName;
            this.ModifiedDate = modifiedDate;
            this.Tag = tag;
            this.UpdatedFileName = updatedFileName;
        }

        /// <summary>
        ///     Gets or sets the file path.
        /// </summary>
        public string FileName
        {
            get
            {
                return this._fileName;
            }

            set
            {
                this._fileName = value;
            }
        }

        /// <summary>
        ///     Gets or sets the last modified date of the file.
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return this._modifiedDate;
            }

            set
            {
                this._modifiedDate = value;
            }
        }

        /// <summary>
        ///     Gets or sets the tag associated with the file.
        /// </summary>
        /// <remarks>
        ///     The tag can be assigned any class that can contain, and retrieve, any extra
        ///     information associated with the file. A string could be used to store a temporary
        ///     file system path for downloaded files.
        /// </remarks>
        public object Tag
        {
            get
            {
                return this._tag;
            }

            set
            {
                this._tag = value;
            }
        }

        /// <summary>
        /// Set only by the four-argument constructor that takes an updated name; otherwise null.
        /// </summary>
        public string UpdatedFileName { get; set; }

        public string DirectoryName
        {
            get
            {
                return _directoryName;
            }

            set
            {
                _directoryName = value;
            }
        }
    }
}
