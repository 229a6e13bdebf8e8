/*
 * Joins the basic and common report fields with template and report bytes, measurement and
 * metadata strings, and unit settings. It is disposable.
 */
using System;

namespace ZenmeRex.ModelEntities.DevExpressReports.Interface
{
    public interface IDevExpressReportData : IDevExpressReportBasicData, IDevExpressTemplateReportCommonData, IDisposable
    {
        byte[] TemplateContent { get; set; }

        string MeasurementData { get; set; }

        string MetaData { get; set; }

        byte[] ReportContent { get; set; }

        /// <summary>
        /// A plain int, while the length unit uses its own type.
        /// </summary>
        int TemperatureUnit { get; set; }

        LengthUnit LengthUnit { get; set; }
    }
}
