using System;
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    /// <summary>
    /// Represents the Cover page.
    /// </summary>
    [Serializable]
    public class AdvanceReportCoverPage : ReportPageBase
    {

    }
}
