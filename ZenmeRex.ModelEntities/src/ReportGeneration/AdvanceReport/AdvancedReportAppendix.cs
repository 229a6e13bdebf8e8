using System;
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    /// <summary>
    /// Represents the page appendix.
    /// </summary>
    [Serializable]
    public class AdvancedReportAppendix : ReportPageBase
    {
    }
}
