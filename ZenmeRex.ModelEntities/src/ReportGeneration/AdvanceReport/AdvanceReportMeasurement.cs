/*
 * Adds one measurement-options object to the shared report page base and is marked serializable,
 * like the cover page and appendix page classes.
 */
using System;
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    [Serializable]
    public class AdvanceReportMeasurement : ReportPageBase
    {
        #region Properties
        public AdvanceReportMeasurementOptions MeasurmentOptions { get; set; }
        #endregion Properties
    }
}
