/*
 * Loads the resistance test record for one measurement detail, turns it into a display object and,
 * unless the "Eevee Live Trend" feature is toggled, plots the detail's series readings as
 * resistance, state and voltage curves. AddUpExtraData subscribes to the server response event,
 * builds CnxInfoMeasurementViewModelInstance through PrepareCnxInfoData and then calls
 * LiveTrendGraph, which reads that instance, so the order matters. LiveTrendGraph plots the
 * readings stored locally when their count matches the expected count; otherwise it records an
 * on-demand request, disables the window and opens a server connection. When a matching response
 * arrives, the handler re-enables the window, which re-reads and plots the readings.
 * RemoveExtraData undoes the subscription, cancels the channel task and clears the display object.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Logger;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using Newtonsoft.Json;
using SciChart.Charting.Model.DataSeries;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using ThermalImaging.Plugin.ViewModels;
using CnxUtil = ZenmeRex.Utils.CnxUtils;

namespace ZenmeRex.Desktop.ViewModels.Cnx
{
    /// <summary>
    /// This class is used for Cnx Measurement Header and Measurement details.
    /// </summary>
    public class CnxMeasurementViewModel : BaseCnxMeasurementViewModel
    {
        #region Declaration       
        private readonly IEeVeeMeasurementRequiredOnly _eeVeeMeasurementRequiredOnly;
        private readonly IMeasurementDeletionService _measurementDeletionService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IFeatureToggleService _featureService;
        private readonly IAssetService _assetContainerService;
        /// <summary>
        /// authentication service to get user id
        /// </summary>
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly ICnxMeasurementService _cnxMeasurementService;
        /// <summary>
        /// Set once in the constructor, from the model name or a localized unknown-device fallback,
        /// and only exposed through FileName.
        /// </summary>
        private readonly string _fileName;
        /// <summary>
        /// Series Reading On Demand
        /// </summary>
        private const string SeriesReadingOnDemand = "SeriesReadingOnDemand";

        /// <summary>
        /// Eevee Live Trend
        /// </summary>
        private const string EeveeLiveTrend = "Eevee Live Trend";
        private bool _isLiveTrendActive;
        private bool _isToolBarApplicable;
        /// <summary>
        /// Shared by LiveTrendGraph, WindowEnableDisableMethod, GraphPlotPreperation, PlotGraph and
        /// the two cap helpers; PlotGraph is reached only after GraphPlotPreperation has checked
        /// that this holds at least one reading.
        /// </summary>
        IEnumerable<ISeriesReadingComplexData> _seriesReading;
        /// <summary>
        /// Assigned in AddUpExtraData, not in the constructor, so plotting depends on
        /// AddUpExtraData having run first.
        /// </summary>
        private CnxUtils _cnxUtilsInstance;
        /// <summary>
        /// Read from the current user at construction; it keys the client service channel record
        /// written in LiveTrendGraph and read back in the response handler.
        /// </summary>
        private readonly string _userId;
        private bool _noSeriesReadingVisibility;
        #endregion Declaration

        #region Methods

        /// <summary>
        /// Prepares the reason for end.
        /// </summary>
        /// <param name="reason">The reason.</param>
        /// <returns>String</returns>
        private string PrepareReasonForEnd(string reason)
        {
            // This overload is case-sensitive; a string that does not parse leaves the enum's
            // default value in testEndEnum. For example, "TimeLimited" parses and becomes "Time
            // Limited".
            Enum.TryParse(reason, out ReasonForTestEnd testEndEnum);

            switch (testEndEnum)
            {
                case ReasonForTestEnd.Batterydepleted:
                    return "Battery depleted";
                case ReasonForTestEnd.UserCancelled:
                case ReasonForTestEnd.VoltageDetected:
                    // These two values are shown exactly as received.
                    return reason;
                case ReasonForTestEnd.NotAvailable:
                    return "Not Available";
                case ReasonForTestEnd.TimeLimited:
                    return "Time Limited";
                case ReasonForTestEnd.UserStop:
                    return "By User";
                // Unlisted values fall back to the raw string.
                default: return reason;
            }
        }
        /// <summary>
        /// Chooses between plotting local readings and asking the server for them, by comparing the
        /// locally downloaded reading count with the count stored on the test record.
        /// </summary>
        private void LiveTrendGraph()
        {
            NoSeriesReadingVisibility = false;
            var measurementDetailId = _eeVeeMeasurementRequiredOnly.MeasurementDetailId;
            double result = _cnxMeasurementService.GetDownloadedSeriesReadingCount(measurementDetailId);
            double cnxMeasurementsCount = CnxInfoMeasurementViewModelInstance.MeasurementDetailCount;
            //0 reading found
            if (CommonUtils.NearlyEqual(cnxMeasurementsCount, 0))
            {
                NoSeriesReadingVisibility = true;
                return;
            }

            // Stored 0 of 120 expected, or 80 of 120, triggers a server request; 120 of 120 plots
            // straight from local storage.
            if (CommonUtils.NearlyEqual(result, 0) || !CommonUtils.NearlyEqual(result, cnxMeasurementsCount))
            {
                // Disables the info view and shows the fetching progress before the request goes
                // out.
                WindowEnableDisableMethod(false);
                // Records an on-demand operation for this user and measurement header; the
                // response handler ignores responses whose stored operation type differs from this
                // one.
                _assetContainerService.UpdateClientServiceChanel(_userId, CnxInfoMeasurementViewModelInstance.MeasurementHeaderId, SeriesReadingOnDemand, 1);

                //Request Server to send the Reading
                if (!CnxClientCommunicationChannel.ClientCommunicationChanelInstance.OpenServerConnection())
                {
                    // When the connection cannot be opened, re-enabling also re-reads and plots
                    // whatever readings are stored locally and hides the progress.
                    WindowEnableDisableMethod(true);
                }
                //when openserverconnection success it will get invoked automatically.
            }
            else
            {
                _seriesReading = _cnxMeasurementService.GetSeriesReadingFromCnxMeasurementDetailId(measurementDetailId);
                GraphPlotPreperation();
            }
        }

        /// <summary>
        /// Does nothing on a null or empty reading list; otherwise it replaces the graph object
        /// each time, picks the axis magnitudes and plots.
        /// </summary>
        private void GraphPlotPreperation()
        {
            if (_seriesReading != null && _seriesReading.Any())
            {
                CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance = new LiveDataGraphViewModel();

                // Ramp mode is detected by comparing with the localized "ON" text, the same lookup
                // PrepareCnxInfoData used to fill RampOn.
                if (CnxInfoMeasurementViewModelInstance.RampOn == LanguageLookup.GetString("ON"))
                {
                    CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance.IsRampMode = true;
                }
                else
                {
                    CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance.IsRampMode = false;
                }

                Magnitude resistanceMagnitude;
                // If any reading has no unit, the whole resistance axis is scaled in kilo,
                // matching how PlotGraph treats unit-less readings.
                if (_seriesReading.Any(x => string.IsNullOrEmpty(x.Unit)))
                {
                    resistanceMagnitude = Magnitude.BLE_READING_MAGNITUDE_KILO;
                }
                else
                {
                    // Collects the distinct magnitude strings of the ohm readings so
                    // DecideHighestMagnitude can choose one scale for the axis.
                    List<string> resistanceMagnitudes = _seriesReading.Where(x => x.Unit == "Ω").Select(y => y.Magnitude).Distinct().ToList();
                    resistanceMagnitude = _cnxUtilsInstance.DecideHighestMagnitude(resistanceMagnitudes);
                }
                // The symbol of the chosen magnitude becomes the resistance axis label.
                CnxInfoMeasurementViewModelInstance.ResistanceMagnitudeSymbol = _cnxUtilsInstance.ConvertMagnitudeEnumToSymbol(resistanceMagnitude);

                // The voltage magnitude is worked out even when ramp mode is off and no voltage
                // points will be plotted.
                List<string> voltageMagnitudes = _seriesReading.Where(x => x.Unit == "V DC").Select(y => y.Magnitude).Distinct().ToList();
                Magnitude voltageMagnitude = _cnxUtilsInstance.DecideHighestMagnitude(voltageMagnitudes);
                CnxInfoMeasurementViewModelInstance.VoltageMagnitudeSymbol = _cnxUtilsInstance.ConvertMagnitudeEnumToSymbol(voltageMagnitude);

                PlotGraph(resistanceMagnitude, voltageMagnitude);
            }
        }

        /// <summary>
        /// Builds three series: every resistance point, the points of invalid or over-range
        /// readings, and voltage points in ramp mode only.
        /// </summary>
        private void PlotGraph(Magnitude resistanceMagnitude, Magnitude voltageMagnitude)
        {
            // Lets points be appended with X values that do not increase, since readings are
            // appended in sequence order.
            var resistanceList = new XyDataSeries<double, double>
            {
                AcceptsUnsortedData = true,

            };

            var resistanceStateList = new XyDataSeries<double, double>
            {
                AcceptsUnsortedData = true
            };
            var voltageList = new XyDataSeries<double, double>();
            // X values are seconds from the first reading in sequence order.
            DateTime firstCaptureDate = _seriesReading.FirstOrDefault().CaptureDate;
            // Invalid and over-range readings are drawn at these fixed heights rather than at
            // their converted values.
            double GreaterResistance = GetGreaterResistnace();
            double LesserResistance = GetLesserResistanace();
            ScichartData.GraphLabelForMaxValue = string.Empty;
            // Tracks the smallest converted value among over-range readings for the ">" label; 0
            // means none seen yet.
            double minResistnace = 0;
            foreach (var item in _seriesReading)
            {
                // A reading captured 30 seconds after the first gets x = 30.
                double x = (item.CaptureDate - firstCaptureDate).TotalSeconds;
                try
                {
                    // Only "Ω" and empty-string units take the resistance branch; a null unit
                    // matches neither test and that reading is not plotted.
                    if (item.Unit == "Ω" || item.Unit == string.Empty)
                    {
                        Magnitude magnitude;
                        if (string.IsNullOrEmpty(item.Unit)) magnitude = Magnitude.BLE_READING_MAGNITUDE_KILO;
                        else
                        {
                            magnitude = _cnxUtilsInstance.ConvertToMagnitudeFromString(item.Magnitude);

                        }
                        // Rescales the reading from its own magnitude to the axis magnitude chosen
                        // in GraphPlotPreperation.
                        double resistanceValue = _cnxUtilsInstance.ConvertResistanceUnits(resistanceMagnitude, magnitude, item.Value);
                        // An invalid reading is drawn at the highest raw value among invalid
                        // readings, on both the full and the state series.
                        if (item.StateCode.Equals(EeVeeStateCode.Invalid))
                        {
                            resistanceStateList.Append(x, LesserResistance);
                            resistanceList.Append(x, LesserResistance);
                        }
                        else if (item.StateCode.Equals(EeVeeStateCode.ActualValueGreaterThanSupplied))
                        {
                            // An over-range reading is drawn at the cap, while its converted value
                            // feeds the minimum used in the label.
                            resistanceStateList.Append(x, GreaterResistance);
                            resistanceList.Append(x, GreaterResistance);
                            // Converted values 50, 20 and 35 leave 20, giving the label ">20"; a
                            // value of 0 cannot become the minimum because 0 also means unset.
                            if (CommonUtils.NearlyEqual(minResistnace, 0) || resistanceValue < minResistnace)
                            {
                                minResistnace = resistanceValue;
                            }
                        }
                        else
                        {
                            resistanceList.Append(x, resistanceValue);
                        }
                    }
                    else if (CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance.IsRampMode && item.Unit == "V DC")
                    {
                        Magnitude magnitude = _cnxUtilsInstance.ConvertToMagnitudeFromString(item.Magnitude);
                        double voltageValue = _cnxUtilsInstance.ConvertResistanceUnits(voltageMagnitude, magnitude, item.Value);
                        voltageList.Append(x, voltageValue);
                    }
                }
                catch (Exception exception)
                {
                    // A reading that throws is logged and skipped, and the remaining readings are
                    // still plotted.
                    ZenmeRexLogger.Logger.LogWarning(exception.Message);
                }

            }
            // With no over-range readings the label becomes ">0".
            ScichartData.GraphLabelForMaxValue = ">" + minResistnace.ToString();
            // The axis maximum and the shared graph maximum both take the over-range cap, which is
            // 0 when no reading is over range.
            CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance.VisibleRangeForResistance.Max = ScichartData.MaxValueForResistanceGraph = GreaterResistance;
            CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance.DataSeriesForResistance = resistanceList;
            CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance.DataSeriesForVoltage = voltageList;
            CnxInfoMeasurementViewModelInstance.LiveDataGraphInstance.DataSeriesForResistanceState = resistanceStateList;
            resistanceStateList = null;
            resistanceList = null;
            voltageList = null;
        }

        /// <summary>
        /// Returns the highest raw Value among invalid readings, or 0 when there are none; invalid
        /// values 5 and 9 give 9.
        /// </summary>
        private double GetLesserResistanace()
        {
            var resistanceState = _seriesReading
                .Where(x => x.StateCode == EeVeeStateCode.Invalid)
                .OrderByDescending(y => y.Value).FirstOrDefault();

            if (resistanceState == null)
            {
                return 0;
            }
            return resistanceState.Value;
        }

        /// <summary>
        /// Returns the highest raw Value among over-range readings, or 0 when there are none.
        /// </summary>
        private double GetGreaterResistnace()
        {
            var resistanceState = _seriesReading
                .Where(x => x.StateCode == EeVeeStateCode.ActualValueGreaterThanSupplied)
                .OrderByDescending(y => y.Value).FirstOrDefault();

            if (resistanceState == null)
            {
                return 0;
            }
            return resistanceState.Value;
        }

        /// <summary>
        /// Disabling also shows the fetching progress; enabling reloads the readings from the local
        /// service, plots them and hides the progress, so enabling the window also reloads the
        /// graph.
        /// </summary>
        private void WindowEnableDisableMethod(bool isEnabled)
        {
            // To disable the window
            CnxInfoMeasurementViewModelInstance.IsEnabled = isEnabled;

            if (!isEnabled) ShowProgresss(true, LanguageLookup.GetString("FETCHING_SERIES_READING_FROM_CLOUD"));
            //When server respose is success
            else
            {
                _seriesReading = null;
                _seriesReading = _cnxMeasurementService
                    .GetSeriesReadingFromCnxMeasurementDetailId(_eeVeeMeasurementRequiredOnly.MeasurementDetailId);
                GraphPlotPreperation();
                ShowProgresss(false, "");
            }
        }

        private void ShowProgresss(bool inProgress, string staus)
        {
            CnxInfoMeasurementViewModelInstance.ShouldShowLoading = inProgress;
            CnxInfoMeasurementViewModelInstance.ProgressStatus = staus;
        }
        /// <summary>
        /// Runs for every server response on the shared channel while this view model is
        /// subscribed.
        /// </summary>
        private void ClientCommunicationChanelInstance_ServerResponseEvent(object sender, EventArgs e)
        {
            ZenmeRexLogger.Logger.LogDebug("Recieved response from server");
            var assetClientServiceChanel = _assetContainerService.ReadClientServiceChanelValue(_userId);
            // Continues when no channel record exists or when the stored operation is the
            // on-demand series request.
            if (assetClientServiceChanel != null && assetClientServiceChanel.OperationType != SeriesReadingOnDemand) return;
            WindowEnableDisableMethod(true);
        }

        /// <summary>
        /// Called when [delete measurement execute].
        /// </summary>
        private void OnDeleteMeasurementExecute()
        {
            // Deletes only this measurement detail, under the resistance category, with a
            // localized confirmation text.
            _measurementDeletionService.DeleteMeasurements(true,
               _eeVeeMeasurementRequiredOnly.MeasurementDetailId,
               LanguageLookup.GetString("CONFIRM_DELETE_SELECTED_MEASUREMENT"),
               MeasurementCategory.Resistance);
        }

        /// <summary>
        /// download MeasurementDetailId to file in local
        /// 
        /// </summary>
        private void OnDownloadCommandExecute()
        {
            // Opens the export dialog for a single-item list holding this detail's id.
            var viewModel = new ExportCnxMeasurementViewModel(new List<string>()
            {
                _eeVeeMeasurementRequiredOnly.MeasurementDetailId
            }, AsyncUtilsSingleton.Instance, FileUtilInstance.Instance);

            //show the window now
            _uiVisualizerService.ShowDialog(viewModel);
        }

        /// <summary>
        /// Prepares the cnx information data.
        /// </summary>
        /// <param name="cnxInfoData">The cnx information data.</param>
        private void PrepareCnxInfoData(ICnxInfoMeasurementData cnxInfoData)
        {
            // convert CnxInfoMeasurementData object  to CnxInfoMeasurementViewModel object 
            CnxInfoMeasurementViewModel cnxInfoDataObject = new CnxInfoMeasurementViewModel();
            cnxInfoDataObject.Id = cnxInfoData.Id;
            // A test voltage of 5000 is shown as "5000 V AC".
            cnxInfoDataObject.TestVoltage = cnxInfoData.TestVoltage.ToString() + " V AC";
            cnxInfoDataObject.TestVoltageUnit = "V AC";
            cnxInfoDataObject.TimeLimit = cnxInfoData.TimeLimit;
            // Turns the stored end reason into display text, as described in PrepareReasonForEnd.
            cnxInfoDataObject.ReasonForTestEnd = PrepareReasonForEnd(cnxInfoData.ReasonForTestEnd);
            cnxInfoDataObject.MeasuredCapacitance = cnxInfoData.MeasuredCapacitance;
            cnxInfoDataObject.Comment = cnxInfoData.Comment;
            cnxInfoDataObject.MeasurementDetailCount = cnxInfoData.MeasurementDetailCount;
            cnxInfoDataObject.MeasurementHeaderId = cnxInfoData.MeasurementHeaderId;
            // The value is trimmed before the checks, so " ---- " counts as the placeholder and
            // becomes "INVALID/UNSPEC", while null or blank shows the localized not-available
            // text.
            var pi = cnxInfoData.Pi;
            pi = pi?.Trim();
            if (string.IsNullOrEmpty(pi))
            {
                cnxInfoDataObject.Pi = LanguageLookup.GetString("NOT_AVAILABLE");
            }
            else if (pi == "----")
            {
                cnxInfoDataObject.Pi = "INVALID/UNSPEC";
            }
            else
            {
                cnxInfoDataObject.Pi = pi;
            }

            // Dar follows the same trim, blank and placeholder rules as Pi.
            var dar = cnxInfoData.Dar;
            dar = dar?.Trim();
            if (string.IsNullOrEmpty(dar))
            {
                cnxInfoDataObject.Dar = LanguageLookup.GetString("NOT_AVAILABLE");
            }
            else if (dar == "----")
            {
                cnxInfoDataObject.Dar = "INVALID/UNSPEC";
            }
            else
            {
                cnxInfoDataObject.Dar = dar;
            }

            // GraphPlotPreperation compares against this same localized text to decide ramp mode.
            cnxInfoDataObject.RampOn = cnxInfoData.RampOn ? LanguageLookup.GetString("ON") : LanguageLookup.GetString("OFF");

            // Temperature compensation text comes from the measurement service.
            cnxInfoDataObject.TemperatureCompensation = _cnxMeasurementService.PrepareTemperatureCompensation(cnxInfoData.TemperatureCompensation, false).ToString();

            // The resistance value and unit from the base class must be set before
            // PrepareCompensatedResistance runs, since it reads them.
            cnxInfoDataObject.CompensatedResistanceUnit = MeasuredResistanceUnit;
            cnxInfoDataObject.MeasuredResistanceValue = cnxInfoData.MeasuredResistance;
            cnxInfoDataObject.MeasuredResistance = MeasuredResistance; //With LM Unit. It converted to Base Details
            cnxInfoDataObject.PrepareCompensatedResistance();//Here the compensated resistance will get overwritten wit LM Unit
            cnxInfoDataObject.Humidity = cnxInfoData.Humidity.ToString();
            // Notes are tied to this measurement group and detail as an imported measurement.
            cnxInfoDataObject.NotesViewModelInstance = new NoteViewModel(_eeVeeMeasurementRequiredOnly.MeasurementGroupId, _eeVeeMeasurementRequiredOnly.MeasurementDetailId, MeasurementTypeVariants.ImportedMeasurement);
            //set Cnx Info Data
            CnxInfoMeasurementViewModelInstance = cnxInfoDataObject;
        }
        #endregion

        #region Constructors       
        /// <summary>
        /// Initializes a new instance of the <see cref="CnxMeasurementViewModel" /> class.
        /// </summary>
        /// <param name="eeVeeMeasurementRequiredOnly">The ee vee measurement required only.</param>
        public CnxMeasurementViewModel(IEeVeeMeasurementRequiredOnly eeVeeMeasurementRequiredOnly) : base(eeVeeMeasurementRequiredOnly)
        {
            _eeVeeMeasurementRequiredOnly = eeVeeMeasurementRequiredOnly;
            _featureService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            _measurementDeletionService = ServiceLocator.Default.ResolveType<IMeasurementDeletionService>();

            // Both commands ignore their parameter.
            DeleteMeasurement = new RelayCommand(param => OnDeleteMeasurementExecute());
            ExportOneMeasurements = new RelayCommand(param => OnDownloadCommandExecute());
            _assetContainerService = CatelServiceLocator.ResolveType<IAssetService>();
            _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            // The current user must be available when the view model is created; the id is kept
            // for the client service channel calls.
            _userId = _authProvider.CurrentUser.UserId;
            // The measurement service comes from the services factory, not straight from the
            // locator.
            _cnxMeasurementService = CatelServiceLocator.ResolveType<IFcServicesFactory>()
                .GetFcService<ICnxMeasurementService>();
            //prepare file name
            if (string.IsNullOrEmpty(_eeVeeMeasurementRequiredOnly.ModelName))
            {
                // Falls back to localized text when the model name is null or empty.
                _fileName = LanguageLookup.GetString("UNKNOWN_DEVICE");
            }
            else
            {
                _fileName = _eeVeeMeasurementRequiredOnly.ModelName;
            }
            AssetVisibility = true;
            _isToolBarApplicable = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tool bar applicable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is tool bar applicable; otherwise, <c>false</c>.
        /// </value>
        public bool IsToolBarApplicable
        {
            get { return _isToolBarApplicable; }
            set
            {
                _isToolBarApplicable = value;
                // Notifies bound views on every set, even when the value has not changed.
                RaisePropertyChanged(nameof(IsToolBarApplicable));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is live trend active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is live trend active; otherwise, <c>false</c>.
        /// </value>
        public bool IsLiveTrendActive
        {
            get { return _isLiveTrendActive; }
            set
            {
                _isLiveTrendActive = value;
                RaisePropertyChanged(nameof(IsLiveTrendActive));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether no series reading is found.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [no series reading visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool NoSeriesReadingVisibility
        {
            get { return _noSeriesReadingVisibility; }
            set
            {
                _noSeriesReadingVisibility = value;
                RaisePropertyChanged(nameof(NoSeriesReadingVisibility));
            }
        }

        #endregion

        #region ICommands & Actions

        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <value>
        ///  string
        /// </value>
        public override string FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Gets the delete measurement command.
        /// </summary>
        /// <value>
        /// The delete measurement command.
        /// </value>
        public ICommand DeleteMeasurement { get; private set; }

        /// <summary>
        /// Gets the export on measurements command.
        /// </summary>
        /// <value>
        /// The export on measurements command.
        /// </value>
        public ICommand ExportOneMeasurements { get; private set; }

        /// <summary>
        /// Gets the cnx information measurement view model instance.
        /// </summary>
        /// <value>
        /// The cnx information measurement view model instance.
        /// </value>
        public CnxInfoMeasurementViewModel CnxInfoMeasurementViewModelInstance { get; private set; }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Adds the up extra data.
        /// </summary>
        public override void AddUpExtraData()
        {
            // Subscribes before LiveTrendGraph sends its request, so the response reaches this
            // handler; RemoveExtraData must remove it, or the shared channel keeps a reference to
            // this instance and keeps calling it.
            CnxClientCommunicationChannel.ClientCommunicationChanelInstance.ServerResponseEvent +=
                ClientCommunicationChanelInstance_ServerResponseEvent;
            // The utility instance is needed by GraphPlotPreperation and PlotGraph.
            _cnxUtilsInstance = CnxUtils.Instance;
            // get the model from cnxInfoData table based on measurement detail id
            ICnxInfoMeasurementData cnxInfoData = _cnxMeasurementService.GetCnxInfoMeasurementData(_eeVeeMeasurementRequiredOnly.MeasurementDetailId);
            // When no record exists for this detail, no info object is built and no graph is
            // attempted.
            if (cnxInfoData != null)
            {
                PrepareCnxInfoData(cnxInfoData);
                // The live trend graph is built only when the feature service reports that the
                // feature is not to be toggled.
                if (!_featureService.IsFeatureToBeToggled(EeveeLiveTrend))
                {
                    IsLiveTrendActive = true;
                    LiveTrendGraph();
                }
                else
                {
                    IsLiveTrendActive = false;
                }
            }
        }

        /// <summary>
        /// Removes the extra data.
        /// </summary>
        public override void RemoveExtraData()
        {
            // Undoes the subscription made in AddUpExtraData and cancels any pending task on the
            // shared channel.
            CnxClientCommunicationChannel.ClientCommunicationChanelInstance.ServerResponseEvent -= ClientCommunicationChanelInstance_ServerResponseEvent;
            CnxClientCommunicationChannel.ClientCommunicationChanelInstance.CancelTask();

            CnxInfoMeasurementViewModelInstance = null;
        }

        /// <summary>
        /// Updates the measurement detail with asset information.
        /// </summary>
        /// <param name="measurementAssetId">The measurement asset identifier.</param>
        public override void UpdateMeasurementDetailWithAssetInfo(string measurementAssetId)
        {
            // Links the asset to this detail with the current asset name, container path and a UTC
            // timestamp, under the resistance category.
            _measurementService.AssignAssetToMeasurement(_measurementDetailId,
                                                         measurementAssetId,
                                                         MeasurementAssetName,
                                                         MeasurementContainerPath,
                                                         DateTime.UtcNow,
                                                         MeasurementCategory.Resistance);
        }
        /// <summary>
        /// UnAssigns the asset to measurement detail.
        /// </summary>
        public override void UnAssignAssetToMeasurementDetail()
        {
            // Removes the asset link from this detail with a UTC timestamp, under the resistance
            // category.
            _measurementService.UnAssignAssetToMeasurement(_measurementDetailId, DateTime.UtcNow, MeasurementCategory.Resistance);
        }
        #endregion
    }
}
