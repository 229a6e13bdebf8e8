/*
 * Newtonsoft.Json model of a measurement's JSON document, with AcousticMeasurementJsonData as the
 * root. Its properties lead to nested classes: the instrument with its sensor head, settings and
 * camera registers, the profile and its settings, the survey, the tags, and the LeaQ, Pdq and MecQ
 * results. Media and raw data arrive as string arrays or lists. Each JsonProperty gives the key
 * read for its property, so renaming a C# property keeps the mapping, but changing the key string
 * changes what is read.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    using Newtonsoft.Json;
    using System;

    /// <summary>
    /// Acoustic Measurement Jsonform
    /// </summary>
    public partial class AcousticMeasurementJsonData
    {
        /// <summary>
        /// Read as a raw string with no enum mapping, so any value in the file is kept as written.
        /// </summary>
        [JsonProperty("captureMode")]
        public string CaptureMode { get; set; }

        /// <summary>
        /// Null when the key is absent, as with every class-typed and array property in this model,
        /// so readers must check before walking into Instrument.
        /// </summary>
        [JsonProperty("instrument")]
        public Instrument Instrument { get; set; }

        /// <summary>
        /// photoNotes, pictures and videos come as string arrays: an absent key gives null, and an
        /// empty JSON array gives a zero-length array.
        /// </summary>
        [JsonProperty("photoNotes")]
        public string[] PhotoNotes { get; set; }

        [JsonProperty("pictures")]
        public string[] Pictures { get; set; }

        [JsonProperty("profile")]
        public Profile Profile { get; set; }

        [JsonProperty("survey")]
        public Survey Survey { get; set; }

        [JsonProperty("tags")]
        public Tags Tags { get; set; }

        [JsonProperty("textNote")]
        public string TextNote { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("videos")]
        public string[] Videos { get; set; }

        /// <summary>
        /// Two keys, leaQ and leakQ, fill two separate properties of the same LeaQ type. A document
        /// carrying only one key leaves the other property null.
        /// </summary>
        [JsonProperty("leaQ")]
        public LeaQ LeaQ { get; set; }

        [JsonProperty("leakQ")]
        public LeaQ LeakQ { get; set; }

        /// <summary>
        /// The key is written as PDQ in upper case, unlike the camel-case keys around it.
        /// </summary>
        [JsonProperty("PDQ")]
        public Pdq PDQ { get; set; }

        /// <summary>
        /// rawSensorData, heatmap and beams become List&lt;string&gt;, while the media keys above
        /// use arrays; in both cases an absent key means null.
        /// </summary>
        [JsonProperty("rawSensorData")]
        public List<string> RawSensorData { get; set; }

        [JsonProperty("heatmap")]
        public List<string> Heatmap { get; set; }

        [JsonProperty("beams")]
        public List<string> Beams { get; set; }

        [JsonProperty("plot")]
        public string[] Plot { get; set; }

        /// <summary>
        /// The MecQ key also starts in upper case, like PDQ.
        /// </summary>
        [JsonProperty("MecQ")]
        public MecQ MecQ { get; set; }
    }

    public partial class Instrument
    {
        [JsonProperty("firmwareVersion")]
        public string FirmwareVersion { get; set; }

        [JsonProperty("sensorHead")]
        public SensorHead SensorHead { get; set; }

        /// <summary>
        /// serialNumber and instrumentSerialNumber are kept as two separate strings, and a document
        /// may carry either, both or neither.
        /// </summary>
        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty("instrumentSerialNumber")]
        public string InstrumentSerialNumber { get; set; }

        /// <summary>
        /// The instrument type is a string, while SensorHead.Type below is a long.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// The settings key nests one level further, Settings.Frontend.UnitSystem, to reach the
        /// unit system string.
        /// </summary>
        [JsonProperty("settings")]
        public InstrumentSettings Settings { get; set; }

        /// <summary>
        /// These non-nullable doubles read as 0 when their key is missing, so a real 0 cannot be
        /// told apart from an absent value.
        /// </summary>
        [JsonProperty("interposerVersion")]
        public double InterposerVersion { get; set; }

        [JsonProperty("cameraRegisters")]
        public CameraRegisters CameraRegisters { get; set; }

        [JsonProperty("fpgaVersion")]
        public string FpgaVersion { get; set; }

        [JsonProperty("maxFrequency")]
        public double MaxFrequency { get; set; }

        [JsonProperty("minFrequency")]
        public double MinFrequency { get; set; }

        [JsonProperty("sampleRate")]
        public double SampleRate { get; set; }

        [JsonProperty("uiVersion")]
        public string UiVersion { get; set; }

        [JsonProperty("windowSize")]
        public double WindowSize { get; set; }
    }

    public partial class InstrumentSettings
    {
        [JsonProperty("Frontend")]
        public Frontend Frontend { get; set; }
    }

    public partial class Frontend
    {
        [JsonProperty("unitSystem")]
        public string UnitSystem { get; set; }
    }

    public partial class SensorHead
    {
        /// <summary>
        /// channelCount and type pass through ParseStringConverter on their way to long, in place
        /// of Newtonsoft's default reading of the token.
        /// </summary>
        [JsonProperty("channelCount")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long ChannelCount { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Type { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }

    public partial class Profile
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The settings key fills a property named ProfileSettings, so here the C# name differs
        /// from the key.
        /// </summary>
        [JsonProperty("settings")]
        public ProfileSettings ProfileSettings { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }

    public partial class ProfileSettings
    {
        [JsonProperty("dbSettings")]
        public DbSetting[] DbSettings { get; set; }

        /// <summary>
        /// Three nested levels of double arrays, with no fixed lengths enforced by the type at any
        /// level.
        /// </summary>
        [JsonProperty("frequencyBands")]
        public double[][][] FrequencyBands { get; set; }

        [JsonProperty("markers")]
        public Marker[] Markers { get; set; }

        [JsonProperty("palettes")]
        public string[] Palettes { get; set; }

        /// <summary>
        /// The scale key holds an array of Scale objects, each with one flag, and the property
        /// shares its name with the class.
        /// </summary>
        [JsonProperty("scale")]
        public Scale[] Scale { get; set; }

        /// <summary>
        /// greyscale and multipleSources are plain bool, so a missing key reads as false.
        /// </summary>
        [JsonProperty("greyscale")]
        public bool Greyscale { get; set; }

        [JsonProperty("measurementSettings")]
        public MeasurementSettings MeasurementSettings { get; set; }

        [JsonProperty("multipleSources")]
        public bool MultipleSources { get; set; }

        [JsonProperty("operatingConditions")]
        public OperatingCondition[] OperatingConditions { get; set; }

        [JsonProperty("mecQMode")]
        public string MecQMode { get; set; }
    }

    public partial class DbSetting
    {
        /// <summary>
        /// The keys autoMaxDB and autoMinDB use an upper-case DB and map to AutoMaxDb and
        /// AutoMinDb.
        /// </summary>
        [JsonProperty("autoMaxDB")]
        public bool AutoMaxDb { get; set; }

        [JsonProperty("autoMinDB")]
        public bool AutoMinDb { get; set; }

        [JsonProperty("maxDB")]
        public double MaxDB { get; set; }

        [JsonProperty("minDB")]
        public double MinDB { get; set; }
    }

    public partial class Marker
    {
        /// <summary>
        /// markers is an array, and each entry holds only this one flag.
        /// </summary>
        [JsonProperty("showCenterpoint")]
        public bool ShowCenterpoint { get; set; }
    }

    public partial class Scale
    {
        [JsonProperty("showScale")]
        public bool ShowScale { get; set; }
    }

    public partial class Survey
    {
        [JsonProperty("measurementName")]
        public string MeasurementName { get; set; }

        /// <summary>
        /// sequenceNumber and timestamp are plain long with no conversion to a date type, so a
        /// missing key gives 0.
        /// </summary>
        [JsonProperty("sequenceNumber")]
        public long SequenceNumber { get; set; }

        [JsonProperty("surveyName")]
        public string SurveyName { get; set; }

        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }
    }

    public partial class Tags
    {
        /// <summary>
        /// Leak, electrical, asset, action and mechanical fields share this one flat class. Only
        /// the keys the document carries are set; the other strings stay null.
        /// </summary>
        [JsonProperty("gasType")]
        public string GasType { get; set; }

        [JsonProperty("leakType")]
        public string LeakType { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        /// <summary>
        /// Pressure is decimal? while the other numeric tags are double?, and null marks a missing
        /// key as distinct from 0.
        /// </summary>
        [JsonProperty("pressure")]
        public decimal? Pressure { get; set; }

        [JsonProperty("pressureUnit")]
        public string PressureUnit { get; set; }

        [JsonProperty("ambientTemperature")]
        public double? AmbientTemperature { get; set; }

        [JsonProperty("dischargeType")]
        public string DischargeType { get; set; }

        [JsonProperty("relativeHumidity")]
        public double? RelativeHumidity { get; set; }

        [JsonProperty("voltage")]
        public double? Voltage { get; set; }

        [JsonProperty("weatherNote")]
        public string WeatherNote { get; set; }

        [JsonProperty("assetId")]
        public string AssetId { get; set; }

        [JsonProperty("assetName")]
        public string AssetName { get; set; }

        [JsonProperty("assetType")]
        public string AssetType { get; set; }

        [JsonProperty("manualLeakType")]
        public string ManualLeakType { get; set; }

        [JsonProperty("manualGasType")]
        public string ManualGasType { get; set; }

        [JsonProperty("manualDischargeType")]
        public string ManualDischargeType { get; set; }

        [JsonProperty("frequency")]
        public string Frequency { get; set; }

        [JsonProperty("temperatureUnit")]
        public string TemperatureUnit { get; set; }

        [JsonProperty("assetCalibrationStatus")]
        public string AssetCalibrationStatus { get; set; }

        [JsonProperty("actionRequired")]
        public string ActionRequired { get; set; }

        [JsonProperty("actionPriority")]
        public string ActionPriority { get; set; }

        [JsonProperty("actionNotes")]
        public string ActionNotes { get; set; }

        /// <summary>
        /// A nullable int, so an absent key stays null rather than reading as 0.
        /// </summary>
        [JsonProperty("baseRotationalFrequency")]
        public int? BaseRotationalFrequency { get; set; }

        [JsonProperty("mechanicalComponent")]
        public string MechanicalComponent { get; set; }

        [JsonProperty("severity")]
        public string Severity { get; set; }
    }

    public partial class LeaQ
    {
        /// <summary>
        /// Distance and sound pressure values are non-nullable doubles, so missing keys read as 0.
        /// </summary>
        [JsonProperty("distanceToSource")]
        public double DistanceToSource { get; set; }

        [JsonProperty("normalisationDistance")]
        public double NormalisationDistance { get; set; }

        [JsonProperty("distanceVariance")]
        public double DistanceVariance { get; set; }

        [JsonProperty("distanceUnit")]
        public string DistanceUnit { get; set; }

        /// <summary>
        /// in Db
        /// </summary>
        [JsonProperty("soundPressurelevelAtSource")]
        public double SoundPressurelevelAtSource { get; set; }

        /// <summary>
        /// in Db
        /// </summary>
        [JsonProperty("soundPressurelevelAtSensor")]
        public double SoundPressurelevelAtSensor { get; set; }

        /// <summary>
        /// The sensor and source keys appear in both the soundPressurelevel and soundPressureLevel
        /// spellings, each bound to its own property. A file using one spelling fills that pair and
        /// leaves the other pair at 0.
        /// </summary>
        [JsonProperty("soundPressureLevelUnit")]
        public string SoundPressureLevelUnit { get; set; }

        /// <summary>
        /// A long array with its unit given separately in optimizationFrequencyUnit; the type fixes
        /// no length.
        /// </summary>
        [JsonProperty("optimizationFrequencyBand")]
        public long[] OptimizationFrequencyBand { get; set; }

        [JsonProperty("optimizationFrequencyUnit")]
        public string OptimizationFrequencyUnit { get; set; }

        [JsonProperty("leakqScaleAtSource")]
        public double LeakqScaleAtSource { get; set; }

        [JsonProperty("leakRateAtSource")]
        public double LeakRateAtSource { get; set; }

        /// <summary>
        /// in Db
        /// </summary>
        [JsonProperty("soundPressureLevelAtSensor")]
        public double SoundPressureLevelAtSensor { get; set; }

        /// <summary>
        /// in Db
        /// </summary>
        [JsonProperty("soundPressureLevelAtSource")]
        public double SoundPressureLevelAtSource { get; set; }

        [JsonProperty("manualDistance")]
        public double ManualDistance { get; set; }
    }

    public partial class Pdq
    {
        /// <summary>
        /// Shares the distance and sound pressure keys of LeaQ, only in the soundPressureLevel
        /// spelling, and adds pulses per minute and a likelihood object. Missing numbers read as 0.
        /// </summary>
        [JsonProperty("distanceToSource")]
        public double DistanceToSource { get; set; }

        [JsonProperty("normalisationDistance")]
        public double NormalisationDistance { get; set; }

        [JsonProperty("distanceVariance")]
        public double DistanceVariance { get; set; }

        [JsonProperty("distanceUnit")]
        public string DistanceUnit { get; set; }

        [JsonProperty("soundPressureLevelAtSource")]
        public double SoundPressureLevelAtSource { get; set; }

        [JsonProperty("soundPressureLevelAtSensor")]
        public double SoundPressureLevelAtSensor { get; set; }

        [JsonProperty("soundPressureLevelUnit")]
        public string SoundPressureLevelUnit { get; set; }

        [JsonProperty("dischargePulsesPerMinute")]
        public double DischargePulsesPerMinute { get; set; }

        [JsonProperty("manualDistance")]
        public double ManualDistance { get; set; }

        /// <summary>
        /// The key and type keep the Likelyhood spelling, so a file that spells the key differently
        /// leaves this null.
        /// </summary>
        [JsonProperty("dischargeTypeLikelyhood")]
        public DischargeTypeLikelyhood DischargeTypeLikelyhood { get; set; }
    }

    public partial class CameraRegisters
    {
        /// <summary>
        /// Each register key loses its underscores in the property name, and every value is read as
        /// a double.
        /// </summary>
        [JsonProperty("AEC_PK_EXPOSURE_0")]
        public double AECPKEXPOSURE0 { get; set; }

        [JsonProperty("AEC_PK_EXPOSURE_1")]
        public double AECPKEXPOSURE1 { get; set; }

        [JsonProperty("AEC_PK_EXPOSURE_2")]
        public double AECPKEXPOSURE2 { get; set; }

        [JsonProperty("AEC_PK_MANUAL")]
        public double AECPKMANUAL { get; set; }

        [JsonProperty("AEC_PK_REAL_GAIN_0")]
        public double AECPKREALGAIN0 { get; set; }

        [JsonProperty("AEC_PK_REAL_GAIN_1")]
        public double AECPKREALGAIN1 { get; set; }
    }

    public partial class MeasurementSettings
    {
        /// <summary>
        /// The only flag in this class; it reads as false when the key is missing.
        /// </summary>
        [JsonProperty("highFrequency")]
        public bool HighFrequency { get; set; }
    }
}
