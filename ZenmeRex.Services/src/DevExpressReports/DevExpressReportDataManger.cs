/*
 * Builds the measurement lists that DevExpress reports are filled from.
 * GetMeasurementsDataForReport picks one private loader by report type. Each loader fetches rows
 * through the data access layer and wraps them in an ObservableTypedList of IMeasurementData.
 * Thermal rows are reused as diagnostic, electromechanical or paired comparison records, and
 * acoustic LeakQ rows get their scale filled from each measurement's metadata file. The
 * constructor fixes the data access layer, settings manager, units and the set of asset-trend
 * report types, and every loader shares them. When an asset assignment changes,
 * UpdateAssetInformationOnAssetModified refreshes the asset paths and selected measurements of the
 * affected entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Catel.IoC;
using Newtonsoft.Json;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;

namespace ZenmeRex.Services.DevExpressReports
{
    public class DevExpressReportDataManger : IDevExpressReportDataManger
    {
        readonly ISettingsManager _settingsManager;
        IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// Temperature unit as an integer; -1 means "use the unit from settings" (see GetTempUnit),
        /// any other value is cast straight to TemparatureUnit.
        /// </summary>
        int _tempUnit;
        LengthUnit _lengthUnit;
        /// <summary>
        /// Report types whose entries take part in asset trending; both public update methods do
        /// nothing for other types.
        /// </summary>
        IList<ReportType> _assetTrendSupportedTypes;

            
        #region PrivateMethods

        /// <summary>
        /// Resolves the unit passed to every data access call that converts temperatures. The
        /// settings manager is read on each call, so with -1 a settings change is picked up by the
        /// next load.
        /// </summary>
        TemparatureUnit GetTempUnit() 
        {
            if (_tempUnit == -1 )
            {
                return _settingsManager.SpecifiedTemparatureUnit;
            }
            return (TemparatureUnit)_tempUnit;
        }
        ObservableTypedList<IMeasurementData> GetThermalMeasurementData(IList<string> detailIds) 
        {
            // The comparison loader passes true for this last argument; the basic thermal,
            // diagnostic and electromechanical loaders pass false.
            IList<IThermalMeasurementData> thermalMeasurements = _dataAccessLayer.GetThermalMeasurementData(detailIds,GetTempUnit(),false);
            return new ObservableTypedList<IMeasurementData>(thermalMeasurements);
        }

        ObservableTypedList<IMeasurementData> GetDiagnosticMeasurementData(IList<string> detailIds) 
        {
            IList<IThermalMeasurementData> thermalMeasurements = _dataAccessLayer.GetThermalMeasurementData(detailIds, GetTempUnit(), false);
            IList<IDiagnosticMeasurementData> measurementList = new List<IDiagnosticMeasurementData>();
            // One DiagnosticMeasurementData per thermal row, so count and order match what the
            // data access layer returned.
            foreach (IThermalMeasurementData measurement in thermalMeasurements)
            {
                IDiagnosticMeasurementData measurementData = new DiagnosticMeasurementData(measurement);
                measurementList.Add(measurementData);
            }
            return new ObservableTypedList<IMeasurementData>(measurementList);
        }

        ObservableTypedList<IMeasurementData> GetElectromechanicalMeasurementData(IList<string> detailIds) 
        {
            IList<IThermalMeasurementData> thermalMeasurements = _dataAccessLayer.GetThermalMeasurementData(detailIds,GetTempUnit(),false);
            IList<IElectromechanicalMeasurementData> measurementList = new List<IElectromechanicalMeasurementData>();
            // Same wrapping as the diagnostic loader, with ElectromechanicalMeasurementData
            // instead; an empty fetch gives an empty list.
            foreach (IThermalMeasurementData measurement in thermalMeasurements)
            {
                IElectromechanicalMeasurementData measurementData = new ElectromechanicalMeasurementData(measurement);
                measurementList.Add(measurementData);
            }
            return new ObservableTypedList<IMeasurementData>(measurementList);
        }

        ObservableTypedList<IMeasurementData> GetComparisonReportMeasurementData(IList<string> detailIds)
        {
            IList<IThermalMeasurementData> thermalMeasurements = _dataAccessLayer.GetThermalMeasurementData(detailIds, GetTempUnit(), true);
            IList<IComparisonMeasurementData> measurementList = new List<IComparisonMeasurementData>();
            // Trend flags are set on the fetched thermal objects before they are wrapped into
            // pairs below.
            UpdateAssetTrendVisibilityDetails(ReportType.DevExpress_COMPARISON_REPORT,new ObservableTypedList<IMeasurementData>(thermalMeasurements));
            IComparisonMeasurementData measurementData = new ComparisonMeasurementData();
            int i = 1;
            // Pairs consecutive rows: odd positions open a new pair, even positions close it and
            // add it. With 5 rows, rows 1+2 and 3+4 form two full pairs, and row 5 opens a third
            // pair that is added at once because i equals Count, leaving
            // SecondComparisonMeasurement unset. With no rows the result is empty.
            foreach (IThermalMeasurementData measurement in thermalMeasurements)
            {
                if (i % 2 != 0)
                {
                    measurementData = new ComparisonMeasurementData();
                    // Each pair gets a fresh GUID string as its identity.
                    measurementData.ComparisonPairId = Guid.NewGuid().ToString();
                    measurementData.FirstComparisonMeasurement = new List<IElectromechanicalMeasurementData>() { new ElectromechanicalMeasurementData(measurement) };
                    if (i == thermalMeasurements.Count)
                    {
                        measurementList.Add(measurementData);
                    }
                }
                else
                {
                    measurementData.SecondComparisonMeasurement = new List<IElectromechanicalMeasurementData>() { new ElectromechanicalMeasurementData(measurement) };
                    measurementList.Add(measurementData);
                }
                i++;
            }
            return new ObservableTypedList<IMeasurementData>(measurementList);
        }

        ObservableTypedList<IMeasurementData> GetNonThermalMeasurementData(IList<string> detailIds)
        {
            IList<INonThermalMeasurementData> measurements = _dataAccessLayer.GetNonThermalMeasurementData(detailIds);
            return new ObservableTypedList<IMeasurementData>(measurements);
        }

        ObservableTypedList<IMeasurementData> GetAcousticMeasurementData(IList<string> detailIds)
        {
            // The length unit from the constructor is passed only on this acoustic path.
            IList<IAcousticMeasurementData> measurements = _dataAccessLayer.GetAcousticMeasurementData(detailIds, GetTempUnit(), _lengthUnit);
            // A failure while filling LeakQ scales is logged and the fetched measurements are
            // still returned.
            try
            {
                UpdateLeakQScaleForMeasurements(measurements);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Failed to update LeakQScaleAtSource for measurements ", ex);
            }
            return new ObservableTypedList<IMeasurementData>(measurements);
        }

        /// <summary>
        /// Fills LeakqScaleAtSource for LeakQ or LeaQ captures whose stored value is negative, both
        /// in memory and in the database. Other measurements are left unchanged.
        /// </summary>
        void UpdateLeakQScaleForMeasurements(IList<IAcousticMeasurementData> measData) {
            var leaqModes = new List<string> {"LeakQ", "LeaQ"};
            var leaqMeasurements = measData.Where(x => leaqModes.Contains(x.CaptureMode) && x.LeakqScaleAtSource < 0);
            var fileUtil = FileUtilInstance.Instance;
            var acousticFoldersPath = fileUtil.GetAcousticMeasurementsPath();
            foreach (var measurement in leaqMeasurements) {
                try {
                    // The metadata file is read from <acoustic measurements
                    // path>/<MeasurementId>/Metadata.json.
                    var spectrumFilePath = fileUtil.Combine(acousticFoldersPath, measurement.MeasurementId ,"Metadata.json"); 
                    var acousticJsonMetaData = JsonConvert.DeserializeObject<AcousticMeasurementJsonData>(fileUtil.ReadFileContents(spectrumFilePath));
                    // Uses the LeakQ section when present and falls back to LeaQ; if neither
                    // exists the measurement keeps its negative value.
                    var leaq = acousticJsonMetaData.LeakQ??acousticJsonMetaData.LeaQ; 
                    if(leaq!=null) {
                        measurement.LeakqScaleAtSource = leaq.LeakqScaleAtSource;
                        _dataAccessLayer.UpdateLeakQScale(leaq.LeakqScaleAtSource,measurement.MeasurementId);
                    }
                } catch (Exception ex) {
                    ZenmeRexLogger.Logger.LogException("Failed to update LeakQScaleAtSource for measurement ", ex);
                }
            }
        }

        ObservableTypedList<IMeasurementData> GetInsulationMeasurementData(IList<string> detailIds)
        {
            IList<IInsulationMeasurementData> measurements = _dataAccessLayer.GetInsulationMeasurementData(detailIds);
            return new ObservableTypedList<IMeasurementData>(measurements);
        }

        /// <summary>
        /// Refreshes every thermal entry currently tied to the given asset id. Each one gets a
        /// freshly loaded asset path from the database and, if it is still assigned to an asset,
        /// that asset's selected measurements. Non-thermal entries never match.
        /// </summary>
        void UpdateAssetsPathsForId(string assignedAssetId, ObservableCollection<IMeasurementData> measurements)
        {
            var thermalMeasurementsData = measurements.Where(x => (x as IThermalMeasurementData)?.AssetPathContainer?.AssignedAssetId == assignedAssetId);
            foreach (var measurementData in thermalMeasurementsData)
            {
                IThermalMeasurementData currentMeasurementData = measurementData as IThermalMeasurementData;
                currentMeasurementData.AssetPathContainer = _dataAccessLayer.PrepareAssetPathContiner(currentMeasurementData.MeasurementId);
                // Cleared first so an entry that is no longer assigned to an asset does not keep
                // the previous asset's selection.
                currentMeasurementData.SelectedMeasurements = null;
                if (currentMeasurementData?.AssetPathContainer != null && currentMeasurementData.AssetPathContainer.AssignedAssetId != null)
                {
                    currentMeasurementData.SelectedMeasurements = _dataAccessLayer.GetSelectedMeasurementsForAsset(currentMeasurementData.AssetPathContainer.AssignedAssetId, GetTempUnit());
                }
            }
        }
        #endregion

        public DevExpressReportDataManger(int temperatureUnit, LengthUnit lengthUnit)
        {
            IDatabaseAccessFactory databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            _tempUnit = temperatureUnit;
            _lengthUnit = lengthUnit;
            _assetTrendSupportedTypes = new List<ReportType> { ReportType.DevExpress_BASIC_THERMAL, ReportType.DevExpress_COMPARISON_REPORT, ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC, ReportType.DevExpress_BASIC_ELECTROMECHANICAL };
        }

        /// <summary>
        /// Called after one measurement's asset assignment has changed. Entries tied to the old
        /// asset id, read from the measurement's in-memory path, are refreshed first. Then the new
        /// id is read back from the database and its entries are refreshed too. For example, moving
        /// a measurement from asset A to asset B refreshes both A's and B's entries. If the id did
        /// not change, the same entries are refreshed twice.
        /// </summary>
        public void UpdateAssetInformationOnAssetModified(ReportType reportType, IMeasurementData measurementData, ObservableCollection<IMeasurementData> measurements)
        {
            if (_assetTrendSupportedTypes.Contains(reportType))
            {
                string assetId = (measurementData as IThermalMeasurementData)?.AssetPathContainer?.AssignedAssetId;
                if (!String.IsNullOrEmpty(assetId))
                {
                    UpdateAssetsPathsForId(assetId, measurements);
                }
                // The database is asked again because the in-memory container still holds the old
                // assignment until UpdateAssetsPathsForId replaces it.
                IAssetPathContainer assetPath = _dataAccessLayer.PrepareAssetPathContiner(measurementData.MeasurementId);
                string newAssetId = assetPath?.AssignedAssetId;
                if (!String.IsNullOrEmpty(newAssetId))
                {
                    UpdateAssetsPathsForId(newAssetId, measurements);
                }
            }
        }

        /// <summary>
        /// Marks, for each assigned asset, only its most recently captured measurement as
        /// trend-capable; all others, and every unassigned measurement, are cleared.
        /// </summary>
        public void UpdateAssetTrendVisibilityDetails(ReportType reportType, ObservableCollection<IMeasurementData> measurementData)
        {
            if (_assetTrendSupportedTypes.Contains(reportType))
            {
                // All is used only to visit every element; the lambda always returns true, so no
                // element stops the pass.
                measurementData.All(x => {
                    (x as IThermalMeasurementData).IsAssetTrendingSupported = false;
                    return true;
                    });
                var groupedMeasurements = measurementData.GroupBy(x => (x as IThermalMeasurementData).AssetPathContainer?.AssignedAssetId);
                foreach (var item in groupedMeasurements)
                {
                    // Example: three measurements on asset X, captured first, third and second in
                    // time; only the one captured third is flagged. On equal capture dates OrderBy
                    // keeps input order, so the later one in the list wins.
                    IMeasurementData elementData = item.OrderBy(x => (x as IThermalMeasurementData).CaptureDate).Last();
                    // The null-key group holds measurements without an assigned asset, and none of
                    // them is flagged.
                    if (item.Key != null)
                    {
                        (elementData as IThermalMeasurementData).IsAssetTrendingSupported = true;
                    }
                }
            }
        }
        /// <summary>
        /// Returns null for report types the switch does not list.
        /// </summary>
        public ObservableTypedList<IMeasurementData> GetMeasurementsDataForReport(ReportType reportType,IList<string> measurementIds)
        {
            ObservableTypedList<IMeasurementData> measurements = null;
            switch (reportType)
            {
                case ReportType.DevExpress_BASIC_THERMAL:
                    measurements = GetThermalMeasurementData(measurementIds);
                    break;
                case ReportType.DevExpress_BASIC_NON_THERMAL:
                    measurements = GetNonThermalMeasurementData(measurementIds);
                    break;
                case ReportType.DevExpress_BASIC_ACOUSTIC:
                    measurements = GetAcousticMeasurementData(measurementIds);
                    break;
                case ReportType.DevExpress_BASIC_INSULATION:
                    measurements = GetInsulationMeasurementData(measurementIds);
                    break;
                case ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC:
                    measurements = GetDiagnosticMeasurementData(measurementIds);
                    break;
                case ReportType.DevExpress_BASIC_ELECTROMECHANICAL:
                    measurements = GetElectromechanicalMeasurementData(measurementIds);
                    break;
                case ReportType.DevExpress_COMPARISON_REPORT:
                    measurements = GetComparisonReportMeasurementData(measurementIds);
                    break;
            }
            return measurements;
        }
    }
}
