/*
 * Declares the values an acoustic measurement exposes for reports: sound-level scale settings,
 * device and sensor identity, leak and cost estimates, discharge counts, operating conditions,
 * notes and asset links. It only adds properties to IBasicMeasurementData and declares no methods,
 * so implementations hold all state and callers may read or set members in any order. Numeric
 * readings carry no unit of their own, several have a matching unit string, and nullable members
 * let an absent value differ from zero.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Through IBasicMeasurementData and IMeasurementData this also requires the date, preview,
    /// identifier and title members and IDisposable, so every implementation must supply Dispose.
    /// </summary>
    public interface IAcousticMeasurementData : IBasicMeasurementData
    {
        string CaptureMode { get; set; }

        /// <summary>
        /// MaxDB and MinDB are plain doubles beside the AutoMaxDB and AutoMinDB flags; the
        /// interface does not link a flag to its value, which is left to implementations.
        /// </summary>
        double MaxDB { get; set; }

        double MinDB { get; set; }

        bool AutoMaxDB { get; set; }

        bool AutoMinDB { get; set; }

        /// <summary>
        /// The level at the sensor, the distance and the level at the source are unitless numbers;
        /// SoundPressureLevelUnit and DistanceToSourceUnit hold their units.
        /// </summary>
        double SoundPressurelevelAtSensor { get; set; }

        double DistanceToSource { get; set; }

        double SoundPressurelevelAtSource { get; set; }

        string SurveyName { get; set; }

        string GasType { get; set; }

        string LeakType { get; set; }

        string Location { get; set; }

        string ModelName { get; set; }

        string SerialNumber { get; set; }

        string FirmwareVersion { get; set; }

        string SensorHeadVersion { get; set; }

        double SensorHeadSerialNumber { get; set; }

        string SoundPressureLevelUnit { get; set; }

        string DistanceToSourceUnit { get; set; }

        double LeakqScaleAtSource { get; set; }

        double LeakRateAtSource { get; set; }

        double EstimatedLeakRate { get; set; }

        double EstimatedCost { get; set; }

        byte[] OriginalImage { get; set; }

        double InterposerVersion { get; set; }

        double DischargePulsesPerMinute { get; set; }

        /// <summary>
        /// Nullable, so an absent reading stays null instead of showing as zero.
        /// </summary>
        double? AmbientTemperature { get; set; }

        string DischargeType { get; set; }

        double? RelativeHumidity { get; set; }

        double? Voltage { get; set; }

        string WeatherNote { get; set; }

        string TemperatureUnit { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier associated with an asset, generated locally or obtained from a web service.
        /// </summary>
        string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the name associated with the asset.
        /// </summary>
        /// <seealso cref="AssetName"/>
        string AssetName { get; set; }

        /// <summary>
        /// Gets or sets the type of the asset. For example, Motor, Generator etc.
        /// </summary>
        /// <seealso cref="ZenmeRex.ModelEntities.Assets.AssetType"/>
        string AssetType { get; set; }

        /// <summary>
        /// The note and plot lists are get-only, so callers change the list the implementation owns
        /// rather than replacing it.
        /// </summary>
        IList<ITextNoteData> TextNotes { get; }

        /// <summary>
        /// Gets an enumerable collection of photos associated with the measurement.
        /// </summary>
        IList<IPhotoNoteData> PhotoNotes { get; }

        /// <summary>
        /// Gets the prpd plot associated with the measurement.
        /// </summary>
        IList<IPrpdPlotData> PrpdPlot { get; }

        IAssetPathContainer AssetPathContainer { get; set; }

        AssetCalibrationStatus AssetInspectionStatus { get; set; }

        /// <summary>
        /// Pressure is a decimal while the operating pressure members are double, so mixing them
        /// needs an explicit conversion.
        /// </summary>
        decimal? Pressure { get; set; }

        string PressureUnit { get; set; }

        double? OperatingPressure { get; set; }

        string OperatingPressureUnit { get; set; }

        /// <summary>
        /// Each Original member keeps a second copy beside its value; nothing here says which of
        /// the two a report shows.
        /// </summary>
        double? OperatingPressureOriginal { get; set; }

        double? CostsOfElectricity { get; set; }

        double? CostsOfElectricityOriginal { get; set; }

        /// <summary>
        /// The cost and ratio unit strings have no setter, so implementations supply them rather
        /// than callers.
        /// </summary>
        string CostsOfElectricityUnit { get; }

        double? CostsOfGas { get; set; }

        double? CostsOfGasOriginal { get; set; }

        string CostsOfGasUnit { get; }

        double? OperatingHoursPerYear { get; set; }

        double? OperatingHoursPerYearOriginal { get; set; }

        double? RatioOfPowerToFlowRate { get; set; }

        double? RatioOfPowerToFlowRateOriginal { get; set; }

        string RatioOfPowerToFlowRateUnit { get; }

        LengthUnit LengthUnit { get; set; }

        /// <summary>
        /// Read-only, unlike HasDefaultOperatingConditions, so its value comes from the
        /// implementation.
        /// </summary>
        bool HasOperatingConditions { get; }

        bool HasDefaultOperatingConditions { get; set; }

        ActionRequired ActionRequired { get; set; }

        ActionPriority ActionPriority { get; set; }

        string ActionNotes { get; set; }

        /// <summary>
        /// Discharge counts per type are nullable ints, kept apart from the DischargeType string.
        /// </summary>
        int? DischargeTypeExternal { get; set; }

        int? DischargeTypeInternal { get; set; }

        int? DischargeTypeOther { get; set; }

        int? DischargeTypeTracking { get; set; }

        int? DischargeTypeCorona { get; set; }

        int? DischargeTypeFloating { get; set; }

        int? DischargeTypeSurface { get; set; }

        string OperatingFrequencyPDQ { get; set; }

        string MecQMode { get; set; }

        int? BaseRotationalFrequency { get; set; }

        MechanicalComponent MechanicalComponent { get; set; }

        Severity Severity { get; set; }
    }
}
