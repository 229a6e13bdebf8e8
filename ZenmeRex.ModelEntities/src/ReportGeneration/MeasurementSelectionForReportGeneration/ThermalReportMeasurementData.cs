using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration
{
    /// <summary>
    /// A thermal measurement for report selection. It carries encoded preview bytes and a local
    /// file path.
    /// </summary>
    public class ThermalReportMeasurementData : ReportMeasurementsBaseData, IThermalReportMeasurementData
    {
        #region Contructor
        public ThermalReportMeasurementData()
            : base()
        {

        }
        #endregion Contructor

        #region Properties


        /// <summary>
        ///  Gets or sets the Object JPEG or SDT preview image
        /// </summary>
        public byte[] Preview
        {
            // SelectedReportMeasurements decodes these bytes on every read and treats null or
            // empty as no preview.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the local file path.
        /// </summary>
        public string LocalFilePath
        {
            get;
            set;
        }
        #endregion Properties
    }
}
