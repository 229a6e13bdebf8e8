/*
 * Defines the shared value sets for sign-in provider, object status, sorting, measurement
 * category, request results, report saving, search, severity, sync, temperature unit, conflict
 * handling, update status and subscription type. The types do not refer to one another. Each
 * member takes its position as its value unless one is assigned, so inserting a member renumbers
 * every member after it. Members marked ResourceValue carry an upper-case key string; members
 * without the attribute carry none.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities
{
    public enum SocialProviderOptions
    {
        ZENMEREX_SIGN_IN,
        GOOGLE_SIGN_IN,
        APPLE_SIGN_IN
    }

    /// <summary>
    /// Unknown is 0, so a default-initialized status reads as Unknown; the last member, Original,
    /// is 8.
    /// </summary>
    public enum ObjectStatus
    {
        Unknown,
        Pending,
        Active,
        Inactive,
        Deleted,
        // Named by the desktop (ZenmeRex.Desktop).
        Assigned,
        Dirty,
        NotApproved,
        Original
    }

    public enum SortType
    {
        [ResourceValue("NEWEST_TO_OLDEST")]
        NewestToOldest,
        [ResourceValue("OLDEST_TO_NEWEST")]
        OldestToNewest,
        [ResourceValue("NAME_A_TO_Z")]
        NameAtoZ,
        [ResourceValue("NAME_Z_TO_A")]
        NameZtoA,
        [ResourceValue("ASSET")]
        Asset,
        [ResourceValue("ASSET_GROUP")]
        AssetGroup,
        // Named by the desktop (ZenmeRex.Desktop).
        [ResourceValue("ASCFIRSTNAME")]
        AscFirstName,
        [ResourceValue("ASCLASTNAME")]
        AscLastName,
        [ResourceValue("ASCENDING")]
        Ascending,
        [ResourceValue("DESCFIRSTNAME")]
        DescFirstName,
        [ResourceValue("DESCLASTNAME")]
        DescLastName,
        [ResourceValue("MODIFIEDBYALPHAASC")]
        ModifiedByAlphaAsc,
        [ResourceValue("MODIFIEDBYALPHADESC")]
        ModifiedByAlphaDesc,
        [ResourceValue("NONE")]
        NONE
    }
    /// <summary>
    /// Some members carry no ResourceValue key: Resistance through VibrationMeter, Insulation
    /// through AcPlusDcVolt, and the last four. Cnx uses the key TOOL_MEASUREMENTS, the same key
    /// FilterType.ToolMeasurements uses, and NonThermalVideo and AcousticMeasurement share their
    /// keys with FilterType too.
    /// </summary>
    public enum MeasurementCategory
    {
        [ResourceValue("UNKNOWN")]
        Unknown,
        [ResourceValue("DISCRETE_MEASUREMENT")]
        DiscreteMeasurement,
        [ResourceValue("IMAGE")]
        Image,
        [ResourceValue("THERMAL_IMAGE")]
        ThermalImage,
        [ResourceValue("VIDEO")]
        Video,
        [ResourceValue("TOOL_MEASUREMENTS")]
        Cnx,
        [ResourceValue("NONTHERMALVIDEO")]
        NonThermalVideo,
        [ResourceValue("ACOUSTICMEASUREMENTS")]
        AcousticMeasurement,
        Resistance,
        Document,
        HistoryToolsnDevices,
        Rotating,
        Thermometer,
        All,
        Spectrum,
        Other,
        Thermography,
        MobileDevice,
        AllPurposeMeter,
        /// <summary>
        /// VibrationMeter (19) and the later Vibration (38) are separate members with separate
        /// values.
        /// </summary>
        VibrationMeter,
        // Named by the desktop (ZenmeRex.Desktop).
        [ResourceValue("CLAMPMETERMEASUREMENT")]
        ClampMeterMeasurement,
        [ResourceValue("IRREPORT")]
        IRReport,
        [ResourceValue("STATION_GAS")]
        STATION_GAS,
        [ResourceValue("THERMALIMAGEMISCMEASUREMENT")]
        ThermalImageMiscMeasurement,
        [ResourceValue("ULTRASONIC")]
        Ultrasonic,
        [ResourceValue("VCCXMEASUREMENT")]
        VCCXMeasurement,
        [ResourceValue("VOLTAGE")]
        Voltage,
        [ResourceValue("WHISK")]
        Whisk,
        [ResourceValue("DATARADIOMEASUREMENT")]
        DataRadioMeasurement,
        [ResourceValue("MEASUREMENTCATEGORYLOCAL")]
        MeasurementCategoryLocal,
        Insulation,
        Consolidated,
        ACVolt,
        DCVolt,
        AcPlusDcVolt,
        // Named by the cloud sync, the services and the DAL.
        RawITIS,
        ITIS,
        CnxVideo,
        Vibration
    }

    public enum RegistrationResult
    {
        Ok,
        AccountExists,
        Error
    }

    /// <summary>
    /// Ok is 0, so an unset StatusCode reads as success; the other codes run 1 to 19 in the order
    /// listed.
    /// </summary>
    public enum StatusCode
    {
        Ok,
        ObjectExists,
        BadRequest,
        InternalError,
        MissingParameter,
        IllegalArgument,
        ConstraintViolation,
        MismatchedTypes,
        InvalidLogin,
        InvalidSignature,
        TokenExpired,
        InvalidToken,
        InvalidRegistrationCode,
        NotFound,
        NotAuthorized,
        IncompatibleClient,
        InvalidPlatform,
        NotModified,
        DataLengthIssue,
        ProductNotSupported
    }
    public enum SaveReportTemplateOptions
    {
        SAVE_REPORT,
        SAVE_AS_REPORT,
        SAVE_AS_TEMPLATE,
        SAVE_TEMPLATE,
        // Named by the desktop (ZenmeRex.Desktop).
        CreateNew,
        ShowTemplateName
    }
    public enum SearchByType
    {
        [ResourceValue("ASSETS")]
        Assets,
        [ResourceValue("GROUPS")]
        Groups,
        // Named by the desktop (ZenmeRex.Desktop).
        [ResourceValue("NAME")]
        Name,
        [ResourceValue("TEST")]
        Test
    }
    /// <summary>
    /// Uses its own keys ending in _SORT_OPTION, not the keys of the matching SortType members.
    /// </summary>
    public enum SortByDate
    {
        [ResourceValue("NEWEST_TO_OLDEST_SORT_OPTION")]
        NewestToOldest,
        [ResourceValue("OLDEST_TO_NEWEST_SORT_OPTION")]
        OldestToNewest,
    }
    /// <summary>
    /// Unassigned is 0 here, unlike AssetSeverityStatus, where Unassigned comes last at 4.
    /// </summary>
    public enum SeverityType
    {
        [ResourceValue("UNASSIGNED")]
        Unassigned,
        [ResourceValue("NORMAL")]
        Normal,
        [ResourceValue("MODERATE")]
        Moderate,
        [ResourceValue("SEVERE")]
        Severe,
        [ResourceValue("EXTREME")]
        Extreme
    }
    /// <summary>
    /// ON is 0, so an unset SyncStatus reads as ON.
    /// </summary>
    public enum SyncStatus
    {
        [ResourceValue("ON")]
        ON,
        [ResourceValue("OFF")]
        OFF
    }

    /// <summary>
    /// The first three members and their mixed-case aliases share the values 0, 1 and 2, and each
    /// alias repeats its key. Default follows Kelvin as 3, and N_A is 4. Is2FileUtil maps
    /// FAHRENHEIT and KELVIN and sends every other value to Celsius, Default and N_A included.
    /// </summary>
    public enum TemparatureUnit
    {
        [ResourceValue("FAHRENHEIT")]
        FAHRENHEIT,
        [ResourceValue("CELSIUS")]
        CELSIUS,
        [ResourceValue("KELVIN")]
        KELVIN,
        /// <summary>
        /// Assigning the upper-case member makes this an alias, so Fahrenheit equals FAHRENHEIT,
        /// and a switch cannot have case labels for both.
        /// </summary>
        [ResourceValue("FAHRENHEIT")]
        Fahrenheit = FAHRENHEIT,
        [ResourceValue("CELSIUS")]
        Celsius = CELSIUS,
        [ResourceValue("KELVIN")]
        Kelvin = KELVIN,
        // Named by the movie view and the DAL.
        Default,
        N_A
    }
    public enum ResolveConflictCommand
    {
        KeepBoth,
        Skip,
        SyncAndReplace
    }

    /// <summary>
    /// SyncConflicts is 0 and so is the default value; SyncCompleted, SyncFailed and SyncCancelled
    /// are 7, 8 and 9.
    /// </summary>
    public enum MeasurementSyncStatus
    {
        SyncConflicts,
        SyncInProgress,
        FilesChangeVerification,
        UnableToConnect,
        DownloadingMeasurementGroups,
        UploadingMeasurementGroups,
        MergingMeasurementGroups,
        SyncCompleted,
        SyncFailed,
        SyncCancelled
    }
    public enum SoftwareUpdateStatus
    {
        CheckingForUpdates,
        UpToDate,
        UpdateNeeded,
        ErrorRetrievevingUpdate,
        DownloadingUpdate,
        UpdateDownloaded,
        // Named by the desktop (ZenmeRex.Desktop).
        Installing
    }

    /// <summary>
    /// Member names are lower case, so ToString gives lower-case text, and Enum.Parse without
    /// ignoreCase only accepts it.
    /// </summary>
    public enum ProductSubscriptionType
    {
        trial,
        premium,
        normal
    }

}
