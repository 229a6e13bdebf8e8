using System;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration
{
    /// <summary>
    /// Identity fields shared by the Eevee and thermal selection rows.
    /// </summary>
    public class ReportMeasurementsBaseData : IReportMeasurementsBaseData
    {
        #region Properties

        /// <summary>
        ///  Gets or sets the modified date.
        /// </summary>
        public DateTime DateModified
        {
            // Left unset, DateModified is DateTime.MinValue.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Measurement Id.
        /// </summary>
        public string MeasurementDetailId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Measurement type.
        /// </summary>
        public MeasurementTypeVariants MeasurementType
        {
            // MeasurementType and the free-text Type are stored separately, and nothing here keeps
            // them in step.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the original name of the measurement.
        /// </summary>
        public string OriginalName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the asset name.
        /// </summary>
        public string AssetName
        {
            get;
            set;
        }
        #endregion Properties
    }
}
