/*
 * A report record holding template bytes, measurement data and metadata strings, the rendered
 * report bytes, and the temperature and length units.
 */
using ZenmeRex.ModelEntities.DevExpressReports.Interface;


namespace ZenmeRex.ModelEntities.DevExpressReports
{
    public class DevExpressReportData : DevExpressReportBasicData, IDevExpressReportData
    {
        public byte[] TemplateContent { get; set; }

        public string MeasurementData { get; set; }

        public string MetaData { get; set; }

        public byte[] ReportContent { get; set; }

        /// <summary>
        /// Only sets the four payload members to null. The units and the inherited metadata keep
        /// their values, and calling this twice has no further effect.
        /// </summary>
        public void Dispose()
        {
            TemplateContent = null;
            ReportContent = null;
            MeasurementData = null;
            MetaData = null;

        }

        public int TemperatureUnit { get; set; }
        public LengthUnit LengthUnit { get; set; }
    }
}
