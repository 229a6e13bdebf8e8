using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.ReportGeneration;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZenmeRex.Services.DevExpressReports.Interface
{
    /// <summary>
    /// Interface to help in handling report data.
    /// </summary>
    public interface IDevExpressReportDataManger
    {
        /// <summary>
        /// Get Measurements Data For Report from copmrhensive list of Measurements Data
        /// </summary>
        /// <returns></returns>
        ObservableTypedList<IMeasurementData> GetMeasurementsDataForReport(ReportType reportType, IList<string> measurementIds);

        /// <summary>
        /// Method to update the measurement data with visibility options for asset trend page
        /// </summary>
        /// <param name="reportType"></param>
        /// <param name="measurementData"></param>
        void UpdateAssetTrendVisibilityDetails(ReportType reportType, ObservableCollection<IMeasurementData> measurementData);

        /// <summary>
        /// Method to update changed asset info to all measurements
        /// </summary>
        /// <param name="reportType"></param>
        /// <param name="measurementData"></param>
        /// <param name="measurements"></param>
        void UpdateAssetInformationOnAssetModified(ReportType reportType, IMeasurementData measurementData, ObservableCollection<IMeasurementData> measurements);
    }
}
