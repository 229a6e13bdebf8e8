/*
 * Polls live readings for the current tool every two seconds and shows them as text fields and a
 * graph. A DispatcherTimer tick hands the import to a background action and waits for it to
 * finish. The raw string is trimmed and parsed by the measurement service, then DrawGraph updates
 * the display properties and plots resistance, plus voltage in ramp mode, on a
 * LiveDataGraphViewModel. Readings of the current test build up in _parsedLiveDataList, and the
 * magnitude lists decide when every stored reading must be replotted in new units. When a test
 * ends by time limit, the user is asked whether to save, and the save events open and close a
 * progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using SciChart.Data.Model;
using System.Threading;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Services.CnxMeasurementService.Interface;

namespace ZenmeRex.Desktop.ViewModels
{
    public class EeVeeLiveDataViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        /// <summary>
        /// Compared against ReasonForTestEnd; a reading with this reason triggers the save prompt
        /// and a graph reset once per timed test.
        /// </summary>
        private const string TIME_LIMITED = "TimeLimited";
        private const string INPUTVOLTAGEUNIT = "V";
        /// <summary>
        /// Dimmed value given to the inactive mode indicators in SetDataMode.
        /// </summary>
        private const double MINOPACITY = 0.3;
        /// <summary>
        /// Full value given to the active mode indicator; SetVisibleRangeValues also adds it as
        /// padding to the time axis.
        /// </summary>
        private const double MAXOPACITY = 10;
        /// <summary>
        /// Placeholder shown in the reading fields before the first reading and after each reset.
        /// </summary>
        private const string INITIALSTRING = "---";
        private const string OHMSYMBOL = "Ω";
        private const string VOLTAGESTRING = "V";
        private const string CURRENTUNITSTRING = "nA DC";
        /// <summary>
        /// Upper end of the time axis in seconds until the test duration grows past it.
        /// </summary>
        private const double DEFAULT_MAX_TIME = 20;
        /// <summary>
        /// Shown as "0" whenever a parsed reading has an empty display value.
        /// </summary>
        private const int ZERO = 0;
        private readonly ICnxMeasurementService _cnxMeasurementService;
        /// <summary>
        /// Resistance magnitude strings seen since the last reset; a string not yet present marks a
        /// magnitude change and forces a full replot.
        /// </summary>
        private readonly List<string> _resistanceMagnitudeList;
        /// <summary>
        /// Voltage magnitude strings seen since the last reset; they drive voltage replots the same
        /// way the resistance list drives resistance replots.
        /// </summary>
        private readonly List<string> _voltageMagnitudeList;
        private readonly CnxUtils _cnxUtilInstance;
        private readonly IImportService _importService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly ITool _tool;
        private readonly IApplicationMessageService _messageService;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Resistance axis maximum restored by ClearResistanceSeries and ResetTheGraph.
        /// </summary>
        private readonly double _defaultMaxResValue = 5;
        private readonly double _defaultMaxVolValue = 5;
        private string _cnxLiveData;
        private string _measuredResistance;
        private string _measuredResistanceUnit;
        private string _measuredVoltageUnit;
        private string _measuredCurrent;
        private string _measuredCurrentUnit;
        private string _measuredVoltage;
        private string _inputVoltageUnit;
        private string _inputVoltage;
        private bool _showGraph;
        private bool _showSave;
        private bool _isSaveEnabled;
        private string _testDuration;
        private string _timeLimit;
        private LiveDataGraphViewModel _liveDataInstance;
        /// <summary>
        /// Most recent parsed reading, shared by DrawGraph and the helpers it calls.
        /// </summary>
        private IEeVeeSeriesReadingParserData _parsedCnxLiveData;
        /// <summary>
        /// Readings of the current test in arrival order; ReDrawGraph replays it and OnSaveExecute
        /// saves a copy of it.
        /// </summary>
        private List<IEeVeeSeriesReadingParserData> _parsedLiveDataList;
        /// <summary>
        /// Created with the instance, started in the constructor, and stopped and set to null by
        /// Dispose.
        /// </summary>
        private DispatcherTimer _fetchLiveDataTimer = new DispatcherTimer();
        private double _rampOpacity;
        private double _darOpacity;
        private double _piOpacity;
        /// <summary>
        /// Duration of the last reading in seconds; a smaller new value tells DrawGraph that a new
        /// test has begun.
        /// </summary>
        private double _testDurationSeconds;
        private bool _isRampMode;
        /// <summary>
        /// Two-character code cut from the raw string, which SetDataMode maps to the display mode.
        /// </summary>
        private string _testMode;
        /// <summary>
        /// Guard for ShowCnxLiveData: a call made while another is running does nothing. It is
        /// volatile because it is shared with the background import.
        /// </summary>
        private volatile bool _isExecuting = false;
        /// <summary>
        /// Created on each SaveProgress event, then closed and cleared on SaveComplete.
        /// </summary>
        private CnxDownloadProgressViewModel _cnxDownloadProgressViewModel;
        /// <summary>
        /// True only for a reading that added a new resistance magnitude.
        /// </summary>
        private bool _isResistanceMagnitudeChanged;
        /// <summary>
        /// True only for a reading that added a new voltage magnitude.
        /// </summary>
        private bool _isVoltageMagnitudeChanged;
        /// <summary>
        /// Unit that plotted resistance values are converted into; it is set only in ReDrawGraph.
        /// The first reading after a reset always adds to an empty list, so it goes through
        /// ReDrawGraph and sets this.
        /// </summary>
        private Magnitude _resistanceMagnitude;
        /// <summary>
        /// Unit that plotted voltage values are converted into, set in ReDrawGraph like the
        /// resistance magnitude.
        /// </summary>
        private Magnitude _voltageMagnitude;
        private string _resistanceMagnitudeSymbol;
        private string _voltageMagnitudeSymbol;
        /// <summary>
        /// Marks that a time-limited end has already been handled, so later readings that report
        /// the same end return early from DrawGraph.
        /// </summary>
        private bool _isTestLimitedReached;
        /// <summary>
        /// Set while OnSaveExecute runs so that DrawGraph leaves the reading list alone when a new
        /// test starts.
        /// </summary>
        private bool _isSaveInProgress;
        /// <summary>
        /// First over-range resistance value of the test, plotted as a flat line; zero means it has
        /// not been captured yet.
        /// </summary>
        private double _resistancePeakValue;
        /// <summary>
        /// First under-range resistance value of the test, held the same way; zero means it has not
        /// been captured yet.
        /// </summary>
        private double _resistanceNegPeakValue;

        /// <summary>
        /// Puts every reading field back to its placeholder and default unit, clears the execution
        /// guard, and hides the graph and save controls; the constructor calls it.
        /// </summary>
        private void Initialization()
        {
            _isExecuting = false;
            MeasuredResistance = INITIALSTRING;
            MeasuredResistanceUnit = OHMSYMBOL;
            InputVoltage = INITIALSTRING;
            InputVoltageUnit = VOLTAGESTRING;
            MeasuredVoltage = INITIALSTRING;
            MeasuredVoltageUnit = VOLTAGESTRING;
            MeasuredCurrent = INITIALSTRING;
            MeasuredCurrentUnit = CURRENTUNITSTRING;
            IsSaveEnabled = false;
            ShowGraph = false;
            ShowSave = false;
        }

        /// <summary>
        /// The getter appends "V DC" to the stored prefix, so a stored "k" reads back as "kV DC"
        /// and an empty prefix as "V DC".
        /// </summary>
        public string VoltageMagnitudeSymbol
        {
            get => _voltageMagnitudeSymbol + VOLTAGESTRING + " DC";
            set
            {
                _voltageMagnitudeSymbol = value;
                RaisePropertyChanged(nameof(VoltageMagnitudeSymbol));
            }
        }

        /// <summary>
        /// The getter appends the ohm sign to the stored prefix, so a stored "k" reads back as
        /// "kΩ".
        /// </summary>
        public string ResistanceMagnitudeSymbol
        {
            get => _resistanceMagnitudeSymbol + OHMSYMBOL;
            set
            {
                _resistanceMagnitudeSymbol = value;
                RaisePropertyChanged(nameof(ResistanceMagnitudeSymbol));
            }
        }

        public string MeasuredResistance
        {
            get => _measuredResistance;

            set
            {
                _measuredResistance = value;
                RaisePropertyChanged(nameof(MeasuredResistance));
            }
        }

        public string MeasuredResistanceUnit
        {
            get => _measuredResistanceUnit;

            set
            {
                _measuredResistanceUnit = value;
                RaisePropertyChanged(nameof(MeasuredResistanceUnit));
            }
        }

        public string InputVoltage
        {
            get => _inputVoltage;

            set
            {
                _inputVoltage = value;
                RaisePropertyChanged(nameof(InputVoltage));
            }
        }

        public string InputVoltageUnit
        {
            get => _inputVoltageUnit;

            set
            {
                _inputVoltageUnit = value;
                RaisePropertyChanged(nameof(InputVoltageUnit));
            }
        }

        public string MeasuredVoltage
        {
            get => _measuredVoltage;

            set
            {
                _measuredVoltage = value;
                RaisePropertyChanged(nameof(MeasuredVoltage));
            }
        }

        public string MeasuredVoltageUnit
        {
            get => _measuredVoltageUnit;

            set
            {
                _measuredVoltageUnit = value;
                RaisePropertyChanged(nameof(MeasuredVoltageUnit));
            }
        }

        public string MeasuredCurrent
        {
            get => _measuredCurrent;

            set
            {
                _measuredCurrent = value;
                RaisePropertyChanged(nameof(MeasuredCurrent));
            }
        }

        public string MeasuredCurrentUnit
        {
            get => _measuredCurrentUnit;

            set
            {
                _measuredCurrentUnit = value;
                RaisePropertyChanged(nameof(MeasuredCurrentUnit));
            }
        }

        public bool ShowGraph
        {
            get => _showGraph;

            set
            {
                _showGraph = value;
                RaisePropertyChanged(nameof(ShowGraph));
            }
        }

        public bool ShowSave
        {
            get => _showSave;

            set
            {
                _showSave = value;
                RaisePropertyChanged(nameof(ShowSave));
            }
        }

        /// <summary>
        /// Set only by CnxLiveDataSetProperties; it is true only when the reading's time limit is
        /// zero.
        /// </summary>
        public bool IsSaveEnabled
        {
            get => _isSaveEnabled;

            set
            {
                _isSaveEnabled = value;
                RaisePropertyChanged(nameof(IsSaveEnabled));
            }
        }

        /// <summary>
        /// Raw duration string from the latest reading, shown without reformatting.
        /// </summary>
        public string TestDuration
        {
            get => _testDuration;

            set
            {
                _testDuration = value;
                RaisePropertyChanged(nameof(TestDuration));
            }
        }
        public string TimeLimit
        {
            get => _timeLimit;

            set
            {
                _timeLimit = value;
                RaisePropertyChanged(nameof(TimeLimit));
            }
        }
        /// <summary>
        /// This and the next two opacities are written together in SetDataMode, so exactly one can
        /// be at the full value.
        /// </summary>
        public double RampOpacity
        {
            get => _rampOpacity;

            set
            {
                _rampOpacity = value;
                RaisePropertyChanged(nameof(RampOpacity));
            }
        }

        public double DarOpacity
        {
            get => _darOpacity;

            set
            {
                _darOpacity = value;
                RaisePropertyChanged(nameof(DarOpacity));
            }
        }

        public double PiOpacity
        {
            get => _piOpacity;

            set
            {
                _piOpacity = value;
                RaisePropertyChanged(nameof(PiOpacity));
            }
        }

        /// <summary>
        /// Runs OnSaveExecute and ignores the command parameter.
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Owns the data series and visible ranges that every plot and reset writes to; the
        /// constructor assigns the field directly, so no change notification is raised then.
        /// </summary>
        public LiveDataGraphViewModel LiveDataGraphInstance
        {
            get => _liveDataInstance;

            set
            {
                _liveDataInstance = value;
                RaisePropertyChanged(nameof(LiveDataGraphInstance));
            }
        }

        /// <summary>
        /// Written by SetDataMode for each reading; it decides whether voltage is plotted and
        /// whether voltage magnitude changes force a replot.
        /// </summary>
        public bool IsRampMode
        {
            get => _isRampMode;

            set
            {
                _isRampMode = value;
                RaisePropertyChanged(nameof(IsRampMode));
            }
        }

        /// <summary>
        /// Unlike the other properties, the setter raises no change notification; it is written
        /// from the background import action.
        /// </summary>
        public string TestMode
        {
            get => _testMode;

            set => _testMode = value;
        }

        /// <summary>
        /// Resolves its services, runs Initialization, subscribes to the save events, starts the
        /// two-second poll timer, and creates the graph with ranges of 0–20 s, 0–5 for resistance
        /// and 0–5 for voltage.
        /// </summary>
        public EeVeeLiveDataViewModel(ITool tool, IAsyncUtilsSingleton asyncUtilsSingleton) : base(null)
        {
            _tool = tool;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _cnxUtilInstance = CnxUtils.Instance;
            _importService = ServiceLocator.ResolveType<IImportService>();
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();

            Initialization();
            _testDurationSeconds = 0;
            _parsedLiveDataList = new List<IEeVeeSeriesReadingParserData>();

            IFcServicesFactory serviceFactory = ServiceLocator.ResolveType<IFcServicesFactory>();

            // The measurement service parses readings, saves them and raises the progress events
            // handled below.
            _cnxMeasurementService = serviceFactory.GetFcService<ICnxMeasurementService>();
            _cnxMeasurementService.SaveProgress += CnxMeasurementService_SaveProgress;
            _cnxMeasurementService.SaveComplete += CnxMeasurementService_SaveComplete;

            SaveCommand = new RelayCommand(param => { OnSaveExecute(); });

            _fetchLiveDataTimer.Tick += fetchLiveDataTimer_Tick;
            _fetchLiveDataTimer.Interval = new TimeSpan(0, 0, 2);
            _fetchLiveDataTimer.Start();
            _liveDataInstance = new LiveDataGraphViewModel();
            _liveDataInstance.VisibleRangeForTime.SetMinMax(0, DEFAULT_MAX_TIME);
            _liveDataInstance.VisibleRangeForResistance.SetMinMax(0, _defaultMaxResValue);
            _liveDataInstance.VisibleRangeForVoltage.SetMinMax(0, _defaultMaxVolValue);
            _resistanceMagnitudeList = new List<string>();
            _voltageMagnitudeList = new List<string>();
        }

        /// <summary>
        /// Each progress event replaces the stored dialog view model with a new one and shows it,
        /// with both steps run on the UI thread.
        /// </summary>
        private void CnxMeasurementService_SaveProgress(object sender, string e)
        {
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                _cnxDownloadProgressViewModel = new CnxDownloadProgressViewModel(LanguageLookup.GetString("SAVING_DATA"));
                _uiVisualizerService.ShowDialog(_cnxDownloadProgressViewModel);
            });
        }

        private void CnxMeasurementService_SaveComplete(object sender, EventArgs e)
        {
            // Checked on the UI thread, after any queued progress dialog has been created; if no
            // dialog exists there is nothing to close.
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                if (_cnxDownloadProgressViewModel != null)
                {
                    // Clearing the field after closing makes a repeated completion event do
                    // nothing.
                    _cnxDownloadProgressViewModel.CloseViewModel(false);
                    _cnxDownloadProgressViewModel = null;
                }
            });
        }

        /// <summary>
        /// Marks a save in progress so DrawGraph does not clear the reading list while the save
        /// reads it. Any answer other than Yes, or an empty list, saves nothing; failures are
        /// logged, not shown.
        /// </summary>
        private async void OnSaveExecute()
        {
            _isSaveInProgress = true;
            // Copying before the prompt is awaited means later clears of the list in DrawGraph do
            // not change what gets saved.
            var readings = _parsedLiveDataList?.ToList();
            try
            {
                var saveResult = await _messageService.Show(
                    LanguageLookup.GetString("DO_YOU_WANT_TO_SAVE_TEST_RESULT"),
                    LanguageLookup.GetString("SAVE_CHANGES"),
                    MessageButton.YesNo,
                    MessageImage.None);

                if (saveResult == MessageResult.Yes && readings != null && readings.Any())
                {
                    // IsRampMode is read after the prompt returns, so the saved mode is the one
                    // current when the user answers.
                    await _cnxMeasurementService.CreateLiveDataEeVeeMeasurementsFromInDataBase(readings, _tool.Name, IsRampMode);
                }
            }
            catch (Exception error)
            {
                ZenmeRexLogger.Logger.LogException("SaveCommandMethod", error);
            }
            // Reached after success, refusal or a logged failure, because the catch does not
            // rethrow.
            _isSaveInProgress = false;
        }

        /// <summary>
        /// Any failure in the fetch cycle is logged and then rethrown to the dispatcher.
        /// </summary>
        private void fetchLiveDataTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                ShowCnxLiveData();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(fetchLiveDataTimer_Tick), ex);
                throw;
            }
        }

        /// <summary>
        /// Runs one fetch cycle: import on a background action, wait for it, trim the string in the
        /// background, then parse and draw on the calling thread when data arrived.
        /// </summary>
        private void ShowCnxLiveData()
        {
            if (!_isExecuting)
            {
                try
                {
                    _isExecuting = true;
                    // A new source is made for each cycle and passed to both the import and the
                    // parse; this method does not cancel it.
                    CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                    bool isProcessFinished = false;
                    _asyncUtilsSingleton.ExecuteAsync(() =>
                    {
                        try
                        {
                            // The shared field carries the result from the background action to
                            // the waiting thread after the flag is set.
                            _cnxLiveData = _importService.ImportLiveData(_tool, cancellationTokenSource);

                            if (!string.IsNullOrEmpty(_cnxLiveData))
                            {
                                // The trim drops 11 leading characters, takes the next two as the
                                // test mode, drops those plus one more, and drops the last two. A
                                // 30-character string leaves a 14-character payload. A string
                                // shorter than 16 characters makes Remove throw; the catch below
                                // then sets the field to null so nothing is drawn.
                                _cnxLiveData = _cnxLiveData.Remove(0, 11);
                                TestMode = _cnxLiveData.Substring(0, 2);
                                _cnxLiveData = _cnxLiveData.Remove(0, 3);
                                int length = _cnxLiveData.Length;
                                _cnxLiveData = _cnxLiveData.Remove(length - 2, 2);
                            }
                        }
                        catch (Exception importError)
                        {
                            ZenmeRexLogger.Logger.LogException(nameof(ShowCnxLiveData), importError);
                            _cnxLiveData = null;
                        }
                        finally
                        {
                            // Set in finally so the wait loop ends even when the import or the
                            // trimming throws.
                            isProcessFinished = true;
                        }
                    });

                    // Blocks the UI thread, polling every 10 ms, until the background import sets
                    // the flag; the tick handler therefore does not return until the instrument
                    // read completes, and an exception inside the background action is logged and
                    // still sets the flag.
                    while (!isProcessFinished)
                    {
                        Thread.Sleep(10);
                    }

                    // A null or empty result, including a logged import failure, skips parsing and
                    // drawing for this tick.
                    if (!string.IsNullOrEmpty(_cnxLiveData))
                    {
                        DrawGraph(cancellationTokenSource);
                    }

                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(ShowCnxLiveData), ex);
                    throw;
                }
                finally
                {
                    // Cleared even when an exception is rethrown, so the next tick can run.
                    _isExecuting = false;
                }
            }
        }

        /// <summary>
        /// Converts the value from its own magnitude into _resistanceMagnitude. An over-range state
        /// plots the held first peak on both the main and the state series; an under-range state
        /// does the same with the held first low value; any other state plots the converted value.
        /// </summary>
        private void PlotResistanceValue(ICnxComplexData resistanceMeasurement, double time)
        {
            Magnitude measurementMagnitude = _cnxUtilInstance.ConvertToMagnitudeFromString(resistanceMeasurement.Magnitude);
            double resistanceValue = _cnxUtilInstance.ConvertResistanceUnits(_resistanceMagnitude, measurementMagnitude, resistanceMeasurement.Value);

            if (resistanceMeasurement.StateCode.Equals(EeVeeStateCode.ActualValueGreaterThanSupplied))
            {
                if (CommonUtils.NearlyEqual(_resistancePeakValue, 0))
                {
                    _resistancePeakValue = resistanceValue;
                    // The label prefixes ">" to the number, for example ">500" for a converted
                    // value of 500.
                    ScichartData.GraphLabelForMaxValue = ">" + resistanceValue;
                }
                _liveDataInstance.UpdateDataAndDrawTheGraph(time, _resistancePeakValue);
                _liveDataInstance.UpdateDataAndDrawResistanceStateGraph(time, _resistancePeakValue);

                // A later over-range value below the held peak updates the label only; the plotted
                // line stays at the first peak.
                if (resistanceValue < _resistancePeakValue)
                {
                    ScichartData.GraphLabelForMaxValue = ">" + resistanceValue;
                }
                // The axis maximum and the shared ScichartData maximum both follow the held peak.
                _liveDataInstance.VisibleRangeForResistance.Max = ScichartData.MaxValueForResistanceGraph = _resistancePeakValue;
            }
            else if (resistanceMeasurement.StateCode.Equals(EeVeeStateCode.ActualValueLessThanSupplied))
            {
                if (CommonUtils.NearlyEqual(_resistanceNegPeakValue, 0))
                {
                    _resistanceNegPeakValue = resistanceValue;
                }
                _liveDataInstance.UpdateDataAndDrawTheGraph(time, _resistanceNegPeakValue);
                _liveDataInstance.UpdateDataAndDrawResistanceStateGraph(time, _resistanceNegPeakValue);
            }
            else
            {
                _liveDataInstance.UpdateDataAndDrawTheGraph(time, resistanceValue);
            }
        }

        /// <summary>
        /// Converts the voltage from its reported magnitude into _voltageMagnitude, using the same
        /// conversion helper as resistance, and plots it at the given time.
        /// </summary>
        private void PlotVoltageValue(string currentMagnitudeString, double value, double time)
        {
            Magnitude currentMagnitude = _cnxUtilInstance.ConvertToMagnitudeFromString(currentMagnitudeString);
            var voltageValue = _cnxUtilInstance.ConvertResistanceUnits(_voltageMagnitude, currentMagnitude, value);
            _liveDataInstance.UpdateDataAndDrawVoltageGraph(time, voltageValue);
        }

        /// <summary>
        /// Parses the trimmed string and handles test restarts and timed ends. It stores the
        /// reading, refreshes the display and mode, then either replots everything after a
        /// magnitude change or plots only this reading.
        /// </summary>
        private void DrawGraph(CancellationTokenSource cancellationTokenSource)
        {
            _parsedCnxLiveData = _cnxMeasurementService.PrepareSeriesEeVeeData(_cnxLiveData, cancellationTokenSource);
            // The duration string is parsed as a TimeSpan, so "00:01:30" gives 90 seconds; a bad
            // format throws and is logged and rethrown by ShowCnxLiveData.
            TimeSpan duration = TimeSpan.Parse(_parsedCnxLiveData.TestDuration);
            // A duration that goes backwards means a new test has started; for example, 90 s
            // followed by 4 s clears the stored readings (unless a save is running) and resets the
            // graph.
            if (_testDurationSeconds > duration.TotalSeconds)
            {
                if (!_isSaveInProgress)
                {
                    _parsedLiveDataList.Clear();
                }
                ResetTheGraph();
            }

            _testDurationSeconds = duration.TotalSeconds;

            // A reading with zero duration is parsed but neither stored, displayed nor plotted.
            if (_testDurationSeconds > 0)
            {
                if (_parsedCnxLiveData.ReasonForTestEnd == TIME_LIMITED)
                {
                    // The first time-limited reading goes on to be stored and plotted; any repeat
                    // of it returns early until a reading with another end reason clears the flag.
                    if (!_isTestLimitedReached)
                    {
                        _isTestLimitedReached = true;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    _isTestLimitedReached = false;
                }

                if (_parsedCnxLiveData.ReasonForTestEnd == TIME_LIMITED && !_isTestLimitedReached)
                {
                    _isTestLimitedReached = true;
                    ResetTheGraph();
                    return;
                }

                if (_parsedCnxLiveData.ReasonForTestEnd != TIME_LIMITED)
                {
                    _isTestLimitedReached = false;
                }

                // The reading is stored before the magnitude checks, so a replot includes it.
                // SetDataMode runs before IsRampMode is tested below, so the checks use this
                // reading's mode.
                _parsedLiveDataList.Add(_parsedCnxLiveData);
                ResistanceMagnitudeChangeCheck();
                VoltageMagnitudeChangeCheck();
                CnxLiveDataSetProperties();
                SetVisibleRangeValues();
                SetDataMode();

                // A new magnitude makes the earlier points, which are in the old units, invalid.
                // Only the affected series are cleared and rebuilt from the whole list.
                if (_isResistanceMagnitudeChanged || (_isVoltageMagnitudeChanged && IsRampMode))
                {
                    if (_isResistanceMagnitudeChanged)
                    {
                        ClearResistanceSeries();
                    }

                    if (_isVoltageMagnitudeChanged && IsRampMode)
                    {
                        ClearVoltageSeries();
                    }

                    ReDrawGraph();
                }
                else
                {
                    // Incremental points use the reported test duration as x, while ReDrawGraph
                    // uses capture time measured from the first stored reading.
                    PlotResistanceValue(_parsedCnxLiveData.Measured_Resistance, _testDurationSeconds);
                    if (IsRampMode)
                    {
                        PlotVoltageValue(_parsedCnxLiveData.Measured_Voltage.Magnitude, _parsedCnxLiveData.Measured_Voltage.Value,
                            _testDurationSeconds);
                    }
                }

                // The end of a timed test triggers the save prompt; OnSaveExecute is not awaited,
                // but it copies the readings before prompting, so the list is cleared here and the
                // graph is reset for the next test.
                if (_parsedCnxLiveData.ReasonForTestEnd == TIME_LIMITED)
                {
                    OnSaveExecute();
                    _parsedLiveDataList.Clear();
                    ResetTheGraph();
                }
            }
        }

        /// <summary>
        /// Besides the two resistance series, it also resets the shared ScichartData maximum and
        /// label, and the resistance axis range.
        /// </summary>
        private void ClearResistanceSeries()
        {
            _liveDataInstance.DataSeriesForResistance?.Clear();
            _liveDataInstance.DataSeriesForResistanceState?.Clear();
            _liveDataInstance.VisibleRangeForResistance.SetMinMax(0, _defaultMaxResValue);
            ScichartData.MaxValueForResistanceGraph = 0;
            ScichartData.GraphLabelForMaxValue = string.Empty;
        }

        private void ClearVoltageSeries()
        {
            _liveDataInstance.DataSeriesForVoltage?.Clear();
        }

        /// <summary>
        /// Chooses the highest magnitude among all resistance magnitudes seen so far and publishes
        /// its symbol through ResistanceMagnitudeSymbol.
        /// </summary>
        private void SetNewResistanceMangnitude()
        {
            _resistanceMagnitude = _cnxUtilInstance.DecideHighestMagnitude(_resistanceMagnitudeList);
            ResistanceMagnitudeSymbol = _cnxUtilInstance.ConvertMagnitudeEnumToSymbol(_resistanceMagnitude);
        }

        private void SetNewVoltageMangnitude()
        {
            _voltageMagnitude = _cnxUtilInstance.DecideHighestMagnitude(_voltageMagnitudeList);
            VoltageMagnitudeSymbol = _cnxUtilInstance.ConvertMagnitudeEnumToSymbol(_voltageMagnitude);
        }

        /// <summary>
        /// Replots every stored reading in the newly chosen units. The list always holds at least
        /// the reading just added, so a first reading exists to serve as the time origin.
        /// </summary>
        private void ReDrawGraph()
        {
            var initialCaptureTime = _parsedLiveDataList.FirstOrDefault().CaptureDate;
            foreach (var item in _parsedLiveDataList)
            {
                try
                {
                    // Time is measured from the first stored reading, so an item captured 6 s
                    // after it is plotted at x = 6.
                    var time = (item.CaptureDate - initialCaptureTime).TotalSeconds;
                    if (_isResistanceMagnitudeChanged)
                    {
                        SetNewResistanceMangnitude();
                        PlotResistanceValue(item.Measured_Resistance, time);
                    }
                    if (_isVoltageMagnitudeChanged && IsRampMode)
                    {
                        SetNewVoltageMangnitude();
                        PlotVoltageValue(item.Measured_Voltage.Magnitude, item.Measured_Voltage.Value, time);
                    }
                }
                catch (Exception e)
                {
                    // A reading that fails to convert or plot is logged as a warning and skipped,
                    // so the rest of the replot continues.
                    ZenmeRexLogger.Logger.LogWarning(e.Message);
                }
            }
        }

        /// <summary>
        /// Sets the change flag only when this reading's resistance magnitude has not been seen
        /// since the last reset, and adds it to the list.
        /// </summary>
        private void ResistanceMagnitudeChangeCheck()
        {
            if (!_resistanceMagnitudeList.Contains(_parsedCnxLiveData.Measured_Resistance.Magnitude))
            {
                _resistanceMagnitudeList.Add(_parsedCnxLiveData.Measured_Resistance.Magnitude);
                _isResistanceMagnitudeChanged = true;
            }
            else
            {
                _isResistanceMagnitudeChanged = false;
            }
        }

        /// <summary>
        /// Sets the change flag only when this reading's voltage magnitude has not been seen since
        /// the last reset, and adds it to the list.
        /// </summary>
        private void VoltageMagnitudeChangeCheck()
        {
            if (!_voltageMagnitudeList.Contains(_parsedCnxLiveData.Measured_Voltage.Magnitude))
            {
                _voltageMagnitudeList.Add(_parsedCnxLiveData.Measured_Voltage.Magnitude);
                _isVoltageMagnitudeChanged = true;
            }
            else
            {
                _isVoltageMagnitudeChanged = false;
            }
        }

        /// <summary>
        /// Clears the display, the series, the axis ranges, the held peaks and the magnitude lists.
        /// It leaves the reading list alone, so callers clear that themselves.
        /// </summary>
        private void ResetTheGraph()
        {
            try
            {
                ShowSave = false;
                MeasuredResistance = INITIALSTRING;
                MeasuredResistanceUnit = OHMSYMBOL;
                InputVoltage = INITIALSTRING;
                InputVoltageUnit = VOLTAGESTRING;
                MeasuredVoltage = INITIALSTRING;
                MeasuredVoltageUnit = VOLTAGESTRING;
                MeasuredCurrent = INITIALSTRING;
                MeasuredCurrentUnit = CURRENTUNITSTRING;
                ClearResistanceSeries();
                ClearVoltageSeries();
                _liveDataInstance.VisibleRangeForTime.SetMinMax(0, DEFAULT_MAX_TIME);
                _liveDataInstance.VisibleRangeForResistance.SetMinMax(0, _defaultMaxResValue);
                _liveDataInstance.VisibleRangeForVoltage.SetMinMax(0, _defaultMaxVolValue);
                _resistancePeakValue = 0;
                _resistanceNegPeakValue = 0;
                _resistanceMagnitudeList.Clear();
                _voltageMagnitudeList.Clear();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(ResetTheGraph), ex);
                throw;
            }
        }

        /// <summary>
        /// Once the duration passes 20 s, the time axis runs to the duration plus 10; for example,
        /// 35 s gives 0–45. Otherwise the axis stays at 0–20.
        /// </summary>
        private void SetVisibleRangeValues()
        {
            try
            {
                if (_testDurationSeconds > DEFAULT_MAX_TIME)
                {
                    _liveDataInstance.VisibleRangeForTime.SetMinMax(0, _testDurationSeconds + MAXOPACITY);
                }
                else
                {
                    _liveDataInstance.VisibleRangeForTime.SetMinMax(0, DEFAULT_MAX_TIME);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(SetVisibleRangeValues), ex);
                throw;
            }
        }

        /// <summary>
        /// Copies the latest reading into the display fields, showing "0" for empty values and
        /// building each unit as magnitude plus unit.
        /// </summary>
        private void CnxLiveDataSetProperties()
        {
            try
            {
                if (_parsedCnxLiveData != null)
                {
                    ShowSave = true;
                    MeasuredResistance = (string.IsNullOrEmpty(_parsedCnxLiveData.Measured_Resistance.DisplayValue)) ?
                        ZERO.ToString() : _parsedCnxLiveData.Measured_Resistance.DisplayValue;
                    MeasuredResistanceUnit = _parsedCnxLiveData.Measured_Resistance.Magnitude + _parsedCnxLiveData.Measured_Resistance.Unit;
                    MeasuredVoltage = (string.IsNullOrEmpty(_parsedCnxLiveData.Measured_Voltage.DisplayValue)) ?
                        ZERO.ToString() : _parsedCnxLiveData.Measured_Voltage.DisplayValue;
                    MeasuredVoltageUnit = _parsedCnxLiveData.Measured_Voltage.Magnitude + _parsedCnxLiveData.Measured_Voltage.Unit;
                    MeasuredCurrent = (string.IsNullOrEmpty(_parsedCnxLiveData.Measured_Current.DisplayValue)) ?
                        ZERO.ToString() : _parsedCnxLiveData.Measured_Current.DisplayValue;
                    MeasuredCurrentUnit = _parsedCnxLiveData.Measured_Current.Magnitude + _parsedCnxLiveData.Measured_Current.Unit;
                    // The test voltage is always shown with the fixed "V" unit, not a magnitude
                    // from the reading.
                    InputVoltage = _parsedCnxLiveData.TestVoltage.ToString();
                    InputVoltageUnit = INPUTVOLTAGEUNIT;
                    TestDuration = _parsedCnxLiveData.TestDuration;
                    TimeLimit = _parsedCnxLiveData.TimeLimit;
                    // Saving is enabled only when the time limit string equals a zero TimeSpan's
                    // text, "00:00:00".
                    if (TimeLimit == new TimeSpan(0, 0, 0).ToString())
                    {
                        IsSaveEnabled = true;
                    }
                    else
                    {
                        IsSaveEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(CnxLiveDataSetProperties), ex);
                throw;
            }
        }

        /// <summary>
        /// Maps the test mode code to indicator opacities and the ramp flag. "01" is the only code
        /// that turns ramp mode on; "02" and "04" share one display, "03" has its own, and any
        /// other code dims all three.
        /// </summary>
        private void SetDataMode()
        {
            try
            {
                switch (TestMode)
                {
                    case "01":
                        RampOpacity = MAXOPACITY;
                        DarOpacity = PiOpacity = MINOPACITY;
                        _liveDataInstance.IsRampMode = true;
                        IsRampMode = true;
                        break;
                    case "02":
                    case "04":
                        DarOpacity = MAXOPACITY;
                        RampOpacity = PiOpacity = MINOPACITY;
                        _liveDataInstance.IsRampMode = false;
                        IsRampMode = false;
                        break;
                    case "03":
                        PiOpacity = MAXOPACITY;
                        RampOpacity = DarOpacity = MINOPACITY;
                        _liveDataInstance.IsRampMode = false;
                        IsRampMode = false;
                        break;
                    default:
                        RampOpacity = PiOpacity = DarOpacity = MINOPACITY;
                        _liveDataInstance.IsRampMode = false;
                        IsRampMode = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(SetDataMode), ex);
                throw;
            }
        }

        /// <summary>
        /// Stops and unhooks the poll timer and unsubscribes from the save events, so no more ticks
        /// or dialogs reach this instance.
        /// </summary>
        public void Dispose()
        {
            _fetchLiveDataTimer.Stop();
            _fetchLiveDataTimer.Tick -= fetchLiveDataTimer_Tick;
            _fetchLiveDataTimer = null;
            _cnxMeasurementService.SaveProgress -= CnxMeasurementService_SaveProgress;
            _cnxMeasurementService.SaveComplete -= CnxMeasurementService_SaveComplete;
        }

        /// <summary>
        /// Runs one fetch cycle on demand; it uses the same guard as the timer, so it does nothing
        /// while a cycle is already running.
        /// </summary>
        public void PrepareCnxLiveData()
        {
            ShowCnxLiveData();
        }
    }
}
