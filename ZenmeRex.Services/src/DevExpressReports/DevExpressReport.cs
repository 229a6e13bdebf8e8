/*
 * Builds a DevExpress XtraReport from a serialized template plus measurement data, and keeps that
 * data in step as measurements are added, edited, deleted or reselected. One of the two
 * GenerateReport overloads must run first: each fills the shared report, measurement list,
 * metadata and report type, then OnGenerateReport pushes the metadata into report parameters and
 * binds the list as the data source. For comparison reports, electromechanical measurements are
 * paired into ComparisonMeasurementData items with a first and a second side. Helper services come
 * from GetService, which caches the parameter parser and data manager for the object's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Caching;
using DevExpress.Data.Utils;
using DevExpress.XtraReports.UI;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.DevExpressTemplates.ParameterParser.Interface;
using ZenmeRex.DevExpressTemplates.SerializationHelper;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.DevExpressReports.LeakQ;
using ZenmeRex.Services.DevExpressReports.Reports;

namespace ZenmeRex.Services.DevExpressReports
{
    public class DevExpressReport : IDevExpressReport
    {
        #region Fields

        /// <summary>
        /// Name of the template parameter that receives CoverPage; it is set only for basic
        /// insulation reports.
        /// </summary>
        private const string COVERPAGEPARAM = "CoverPageParam";
        /// <summary>
        /// Report data source; every method here edits this one list, and items removed from it are
        /// disposed.
        /// </summary>
        private ObservableTypedList<IMeasurementData> _measurements;
        private XtraReport _report;

        /// <summary>
        /// Keys are report parameter names and values are the string arrays assigned to those
        /// parameters in OnGenerateReport.
        /// </summary>
        private IDictionary<string, string[]> _fieldListMetadata;
        private ReportType _reportType;
        private ITemplateParametersParser _templateParametersParser;
        /// <summary>
        /// Created lazily by GetService with the unit properties current at that moment and reused
        /// afterwards.
        /// </summary>
        private IDevExpressReportDataManger _devExpressReportDataManger;
        private UnitSystem _unitSystem;
        /// <summary>
        /// Read by OnGenerateReport only for DevExpress_BASIC_INSULATION reports.
        /// </summary>
        private bool _coverPage;

        #endregion

        #region Properties
        /// <summary>
        /// Unit of length.
        /// </summary>
        public LengthUnit LengthUnit { get; set; }

        /// <summary>
        /// Unit of temperature.
        /// </summary>
        public int TemperatureUnit { get; set; }

        /// <summary>
        /// Report creation time.
        /// </summary>
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// An object which contains report field names and respective field paths.
        /// </summary>
        public IDictionary<string, string[]> FieldListMetadata
        {
            get { return _fieldListMetadata; }
            set { _fieldListMetadata = value; }
        }

        /// <summary>
        /// Generated report.
        /// </summary>
        public XtraReport Report
        {
            get { return _report; }
            private set { _report = value; }
        }

        /// <summary>
        /// Data source of measurement data for the report.
        /// </summary>
        public ObservableTypedList<IMeasurementData> Measurements
        {
            get { return _measurements; }
            private set { _measurements = value; }
        }

        /// <summary>
        /// Leakq unit system (e.g., L/s, L/sec, SCFH)
        /// </summary>
        public UnitSystem LeakqUnitSystem
        {
            get { return _unitSystem; }
            set { _unitSystem = value; }
        }

        /// <summary>
        /// Whether a cover page will be added in the report.
        /// </summary>
        public bool CoverPage
        {
            get { return _coverPage; }
            set { _coverPage = value; }
        }

        /// <summary>
        /// Type of the report.
        /// E.g., thermal = 6, nonthermal = 7, acoustic = 8, insulation resistance - 9, diagnostics - 10
        /// electromechnical = 11, Comparison report type = 12.
        /// </summary>
        public ReportType ReportType
        {
            get { return _reportType; }
            private set { _reportType = value; }
        }

        /// <summary>
        /// Template Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Whether the template is a system default template.
        /// </summary>
        public bool IsSystemDefault { get; private set; }

        /// <summary>
        /// Template Name
        /// </summary>
        public string Name { get; set; }

        #endregion

        #region Public Methods

        public XtraReport GenerateReport(IList<string> measurementIds, IDevExpressTemplateData templateData)
        {
            // The report type is set first because the data manager calls and the GetService
            // results below depend on it.
            _reportType = templateData.ReportType;
            ZenmeRexLogger.Logger.LogDebug("DevExpressReport: GenerateReport :: Report Type is " + Convert.ToString(this._reportType));

            _report = ReportSerializationHelper.DeSerializeTemplateContent(templateData.TemplateContent);
            // The generic GetService resolves through GetService(Type) in this class, so the first
            // call creates the data manager using the current TemperatureUnit and LengthUnit.
            _measurements = this.GetService<IDevExpressReportDataManger>().GetMeasurementsDataForReport(_reportType, measurementIds);
            // Comparison reports skip the asset trend visibility update; every other type has it
            // applied to the freshly fetched list.
            if (_reportType != ReportType.DevExpress_COMPARISON_REPORT)
            {
                this.GetService<IDevExpressReportDataManger>().UpdateAssetTrendVisibilityDetails(_reportType, this._measurements);
            }
           
            _fieldListMetadata = ReportSerializationHelper.DeSerializeMetaData(templateData.MetaData);
            Name = templateData.Name;
            IsSystemDefault = templateData.IsSystemDefault;
            // OnGenerateReport must run after the template, measurements and metadata are loaded,
            // since it reads all three.
            OnGenerateReport();

            return _report;
        }



        /// <summary>
        /// Generate report by using report data and template data.
        /// It will deserialize the measurement data, template content and template metadata from report data fields.
        /// </summary>
        /// <param name="reportData">Report data contains serialized measurement data, template content and template metadata</param>
        /// <param name="templateData">Template data used when comparison measurements have to be rebuilt</param>
        /// <returns>Xtra Report.</returns>
        public XtraReport GenerateReport(IDevExpressReportData reportData, IDevExpressTemplateData templateData)
        {
            

            // Restores a saved report: measurements, template and metadata all come from the
            // serialized fields of reportData.
            _measurements = ReportSerializationHelper.DeSerializeMeasurementsData(reportData.MeasurementData);
            _report = ReportSerializationHelper.DeSerializeTemplateContent(reportData.TemplateContent);

            var reportType = reportData.ReportType;
            // A comparison report saved with plain electromechanical items is rebuilt into pairs,
            // and the template is then taken from templateData instead of reportData. templateData
            // is read only on this path.
            if (reportType == ReportType.DevExpress_COMPARISON_REPORT && this._measurements.Any() && this._measurements[0] is ElectromechanicalMeasurementData)
            {
                this._measurements = this.GetComparisonMeasurementDataFromElectromechanicalMeasurementData(this._measurements);
                _report = ReportSerializationHelper.DeSerializeTemplateContent(templateData.TemplateContent);
            }

            _fieldListMetadata = ReportSerializationHelper.DeSerializeMetaData(reportData.MetaData);
            Name = reportData.Name;
            Id = reportData.Id;
            IsSystemDefault = reportData.IsSystemDefault;
            // The report type is assigned before OnGenerateReport because that method chooses the
            // LeakQ, cover page and item type handling from it.
            _reportType = reportData.ReportType;
            OnGenerateReport();

            return _report;
        }

        public void UpdateMeasurements(IList<string> measurementIds, List<IMeasurementData> measurements)
        {

            // UpdateMeasurements needs a report from an earlier GenerateReport call; after
            // Dispose, _report is null and this throws again.
            if (_report == null)
            {
                throw new NotSupportedException("Report should be generated before regenerating.");
            }

            OnUpdateMeasurements(measurementIds, measurements);
        }

        public void EditMeasurement(string measurementId, IMeasurementData editedMeasurementData)
        {
            // In comparison reports each list item is a pair, so the id has to be looked up inside
            // a pair's sides and not on the item itself.
            if (_reportType == ReportType.DevExpress_COMPARISON_REPORT)
            {
                this.EditMeasurementForComparisonReport(measurementId, editedMeasurementData);
                return;
            }

            // The edited item takes the old item's position: the old one is found, its index
            // recorded, and it is removed and disposed before the new data is inserted at that
            // index.
            var measurementData = _measurements.FirstOrDefault(x => x.MeasurementId.Equals(measurementId));
            var indexOfMeasurementData = _measurements.IndexOf(measurementData);
            _measurements.Remove(measurementData);
            if(measurementData != null)
            {
                measurementData.Dispose();
            }
            _measurements.Insert(indexOfMeasurementData, editedMeasurementData);
        }

        /// <summary>
        /// Appends electromechanical measurements to a comparison report as pairs. When the last
        /// existing pair has no second side, the first added item fills it and indx stays 1.
        /// Example with three items and an open last pair: item 1 fills the open side; item 2
        /// starts a new pair at indx 1 that is held back, because 1 equals neither 3 nor 3 minus 1;
        /// item 3 at indx 2 becomes its second side and the pair is added.
        /// </summary>
        public void AddMeasurements(List<string> measurementIds, List<IMeasurementData> addedMeasurementDatas)
        {
            var indx = 1;
            var isSecondComparisonMeasurementNull = false;
            ComparisonMeasurementData comData = new ComparisonMeasurementData();
      
            foreach (ElectromechanicalMeasurementData measurementData in addedMeasurementDatas)
            {
                // The last list item must be a ComparisonMeasurementData; an empty list or any
                // other item type makes the cast null, and reading SecondComparisonMeasurement
                // then throws.
                if (indx == 1 && (_measurements.LastOrDefault() as ComparisonMeasurementData).SecondComparisonMeasurement == null)
                {
                    isSecondComparisonMeasurementNull = true;
                    (_measurements.LastOrDefault() as ComparisonMeasurementData).SecondComparisonMeasurement = new List<IElectromechanicalMeasurementData>()
                    { new ElectromechanicalMeasurementData(measurementData) };

                }
                else
                {
                    // Odd positions open a new pair and even positions close it, so consecutive
                    // added items form the pairs.
                    if (indx % 2 != 0)
                    {
                        comData = new ComparisonMeasurementData();
                        comData.ComparisonPairId = Guid.NewGuid().ToString();
                        comData.FirstComparisonMeasurement = new List<IElectromechanicalMeasurementData>()
                    { new ElectromechanicalMeasurementData(measurementData) };

                        // A pair with only a first side is still added when it holds the last
                        // item. Example: with two items after an open pair, the second item opens
                        // a pair at indx 1, and 1 + 1 equals the count of 2, so it is added on its
                        // own.
                        if (indx == addedMeasurementDatas.Count || ((indx + 1 == addedMeasurementDatas.Count) && isSecondComparisonMeasurementNull))
                        {
                            _measurements.Add(comData);
                        }
                    }
                    else
                    {
                        // Closing a pair adds it to the list, so comData is never added twice.
                        comData.SecondComparisonMeasurement = new List<IElectromechanicalMeasurementData>()
                    { new ElectromechanicalMeasurementData(measurementData) };

                        _measurements.Add(comData);
                    }
                    indx = indx + 1;
                }
                
               
            }

        }

        /// <summary>
        /// Deletes measurement with passed id. 
        /// </summary>
        /// <param name="measurementId">Id of the measurement which is to be deleted.</param>
        public void DeleteMeasurement(string measurementId)
        {
            // Only comparison reports are handled; for any other report type this method leaves
            // the list unchanged.
            if (_reportType == ReportType.DevExpress_COMPARISON_REPORT)
            {
                // The first sides are searched before the second sides. Each side holds at most
                // one measurement here, so only its first element is compared with the id.
                var measurementDatas = _measurements.FirstOrDefault(x => (x as ComparisonMeasurementData).FirstComparisonMeasurement.Count != 0 && (x as ComparisonMeasurementData).FirstComparisonMeasurement.FirstOrDefault().MeasurementId.Equals(measurementId));
                if (measurementDatas != null)
                {
                    this.DisposeFirstComparisonMeasurement(measurementDatas);
                }
                else
                {
                    measurementDatas = _measurements.FirstOrDefault(x => (x as ComparisonMeasurementData).SecondComparisonMeasurement.Count != 0 && (x as ComparisonMeasurementData).SecondComparisonMeasurement.FirstOrDefault().MeasurementId.Equals(measurementId));
                    // Reached when no first side matches, so the id is assumed to sit on a second
                    // side.
                    this.DisposeSecondComparisonMeasurement(measurementDatas);
                }

                // A pair leaves the list and is disposed only after both sides are empty; a null
                // second side counts as empty.
                if ((measurementDatas as ComparisonMeasurementData).FirstComparisonMeasurement.Count == 0 )
                {
                    if((measurementDatas as ComparisonMeasurementData).SecondComparisonMeasurement == null || (measurementDatas as ComparisonMeasurementData).SecondComparisonMeasurement?.Count == 0)
                    {
                        _measurements.Remove(measurementDatas);
                        if (measurementDatas != null)
                        {
                            measurementDatas.Dispose();
                        }
                    }
                    
                }
            }
        }

        public void UpdateAssetInformationOnAssetModified(IMeasurementData measurementData, ObservableCollection<IMeasurementData> measurements)
        {
            // Delegates to the data manager together with the current report type, which decides
            // how the asset change is applied to the list.
            this.GetService<IDevExpressReportDataManger>().UpdateAssetInformationOnAssetModified(_reportType, measurementData, measurements);
        }

        public XtraReport RefreshReport()
        {
            // Reapplies parameters and the data source before rebuilding, so edits made to the
            // list or to CoverPage since the last build appear in the new document.
            OnGenerateReport();
            // CreateDocumentAsync starts building the document without being awaited, so the
            // returned report may still be building.
            _report.CreateDocumentAsync();
            return _report;
        }

        /// <summary>
        /// Disposes the report and every measurement, then drops all cached state; a later
        /// GetService call creates new services.
        /// </summary>
        public void Dispose()
        {
            _report?.Dispose();
            _report = null;

            if (_measurements != null)
            {
                foreach (var measurementData in _measurements)
                {
                    measurementData.Dispose();
                }
                _measurements.Clear();
                _measurements = null;
            }

            _fieldListMetadata = null;
            _templateParametersParser = null;
            _devExpressReportDataManger = null;

            // The LeakQ unit system reference is dropped along with the other state.
            _unitSystem = null;

        }

        /// <summary>
        /// Resolves services.
        /// </summary>
        /// <param name="serviceType">Type of the service to be resolved.</param>
        /// <returns>Service objects.</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITemplateParametersParser))
            {
                // The parser is created on first request and the same instance is returned
                // afterwards.
                return _templateParametersParser ?? (_templateParametersParser = new TemplateParametersParserCreator().CreateTemplateParametersParser());
            }

            if (serviceType == typeof(IDevExpressReportDataManger))
            {
                // The data manager keeps the temperature and length units current at its creation;
                // changing those properties later does not reach the cached instance.
                return this._devExpressReportDataManger ?? (this._devExpressReportDataManger = new DevExpressReportDataManger(this.TemperatureUnit, this.LengthUnit));
            }

            if (serviceType == typeof(IReportGroupingService))
            {
                // Grouping and sorting services are built anew on each request, so they always use
                // the current report type.
                return new ReportGroupingService(this._reportType);
            }

            if (serviceType == typeof(IReportSortingService))
            {
                return new ReportSortingService(this._reportType);
            }

            // Any other service type resolves to null.
            return null;
        }

        #endregion

        #region Private Methods

        private void EditMeasurementForComparisonReport(string measurementId, IMeasurementData editedMeasurementData)
        {
            // Same two-step lookup as DeleteMeasurement: match on a pair's first side, otherwise
            // on its second side. The old measurement is disposed and removed, and the edited one
            // is added in its place.
            var measurementData = _measurements.FirstOrDefault(x => (x as ComparisonMeasurementData).FirstComparisonMeasurement.Count != 0 && (x as ComparisonMeasurementData).FirstComparisonMeasurement.FirstOrDefault().MeasurementId.Equals(measurementId));
            if (measurementData != null)
            {
                this.DisposeFirstComparisonMeasurement(measurementData);
                (measurementData as ComparisonMeasurementData).FirstComparisonMeasurement.Add(editedMeasurementData as IElectromechanicalMeasurementData);
            }
            else
            {
                measurementData = _measurements.FirstOrDefault(x => (x as ComparisonMeasurementData).SecondComparisonMeasurement.Count != 0 && (x as ComparisonMeasurementData).SecondComparisonMeasurement.FirstOrDefault().MeasurementId.Equals(measurementId));
                this.DisposeSecondComparisonMeasurement(measurementData);
                (measurementData as ComparisonMeasurementData).SecondComparisonMeasurement.Add(editedMeasurementData as IElectromechanicalMeasurementData);
            }
        }

        /// <summary>
        /// Removes and disposes the single measurement on a pair's first side, leaving that side
        /// empty so callers can test its Count.
        /// </summary>
        private void DisposeFirstComparisonMeasurement(IMeasurementData measurement)
        {
            var dataToBeRemoved =
                   (measurement as ComparisonMeasurementData).FirstComparisonMeasurement.FirstOrDefault();
            (measurement as ComparisonMeasurementData).FirstComparisonMeasurement.Remove(dataToBeRemoved);
            if (dataToBeRemoved != null)
            {
                dataToBeRemoved.Dispose();
            }
        }

        /// <summary>
        /// Mirror of DisposeFirstComparisonMeasurement for the second side.
        /// </summary>
        private void DisposeSecondComparisonMeasurement(IMeasurementData measurement)
        {
            var dataToBeRemoved =
                   (measurement as ComparisonMeasurementData).SecondComparisonMeasurement.FirstOrDefault();
            (measurement as ComparisonMeasurementData).SecondComparisonMeasurement.Remove(dataToBeRemoved);
            if (dataToBeRemoved != null)
            {
                dataToBeRemoved.Dispose();
            }
        }
        
        /// <summary>
        /// Updates the measurements.
        /// </summary>
        /// <param name="selectedMeasurementIds">List of selected measurement ids.</param>
        /// <param name="measurements">Measurements to be updated.</param>
        private void OnUpdateMeasurements(IList<string> selectedMeasurementIds, List<IMeasurementData> measurements)
        {
            // The measurements argument lists the previous selection. Set differences against the
            // new selection give the ids to fetch and the ids to drop. Example: previous A, B, C
            // and selected C, A, D give D as new and B as removed.
            var alreadyselectedMeasurementIds = measurements.Select(x=>x.MeasurementId).ToList();
            var newlyAddedMeasurementIds = selectedMeasurementIds.Except(alreadyselectedMeasurementIds).ToList();
            var removedMeasurementIds = alreadyselectedMeasurementIds.Except(selectedMeasurementIds).ToList();

            // Only newly selected ids are fetched, so measurements still selected keep their
            // existing objects.
            var newMeasurementsForReport = this.GetService<IDevExpressReportDataManger>().GetMeasurementsDataForReport(
                this._reportType, newlyAddedMeasurementIds.ToList());

            // A snapshot is taken because the live list is cleared next, and the existing objects
            // are looked up in it while the list is refilled.
            var existingMeasurementsForReport = new ObservableCollection<IMeasurementData>(this._measurements);
            this._measurements.Clear();

            // The list is rebuilt in the order of selectedMeasurementIds. Following the example,
            // the result is C, A, D.
            foreach (string measId in selectedMeasurementIds)
            {
                if (alreadyselectedMeasurementIds.Contains(measId))
                {
                    // add the already existed measurements for report.
                    var measurement = existingMeasurementsForReport.FirstOrDefault(x => x.MeasurementId.Equals(measId));
                    if (measurement != null)
                    {
                        _measurements.Add(measurement);
                    }
                }
                else if (newlyAddedMeasurementIds.Contains(measId))
                {
                    // add the newly added measurements for report.
                    var measurement = newMeasurementsForReport.FirstOrDefault(x => x.MeasurementId.Equals(measId));
                    if (measurement != null)
                    {
                        _measurements.Add(measurement);
                    }
                }
            }

            // Dropped measurements were not put back into the list, so they are disposed here; B
            // in the example.
            foreach (string measId in removedMeasurementIds)
            {
                var measToBeRemoved = existingMeasurementsForReport.FirstOrDefault(x => x.MeasurementId.Equals(measId));
                if (measToBeRemoved != null)
                {
                    measToBeRemoved.Dispose();
                }
            }

            // update Asset Info
          
            this.GetService<IDevExpressReportDataManger>().UpdateAssetTrendVisibilityDetails(this._reportType, this._measurements);            
            // Trend visibility is recomputed for the rebuilt list on every update, whatever the
            // report type.
            existingMeasurementsForReport.Clear();           
           
        }

        /// <summary>
        /// Applies the loaded state to the report and binds the data. It needs _fieldListMetadata,
        /// _report and the report type to be set first.
        /// </summary>
        private void OnGenerateReport()
        {
            foreach (var fieldName in _fieldListMetadata.Keys)
            {
                // Every metadata key is used as a report parameter name, so the template is
                // expected to define a parameter for each key.
                _report.Parameters[fieldName].Value = _fieldListMetadata[fieldName];
            }

            if (ReportType == ReportType.Leakq)
            {
                LeakqCalculationManger factor = new LeakqCalculationManger();
                // LeakQ reports have their values computed into the report using the configured
                // unit system before the data is bound.
                factor.UpdateLeakQDataToReport(Report, _unitSystem, this._measurements);
            }
            else if (ReportType == ReportType.DevExpress_BASIC_INSULATION)
            {
                _report.Parameters[COVERPAGEPARAM].Value = CoverPage;
            }

            if (_measurements != null)
            {
                // ItemType gives the report the element type of the bound list; for report types
                // without a mapping it becomes null.
                _measurements.ItemType = GetMeasurementItemType(ReportType);
            }
            // RequestParameters set to false stops DevExpress from prompting for parameter values,
            // since they were assigned above.
            _report.RequestParameters = false;
            _report.DataSource = _measurements;
        }

        /// <summary>
        /// Maps each report type to its concrete measurement class; Leakq reports bind acoustic
        /// measurement data. Unlisted types return null.
        /// </summary>
        private static Type GetMeasurementItemType(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.DevExpress_BASIC_INSULATION:
                    return typeof(InsulationMeasurementData);

                case ReportType.Leakq:
                    return typeof(AcousticMeasurementData);

                case ReportType.DevExpress_COMPARISON_REPORT:
                    return typeof(ComparisonMeasurementData);

                case ReportType.DevExpress_BASIC_NON_THERMAL:
                    return typeof(NonThermalMeasurementData);

                case ReportType.DevExpress_BASIC_THERMAL:
                    return typeof(ThermalMeasurementData);

                case ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC:
                    return typeof(DiagnosticMeasurementData);

                case ReportType.DevExpress_BASIC_ELECTROMECHANICAL:
                    return typeof(ElectromechanicalMeasurementData);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Pairs consecutive electromechanical measurements into comparison items, the first with
        /// the second, the third with the fourth, and so on. Example: five measurements give three
        /// pairs, the last holding only a first side. Every item must be an
        /// ElectromechanicalMeasurementData, or the foreach cast throws InvalidCastException.
        /// </summary>
        private ObservableTypedList<IMeasurementData> GetComparisonMeasurementDataFromElectromechanicalMeasurementData(ObservableTypedList<IMeasurementData> measurements)
        {
            IList<IComparisonMeasurementData> comparisonMeasurementList = new List<IComparisonMeasurementData>();
            IComparisonMeasurementData comparisonMeasurementData = new ComparisonMeasurementData();
            var indx = 1;

            foreach (ElectromechanicalMeasurementData measurementData in measurements)
            {
                if ((indx % 2) != 0)
                {
                    comparisonMeasurementData = new ComparisonMeasurementData();
                    comparisonMeasurementData.ComparisonPairId = Guid.NewGuid().ToString();
                    comparisonMeasurementData.FirstComparisonMeasurement = new List<IElectromechanicalMeasurementData>()
                    { new ElectromechanicalMeasurementData(measurementData) };
                    // Problem, action and priority for the pair are copied from its first
                    // measurement only.
                    comparisonMeasurementData.PotentialProblem = measurementData.PotentialProblem;
                    comparisonMeasurementData.RecommendedAction = measurementData.RecommendedAction;
                    comparisonMeasurementData.RepairPriority = measurementData.RepairPriority;

                    // With an odd count the last pair has no partner, so it is added here;
                    // otherwise it is added when its second side is set.
                    if (indx == measurements.Count)
                    {
                        comparisonMeasurementList.Add(comparisonMeasurementData);
                    }
                }
                else
                {
                    comparisonMeasurementData.SecondComparisonMeasurement = new List<IElectromechanicalMeasurementData>()
                    { new ElectromechanicalMeasurementData(measurementData) };

                    comparisonMeasurementList.Add(comparisonMeasurementData);
                }

                indx = indx + 1;
            }

            // The pairs are wrapped in a new ObservableTypedList that replaces the caller's list.
            return new ObservableTypedList<IMeasurementData>(comparisonMeasurementList);
        }

        #endregion
    }
}
