/*
 * Shapes one acoustic measurement for report output. Raw values are stored as set, and several
 * getters turn stored codes into display text. The pressure and cost unit getters ignore stored
 * text and derive their labels from LengthUnit. HasOperatingConditions and HasDischargeType report
 * whether a full set of optional values is present. Dispose empties and drops the note and plot
 * lists and the images, after which those members read as null. JsonIgnore keeps only PreviewDate
 * out of Newtonsoft.Json output.
 */
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class AcousticMeasurementData : IAcousticMeasurementData
    {
        private double _dischargePulsesPerMinute;
        /// <summary>
        /// Starts as an empty string, so MecQMode returns "" rather than null when never set; the
        /// other backing fields start null.
        /// </summary>
        private string _mecQMode = string.Empty;
        private string _soundPressureLevelUnit;
        private string _distanceToSourceUnit;
        private string _dischargeType;
        private string _operatingFrequencyPDQ;
        private string _operatingPRessureUnit;
        public AcousticMeasurementData()
        {
        }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CaptureDate { get; set; }
        public byte[] Preview { get; set; }
        public byte[] OriginalImage { get; set; }
        public string MeasurementId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Has no setter, so it always follows Title.
        /// </summary>
        public string TitleBookmark => Title;
        public string CaptureMode { get; set; }
        public double MaxDB { get; set; }
        public double MinDB { get; set; }
        public bool AutoMaxDB { get; set; }
        public bool AutoMinDB { get; set; }
        public double SoundPressurelevelAtSensor { get; set; }
        public double DistanceToSource { get; set; }
        public double SoundPressurelevelAtSource { get; set; }
        public string SurveyName { get; set; }
        public string GasType { get; set; }
        public string LeakType { get; set; }
        public string Location { get; set; }
        public string ModelName { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public string SensorHeadVersion { get; set; }
        public double SensorHeadSerialNumber { get; set; }
        public string SoundPressureLevelUnit
        {
            get
            {
                // The match is exact and case-sensitive: "DB" becomes "dB", while "db", null or
                // any other text is returned unchanged.
                if (_soundPressureLevelUnit == "DB")
                {
                    return "dB";
                }
                return _soundPressureLevelUnit;
            }
            set => _soundPressureLevelUnit = value;
        }
        public string DistanceToSourceUnit
        {
            get
            {
                // Only the exact text "METER" is rewritten to "Meter"; every other value,
                // including null, passes through.
                if (_distanceToSourceUnit == "METER")
                {
                    return "Meter";
                }
                return _distanceToSourceUnit;
            }
            set => _distanceToSourceUnit = value;
        }
        public double LeakqScaleAtSource { get; set; }
        public double LeakRateAtSource { get; set; }
        public double EstimatedLeakRate { get; set; }
        public double EstimatedCost { get; set; }

        /// <summary>
        /// Excluded from JSON because it is derived: it always equals CaptureDate, unlike the other
        /// report types here, whose preview date follows ModifiedDate.
        /// </summary>
        [JsonIgnore]
        public DateTime PreviewDate => CaptureDate;
        public IList<ITextNoteData> TextNotes { get; set; }
        public IList<IPhotoNoteData> PhotoNotes { get; set; }
        public IList<IPrpdPlotData> PrpdPlot { get; set; }
        public double InterposerVersion { get; set; }
        public double DischargePulsesPerMinute
        {
            // Math.Truncate drops the fraction toward zero, so 12.9 reads as 12 and -3.7 as -3;
            // the stored field keeps the full value.
            get => Math.Truncate(_dischargePulsesPerMinute);
            set => _dischargePulsesPerMinute = value;
        }
        public double? AmbientTemperature { get; set; }
        public string DischargeType
        {
            get
            {
                // Unlike the unit getters, an unknown or null code maps to an empty string, not
                // the raw text. The Corona and Surface codes get labels that also name External or
                // Tracking in brackets; for example, "DischargeType_Surface" gives "Surface
                // (Tracking)".
                if (_dischargeType == "DischargeType_External")
                {
                    return "External";
                }
                else if (_dischargeType == "DischargeType_Internal")
                {
                    return "Internal";
                }
                else if (_dischargeType == "DischargeType_Tracking")
                {
                    return "Tracking";
                }
                else if (_dischargeType == "DischargeType_Other")
                {
                    return "Other";
                }
                else if (_dischargeType == "DischargeType_Corona")
                {
                    return "Corona (External)";
                }
                else if (_dischargeType == "DischargeType_Floating")
                {
                    return "Floating";
                }
                else if (_dischargeType == "DischargeType_Surface")
                {
                    return "Surface (Tracking)";
                }
                else
                {
                    return string.Empty;
                }
            }
            set => _dischargeType = value;
        }
        public double? RelativeHumidity { get; set; }
        public double? Voltage { get; set; }
        public string WeatherNote { get; set; }
        public string TemperatureUnit { get; set; }
        public string AssetId { get; set; }
        public string AssetName { get; set; }
        public string AssetType { get; set; }
        public IAssetPathContainer AssetPathContainer { get; set; }
        public AssetCalibrationStatus AssetInspectionStatus { get; set; }
        public decimal? Pressure { get; set; }
        public string PressureUnit
        {
            get
            {
                // Any LengthUnit other than Imperial gives "BAR"; only Imperial gives "PSI".
                if (LengthUnit != LengthUnit.Imperial)
                    return "BAR";

                return "PSI";
            }

            // Assignments are discarded, so the value always comes from LengthUnit.
            set { }
        }
        public double? CostsOfElectricity { get; set; }
        public double? CostsOfElectricityOriginal { get; set; }
        public string CostsOfElectricityUnit
        {
            get
            {
                // Same rule as PressureUnit: Imperial gives "USD per kWh", and any other unit
                // gives "EUR per kWh".
                if (LengthUnit != LengthUnit.Imperial)
                    return "EUR per kWh";

                return "USD per kWh";
            }
        }
        public double? CostsOfGas { get; set; }
        public double? OperatingPressure { get; set; }
        /// <summary>
        /// Plain storage, unlike PressureUnit, so setting it takes effect and LengthUnit plays no
        /// part.
        /// </summary>
        public string OperatingPressureUnit { get => _operatingPRessureUnit; set => _operatingPRessureUnit = value; }
        public double? OperatingPressureOriginal { get; set; }
        public double? CostsOfGasOriginal { get; set; }
        public string CostsOfGasUnit
        {
            get
            {
                // Imperial gives "USD per SCF"; any other unit gives "EUR per 1000 Liter".
                if (LengthUnit != LengthUnit.Imperial)
                    return "EUR per 1000 Liter";

                return "USD per SCF";
            }
        }
        public double? OperatingHoursPerYear { get; set; }
        public double? OperatingHoursPerYearOriginal { get; set; }
        public double? RatioOfPowerToFlowRate { get; set; }
        public double? RatioOfPowerToFlowRateOriginal { get; set; }
        public string RatioOfPowerToFlowRateUnit
        {
            get
            {
                // Imperial gives "kW per 100 CFM"; any other unit gives "kW per 100 l/min".
                if (LengthUnit != LengthUnit.Imperial)
                    return "kW per 100 l/min";

                return "kW per 100 CFM";
            }
        }
        /// <summary>
        /// Selects the labels of the four derived unit properties; nothing in this class converts
        /// stored numbers by it.
        /// </summary>
        public LengthUnit LengthUnit { get; set; }
        public bool HasOperatingConditions
        {
            get
            {
                // Checks the Original values, not the plain ones: all five must be non-null and
                // HasDefaultOperatingConditions must be false. For example, every Original value
                // set with the defaults flag true gives false.
                return CostsOfElectricityOriginal != null
                    && CostsOfGasOriginal != null
                    && OperatingPressureOriginal != null
                    && RatioOfPowerToFlowRateOriginal != null
                    && OperatingHoursPerYearOriginal != null
                    && !HasDefaultOperatingConditions;
            }
        }
        public bool HasDefaultOperatingConditions { get; set; }
        public ActionRequired ActionRequired { get; set; }
        public ActionPriority ActionPriority { get; set; }
        public string ActionNotes { get; set; }

        public int? DischargeTypeExternal { get; set; }
        public int? DischargeTypeInternal { get; set; }
        public int? DischargeTypeOther { get; set; }
        public int? DischargeTypeTracking { get; set; }

        public int? DischargeTypeCorona { get; set; }
        public int? DischargeTypeFloating { get; set; }
        public int? DischargeTypeSurface { get; set; }
        public bool HasDischargeType
        {
            get
            {
                // True when either group of four counts is complete, and DischargeTypeOther
                // belongs to both groups. For example, External, Internal, Other and Tracking set
                // with the rest null gives true, while Corona, Floating and Surface set without
                // Other gives false.
                return (DischargeTypeExternal != null &&
                       DischargeTypeInternal != null &&
                       DischargeTypeOther != null &&
                       DischargeTypeTracking != null) ||
                       (DischargeTypeCorona != null &&
                       DischargeTypeFloating != null &&
                       DischargeTypeOther != null &&
                       DischargeTypeSurface != null);
            }
        }
        public string OperatingFrequencyPDQ
        {
            get
            {
                return _operatingFrequencyPDQ;
            }
            set=>_operatingFrequencyPDQ=value;
        }
        public string MecQMode
        {
            get
            {
                // Three codes map to frequency descriptions; any other value, including the
                // initial empty string, is returned as stored, and a stored null comes back as
                // null.
                switch (_mecQMode)
                {
                    case "MECQ_FSF":
                        return "30 kHz";
                    case "MECQ_UCF":
                        return "User selection (2-100kHz)";
                    case "MECQ_FMFP":
                        return "Fixed Multi Mode (15/20/30/40/60kHz)";
                    default:
                        return _mecQMode;
                }
            }
            set => _mecQMode = value;
        }

        public int? BaseRotationalFrequency { get; set; }

        public MechanicalComponent MechanicalComponent { get; set; }

        public Severity Severity { get; set; }

        /// <summary>
        /// Clears the note and plot lists before dropping them, so any other holder of the same
        /// list instances sees them emptied. The two images are only dereferenced, and every other
        /// member keeps its value. A second call does no harm because each Clear is
        /// null-conditional.
        /// </summary>
        public void Dispose()
        {
            PhotoNotes?.Clear();
            TextNotes?.Clear();
            PhotoNotes = null;
            TextNotes = null;
            Preview = null;
            OriginalImage = null;
            PrpdPlot?.Clear();
            PrpdPlot = null;
        }
    }
}
