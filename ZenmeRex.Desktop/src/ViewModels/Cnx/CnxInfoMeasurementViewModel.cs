using System;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.ModelEntities;
using GalaSoft.MvvmLight;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Logger;
using ZenmeRex.DAL;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Utils;
using System.Collections.Generic;
using System.Globalization;
using Catel;
using Catel.IoC;
using ThermalImaging.Plugin.ViewModels;

namespace ZenmeRex.Desktop.ViewModels.Cnx
{
    /// <summary>
    /// Pi Measurement View Model for Cnx plugin
    /// </summary>
    public class CnxInfoMeasurementViewModel : ZenmeRexViewModelBase
    {
        /// <summary>
        /// Maximum Length Of Comment
        /// </summary>
        private const int MAX_LENGTH_OF_COMMENT = 50;

        /// <summary>
        /// Settings Manager instance
        /// </summary>
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// Measurement service instance
        /// </summary>
        private readonly ICnxMeasurementService _cnxMeasurementService;

        /// <summary>
        /// Temparature unit
        /// </summary>
        private readonly TemparatureUnit _temparatureUnit;

        /// <summary>
        /// To store measured resistance magnitude
        /// </summary>
        private string _resistanceMagnitudeSymbol;

        /// <summary>
        /// To store measured test voltage magnitude
        /// </summary>
        private string _voltageMagnitudeSymbol;

        /// <summary>
        /// To store measurement test voltage
        /// </summary>
        private string _testVoltage;

        /// <summary>
        /// Delimiter bettwwn value and unit
        /// </summary>
        private const string DELIMITER_BETWRRN_VALUE_AND_NIT = " ";

        /// <summary>
        /// Maximum Celsius Temperature
        /// </summary>
        private const double MAX_CELSIUS_TEMPERATURE = 200;

        /// <summary>
        /// Maximum Fahrenheit Temperature
        /// </summary>
        private const double MAX_FAHRENHEIT_TEMPERATURE = 392;

        /// <summary>
        /// Maximum Kelvin Temperature
        /// </summary>
        private const double MAX_KELVIN_TEMPERATURE = 473.15;

        #region FIELDS

        /// <summary>
        /// To store measured time limit
        /// </summary>
        private string _timeLimit;

        /// <summary>
        /// To store measured reason for test end
        /// </summary>
        private string _reasonForTestEnd;

        /// <summary>
        /// To store measured capacitance
        /// </summary>
        private string _measuredCapacitance;

        /// <summary>
        /// to store measured Pi
        /// </summary>
        private string _pi;

        /// <summary>
        /// to store measured Dar
        /// </summary>
        private string _dar;

        /// <summary>
        /// to store measured Ramp On
        /// </summary>
        private string _rampOn;

        /// <summary>
        /// to store measured Test Voltage Unit
        /// </summary>
        private string _testVoltageUnit;

        /// <summary>
        /// to store measured Search Text
        /// </summary>
        private string _searchText;

        /// <summary>
        /// to store measured Comment
        /// </summary>
        private string _comment;

        /// <summary>
        /// To store measured measurement detail count
        /// </summary>
        private double _measurementDetailCount;

        /// <summary>
        /// To store measured instance of LiveDataGraphViewModel
        /// </summary>
        private LiveDataGraphViewModel _liveDataInstance;

        /// <summary>
        /// To store loading should show or hide
        /// </summary>
        private bool _shouldShowLoading;

        /// <summary>
        /// To store status
        /// </summary>
        private string _progressStatus;

        /// <summary>
        /// To store field enabled or disabled
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// To store temperature compensation
        /// </summary>
        private string _temperatureCompensation;

        /// <summary>
        /// To store humidity
        /// </summary>
        private double _humidity;

        /// <summary>
        /// To store compensated resistance
        /// </summary>
        private string _compensatedResistance;

        /// <summary>
        /// Is Temperature Compensation
        /// </summary>
        private bool _isTemperatureCompensationEditable = true;

        /// <summary>
        /// To store Is Humidity Editable
        /// </summary>
        private bool _isHumidityEditable = true;

        /// <summary>
        /// To store previous temperature compensation value
        /// </summary>
        private string _previousTemperatureCompensationValue;

        /// <summary>
        /// To store previous humidity value
        /// </summary>
        private double _previousHumidityValue;

        /// <summary>
        /// To Store Compensated Resistance ToolTip
        /// </summary>
        private string _compensatedResistanceToolTip;

        /// <summary>
        /// To store notes view model instance
        /// </summary>
        private NoteViewModel _notesViewModelInstance;

        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Initializes a new instance of the <see cref="CnxInfoMeasurementViewModel" /> class.
        /// </summary>
        public CnxInfoMeasurementViewModel()
        {
            // Only AddNoteCommand has a can-execute check. The edit, update and cancel commands
            // always run.
            AddNoteCommand = new RelayCommand(OnAddNoteCommandExecute, CanExecute);

            EditTemperatureCompensationCommand = new RelayCommand(OnEditTemperatureCompensationCommandExecute);

            UpdateTemperatureCompensationCommand = new RelayCommand(OnUpdateTemperatureCompensationCommandExecute);

            CancelEditTemperatureCompensationCommand = new RelayCommand(OnCancelEditTemperatureCompensationCommandExecute);

            EditHumidityCommand = new RelayCommand(OnEditHumidityCommandExecute);

            UpdateHumidityCommand = new RelayCommand(OnUpdateHumidityCommandExecute);

            CancelEditHumidityCommand = new RelayCommand(OnCancelEditHumidityCommand);

            _settingsManager = CatelServiceLocator.ResolveType<ISettingsManager>();

            // The temperature unit is read once at construction. A later change to the setting
            // does not affect this instance, including its limits, symbol and formulas.
            _temparatureUnit = _settingsManager.SpecifiedTemparatureUnit;

            IFcServicesFactory fcServicesFactory = CatelServiceLocator.ResolveType<IFcServicesFactory>();

            _cnxMeasurementService = fcServicesFactory.GetFcService<ICnxMeasurementService>();
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// Is Enabled
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Should Show Loading
        /// </summary>
        public bool ShouldShowLoading
        {
            get
            {
                return _shouldShowLoading;
            }
            set
            {
                _shouldShowLoading = value;
                RaisePropertyChanged("ShouldShowLoading");
            }
        }

        /// <summary>
        /// Progress Status
        /// </summary>
        public string ProgressStatus
        {
            get
            {
                return _progressStatus;
            }
            set
            {
                _progressStatus = value;
                RaisePropertyChanged("ProgressStatus");
            }
        }

        /// <summary>
        /// LiveDataGraphInstance
        /// </summary>
        public LiveDataGraphViewModel LiveDataGraphInstance
        {
            get
            {
                return _liveDataInstance;
            }
            set
            {
                _liveDataInstance = value;
                RaisePropertyChanged("LiveDataGraphInstance");
            }
        }

        /// <summary>
        /// To hold notesview model instance
        /// </summary>
        public NoteViewModel NotesViewModelInstance
        {
            get
            {
                return _notesViewModelInstance;
            }
            set
            {
                _notesViewModelInstance = value;
                RaisePropertyChanged("NotesViewModelInstance");
            }
        }

        /// <summary>
        /// Measurement Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Measurement Header Id
        /// </summary>
        public string MeasurementHeaderId { get; set; }

        /// <summary>
        /// Add Note Command
        /// </summary>
        public ICommand AddNoteCommand { get; private set; }

        /// <summary>
        /// Search Text
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Measurement Detail Count
        /// </summary>
        public double MeasurementDetailCount
        {
            get
            {
                return _measurementDetailCount;
            }
            set
            {
                _measurementDetailCount = value;
                RaisePropertyChanged("MeasurementDetailCount");
            }
        }

        /// <summary>
        /// Measurement Category
        /// </summary>
        public MeasurementCategory MeasurementCategory
        {
            get { return MeasurementCategory.Resistance; }
        }

        /// <summary>
        /// Test Voltage
        /// </summary>
        public string TestVoltage
        {
            get
            {
                return _testVoltage;
            }
            set
            {
                _testVoltage = value;
                RaisePropertyChanged("TestVoltage");
            }
        }

        /// <summary>
        /// Test Voltage Unit
        /// </summary>
        public string TestVoltageUnit
        {
            get
            {
                return _testVoltageUnit;
            }
            set
            {
                _testVoltageUnit = value;
                RaisePropertyChanged("TestVoltageUnit");
            }
        }

        /// <summary>
        /// Time Limit
        /// </summary>
        public string TimeLimit
        {
            get
            {
                return _timeLimit;
            }
            set
            {
                _timeLimit = value;
                RaisePropertyChanged("TimeLimit");
            }
        }

        /// <summary>
        /// Reason For Test End
        /// </summary>
        public string ReasonForTestEnd
        {
            get
            {
                return _reasonForTestEnd;
            }
            set
            {
                _reasonForTestEnd = value;
                RaisePropertyChanged("ReasonForTestEnd");
            }
        }

        /// <summary>
        /// Measured Capacitance
        /// </summary>
        public string MeasuredCapacitance
        {
            get
            {
                return _measuredCapacitance;
            }
            set
            {
                _measuredCapacitance = value;
                RaisePropertyChanged("MeasuredCapacitance");
            }
        }

        /// <summary>
        /// Pi
        /// </summary>
        public string Pi
        {
            get
            {
                return _pi;
            }
            set
            {
                _pi = value;
                RaisePropertyChanged("Pi");
            }
        }

        /// <summary>
        /// Dar
        /// </summary>
        public string Dar
        {
            get
            {
                return _dar;
            }
            set
            {
                _dar = value;
                RaisePropertyChanged("Dar");
            }
        }

        /// <summary>
        /// Ramp On
        /// </summary>
        public string RampOn
        {
            get
            {
                return _rampOn;
            }
            set
            {
                _rampOn = value;
                RaisePropertyChanged("RampOn");
            }
        }

        /// <summary>
        /// Voltage Magnitude Symbol
        /// </summary>
        public string VoltageMagnitudeSymbol
        {
            get
            {
                // The getter adds the unit suffix to the stored prefix, so reading the property
                // and setting it back adds the suffix twice.
                return _voltageMagnitudeSymbol + "V DC";
            }
            set
            {
                _voltageMagnitudeSymbol = value;
                RaisePropertyChanged("VoltageMagnitudeSymbol");
            }
        }

        /// <summary>
        /// Resistance Magnitude Symbol
        /// </summary>
        public string ResistanceMagnitudeSymbol
        {
            get
            {
                // Same pattern as the voltage symbol: the getter adds "Ω" to the stored prefix.
                return _resistanceMagnitudeSymbol + "Ω";
            }
            set
            {
                _resistanceMagnitudeSymbol = value;
                RaisePropertyChanged("ResistanceMagnitudeSymbol");
            }
        }

        /// <summary>
        /// To Store Is Humidity Editable
        /// </summary>
        public bool IsHumidityEditable
        {
            get
            {
                return _isHumidityEditable;
            }
            set
            {
                _isHumidityEditable = value;
                RaisePropertyChanged("IsHumidityEditable");
            }
        }

        /// <summary>
        /// Measured Resistance
        /// </summary>
        public string MeasuredResistance { get; set; }

        /// <summary>
        /// Measured Resistance Value
        /// </summary>
        public double MeasuredResistanceValue { get; set; }

        /// <summary>
        /// CompensatedResistanceUnit
        /// </summary>
        public string CompensatedResistanceUnit { get; set; }

        /// <summary>
        /// Is Temperature Compensation Editable
        /// </summary>
        public bool IsTemperatureCompensationEditable
        {
            get
            {
                return _isTemperatureCompensationEditable;
            }
            set
            {
                _isTemperatureCompensationEditable = value;
                RaisePropertyChanged("IsTemperatureCompensationEditable");
            }
        }

        /// <summary>
        /// Edit Temperature Compensation Command
        /// </summary>
        public ICommand EditTemperatureCompensationCommand { get; }

        /// <summary>
        /// Update Temperature Compensation
        /// </summary>
        public ICommand UpdateTemperatureCompensationCommand { get; }

        /// <summary>
        /// Cancel EditTemperature Compensation Command
        /// </summary>
        public ICommand CancelEditTemperatureCompensationCommand { get; }

        /// <summary>
        /// Edit Humidity Command
        /// </summary>
        public ICommand EditHumidityCommand { get; }

        /// <summary>
        /// Update Humidity Command
        /// </summary>
        public ICommand UpdateHumidityCommand { get; }

        /// <summary>
        /// Cancel Edit Humidity Command
        /// </summary>
        public ICommand CancelEditHumidityCommand { get; }

        /// <summary>
        /// Temperature Symbol
        /// </summary>
        public string TemperatureSymbol
        {
            get { return CommonHelperFunctions.GetUnitAbbreviation(CommonHelperFunctions.GetTempUnit(_temparatureUnit)); }
        }

        /// <summary>
        /// Humidity Percentage
        /// </summary>
        public string HumidityPercentage
        {
            get { return "%"; }
        }

        /// <summary>
        /// Humidity Symbol
        /// </summary>
        public string HumiditySymbol
        {
            get { return "RH"; }
        }

        /// <summary>
        /// Compensated Resistance
        /// </summary>
        public string CompensatedResistance
        {
            get
            {
                return _compensatedResistance;
            }
            set
            {
                _compensatedResistance = value;
                RaisePropertyChanged("CompensatedResistance");
            }
        }

        /// <summary>
        /// Humidity
        /// </summary>
        public string Humidity
        {
            get
            {
                // -1 is a sentinel for "no valid humidity", and the property shows it as empty
                // text.
                if (CommonUtils.NearlyEqual(_humidity, -1))
                {
                    return string.Empty;
                }
                else
                {
                    return _humidity.ToString(CultureInfo.InvariantCulture);
                }
            }
            set
            {
                double humidity;
                // Unparseable text, including empty text, sets the -1 sentinel. This parse uses
                // the current culture, but the getter formats with the invariant culture.
                if (!double.TryParse(value, out humidity))
                {
                    _humidity = -1;
                    RaisePropertyChanged("Humidity");
                    return;
                }

                // Values above 99 are ignored with no change raised, so the previous humidity
                // stays in place. Negative numbers are accepted.
                if (humidity <= 99)
                {
                    _humidity = humidity;
                    RaisePropertyChanged("Humidity");
                }
            }
        }

        /// <summary>
        /// Temperature Compensation
        /// </summary>
        public string TemperatureCompensation
        {
            get
            {
                return _temperatureCompensation;
            }
            set
            {
                UpdateTemperatureCompensation(value);
            }
        }

        /// <summary>
        /// Compensated Resistance Tool Tip
        /// </summary>
        public string CompensatedResistanceToolTip
        {
            get
            {
                return _compensatedResistanceToolTip;
            }
            set
            {
                _compensatedResistanceToolTip = value;
                RaisePropertyChanged("CompensatedResistanceToolTip");
            }
        }
        #endregion

        #region PUBLIC FUNCTIONS

        /// <summary>
        /// Prepare compensated resistance
        /// </summary>
        public void PrepareCompensatedResistance()
        {
            // Strings starting with '>', '<' or '-' are out-of-range or invalid readings, so they
            // are shown as they are with no compensation. A single-character string is not caught
            // here. A null MeasuredResistance throws at this point.
            if (MeasuredResistance.Length > 1
                && (MeasuredResistance[0].Equals('>') || MeasuredResistance[0].Equals('<') || MeasuredResistance[0].Equals('-')))
            {
                CompensatedResistance = MeasuredResistance;
                CompensatedResistanceToolTip = MeasuredResistance;
                return;
            }

            double temperatureCompensation;
            // If parsing fails, temperatureCompensation is left at 0, which takes the "0.0 Ω"
            // branch below.
            double.TryParse(_temperatureCompensation, out temperatureCompensation);
            double compensatedResistanceValue = PrepareCompensatedResistance(MeasuredResistanceValue,
                temperatureCompensation);

            // This branch uses a fixed "Ω" unit, while the normal path uses
            // CompensatedResistanceUnit.
            if (CommonUtils.NearlyEqual(compensatedResistanceValue, 0.0))
            {
                CompensatedResistance = "0.0" + DELIMITER_BETWRRN_VALUE_AND_NIT + "Ω";
                CompensatedResistanceToolTip = CompensatedResistance;
                return;
            }

            string strCompensatedResistanceValue;

            // The display text is cut to its first five characters, with no rounding. Example:
            // 1234.56 shows as "1234." and 0.125 shows as "0.125". The tooltip keeps the full
            // text. Large or small values written in exponent form, such as "1E+20", can lose
            // their exponent when cut.
            string valueText = compensatedResistanceValue.ToString(CultureInfo.InvariantCulture);
            if (valueText.Length > 5)
            {
                strCompensatedResistanceValue = valueText.Substring(0, 5);
            }
            else
            {
                strCompensatedResistanceValue = valueText;
            }
            CompensatedResistance = strCompensatedResistanceValue + DELIMITER_BETWRRN_VALUE_AND_NIT + CompensatedResistanceUnit;
            CompensatedResistanceToolTip = valueText + DELIMITER_BETWRRN_VALUE_AND_NIT + CompensatedResistanceUnit;
        }
        #endregion

        #region PRIVATE FUNCTIONS

        /// <summary>
        /// Event - OnAddNoteCommandExecute
        /// </summary>
        /// <param name="obj">Instance of object</param>
        private void OnAddNoteCommandExecute(object obj)
        {
            string itemToBeAdded = SearchText;

            // The data layer is resolved on each call and is not held in a field.
            IDataAccessLayer dataAccessLayer = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>();

            Dictionary<string, object> columnDataDictionary = GetParams(itemToBeAdded);

            bool isCreated;
            try
            {
                int updatedCount = dataAccessLayer.UpdateData("InsulationMeasurementDetail", columnDataDictionary
                        , "Id", Id);

                // The comment is shown and the input cleared only when at least one row was
                // updated. When no row matched Id, both stay unchanged.
                isCreated = updatedCount > 0;
                if (isCreated)
                {
                    Comment = itemToBeAdded;
                    SearchText = string.Empty;
                }
            }
            catch
            {
                // Any failure from the data layer clears both the shown comment and the input
                // text, and the error is not logged.
                Comment = SearchText = string.Empty;
            }
        }

        /// <summary>
        /// Get Params for comment
        /// </summary>
        /// <param name="text">comment text</param>
        /// <returns>column data dictionary</returns>
        private Dictionary<string, object> GetParams(string text)
        {
            return new Dictionary<string, object>
            {
                { "COMMENTS",  text }
            };
        }

        /// <summary>
        /// Event - OnEditTemperatureCompensationCommandExecute
        /// </summary>
        /// <param name="obj">Instance of object</param>
        private void OnEditTemperatureCompensationCommandExecute(object obj)
        {
            IsTemperatureCompensationEditable = false;
            // This is a snapshot of the raw text for Cancel. Cancel sends it back through
            // UpdateTemperatureCompensation, where it is checked again.
            _previousTemperatureCompensationValue = _temperatureCompensation;
        }

        /// <summary>
        /// Prepare Temperature Compensation
        /// </summary>
        /// <returns>temp compensation</returns>
        private double PrepareTemperatureCompensation()
        {
            double temperatureCompensation;
            double.TryParse(_temperatureCompensation, out temperatureCompensation);

            if (CommonUtils.NearlyEqual(temperatureCompensation, 0.0))
            {
                return 0;
            }

            // This takes the entered value as Celsius and converts it into the display unit, using
            // the same direction for Fahrenheit and Kelvin. A zero value is returned as 0 without
            // conversion.
            if (_temparatureUnit.Equals(TemparatureUnit.Fahrenheit))
            {
                return Is2Utils.ConvertTemperatureUnits(Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius,
                    Selmetra.Thermography.IRAccess.TemperatureUnit.Fahrenheit, temperatureCompensation);
            }
            else if (_temparatureUnit.Equals(TemparatureUnit.Kelvin))
            {
                return Is2Utils.ConvertTemperatureUnits(Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius,
                    Selmetra.Thermography.IRAccess.TemperatureUnit.Kelvin, temperatureCompensation);
            }
            else
            {
                return temperatureCompensation;
            }
        }

        /// <summary>
        /// Event - OnEditHumidityCommandExecute
        /// </summary>
        /// <param name="obj">Instance of object</param>
        private void OnEditHumidityCommandExecute(object obj)
        {
            IsHumidityEditable = false;
            // The raw value is kept for Cancel. A stored -1 comes back as "-1", which the setter
            // parses back to the sentinel.
            _previousHumidityValue = _humidity;
        }

        /// <summary>
        /// Event - OnUpdateHumidityCommandExecute
        /// </summary>
        /// <param name="obj">Instance of object</param>
        private void OnUpdateHumidityCommandExecute(object obj)
        {
            try
            {
                // An empty or invalid humidity is saved as 0 rather than the -1 sentinel.
                if (CommonUtils.NearlyEqual(_humidity, -1))
                {
                    _humidity = 0;
                    Humidity = _humidity.ToString(CultureInfo.InvariantCulture);
                }

                IsHumidityEditable = true;

                _cnxMeasurementService.UpdateHumidityInfo(_humidity, Id, DateTime.UtcNow, LocalDataStatus.Clean);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("OnUpdateHumidityCommandExecute", e);
            }
        }

        /// <summary>
        /// Event - OnCancelEditHumidityCommand
        /// </summary>
        /// <param name="obj">instance of object</param>
        private void OnCancelEditHumidityCommand(object obj)
        {
            IsHumidityEditable = true;
            // The previous value goes back through the setter, so it is re-parsed and checked
            // against the 99 limit again.
            Humidity = _previousHumidityValue.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="obj">instance of object</param>
        /// <returns>returns true if allowed to execute</returns>
        private bool CanExecute(object obj)
        {
            // A note can be added only when its text differs from the current comment and has at
            // most 50 characters. A null SearchText gives a null length, which compares as false,
            // so the command is disabled.
            return (string.Compare(SearchText, Comment, StringComparison.InvariantCulture) != 0) && (SearchText?.Length <= MAX_LENGTH_OF_COMMENT);
        }

        /// <summary>
        /// Event - OnUpdateTemperatureCompensationCommandExecute
        /// </summary>
        /// <param name="obj">instance of object</param>
        private void OnUpdateTemperatureCompensationCommandExecute(object obj)
        {
            try
            {
                double temperatureCompensation;
                double.TryParse(_temperatureCompensation, out temperatureCompensation);
                // The text is normalised to its parsed form before saving, so
                // unparseable input is committed as "0".
                _temperatureCompensation = temperatureCompensation.ToString(CultureInfo.CurrentCulture);
                RaisePropertyChanged("TemperatureCompensation");

                // The service is given the value from PrepareTemperatureCompensation rather than
                // the raw entered value. The compensated resistance is recalculated only after the
                // save call returns without throwing.
                _cnxMeasurementService.UpdateTemperatureCompensation(PrepareTemperatureCompensation(), Id, DateTime.UtcNow, LocalDataStatus.Clean);

                IsTemperatureCompensationEditable = true;
                PrepareCompensatedResistance();
            }
            catch (Exception EX)
            {
                ZenmeRexLogger.Logger.LogException("OnUpdateTemperatureCompensationCommandExecute", EX);
            }
        }

        /// <summary>
        /// Event - OnCancelEditTemperatureCompensationCommandExecute
        /// </summary>
        /// <param name="obj">instance of object</param>
        private void OnCancelEditTemperatureCompensationCommandExecute(object obj)
        {
            IsTemperatureCompensationEditable = true;
            TemperatureCompensation = _previousTemperatureCompensationValue;
        }

        /// <summary>
        /// Update TemperatureCompensation
        /// </summary>
        /// <param name="value">value to be updated</param>
        private void UpdateTemperatureCompensation(string value)
        {
            try
            {
                // Spaces are removed first, so "1 2.5" is checked and stored as "12.5".
                value = value.Replace(" ", "");

                // Input is limited to at most three integer digits and two decimals. Text that
                // breaks this is rejected by returning early. No change is raised, so the bound
                // field keeps the last accepted value. Only '.' is treated as the decimal mark.
                string[] parts = value.Split('.');

                if (parts.Length > 2)
                {
                    return;
                }

                // A leading '-' counts toward the three-character limit, so "-40" passes but
                // "-100" does not.
                if (parts[0].Length > 3)
                {
                    return;
                }

                if (parts.Length == 2)
                {
                    if (parts[1].Length > 2)
                    {
                        return;
                    }
                }

                // Leading zeros are stripped, so "007" becomes "7". A lone "0" is kept, but "00"
                // is trimmed to an empty string. An integer part such as "0" before a decimal
                // point is kept as it is.
                if (parts[0].Length > 1 && !parts[0].Equals("0"))
                {
                    value = value.TrimStart('0');
                }

                double valueToBeUpdated;
                // Text that does not parse as a number, including "" or ".", becomes 0 and passes
                // the range checks below. The raw text is still stored, and the value is only
                // normalised when the update is committed.
                double.TryParse(value, out valueToBeUpdated);

                // Only an upper limit is checked for each unit, and the three limits describe the
                // same temperature (200 °C = 392 °F = 473.15 K). There is no lower limit.
                if (_temparatureUnit == TemparatureUnit.Celsius)
                {
                    if (valueToBeUpdated > MAX_CELSIUS_TEMPERATURE)
                    {
                        return;
                    }
                }
                else if (_temparatureUnit == TemparatureUnit.Fahrenheit)
                {
                    if (valueToBeUpdated > MAX_FAHRENHEIT_TEMPERATURE)
                    {
                        return;
                    }
                }
                else if (_temparatureUnit == TemparatureUnit.Kelvin)
                {
                    if (valueToBeUpdated > MAX_KELVIN_TEMPERATURE)
                    {
                        return;
                    }
                }

                _temperatureCompensation = value;
                RaisePropertyChanged("TemperatureCompensation");
            }
            catch (Exception EX)
            {
                ZenmeRexLogger.Logger.LogException("UpdateTemperatureCompensation", EX);
                // Any exception, such as a null value, resets the stored text to "0".
                _temperatureCompensation = "0";
                RaisePropertyChanged("TemperatureCompensation");
            }
        }

        /// <summary>
        /// Prepare Compensated Resistance
        /// </summary>
        /// <param name="measuredResistanceValue">measured resistance value</param>
        /// <param name="temperatureCompensation">temperature compensation</param>
        /// <returns>returns compensated resistance</returns>
        private double PrepareCompensatedResistance(double measuredResistanceValue, double temperatureCompensation)
        {
            // Compensation factor k = 0.5^((reference - entered) / 10 °C), with a reference of 40 °C,
            // 104 °F or 313.15 K, so the resistance halves for every 10 °C (18 °F, 10 K) below the reference.
            // Example in Celsius: entered 20 gives k = 0.5^2 = 0.25, and 1000 becomes 250. At 40
            // the factor is exactly 1. Any other unit leaves k at 0, so the result is 0.
            double k = 0;

            // A temperature of zero is read as "not entered" and gives 0. The caller then shows
            // "0.0 Ω" instead of a computed value, even though 0 °C or 0 °F is a real temperature.
            if (CommonUtils.NearlyEqual(temperatureCompensation, 0.0))
            {
                return 0;
            }

            if (_temparatureUnit.Equals(TemparatureUnit.Fahrenheit))
            {
                k = Math.Pow(0.5, (104.0 - temperatureCompensation) / 18);
            }
            else if (_temparatureUnit.Equals(TemparatureUnit.Kelvin))
            {
                k = Math.Pow(0.5, (313.15 - temperatureCompensation) / 10);
            }
            else if (_temparatureUnit.Equals(TemparatureUnit.Celsius))
            {
                k = Math.Pow(0.5, (40 - temperatureCompensation) / 10);
            }

            // The result is rounded to two decimals before the caller formats it, so the tooltip
            // never shows more than two decimal places.
            return Math.Round(measuredResistanceValue * k, 2);
        }
        #endregion
    }
}
