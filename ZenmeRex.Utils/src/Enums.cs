using System.ComponentModel;

namespace ZenmeRex.Utils
{

    /// <summary>
    /// Action priority enum
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public enum ActionPriority
    {
        /// <summary>
        /// Undetermined - 0
        /// </summary>
        Undetermined = 0,

        /// <summary>
        /// Normal - 1
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Intermediate - 2
        /// </summary>
        Intermediate = 2,

        /// <summary>
        /// Serious - 3
        /// </summary>
        Serious = 3,

        /// <summary>
        /// Critical - 4
        /// </summary>
        Critical = 4,
    }

    /// <summary>
    /// Action required enum
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public enum ActionRequired
    {
        /// <summary>
        /// Undetermined - 0
        /// </summary>
        Undetermined = 0,

        /// <summary>
        /// Yes - 1
        /// </summary>
        Yes = 1,

        /// <summary>
        /// No - 2
        /// </summary>
        No = 2,
    }

    /// <summary>
    /// Alarm type enum to notify the status of the values.
    /// </summary>
    public enum AlarmType
    {
        /// <summary>
        /// The below
        /// </summary>
        Below = 1,

        /// <summary>
        /// The within
        /// </summary>
        Within = 2,

        /// <summary>
        /// The above
        /// </summary>
        Above = 3,

        /// <summary>
        /// The out range
        /// </summary>
        OutRange = 4
    }

    /// <summary>
    /// Classification of asset if calibration status is available.
    /// </summary>
    public enum AssetCalibrationStatus
    {
        /// <summary>
        /// The undetermined
        /// </summary>
        [Description("ASSET_CALIBRATION_STATUS_UNDETERMINED")]
        Undetermined = 0,

        /// <summary>
        /// As left
        /// </summary>
        [Description("ASSET_CALIBRATION_STATUS_ASLEFT")]
        AsLeft,

        /// <summary>
        /// As found
        /// </summary>
        [Description("ASSET_CALIBRATION_STATUS_ASFOUND")]
        AsFound
    }

    /// <summary>
    ///  Asset container operation type
    /// </summary>
    /// <tags>ListOfValues</tags>
    public enum AssetContainerCrudOperationType
    {
        /// <summary>
        /// Add asset group
        /// </summary>
        AddGroup,

        /// <summary>
        /// Add asset subgroup
        /// </summary>
        AddSubgroup,

        /// <summary>
        /// Rename container
        /// </summary>
        Rename,

        /// <summary>
        /// Delete container
        /// </summary>
        Delete,

        /// <summary>
        /// Move asset upwards
        /// </summary>
        Move
    }

    /// <summary>
    /// Asset feed operation type
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public enum AssetFeedOperationType
    {
        /// <summary>
        /// The update
        /// </summary>

        UPDATE
        /// <summary>
        /// The add
        /// </summary>
        ,
        /// <summary>
        /// These members have no explicit values, so they take their declaration order: UPDATE is
        /// 0, ADD 1, REMOVE 2, DELETE 3, RENAME 4, SET_DEFAULT 5 and MOVE 6. Inserting or
        /// reordering a member shifts every value after it. Each summary sits before the separating
        /// comma, so it documents the member that follows it.
        /// </summary>
        ADD
        /// <summary>
        /// The remove
        /// </summary>
        ,
        REMOVE
        /// <summary>
        /// The delete
        /// </summary>
        ,
        DELETE

        /// <summary>
        /// The rename
        /// </summary>
        ,
        RENAME

        /// <summary>
        /// The set default
        /// </summary>
        ,
        SET_DEFAULT

        /// <summary>
        /// Represents asset move type.
        /// </summary>
        ,
        MOVE,
        // Named by the desktop (ZenmeRex.Desktop).
        DELETE_IMAGE,
        CREATE
    }

    /// <summary>
    /// Asset types
    /// </summary>
    public enum AssetFeedType
    {
        /// <summary>Asset metadata</summary>
        None,

        /// <summary>The measurement</summary>
        FeedMeasurement,

        /// <summary>The asset information</summary>
        FeedAssetInfo,

        /// <summary>The alarms</summary>
        FeedAlarms,

        /// <summary>The asset image</summary>
        FeedAssetImage,

        /// <summary>Asset status</summary>
        FeedAssetStatus,

        /// <summary>Asset testpoint.</summary>
        FeedTestpoint
    }

    /// <summary>
    /// Represents the available asset filter types
    /// </summary>
    public enum AssetFilterTypes
    {
        /// <summary>
        /// Represents filter text as same as displayed in search box
        /// </summary>
        AssetSearchContentFilter,

        /// <summary>
        /// Represents asset type filter.
        /// </summary>
        AssetType,

        /// <summary>
        /// Represents asset severity status filter.
        /// </summary>
        AssetSeverityStatus
    }

    /// <summary>
    /// asset license type
    /// </summary>
    /// <tags>ListOfValues</tags>
    public enum AssetLicense
    {
        /// <summary>
        /// No license
        /// </summary>
        NoLicense = 0,

        /// <summary>
        /// Licensed
        /// </summary>
        Licensed = 1
    }

    /// <summary>
    /// Asset measurement type across CnX series
    /// </summary>
    public enum AssetMeasurementType
    {
        /// <summary>
        /// Represents asset status
        /// </summary>
        AssetStatus,

        /// <summary>
        /// Represents asset alarm
        /// </summary>
        AssetAlarm,

        /// <summary>
        /// Represents asset measurement
        /// </summary>
        AssetMeasurement,

        /// <summary>
        /// Represents asset type.
        /// </summary>
        AssetType,

        /// <summary>Represents asset name.</summary>
        AssetName,

        /// <summary>Represents asset testpoint.</summary>
        AssetTestPoint,

        /// <summary>Represents asset move.</summary>
        AssetMove,

        /// <summary>
        /// Represents asset image name
        /// </summary>
        ImageName,
        // Named by the desktop (ZenmeRex.Desktop).
        ASSET_DESC
    }

    /// <summary>
    /// Asset operation type
    /// </summary>
    /// <tags>ListOfValues</tags>
    public enum AssetOperationType
    {
        /// <summary>
        /// Refresh
        /// </summary>
        Refresh = 0,

        /// <summary>
        /// Asset list download
        /// </summary>
        AssetListDownload = 1,

        /// <summary>
        /// Asset feed
        /// </summary>
        AssetFeed = 2,
        // Named by the desktop (ZenmeRex.Desktop).
        ContainerTreeLoader,
        Containers,
        LogData
    }

    /// <summary>
    /// Represents the available search type
    /// </summary>
    public enum AssetSearchContentFilter
    {
        /// <summary>
        /// The view all
        /// </summary>
        [Description("VIEW_ALL")]
        ViewAll,

        /// <summary>
        /// The assets
        /// </summary>
        [Description("ASSETS")]
        Assets,

        /// <summary>
        /// The asset groups
        /// </summary>
        [Description("ASSET_GROUPS")]
        AssetGroups
    }

    /// <summary>
    /// Asset selected graph type - changes the grapg color.
    /// </summary>
    public enum AssetSelectedGraphType
    {
        /// <summary>
        /// The center point
        /// </summary>
        CenterPoint,

        /// <summary>
        /// The maximum
        /// </summary>
        Maximum,

        /// <summary>
        /// The minimum
        /// </summary>
        Minimum,
        // Named by the desktop (ZenmeRex.Desktop).
        AVERAGE
    }

    /// <summary>
    /// Represents the asset tree view type used to populate.
    /// </summary>
    public enum AssetTreeViewType
    {
        /// <summary>
        /// Represents overview
        /// </summary>
        Overview,

        /// <summary>
        /// Represents analysis
        /// </summary>
        Analysis,

        /// <summary>
        /// Represents to display tree view to assign asset by opening menu save
        /// </summary>
        AssignAsset,
        // Named by the desktop (ZenmeRex.Desktop).
        Select
    }

    /// <summary>
    /// Represents different severity while saving.
    /// </summary>
    public enum BatchSaveresult
    {
        /// <summary>
        /// The out of memory
        /// </summary>
        OutOfMeomory,

        /// <summary>
        /// The success
        /// </summary>
        Success,

        /// <summary>
        /// The other
        /// </summary>
        Other
    }

    /// <summary>
    /// Enum to identify the type of tool.
    /// This has to be agreed with the co-workers
    /// </summary>
    public enum ConnectedToolType
    {
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The acoustic
        /// </summary>
        Acoustic = 1,

        /// <summary>
        /// The rover
        /// </summary>
        Rover = 2,
        // Named by the desktop (ZenmeRex.Desktop).
        EnergyBox,
        NORMA,
        // Named by the diagnostic scope's USB tool type.
        UsbStorage
    }

    /// <summary>
    /// Represents type of data requested - used when limiting the amount of data retrieved when sqlite returns huge amount of data
    /// </summary>
    public enum DALEnum
    {
        /// <summary>
        /// The measurements or report
        /// </summary>
        MeasurementsOrReport,

        /// <summary>
        /// Represents asset data
        /// </summary>
        Asset,
        // Named by the desktop (ZenmeRex.Desktop).
        CloudSecond
    }

    /// <summary>
    /// Enum to identify the current data selection.
    /// </summary>
    public enum DataSelection
    {
        /// <summary>
        /// The previous item in the list
        /// </summary>
        Previous,

        /// <summary>
        /// The next item in the list
        /// </summary>
        Next,

        /// <summary>
        /// The current item in the list
        /// </summary>
        Current,
        // Named by the desktop (ZenmeRex.Desktop).
        AllMeasurements,
        DOWN_PAGING,
        DataDown,
        DataUp,
        First,
        InitialData,
        MeasurementAfterPageEnd,
        MeasurementBeforePageStart,
        NewSearch,
        NoDataMovement,
        Select,
        Sort,
        TRIGGER,
        UP_PAGING
    }

    /// <summary>
    /// The denoted the data status type
    /// </summary>
    public enum DataStatusType
    {
        /// <summary>
        /// New data added
        /// </summary>
        New,
        /// <summary>
        /// Modified takes the value 1, following New at 0.
        /// </summary>
        Modified
    }

    /// <summary>
    /// Enum for displaying the eeve status code with error message on import.
    /// </summary>
    public enum EeVeeStateCode
    {
        /// <summary>
        /// Returns not assigned status code
        /// </summary>
        NotAssigned,

        /// <summary>
        /// Returns valid status code
        /// </summary>
        Valid,

        /// <summary>
        /// Actual value is less than supplied.
        /// </summary>
        ActualValueLessThanSupplied,

        /// <summary>
        /// Actual value greater than supplied
        /// </summary>
        ActualValueGreaterThanSupplied,

        /// <summary>
        /// Returns invalid status code
        /// </summary>
        Invalid,
        // Named by the desktop (ZenmeRex.Desktop).
        INITIALIZING
    }

    /// <summary>
    /// Represents the different sections of a facility report
    /// Used by <see cref="EeveReportExport"/> for exporting to PDF.
    /// </summary>
    public enum EeveReportTableSections
    {
        /// <summary>
        /// Represents test details section
        /// </summary>
        TestDetails,

        /// <summary>
        /// Represents environment details section
        /// </summary>
        EnvironmentDetails,

        /// <summary>
        /// Represents test results section
        /// </summary>
        TestResults
    }

    /// <summary>
    /// Represents the different exceptions occured while exporting.
    /// </summary>
    public enum ExportDataTableResult
    {
        /// <summary>
        /// The un authorized excpetion
        /// </summary>
        UnAuthorizedExcpetion,

        /// <summary>
        /// The path invalid excpetion
        /// </summary>
        PathInvalidExcpetion,

        /// <summary>
        /// The path too long exception
        /// </summary>
        PathTooLongException,

        /// <summary>
        /// The path empty
        /// </summary>
        PathEmpty,

        /// <summary>
        /// The other
        /// </summary>
        Other,

        /// <summary>
        /// The success
        /// </summary>
        Success,
        // Named by the export and its dialog.
        NullTable,
        NoFileAvailableOK
    }

    /// <summary>
    /// Enum to identify whether measurements need to be uploaded to ZenmeRex cloud.
    /// </summary>
    public enum FcCloudMeasurement
    {
        /// <summary>
        /// The no
        /// </summary>
        No,

        /// <summary>
        /// The yes
        /// </summary>
        Yes
    }

    /// <summary>
    /// Specifies fenlaza patch types.
    /// </summary>
    public enum FenlaZaPatchType
    {
        /// <summary>
        /// Performs asset mapping operation
        /// </summary>
        AssetMapping,

        /// <summary>
        /// Performs minmax mapping opeartion
        /// </summary>
        MinMaxMapping
    }

    /// <summary>
    /// The function values from Intrielog32.dll based on the Spec
    /// </summary>
    public enum Function
    {
        /// <summary> </summary>
        BLE_READING_FUNC_NONE = 0,

        /// <summary> MILLIVOLTS AC DMM Function index</summary>
        BLE_READING_FUNC_MVAC = 1,

        /// <summary> VOLTS AC DMM Function index</summary>
        BLE_READING_FUNC_VAC = 2,

        /// <summary> VOLTS AC+DC DMM Function index</summary>
        BLE_READING_FUNC_VAC_PLUS_DC = 3,

        /// <summary> MILLIVOLTS AC AVG DMM Function index</summary>
        BLE_READING_FUNC_MVAC_AVG = 4,

        /// <summary> VOLTS AC AVG DMM Function index</summary>
        BLE_READING_FUNC_VAC_AVG = 5,

        /// <summary> VOLTS AC+DC AVG DMM Function index</summary>
        BLE_READING_FUNC_VAC_AVG_PLUS_DC = 6,

        /// <summary> LoZ DMM Function index</summary>
        BLE_READING_FUNC_VAC_LOZ = 7,

        /// <summary> V AC LO PASS FILTER ON DMM Function index</summary>
        BLE_READING_FUNC_MVAC_LOPASS = 8,

        /// <summary> V AC Low Pass Filt</summary>
        BLE_READING_FUNC_VAC_LOPASS = 9,

        /// <summary> MICROVOLTS DC DMM Function index</summary>
        BLE_READING_FUNC_UVDC = 10,

        /// <summary> MILLIVOLTS DC DMM Function index</summary>
        BLE_READING_FUNC_MVDC = 11,

        /// <summary> VDC DMM Function index</summary>
        BLE_READING_FUNC_VDC = 12,

        /// <summary> MICROAMPS AC DMM Function index</summary>
        BLE_READING_FUNC_MAAC = 13,

        /// <summary> AAC DMM</summary>
        BLE_READING_FUNC_AAC = 14,

        /// <summary> A AC+DC DMM</summary>
        BLE_READING_FUNC_AAC_PLUS_DC = 15,

        /// <summary> MICROAMPS AC AVG DMM Function index</summary>
        BLE_READING_FUNC_MAAC_AVG = 16,

        /// <summary> AAC AVG DMM Function index</summary>
        BLE_READING_FUNC_AAC_AVG = 17,

        /// <summary> A AC+DC AVG DMM Function index</summary>
        BLE_READING_FUNC_AAC_AVG_PLUS_DC = 18,

        /// <summary> MICROAMPERES DC DMM Function index</summary>
        BLE_READING_FUNC_UADC = 19,

        /// <summary> MILLIAMPERES DC DMM Function index</summary>
        BLE_READING_FUNC_MADC = 20,

        /// <summary> ADC DMM Function index</summary>
        BLE_READING_FUNC_ADC = 21,

        /// <summary> mV Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_MVAC = 22,

        /// <summary> V Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_VAC = 23,

        /// <summary> mV Hertz Lo Pass DMM Function index</summary>
        BLE_READING_FUNC_HZ_MVAC_LOPASS = 24,

        /// <summary> V Hertz Lo Pass DMM Function index</summary>
        BLE_READING_FUNC_HZ_VAC_LOPASS = 25,

        /// <summary> mV DC Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_MVDC = 26,

        /// <summary> V DC Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_VDC = 27,

        /// <summary> s AC Ampere Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_UAAC = 28,

        /// <summary> mA AC Ampere Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_MAAC = 29,

        /// <summary> A AC Ampere Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_AAC = 30,

        /// <summary> s DC Ampere Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_UADC = 31,

        /// <summary> mA DC Ampere Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_MADC = 32,

        /// <summary> A DC Ampere Hertz DMM Function index</summary>
        BLE_READING_FUNC_HZ_ADC = 33,

        /// <summary> TEMP</summary>
        BLE_READING_FUNC_TEMP = 34,

        /// <summary> Temperature fahrenheit</summary>
        BLE_READING_FUNC_DEGF = 35,

        /// <summary> Temperature celsius</summary>
        BLE_READING_FUNC_DEGC = 36,

        /// <summary> Temperature Rankine</summary>
        BLE_READING_FUNC_DEG_RANKINE = 37,

        /// <summary> Temperature Kelvin</summary>
        BLE_READING_FUNC_KELVIN = 38,

        /// <summary> CONTINUITY DMM</summary>
        BLE_READING_FUNC_CONTINUITY = 39,

        /// <summary> Resistance measurement</summary>
        BLE_READING_FUNC_RESISTANCE = 40,

        /// <summary> Conductance measurement</summary>
        BLE_READING_FUNC_CONDUCTANCE = 41,

        /// <summary> LO ohms measurment</summary>
        BLE_READING_FUNC_LOW_OHMS = 42,

        /// <summary> Phase angle function</summary>
        BLE_READING_FUNC_DEGREES_PHASE = 43,

        /// <summary> For non adaptive capture type only</summary>
        BLE_READING_FUNC_AAC_INRUSH = 44,

        /// <summary> DMM test feature for caps</summary>
        BLE_READING_FUNC_CAPS = 45,

        /// <summary> Diode test feature for Diode function</summary>
        BLE_READING_FUNC_DIODE = 46,

        /// <summary> VAC AND HZ simultaneous</summary>
        BLE_READING_FUNC_VAC_OVER_HZ = 47,

        /// <summary> Measure AC+DC volts</summary>
        BLE_READING_FUNC_MVAC_DC = 48,

        /// <summary> Measure AC+DC current.</summary>
        BLE_READING_FUNC_MAAC_DC = 49,

        /// <summary> Measure AC Current with 1 Ohm Shunt Resistor</summary>
        BLE_READING_FUNC_UAAC = 50,

        /// <summary> Measure AC+DC current with 1 Ohm Shunt resistor.</summary>
        BLE_READING_FUNC_UAAC_DC = 51,

        /// <summary> DMM function for TEST VDC</summary>
        BLE_READING_FUNC_TEST_VDC = 52,

        /// <summary> DMM function for Fault volts</summary>
        BLE_READING_FUNC_FAULT_VAC = 53,

        /// <summary> Touch voltage reading with limit</summary>
        BLE_READING_FUNC_TOUCH_VAC_LIMIT = 54,

        /// <summary> Returns the insulation measurement</summary>
        BLE_READING_FUNC_INSULATION = 55,

        /// <summary> Returns continuity with positive polarity</summary>
        BLE_READING_FUNC_CONTINUITY_POSITIVE = 56,

        /// <summary> Returns continuity with negative polarity</summary>
        BLE_READING_FUNC_CONTINUITY_NEGATIVE = 57,

        /// <summary> Returns average the continuity value</summary>
        BLE_READING_FUNC_CONTINUITY_AVERAGE = 58,

        /// <summary> Returns loop trip for non 1699 SW versions</summary>
        BLE_READING_FUNC_LOOP_TRIP = 59,

        /// <summary> Returns loop no trip</summary>
        BLE_READING_FUNC_LOOP_NO_TRIP = 60,

        /// <summary> Returns loop impedence values</summary>
        BLE_READING_FUNC_LOOP_IMPEDENCE = 61,

        /// <summary> Returns loop impedence max values</summary>
        BLE_READING_FUNC_LOOP_IMPEDENCE_MAX = 62,

        /// <summary> Returns the line impedence values</summary>
        BLE_READING_FUNC_LINE_IMPEDENCE = 63,

        /// <summary> Returns line impedence max values</summary>
        BLE_READING_FUNC_LINE_IMPEDENCE_MAX = 64,

        /// <summary> </summary>
        BLE_READING_FUNC_RCD_TIME = 65,

        /// <summary> RCD AUTO TIMING test function</summary>
        BLE_READING_FUNC_RCD_TIME_AUTO = 66,

        /// <summary> RCD Ramp function for 1650 module. Applicable for both main tester and auxillary tester.</summary>
        BLE_READING_FUNC_RCD_RAMP = 67,

        /// <summary> phase rotation function</summary>
        BLE_READING_FUNC_PHASE_ROTATION = 68,

        /// <summary> Returns Earth Resistance results</summary>
        BLE_READING_FUNC_EARTH_RESISTANCE = 69,

        /// <summary> Function to test Earth fault Current.</summary>
        BLE_READING_FUNC_EARTH_FAULT_CURRENT = 70,

        /// <summary> Function to test short circuit current.</summary>
        BLE_READING_FUNC_SHORT_CIRCUIT_CURRENT = 71,

        /// <summary> Used for MFT Automatic test sequence.</summary>
        BLE_READING_FUNC_MFT_AUTO_TEST = 72,

        /// <summary> Shows the substituted voltage during spot testing.</summary>
        BLE_READING_FUNC_INSULATION_SPOT_VOLTS_DETECT = 73,

        /// <summary> Testing value for spot function.</summary>
        BLE_READING_FUNC_INSULATION_SPOT_TEST = 74,

        /// <summary> Shows the substituted voltage during PI detection.</summary>
        BLE_READING_FUNC_INSULATION_PI_VOLTS_DETECT = 75,

        /// <summary> Testing value for PI function.</summary>
        BLE_READING_FUNC_INSULATION_PI_TEST = 76,

        /// <summary> Shows the PI result.</summary>
        BLE_READING_FUNC_INSULATION_PI_RESULT = 77,

        /// <summary> Shows the substituted voltage during DAR detection.</summary>
        BLE_READING_FUNC_INSULATION_DAR_VOLTS_DETECT = 78,

        /// <summary> Testing value for DAR function.</summary>
        BLE_READING_FUNC_INSULATION_DAR_TEST = 79,

        /// <summary> Shows the DAR result.</summary>
        BLE_READING_FUNC_INSULATION_DAR_RESULT = 80,

        /// <summary> Shows the substituted voltage during RAMP detection.</summary>
        BLE_READING_FUNC_1555_RAMP_VOLTS_DETECT = 81,

        /// <summary> Testing value for RAMP function.</summary>
        BLE_READING_FUNC_1555_RAMP_VOLTS_TEST = 82,

        /// <summary> Shows the substituted voltage during DAR detection.</summary>
        BLE_READING_FUNC_1555_DAR_CHINA_VOLTS_DETECT = 83,

        /// <summary> Testing value for DAR function.</summary>
        BLE_READING_FUNC_1555_DAR_CHINA_TEST = 84,

        /// <summary> Shows the DAR result.</summary>
        BLE_READING_FUNC_1555_DAR_CHINA_RESULT = 85
    }

    /// <summary>
    /// Specifies Infrare connection status.
    /// </summary>
    public enum IRStatus
    {
        /// <summary>
        /// Ready
        /// </summary>
        Ready,

        /// <summary>
        /// Open
        /// </summary>
        Open,

        /// <summary>
        /// Intrie Close status
        /// </summary>
        Close
    }

    /// <summary>
    /// Defines how the image is stretched
    /// </summary>
    public enum ImageStretchType
    {
        /// <summary>
        /// Image stretches non uniformly and fills the available area. Does not preserve the aspect ratio.
        /// </summary>
        Fill,

        /// <summary>
        /// Image stretches uniformly in both x and y axis. Aspect ratio is preserved
        /// </summary>
        UniformToFill,

        /// <summary>
        /// Image stretches uniformly in both x and y axis. Aspect ratio is preserved
        /// </summary>
        Uniform,

        /// <summary>
        /// Image is not stretched
        /// </summary>
        None
    }

    /// <summary>
    /// The measurement range values defined in the Spec for return value from dll
    /// </summary>
    public enum Magnitude
    {
        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_NONE = 0,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_GIGA,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_MEGA,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_KILO,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_MILLI,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_MICRO,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_NANO,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_PICO,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_ATTO,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_FEMTO,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_TERA,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_PETA,

        /// <summary> place marker</summary>
        BLE_READING_MAGNITUDE_EXA
    }

    /// <summary>
    /// Measurements table enums for import and export of data.
    /// </summary>
    public enum MeasurementTables
    {
        /// <summary>
        /// The measurement details
        /// </summary>
        MeasurementDetails,

        /// <summary>
        /// The measurement groups
        /// </summary>
        MeasurementGroups,

        /// <summary>
        /// The measurement headers
        /// </summary>
        MeasurementHeaders,

        /// <summary>
        /// The insulation measurement detail
        /// </summary>
        InsulationMeasurementDetail,
        /// <summary>
        /// AcousticMeasurementDetail takes the value 4 from its position after
        /// InsulationMeasurementDetail. Any stored or exchanged values depend on this order staying
        /// fixed.
        /// </summary>
        AcousticMeasurementDetail,
        /// <summary>
        /// AcousticMeasurementGroup takes the value 5. New table entries should be appended after
        /// it so existing values stay unchanged.
        /// </summary>
        AcousticMeasurementGroup
    }

    /// <summary>
    /// Different measurement types - cnx, thermography, acoustic - used to create directory for the measurement being transferred.
    /// </summary>
    public enum MeasurementTypeVariants
    {
        /// <summary>
        /// Represents thermal images.
        /// </summary>
        Thermal,

        /// <summary>
        /// Represents CNX measurement
        /// </summary>
        Cnx,

        /// <summary>
        /// Represents acoustic meausrements.
        /// </summary>
        Acoustic,
        None,
        CHCHPDAData,
        // Named by the desktop (ZenmeRex.Desktop).
        Electrical,
        ImportedMeasurement,
        MeasurementCompositeNoisy
    }

    /// <summary>
    /// Represents different mechanical components of an asset.
    /// </summary>
    public enum MechanicalComponent
    {
        /// <summary>
        /// Represents Actuator component
        /// </summary>
        [Description("MECHANICALCOMPONENT_ACTUATOR")]
        Actuator,

        /// <summary>
        /// Represents Bearing/Drive component
        /// </summary>
        [Description("MECHANICALCOMPONENT_BEARING_DRIVE")]
        Bearing_Drive,

        /// <summary>
        /// Represents Bearing/Electric motor component
        /// </summary>
        [Description("MECHANICALCOMPONENT_BEARING_ELECTRICMOTOR")]
        Bearing_ElectricMotor,

        /// <summary>
        /// Represents Bearing/Fan component
        /// </summary>
        [Description("MECHANICALCOMPONENT_BEARING_FAN")]
        Bearing_Fan,

        /// <summary>
        /// Represents Bearing/Idler component
        /// </summary>
        [Description("MECHANICALCOMPONENT_BEARING_IDLER")]
        Bearing_Idler,

        /// <summary>
        /// Represents Bearing/Pill box block component
        /// </summary>
        [Description("MECHANICALCOMPONENT_BEARING_PILLOWBLOCK")]
        Bearing_PillowBlock,

        /// <summary>
        /// Represents Bearing/Pump component
        /// </summary>
        [Description("MECHANICALCOMPONENT_BEARING_PUMP")]
        Bearing_Pump,

        /// <summary>
        /// Represents Bearing/Roller component
        /// </summary>
        [Description("MECHANICALCOMPONENT_BEARING_ROLLER")]
        Bearing_Roller,

        /// <summary>
        /// Represents Cam component
        /// </summary>
        [Description("MECHANICALCOMPONENT_CAM")]
        Cam,

        /// <summary>
        /// Represents Clutch component
        /// </summary>
        [Description("MECHANICALCOMPONENT_CLUTCH")]
        Clutch,

        /// <summary>
        /// Represents Compressor component
        /// </summary>
        [Description("MECHANICALCOMPONENT_COMPRESSOR")]
        Compressor,

        /// <summary>
        /// Represents Coupling component
        /// </summary>
        [Description("MECHANICALCOMPONENT_COUPLING")]
        Coupling,

        /// <summary>
        /// Represents Drive Belt component
        /// </summary>
        [Description("MECHANICALCOMPONENT_DRIVE_BELT")]
        Drive_Belt,

        /// <summary>
        /// Represents Drive chain component
        /// </summary>
        [Description("MECHANICALCOMPONENT_DRIVE_CHAIN")]
        Drive_Chain,

        /// <summary>
        /// Represents Electric motor component
        /// </summary>
        [Description("MECHANICALCOMPONENT_ELECTRICMOTOR")]
        ElectricMotor,

        /// <summary>
        /// Represents Gear component
        /// </summary>
        [Description("MECHANICALCOMPONENT_GEAR")]
        Gear,

        /// <summary>
        /// Represents Gear Box component
        /// </summary>
        [Description("MECHANICALCOMPONENT_GEARBOX")]
        Gearbox,

        /// <summary>
        /// Represents Lever component
        /// </summary>
        [Description("MECHANICALCOMPONENT_LEVER")]
        Lever,

        /// <summary>
        /// Represents Linkage component
        /// </summary>
        [Description("MECHANICALCOMPONENT_LINKAGE")]
        Linkage,

        /// <summary>
        /// Represents Piston component
        /// </summary>
        [Description("MECHANICALCOMPONENT_PISTON")]
        Piston,

        /// <summary>
        /// Represents Pulley component
        /// </summary>
        [Description("MECHANICALCOMPONENT_PULLEY")]
        Pulley,

        /// <summary>
        /// Represents Pump component
        /// </summary>
        [Description("MECHANICALCOMPONENT_PUMP")]
        Pump,

        /// <summary>
        /// Represents Trolley component
        /// </summary>
        [Description("MECHANICALCOMPONENT_TROLLEY")]
        Trolley,

        /// <summary> Represents Other component</summary>
        [Description("MECHANICALCOMPONENT_OTHER")]
        Other
    }

    /// <summary>
    /// mixpanel tool category cnx
    /// </summary>
    public enum MixPanelToolCategory
    {
        /// <summary>
        /// The none
        /// </summary>
        None,

        /// <summary>
        /// The thermal imagers
        /// </summary>
        ThermalImagers,

        /// <summary>
        /// The insulation testers
        /// </summary>
        InsulationTesters
    }

    /// <summary>
    /// Denotes the mouse state operating on a bitmap image icon.
    /// </summary>
    public enum MouseStateForIcons
    {
        /// <summary>
        /// The unselected
        /// </summary>
        Unselected,

        /// <summary>
        /// The selected
        /// </summary>
        selected,

        /// <summary>
        /// The mouse over
        /// </summary>
        MouseOver
    }

    /// <summary>
    /// The condition the users wants to be informed about when they post a remote job
    /// </summary>
    public enum OperatingConditions
    {
        /// <summary>
        /// Represents if user wants apply the camera settings or not
        /// </summary>
        [ResourceValue("APPLY_IMAGER_SETTINGS")]
        ApplyImagerSettings,

        /// <summary>
        /// Represents if user wants apply the report settings or not
        /// </summary>
        [ResourceValue("APPLY_REPORT_SETTINGS")]
        ApplyReportSettings,
        MetaData
    }

    /// <summary>
    /// Represents the page type if more than one page.
    /// </summary>
    public enum Page
    {
        /// <summary>
        /// The first page
        /// </summary>
        First,

        /// <summary>
        /// The middle pages.
        /// </summary>
        Middle,

        /// <summary>
        /// The last page.
        /// </summary>
        Last,
        // Named by the desktop (ZenmeRex.Desktop).
        Declined,
        Initial,
        Loaded,
        NONE,
        NoDataMovement
    }

    /// <summary>
    /// The reason for the test end.
    /// </summary>
    public enum ReasonForTestEnd
    {
        /// <summary>
        /// Currently unavailable.
        /// </summary>
        NotAvailable,

        /// <summary>
        /// The user stopped the test.
        /// </summary>
        UserStop,

        /// <summary>
        /// The test is stopped due to breakdown noises.
        /// </summary>
        Breakdown,

        /// <summary>
        /// The test is stoped due to ambient noises.
        /// </summary>
        Noise,

        /// <summary>
        /// The time limit is reached.
        /// </summary>
        TimeLimited,

        /// <summary>
        /// The battery of the tool is depleted.
        /// </summary>
        Batterydepleted,
        // Named by the desktop (ZenmeRex.Desktop).
        VoltageDetected,
        UserCancelled
    }

    /// <summary>
    /// Report export options - used in UI button settings
    /// </summary>
    public enum ReportExportOptions
    {
        /// <summary>
        /// The pdf
        /// </summary>
        [ResourceValue("FILEFORMAT_PDF")]
        PDF,

        /// <summary>
        /// The docx
        /// </summary>
        [ResourceValue("FILEFORMAT_DOCX")]
        DOCX,
        // Named by the desktop (ZenmeRex.Desktop).
        [ResourceValue("NONE")]
        None
    }

    /// <summary>
    /// Represents options to display in Message Panel in window.
    /// </summary>
    public enum SaveCancelMessageButton
    {
        /// <summary>
        /// The yes no
        /// </summary>
        YesNo,

        /// <summary>
        /// The save cancel
        /// </summary>
        SaveCancel,

        /// <summary>
        /// Represents save cancel button
        /// Displaying sucess message and open folder option - obsolete
        /// </summary>
        OkOpenFolderSucess,

        /// <summary>
        /// Represents Ok button
        /// Displaying failure message and open folder option
        /// </summary>
        OkOpenFolderFailure,

        /// <summary>
        /// Represents save cancel button for remote jobs
        /// </summary>
        RemoteImageSaveCancel,

        /// <summary>
        /// Represents download cancel button for remote jobs
        /// </summary>
        RemoteVideoSaveCancel,

        /// <summary>
        /// Represents save cancel button
        /// Displaying sucess message and open folder option - obsolete
        /// </summary>
        ContinueOpenFolderSucess,

        /// <summary>
        /// Represents save cancel button
        /// Displaying message to user while overwriting an existing measurement from FC Cloud
        /// </summary>
        ContinueOverWrite,

        /// <summary>
        /// Represents open folder or open report
        /// </summary>
        OpenFolderOrOpenReport,

        /// <summary>
        /// Represents save cancel button for live stream image capture.
        /// </summary>
        LiveStreamImageCapture,

        /// <summary>
        /// Represents save cancel button for deleting from tool after download.
        /// </summary>
        DeleteFromToolAfterDownload,

        /// <summary>
        /// Represents prompt before reverting back to default report template.
        /// </summary>
        ReportTemplateRestoreDefault,
        // Named by the desktop (ZenmeRex.Desktop).
        CancelOpenFolder,
        // Named by ShowSave and its callers.
        BatchEditUserConfirmation,
        ReportEditUserConfirmation,
        IS2ImageSave,
        IS3VideoSave,
        ExportMessageSuccess,
        ExportMessageFailure,
        ExportLogMessageSuccess,
        Delete,
        DeleteReport,
        IS2LiveStreamImageSave,
        ResetImage,
        BulkDownloadSuccess,
        DiscardCancel,
        Save,
        Continue,
        Ok,
        Yes,
        OkCancel
    }

    /// <summary>
    /// Axis type used for chart rendering.
    /// </summary>
    public enum SciChartAxisType
    {
        /// <summary>
        /// Numeric double for acoustic
        /// </summary>
        NumericDouble,

        /// <summary>
        /// datetime rendering.
        /// </summary>
        DateTime
    }

    /// <summary>
    /// Measurement severity
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Undetermined - 0
        /// </summary>
        Undetermined = 0,

        /// <summary>
        /// Low - 1
        /// </summary>
        Low = 1,

        /// <summary>
        /// Medium - 2
        /// </summary>
        Medium = 2,

        /// <summary>
        /// High - 3
        /// </summary>
        High = 3
    }

    /// <summary>
    /// User interactive signin result.
    /// </summary>
    public enum SignInResult
    {
        /// <summary>Sign in is unsuccessful 0</summary>
        Unsuccessful,

        /// <summary>Sign in is successful 1</summary>
        Success,

        /// <summary>Sign in is successful 2 but emali is not verified</summary>
        EmailNotVerified,

        /// <summary> Sign in in offline mode is successful 3 </summary>
        OfflineLoginSuccess
    }

    /// <summary>
    /// Update status from AltaUpdate
    /// </summary>
    public enum SlimUpdateStatus
    {
        /// <summary>
        /// Represents no updates obtained from AltaUpdate
        /// </summary>
        None,

        /// <summary>
        /// Represents meausrement is in progress from Alta Update.
        /// </summary>
        Downloading,

        /// <summary>
        /// Represents meausrement is iin download completed stage from Alta Update.
        /// </summary>
        Downloaded,

        /// <summary>
        /// Represents measurement is in status suitable to install the new version.
        /// </summary>
        ReadyToInstall,

        /// <summary>
        /// Represents measurement is installed sucessfully.
        /// </summary>
        Installed,
        Started,
        Interrupted,
        NotCompleted,
        // Named by the desktop (ZenmeRex.Desktop).
        Extracted
    }

    /// <summary>
    /// The state values from Intrielog32.dll based on the Spec.
    /// </summary>
    public enum State
    {
        /// <summary> Normal state</summary>
        BLE_READING_STATE_NORMAL = 0,

        /// <summary> State is dead</summary>
        BLE_READING_STATE_BLANK,

        /// <summary> State is Inactive</summary>
        BLE_READING_STATE_INACTIVE,

        /// <summary> State is Invalid, FW bug</summary>
        BLE_READING_STATE_INVALID,

        /// <summary> State is Overloading range should be greater than full scale 1800</summary>
        BLE_READING_STATE_OL_RANGE,

        /// <summary> State Over loading A2D measurement error occured</summary>
        BLE_READING_STATE_OL_A2D,

        /// <summary> Open TC, or an open compensation thermocouple</summary>
        BLE_READING_STATE_OPEN_TC,

        /// <summary> Discharge process on DMM, when Hz or Ramp is triggered</summary>
        BLE_READING_STATE_DISCHARGE,

        /// <summary> Lead warning, Lead plug is not as per requirement</summary>
        BLE_READING_STATE_LEADS,

        /// <summary> State is GreaterThan, for Resistance</summary>
        BLE_READING_STATE_GREATER_THAN,

        /// <summary> Phasing warning, Missing phase on transducer, Expression : VAC OVER HZ</summary>
        BLE_READING_STATE_MISSING_PHASE,

        /// <summary> State is error occured</summary>
        BLE_READING_STATE_ERROR,

        /// <summary> Additional value for HI-POT 1580 Series used for Ramp, Spot and InstantFail</summary>
        BLE_READING_STATE_LESS_THAN_VALUE,

        /// <summary> STATE_UNSPECIFIED(13)</summary>
        BLE_READING_STATE_UNSPECIFIED,

        /// <summary> instead of 13 for stateLESS THAN (16)</summary>
        BLE_READING_STATE_LESS_THAN = 16
    }
   
    /// <summary>
    /// Subscription comments enum
    /// </summary>
    /// <tags>ListOfValues</tags>
    public enum SubscriptionComment
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Extended free trial
        /// </summary>
        AssetsFreeTrialExtended,

        /// <summary>
        /// Extended Asset license
        /// </summary>
        AssetsPaidLicenseExtended,
        // Named by the desktop (ZenmeRex.Desktop).
        Unsubscribed
    }

    /// <summary>
    /// Used for syncing the selected samples when client tool is exiting.
    /// </summary>
    public enum SyncFilesListType
    {
        /// <summary>
        /// The add queue
        /// </summary>
        AddQueue,

        /// <summary>
        /// The delete queue
        /// </summary>
        DeleteQueue,

        /// <summary>
        /// The both
        /// </summary>
        Both,

        /// <summary>
        /// File system events that go to the add queue; the skip table keeps them under the add
        /// queue's number, which the add handler clears.
        /// </summary>
        Created = AddQueue,
        Changed = AddQueue
    }

    /// <summary>
    /// Task type
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// The download
        /// </summary>
        Download,

        /// <summary>
        /// The upload
        /// </summary>
        Upload
    }

    /// <summary>
    /// The Unit values from Intrielog32.dll based on the Spec.
    /// </summary>
    public enum Unit
    {
        /// <summary> </summary>
        BLE_READING_UNIT_NONE = 0,

        /// <summary> The unit value for UNIT VAC</summary>
        BLE_READING_UNIT_VAC = 1,

        /// <summary> UNIT VDC</summary>
        BLE_READING_UNIT_VDC = 2,

        /// <summary> UNIT AAC</summary>
        BLE_READING_UNIT_AAC = 3,

        /// <summary> UNIT_ADC</summary>
        BLE_READING_UNIT_ADC = 4,

        /// <summary> UNIT_HZ</summary>
        BLE_READING_UNIT_HZ = 5,

        /// <summary> UNIT_RH_PCT</summary>
        BLE_READING_UNIT_RH_PCT = 6,

        /// <summary> UNIT_DEGC</summary>
        BLE_READING_UNIT_DEGC = 7,

        /// <summary> UNIT_DEGF</summary>
        BLE_READING_UNIT_DEGF = 8,

        /// <summary> UNIT_DEG_RANKINE</summary>
        BLE_READING_UNIT_DEG_RANKINE = 9,

        /// <summary> UNIT_KELVIN</summary>
        BLE_READING_UNIT_KELVIN = 10,

        /// <summary> UNIT_OHMS</summary>
        BLE_READING_UNIT_OHMS = 11,

        /// <summary> UNIT_SIEMENS</summary>
        BLE_READING_UNIT_SIEMENS = 12,

        /// <summary> UNIT_DUTY_PCT</summary>
        BLE_READING_UNIT_DUTY_PCT = 13,

        /// <summary> UNIT_SECONDS</summary>
        BLE_READING_UNIT_SECONDS = 14,

        /// <summary> UNIT_FARADS</summary>
        BLE_READING_UNIT_FARADS = 15,

        /// <summary> UNIT_DB</summary>
        BLE_READING_UNIT_DB = 16,

        /// <summary> UNIT_DBM</summary>
        BLE_READING_UNIT_DBM = 17,

        /// <summary> UNIT_WATTS</summary>
        BLE_READING_UNIT_WATTS = 18,

        /// <summary> UNIT_JOUL</summary>
        BLE_READING_UNIT_JOULE = 19,

        /// <summary> UNIT_HENRY</summary>
        BLE_READING_UNIT_HENRY = 20,

        /// <summary> UNIT_PSI</summary>
        BLE_READING_UNIT_PSI = 21,

        /// <summary> UNIT_HG_METERS</summary>
        BLE_READING_UNIT_HG_METERS = 22,

        /// <summary> UNIT_HG_INCHES</summary>
        BLE_READING_UNIT_HG_INCHES = 23,

        /// <summary> UNIT_HG_FEET</summary>
        BLE_READING_UNIT_H2O_FEET = 24,

        /// <summary> UNIT_H2O_METERS</summary>
        BLE_READING_UNIT_H2O_METERS = 25,

        /// <summary> UNIT_H2O_INCHES</summary>
        BLE_READING_UNIT_H2O_INCHES = 26,

        /// <summary> UNIT_H2O_AT_60F_INCHES</summary>
        BLE_READING_UNIT_H2O_60F_INCHES = 27,

        /// <summary> UNIT_BAR</summary>
        BLE_READING_UNIT_BAR = 28,

        /// <summary> UNIT_PASCAL</summary>
        BLE_READING_UNIT_PASCALS = 29,

        /// <summary> UNIT_CENTIMETER</summary>
        BLE_READING_UNIT_G_PER_CM_SQUARED = 30,

        /// <summary> UNIT_DBV</summary>
        BLE_READING_UNIT_DBV = 31,

        /// <summary> UNIT_CREST_FACTOR_SIGMA</summary>
        BLE_READING_UNIT_CREST_FACTOR = 32,

        /// <summary> UNIT_VAC_PLUS_DC</summary>
        BLE_READING_UNIT_VAC_PLUS_DC = 33,

        /// <summary> UNIT_AAC_PLUS_DC</summary>
        BLE_READING_UNIT_AAC_PLUS_DC = 34,

        /// <summary> UNIT_PCT</summary>
        BLE_READING_UNIT_PERCENT = 35,

        /// <summary> BLE_READING_FUNC_VAC_OVER_HZ</summary>
        BLE_READING_UNIT_VAC_OVER_HZ = 36,

        /// <summary> UNIT_G</summary>
        BLE_READING_UNIT_ACCELERATION_G = 37,

        /// <summary> UNIT_MPS_SQD_M1</summary>

        BLE_READING_UNIT_ACCELERATION_MPS2 = 38,
        /// <summary> UNIT_IPS</summary>
        BLE_READING_UNIT_VELOCITY_IPS = 39,

        /// <summary> UNIT_MMPS</summary>
        BLE_READING_UNIT_VELOCITY_MMPS = 40,

        /// <summary> UNIT_MILS</summary>
        BLE_READING_UNIT_DISPLACEMENT_MILS = 41,

        /// <summary> UNIT_MICRON</summary>
        BLE_READING_UNIT_DISPLACEMENT_MICRON
    }

    /// <summary>
    /// Update type.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// Update type is none
        /// </summary>
        None,

        /// <summary>
        /// Update type is soft update.
        /// </summary>
        SoftUpdate, 

        /// <summary>
        /// Update type is force update
        /// </summary>
        ForceUpdate,

        /// <summary>
        /// Update type is slim update
        /// </summary>
        SlimUpdate,
        // Named by the desktop (ZenmeRex.Desktop).
        UseMSI,
        UseWebOnly
    }

    /// <summary>
    /// Publish status of application
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public enum UserDeployment
    {
        /// <summary>
        /// Build LIVE/UAT/PREPRODUCTION under LIVE development environment,
        /// Build LIVE under PRE_PROD development environment,
        /// </summary>
        UnKnown,
        /// <summary>
        /// Build LIVE under LIVE development environment,
        /// Build UAT under PRE_PROD development environment,
        /// </summary>
        Production,
        /// <summary>
        /// Build PREPRODUCTION  under LIVE development environment,
        /// Build PREPRODUCTION  under PRE_PROD development environment.
        /// </summary>
        PreProduction,
        /// <summary>
        /// Any non-LIVE/any non-UAT/any non-PREPRODUCTION build under LIVE/PRE_PROD development environment,
        /// Build governs only after code check-in by developer. Not with publishing an installer.
        /// </summary>
        Develop
    }
}
