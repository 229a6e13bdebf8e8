using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    /// <summary>
    /// Settings of one component within one report. reportCompSettings holds all of the component's
    /// settings as one string, and nothing here parses it.
    /// </summary>
    public class ReportSettingsModel
    {
        /// <summary>
        /// Gets or sets the Guid of Report Component.
        /// </summary>
        public string reportComponentId { get; set; }
        /// <summary>
        /// Gets or sets the Guid of Report.
        /// </summary>
        public string reportId { get; set; }
        /// <summary>
        /// Gets or sets the Report Component Type.
        /// </summary>
        public string reportCompTypeId { get; set; }
        /// <summary>
        /// Gets or sets the Object Status Id.
        /// </summary>
        public string objectStatusId { get; set; }
        /// <summary>
        /// Gets or sets the Report Component Status.
        /// </summary>
        public bool enableReportComp { get; set; }
        /// <summary>
        /// Gets or sets the Report Component Settings.
        /// </summary>
        public string reportCompSettings { get; set; }
        /// <summary>
        /// Gets or sets the Created DateTime.
        /// </summary>
        public long createdDate { get; set; }
        /// <summary>
        /// Gets or sets the Modified DateTime.
        /// </summary>
        public long modifiedDate { get; set; }


        /// <summary>
        /// Returns null for every input, so callers get null, not an empty sequence.
        /// </summary>
        public static IEnumerable<ReportSettingsModel> GetMeasurementComponents(object data, string reportId)
        {
            return null;
        }
    }
}
