using DevExpress.XtraReports.UI;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.ReportGeneration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZenmeRex.Services.DevExpressReports.Interface
{
    /// <summary>
    /// Interface to help with DevExpressReports management
    /// </summary>
    public interface IDevExpressReport : IServiceProvider, IDisposable
    {
        /// <summary>
        /// Gets the underlying report.
        /// </summary>
        XtraReport Report { get; }

        /// <summary>
        /// Gets the report id.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets the report name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the type of the report.
        /// </summary>
        ReportType ReportType { get; }

        /// <summary>
        /// Returns true if the current report is a system-default report template.
        /// </summary>
        bool IsSystemDefault { get; }

        /// <summary>
        /// Gets the measurements.
        /// </summary>
        ObservableTypedList<IMeasurementData> Measurements { get; }

        /// <summary>
        /// FieldList for data extraction in custom report
        /// </summary>
        IDictionary<string, string[]> FieldListMetadata { get; set; }

        /// <summary>
        /// Gets the LeakQ unit system (SI or Imperial).
        /// </summary>
        UnitSystem LeakqUnitSystem { get; set; }

        /// <summary>
        /// Check whether cover page is available for report.
        /// </summary>
        bool CoverPage { get; set; }

        /// <summary>
        /// Creation method for reports using the supplied parameters
        /// </summary>
        XtraReport GenerateReport(IList<string> measurementIds, IDevExpressTemplateData templateData);

        /// <summary>
        /// Creation method for reports using the supplied parameters
        /// </summary>
        XtraReport GenerateReport(IDevExpressReportData reportData, IDevExpressTemplateData templateData);

        /// <summary>
        /// Update measurement data.
        /// </summary>
        /// <param name="measurementIds">Identifier of measurement to be edited.</param>
        /// <param name="measurements">New measurement data.</param>
        void UpdateMeasurements(IList<string> measurementIds, List<IMeasurementData> measurements);

        /// <summary>
        /// Edit a particular measurement.
        /// </summary>
        /// <param name="measurementId">Identifier of measurement to be edited.</param>
        /// <param name="editedMeasurementData">New measurement data.</param>
        void EditMeasurement(string measurementId, IMeasurementData editedMeasurementData);

        /// <summary>
        /// Add measurement data.
        /// </summary>
        /// <param name="measurementIds">Identifier of measurement to be added.</param>
        /// <param name="addedMeasurementDatas">Measurement data to be added.</param>
        void AddMeasurements(List<string> measurementIds, List<IMeasurementData> addedMeasurementDatas);

        /// <summary>
        /// Delete a particular measurement.
        /// </summary>
        /// <param name="measurementId">Identifier of measurement to be deleted.</param>
        void DeleteMeasurement(string measurementId);

        /// <summary>
        /// Refresh report measurements by re-generating report.
        /// </summary>
        XtraReport RefreshReport();

        /// <summary>
        /// Gets or sets the current temperature unit of the report.
        /// </summary>
        int TemperatureUnit { get; set; }

        /// <summary>
        /// Gets or sets the current length unit of the report.
        /// </summary>
        LengthUnit LengthUnit { get; set; }

        /// <summary>
        /// Gets or sets the creation time of the report.
        /// </summary>
        DateTime CreationTime { get; set; }

        /// <summary>
        /// Method to update changed asset info to all measurements
        /// </summary>
        /// <param name="measurementData"></param>
        /// <param name="measurements"></param>
        void UpdateAssetInformationOnAssetModified(IMeasurementData measurementData, ObservableCollection<IMeasurementData> measurements);
    }
}
