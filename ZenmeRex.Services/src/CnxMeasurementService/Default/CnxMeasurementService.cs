/*
 * Turns parsed readings from a CNX device into measurement group, header and detail records and
 * saves them through the inherited data access layer, and converts stored temperature and
 * resistance values for display. The constructor must load reference data and find the measurement
 * type with symbol Ω; without it ProcessEeVeeData saves nothing. Downloaded readings flow from
 * ProcessEeVeeData into CreateEeVeeMeasurementsInDataBase, which writes in packs of 15, each
 * reading getting its own group, header and detail. Live readings instead become one record whose
 * detail carries a series of resistance points (and voltage points in ramp mode), saved on a
 * worker thread with progress and completion events around the write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.BaseService.Default;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;

namespace ZenmeRex.Services.CnxMeasurementService.Default
{
    public class CnxMeasurementService : BaseMeasurementService, ICnxMeasurementService
    {
        private readonly IApplicationAuthenticationProvider _applicationAuthenticationProvider;
        private readonly ICnxDataParser _eeVeeDataParser;
        /// <summary>
        /// Pack size for CreateEeVeeMeasurementsInDataBase: readings are written to the database at
        /// most this many per data-access call.
        /// </summary>
        private const int _noOfMeasurementToProcess = 15;
        private readonly string _objectStatus_Active;
        /// <summary>
        /// Set only if the constructor finds a type with symbol Ω; it stays null otherwise, and
        /// ProcessEeVeeData checks it before saving anything.
        /// </summary>
        private readonly ModelEntities.Measurements.IMeasurementType _discreteMeasurementType;
        private readonly string _cnxDeviceId;
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Set from the first list entry in ProcessEeVeeData and copied onto every detail built
        /// afterwards.
        /// </summary>
        private string _deviceModelName;

        public event EventHandler<string> SaveProgress;
        public event EventHandler SaveComplete;

        #region Private method

        /// <summary>
        /// Slices the list into consecutive packs and saves each pack in its own data-access call.
        /// Example with 40 readings: packs start at 0, 15 and 30 with sizes 15, 15 and 10; at start
        /// 40 the size is 0 and the loop ends. Cancellation is checked only before each pack, so
        /// packs already written stay in the database.
        /// </summary>
        private void CreateEeVeeMeasurementsInDataBase(IList<IEeVeeParserData> measurements,
            CancellationTokenSource cancellationTokenSource)
        {
            var cnxMeasurementList = measurements.ToList();
            var startIndex = 0;
            var totalDataCount = cnxMeasurementList.Count;
            var dataCount = 0;

            while (!cancellationTokenSource.IsCancellationRequested)
            {
                // When less than a full pack remains, only the remainder is taken; with 30
                // readings the second pack is also 15, because 15 + 15 < 30 is false and 30 - 15 =
                // 15.
                dataCount = startIndex + _noOfMeasurementToProcess < totalDataCount
                    ? _noOfMeasurementToProcess
                    : totalDataCount - startIndex;

                if (dataCount <= 0)
                    break;

                var measurementPack = cnxMeasurementList.GetRange(startIndex, dataCount);
                startIndex += dataCount;

                _dataAccessLayer.CreateEeVeeMeasurements(PrepareEeVeeMeasurements(measurementPack));
            }
        }

        /// <summary>
        /// Builds one group holding one header holding one detail for each parsed reading, so n
        /// readings yield n groups. The order matters: the header copies the group's id and the
        /// detail copies the header's id, so each must exist before the next is created.
        /// </summary>
        private IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> PrepareEeVeeMeasurements(
            IList<IEeVeeParserData> measurements)
        {
            var measurementGroups =
                new List<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>();

            foreach (var measurement in measurements)
            {
                var measurementGroup = CreateCnxMeasurementGroup();

                var measurementHeader = CreateMeasurementHeader(measurementGroup);

                measurementGroup.AddMeasurementHeaders(new List<IMeasurementHeader<IEeVeeMeasurementDetail>>()
                {
                    measurementHeader
                });

                var measurementDetails = CreateCnxMeasurementDetail(measurementHeader, measurement);


                measurementHeader.AddMeasurementDetails(new List<IEeVeeMeasurementDetail>()
                {
                    measurementDetails
                });

                measurementGroups.Add(measurementGroup);
            }

            return measurementGroups;
        }

        /// <summary>
        /// Fills a new detail with a fresh Guid id, the current UTC time for all three dates, and
        /// the reading's values; PI and DAR are stored as their display values rather than as the
        /// reading's objects. The model name comes from _deviceModelName, which the live-data path
        /// overwrites afterwards.
        /// </summary>
        private IEeVeeMeasurementDetail CreateCnxMeasurementDetail(
            IMeasurementHeader<IEeVeeMeasurementDetail> header, IEeVeeParserData item)
        {
            var cnxMeasurementDetail = new EeVeeMeasurementDetail();


            cnxMeasurementDetail.MeasurementHeaderId = header.MeasurementHeaderId;
            cnxMeasurementDetail.MeasurementDetailId = Guid.NewGuid().ToString();
            cnxMeasurementDetail.CaptureDate = DateTime.UtcNow;
            cnxMeasurementDetail.CreatedDate = DateTime.UtcNow;
            cnxMeasurementDetail.ModifiedDate = DateTime.UtcNow;
            cnxMeasurementDetail.ObjectStatus = ObjectStatus.Active;
            cnxMeasurementDetail.ObjectStatusId = _objectStatus_Active;

            // Local Data Status has set to Synced Down because we have decided to save the data to the local database only.
            cnxMeasurementDetail.DataStatus = LocalDataStatus.Clean;

            cnxMeasurementDetail.ReadingNumber = item.ReadingNumber;
            cnxMeasurementDetail.ReadingTag = item.ReadingTag;
            cnxMeasurementDetail.TimeLimit = item.TimeLimit;
            cnxMeasurementDetail.TestDuration = item.TestDuration;
            cnxMeasurementDetail.TestVoltage = item.TestVoltage;
            cnxMeasurementDetail.ReasonForTestEnd = item.ReasonForTestEnd;
            cnxMeasurementDetail.RampOn = item.RampOn;
            cnxMeasurementDetail.Measured_Voltage = item.Measured_Voltage;
            cnxMeasurementDetail.Measured_Current = item.Measured_Current;
            cnxMeasurementDetail.Measured_Resistance = item.Measured_Resistance;
            cnxMeasurementDetail.Measured_Capacitance = item.Measured_Capacitance;
            cnxMeasurementDetail.Measured_PI = item.Measured_PI.DisplayValue;
            cnxMeasurementDetail.Measured_DAR = item.Measured_DAR.DisplayValue;
            cnxMeasurementDetail.DeviceModelName = _deviceModelName;
            return cnxMeasurementDetail;
        }

        /// <summary>
        /// Links the header to its group by id and stamps it with the signed-in user's id, the Ω
        /// measurement type and the CNX device type id resolved in the constructor.
        /// </summary>
        private IMeasurementHeader<IEeVeeMeasurementDetail> CreateMeasurementHeader(
            IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup)
        {
            var measurementHeader = new MeasurementHeader<IEeVeeMeasurementDetail>();

            measurementHeader.MeasurementGroupId = measurementGroup.MeasurementGroupId;
            measurementHeader.MeasurementHeaderId = Guid.NewGuid().ToString();
            measurementHeader.UserAccountId = _applicationAuthenticationProvider.CurrentUser.UserId;
            measurementHeader.CaptureDate = DateTime.UtcNow;
            measurementHeader.CreatedDate = DateTime.UtcNow;
            measurementHeader.ModifiedDate = DateTime.UtcNow;
            measurementHeader.ObjectStatus = ObjectStatus.Active;
            measurementHeader.ObjectStatusId = _objectStatus_Active;
            // Local Data Status has set to Synced Down because we have decided to save the data to the local database only.
            measurementHeader.DataStatus = LocalDataStatus.Clean;
            measurementHeader.MeasurementType = _discreteMeasurementType;
            measurementHeader.DeviceId = _cnxDeviceId;
            return measurementHeader;
        }

        /// <summary>
        /// Creates an empty group with a new Guid id; unlike the header and detail it gets no
        /// capture date.
        /// </summary>
        private IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> CreateCnxMeasurementGroup()
        {
            var measurementGroup = new MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>();

            measurementGroup.MeasurementGroupId = Guid.NewGuid().ToString();
            measurementGroup.CreatedDate = DateTime.UtcNow;
            measurementGroup.ModifiedDate = DateTime.UtcNow;
            measurementGroup.DataStatus = LocalDataStatus.Clean;
            measurementGroup.ObjectStatus = ObjectStatus.Active;
            measurementGroup.ObjectStatusId = _objectStatus_Active;

            return measurementGroup;
        }

        #endregion

        #region Live data

        /// <summary>
        /// Builds a single group, header and detail for a whole live session. The header's
        /// MeasurementDetailCount is the number of series points, not the one detail it holds, and
        /// the detail takes its scalar values from the given reading plus the full series.
        /// </summary>
        private IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> PrepareLiveDataEeVeeMeasurements(
            IEeVeeSeriesReadingParserData measurement, IList<ISeriesReadingComplexData> seriesReading,
            string modelName)
        {
            {
                var measurementGroup = CreateCnxMeasurementGroup();

                var measurementHeader = CreateMeasurementHeader(measurementGroup);
                measurementHeader.MeasurementDetailCount = seriesReading.Count();
                measurementGroup.AddMeasurementHeaders(new List<IMeasurementHeader<IEeVeeMeasurementDetail>>()
                {
                    measurementHeader
                });
                var measurementDetails = CreateCnxMeasurementDetail(measurementHeader, measurement);
                measurementDetails.DeviceModelName = modelName;
                measurementDetails.Measured_SeriesReading = seriesReading;
                measurementHeader.AddMeasurementDetails(new List<IEeVeeMeasurementDetail>()
                {
                    measurementDetails
                });
                return measurementGroup;
            }
        }

        private Task<bool> CreateEeveeMeasurementsInDb(
            IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> measurement)
        {
            // Runs the synchronous data-access call on a thread-pool thread so the awaiting caller
            // is not blocked; the task's result is that call's own success flag.
            return Task.Run(() => { return _dataAccessLayer.CreateEeVeeMeasurements(measurement); });
        }

        #endregion

        #region Event Handlers

        protected virtual void OnSaveProgress(string operation)
        {
            // The progress event is raised on a thread-pool thread, so the caller does not wait
            // for handlers to finish.
            var handler = SaveProgress;
            // The local copy above keeps the null check and the call on the same delegate even if
            // a handler is removed in between.
            if (handler != null) { Task.Run(() => handler(this, operation)); }
        }

        protected virtual void OnSaveComplete(EventArgs e)
        {
            // Unlike progress, completion handlers run synchronously on the calling thread, after
            // the database write has finished.
            SaveComplete?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// The parameterless base constructor runs first and resolves the data access layer; the
        /// other dependencies come from the service locator. LoadReferenceDataFromDataBase also
        /// pushes new measurement types to the database, and the Ω lookup compares each type's
        /// Symbol with invariant culture, keeping the first match.
        /// </summary>
        public CnxMeasurementService(ICnxDataParser eeVeeDataParser)
        {
            _eeVeeDataParser = eeVeeDataParser;
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();

            _applicationAuthenticationProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            var enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            _objectStatus_Active = enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);
            _cnxDeviceId = enumMappingService.GuessDeviceTypeIdFromEnum(DeviceType.CNXDevice);
            if (LoadReferenceDataFromDataBase())
                _discreteMeasurementType = _measurementTypes.FirstOrDefault(mt => mt.Symbol.Equals("Ω", StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Last selected/unchanged tempertaure unit from settings menu
        /// </summary>
        public TemparatureUnit UnchangedTemparatureUnit { get; set; }

        /// <summary>
        /// Expects dataList[0] to hold the device model name and dataList[1] the raw text for the
        /// parser. Returns false when the Ω type is missing or parsing yields no readings; returns
        /// true once packing starts, even if cancellation stops it before every pack is saved.
        /// </summary>
        public bool ProcessEeVeeData(IList<string> dataList, CancellationTokenSource cancellationTokenSource)
        {
            if (_discreteMeasurementType != null)
            {
                _deviceModelName = dataList[0];
                var measurements = _eeVeeDataParser.PrepareEeVeeData(dataList[1]);
                if (measurements.Count > 0)
                {

                    CreateEeVeeMeasurementsInDataBase(measurements, cancellationTokenSource);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Parses one chunk of live text through the parser and returns its result directly.
        /// </summary>
        public IEeVeeSeriesReadingParserData PrepareSeriesEeVeeData(string liveData,
           CancellationTokenSource cancellationTokenSource)
        {
            return _eeVeeDataParser.PrepareSeriesEeVeeData(liveData);
        }

        /// <summary>
        /// Collects series points from every reading, then saves one record whose header and detail
        /// values come from the last reading. Progress is raised before the write and completion
        /// after it.
        /// </summary>
        public async Task CreateLiveDataEeVeeMeasurementsFromInDataBase(IList<IEeVeeSeriesReadingParserData> measurements, string modelName, bool isRampMode)
        {
            IList<ISeriesReadingComplexData> seriesReading = new List<ISeriesReadingComplexData>();
            foreach (var item in measurements)
            {
                // Points are added per reading in order, so in ramp mode they interleave: 3
                // readings with both values give R1, V1, R2, V2, R3, V3, six points; a reading
                // lacking a value adds nothing for it.
                if (item.Measured_Resistance != null)
                    seriesReading.Add(new SeriesReadingComplexData(item.Measured_Resistance.StateCode,
                   item.Measured_Resistance.Magnitude, item.Measured_Resistance.Unit,
                   item.Measured_Resistance.Value, item.CaptureDate));
                if (isRampMode == true)
                {
                    if (item.Measured_Voltage != null)
                        seriesReading.Add(new SeriesReadingComplexData(item.Measured_Voltage.StateCode,
                        item.Measured_Voltage.Magnitude, item.Measured_Voltage.Unit,
                        item.Measured_Voltage.Value, item.CaptureDate));
                }
            }
            IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> cnxMeasurement =
          new List<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>();
            cnxMeasurement.Add(
                PrepareLiveDataEeVeeMeasurements(measurements.LastOrDefault(),
                seriesReading, modelName));
            OnSaveProgress(LanguageLookup.GetString("SAVING_DATA"));
            await CreateEeveeMeasurementsInDb(cnxMeasurement);
            // Handlers receive null rather than EventArgs.Empty.
            OnSaveComplete(null);
        }

        /// <summary>
        /// These reads of stored CNX data, and the two updates below, pass straight through to the
        /// data access layer and return its result.
        /// </summary>
        public ICnxInfoMeasurementData GetCnxInfoMeasurementData(string cnxMeasurementDetailId)
        {
            return _dataAccessLayer.GetCnxInfoMeasurementData(cnxMeasurementDetailId);
        }

        public ModelEntities.Measurements.IEeVeeMeasurementRequiredOnly RetrieveCnxMeasurementByDetailIds(string detailIds)
        {
            return _dataAccessLayer.RetrieveCnxMeasurementByDetailIds(detailIds);
        }

        public IEnumerable<ISeriesReadingComplexData> GetSeriesReadingFromCnxMeasurementDetailId(string cnxMeasurementDetailId)
        {
            return _dataAccessLayer.GetSeriesReadingFromCnxMeasurementDetailId(cnxMeasurementDetailId);
        }

        public int GetDownloadedSeriesReadingCount(string cnxMeasurementDetailId)
        {
            return _dataAccessLayer.GetDownloadedSeriesReadingCount(cnxMeasurementDetailId);
        }
        public bool UpdateTemperatureCompensation(double temperatureCompensation,
         string id, DateTime modifiedDate, LocalDataStatus localDataStatus)
        {
            return _dataAccessLayer.UpdateTemperatureCompensation(temperatureCompensation, id, modifiedDate, localDataStatus);

        }
        public bool UpdateHumidityInfo(double humidity, string id, DateTime modifiedDate, LocalDataStatus localDataStatus)
        {
            return _dataAccessLayer.UpdateHumidityInfo(humidity, id, modifiedDate, localDataStatus);
        }

        /// <summary>
        /// Used for calculating  compensated resistance based on current temperature unit in from settings
        /// EE-VEE resistance compensated at temeprature transition\tmep offset. it shows dfferent value for different temp unit
        /// Refer special case logic in method PrepareTextRows internlly invokes this method
        /// </summary>
        /// <param name="measuredResistanceValue">measuredResistanceValue</param>
        /// <param name="temperatureCompensation">temperatureCompensation</param>
        /// <param name="round">round</param>
        /// <param name="isWithPreviousUnit">isWithPreviousUnit</param>
        /// <returns></returns>
        public double PrepareCompensatedResistance(double measuredResistanceValue, double temperatureCompensation, int round, bool isWithPreviousUnit)
        {
            TemparatureUnit temparatureUnit;
            // isWithPreviousUnit selects the unit kept in UnchangedTemparatureUnit instead of the
            // one now in settings, so a value can be worked out in either unit.
            if (isWithPreviousUnit)
            {
                temparatureUnit = UnchangedTemparatureUnit;
            }
            else
            {
                temparatureUnit = _settingsManager.SpecifiedTemparatureUnit;
            }
            var compensatedResistance = 0.0d;
            // A zero compensation temperature returns 0 before the unit matters, and a unit other
            // than the three handled leaves the factor at 0, so the result is 0 too.
            if (CommonUtils.NearlyEqual(temperatureCompensation, 0.0d))
                return 0.0;
            // Each branch halves the factor for every 10 °C below 40 °C, written in the chosen
            // unit (18 °F or 10 K per step). Example: 30 °C, 86 °F and 303.15 K all give 0.5^1 =
            // 0.5, so a reading of 1000 returns 500; at 40 °C the factor is 1.
            if (temparatureUnit == TemparatureUnit.Fahrenheit)
            {
                compensatedResistance = Math.Pow(0.5, (104 - temperatureCompensation) / 18);
            }
            else if (temparatureUnit == TemparatureUnit.Kelvin)
            {
                compensatedResistance = Math.Pow(0.5, (313.15 - temperatureCompensation) / 10);
            }
            else if (temparatureUnit == TemparatureUnit.Celsius)
            {
                compensatedResistance = Math.Pow(0.5, (40 - temperatureCompensation) / 10);
            }
            // Rounding to the requested number of decimals happens only after scaling.
            return Math.Round(measuredResistanceValue * compensatedResistance, round);
        }

        /// <summary>
        /// Used for calculating  temeprature based on current temperature unit in from settings
        /// Refer special case logic in method PrepareTextRows internlly invokes this method
        /// </summary>
        /// <param name="inputTemperature">inputTemperature</param>
        /// <param name="isWithPreviousUnit">isWithPreviousUnit</param>
        /// <returns></returns>
        public double PrepareTemperatureCompensation(double inputTemperature, bool isWithPreviousUnit)
        {
            // Zero input returns 0 whatever the unit; otherwise Celsius values pass through
            // unchanged, Fahrenheit or Kelvin go to the conversion helper with that unit and
            // Celsius as arguments, and any other unit gives 0.
            if (CommonUtils.NearlyEqual(inputTemperature, 0.0d))
                return 0.0;
            TemparatureUnit temparatureUnit;
            if (isWithPreviousUnit)
            {
                temparatureUnit = UnchangedTemparatureUnit;
            }
            else
            {
                temparatureUnit = _settingsManager.SpecifiedTemparatureUnit;
            }
            switch (temparatureUnit)
            {
                case TemparatureUnit.Celsius:
                    return inputTemperature;
                case TemparatureUnit.Fahrenheit:
                    return Is2Utils.ConvertTemperatureUnits(Selmetra.Thermography.IRAccess.TemperatureUnit.F, Selmetra.Thermography.IRAccess.TemperatureUnit.C, inputTemperature);
                case TemparatureUnit.Kelvin:
                    return Is2Utils.ConvertTemperatureUnits(Selmetra.Thermography.IRAccess.TemperatureUnit.K, Selmetra.Thermography.IRAccess.TemperatureUnit.C, inputTemperature);
                default:
                    return 0.0;
            }
        }
    }
}
