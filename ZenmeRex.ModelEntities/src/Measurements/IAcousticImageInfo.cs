using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;

namespace ZenmeRex.ModelEntities.Measurements
{
    /// <summary>
    /// Acoustic capture details and device info, with optional blocks for each mode's tags.
    /// </summary>
    public interface IAcousticImageInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the CaptureMode
        /// </summary>
        string CaptureMode { get; set; }

        /// <summary>
        /// Gets or sets the MaxDB
        /// </summary>
        double MaxDB { get; set; }

        /// <summary>
        /// The auto flags say whether MinDB and MaxDB were set automatically.
        /// </summary>
        double MinDB { get; set; }

        bool AutoMaxDB { get; set; }

        bool AutoMinDB { get; set; }

        /// <summary>
        /// Gets or sets the SurveyName
        /// </summary>
        string SurveyName { get; set; }

        /// <summary>
        /// Held as text here, not as the GasType enum.
        /// </summary>
        string GasType { get; set; }

        /// <summary>
        /// Gets or sets the LeakType
        /// </summary>
        string LeakType { get; set; }

        /// <summary>
        /// Gets or sets the Location
        /// </summary>
        string Location { get; set; }

        /// <summary>
        /// Gets or sets the ModelName
        /// </summary>
        string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the SerialNumber
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the FirmwareVersion
        /// </summary>
        string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the SensorHeadVersion
        /// </summary>
        string SensorHeadVersion { get; set; }

        /// <summary>
        /// The serial number is typed as a number, so leading zeros or letters cannot be kept.
        /// </summary>
        double SensorHeadSerialNumber { get; set; }

        /// <summary>
        /// Numeric, unlike SensorHeadVersion, which is a string.
        /// </summary>
        double InterposerVersion { get; set; }

        /// <summary>
        /// Gets or sets the AcousticMeasurementPdQ
        /// </summary>
        IAcousticMeasurementPdQ AcousticMeasurementPdQ { get; set; }

        /// <summary>
        /// Gets or sets the AcousticMeasurementElectricalTags
        /// </summary>
        IAcousticMeasurementElectricalTags AcousticMeasurementElectricalTags { get; set; }

        /// <summary>
        /// Gets or sets the AcousticMeasurementGeneralTags
        /// </summary>
        IAcousticMeasurementGeneralTags AcousticMeasurementGeneralTags { get; set; }

        /// <summary>
        /// Gets or sets the AcousticMeasurementLeaQ
        /// </summary>
        IAcousticMeasurementLeaQ AcousticMeasurementLeaQ { get; set; }

        /// <summary>
        /// The asset path the capture belongs to. It may be null when the capture is unassigned.
        /// </summary>
        IAssetPathContainer AssetPathContainer { get; set; }

        #endregion Properties
    }
}
