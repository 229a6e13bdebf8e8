using ZenmeRex.Base.Default;
using System;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.ReportGeneration
{
    /// <summary>
    /// A savable report record; setting LastModified also refreshes the display string
    /// LastModifiedDate.
    /// </summary>
    public class Report : ZenmeRexSavableModelBase, IReport, IDataSkeleton
    {
        #region Variables
        private string _title;
        private string _subTitle;
        private DateTime _lastModified;
        private string _lastModifiedBy;
        private string _lastModifiedDate;
        #endregion

        #region Properties
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                _subTitle = value;
                RaisePropertyChanged("SubTitle");
            }
        }

        public DateTime LastModified
        {
            get
            {
                return _lastModified;
            }
            set
            {
                _lastModified = value;
                // LastModifiedDate is derived here, so setting it directly is overwritten on the
                // next LastModified change.
                LastModifiedDate = CommonUtils.GetFormattedDateString(value).ToString();
                RaisePropertyChanged("LastModified");
            }
        }
        public string LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            set
            {
                _lastModifiedDate = value;
                RaisePropertyChanged("LastModifiedDate");
            }
        }

        public string LastModifiedBy
        {
            get
            {
                return _lastModifiedBy;
            }
            set
            {
                _lastModifiedBy = value;
                RaisePropertyChanged("LastModifiedBy");
            }
        }

        public ReportType Type { get; set; }

        public string LastModifierId { get; set; }
        /// <summary>
        /// save the data in .pdf  or .etc
        /// </summary>
        public string FilePath { get; set; }


        /// <summary>
        /// Report binaray data
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// Report means one or multiple parts 
        /// </summary>
        public string Details { get; set; }

        /// <summary>
        /// Is report synced
        /// 0 - Default (Not synced)
        /// 1 - In progress
        /// 2 - Success
        /// 3 - Failure
        /// 4 - Deleted
        /// </summary>
        public int SyncStatus { get; set; }

        /// <summary>
        /// template id
        /// </summary>
        public string TemplateId { get; set; }
        
        /// <summary>
        /// ids of measurements
        /// </summary>
        public string MeasurementDetailIds { get; set; }
        /// <summary>
        /// Object Status of report, as defined in the OD
        /// </summary>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// ObjectStatus Lookup ID created for each of the corresponding 
        /// Object Status values.
        /// </summary>
        public string ObjectStatusId { get; set; }

        public bool IsDefaultTemplate { get; set; }
       
        public string DocxFilePath { get; set; }
        public byte[] DocxContent { get; set; }

        #endregion

        #region Debug
        /// <summary>
        /// Debug text joining title, subtitle, type, modification time and author with single
        /// spaces.
        /// </summary>
        public override string ToString()
        {
            return this.Title + " " + this.SubTitle + " " + this.Type.ToString() +
                  " " + this.LastModified.ToString() + " " + this.LastModifiedBy;
        }
        #endregion
    }
}
