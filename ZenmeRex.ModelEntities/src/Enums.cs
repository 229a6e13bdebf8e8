/*
 * Defines further value sets for the coachmark tour, dialog and import results, assets,
 * connections, report covers, filters, graphs, images, logging and units. Members take their
 * position as value unless one is assigned. The ResourceValue attribute and
 * System.ComponentModel's Description attach a key string to some members. AssetSeverityStatus and
 * AssetType use Description, while the other attributed types use ResourceValue. No type here
 * refers to another.
 */
using System.ComponentModel;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities
{
    /// <summary>
    /// None is 0; ConnectTool to EndTour run 1 to 6, and the members after EndTour continue from 7.
    /// </summary>
    public enum Coachmarks
    {
        None,
        ConnectTool,
        ExplorerView,
        GroupActions,
        DownloadMeasurementFromTool,
        CreateReport,
        EndTour,
        // Named by the desktop (ZenmeRex.Desktop).
        CoachMarkTour,
        DOWNLOAD_MEASUREMENT_ACTION_PERFORMED,
        SKIP_ACTIVITY_TOUR,
        // Named by the DAL.
        StartCoachmarks,
        ResetAll
    }

    public enum ActionType
    {
        [ResourceValue("DOWNLOAD_ALL")]
        DownloadAll,

        [ResourceValue("DELETE_ALL")]
        DeleteAll,

        [ResourceValue("SELECT_FILES")]
        SelectFiles
    }

    /// <summary>
    /// Cancel is 0, so an unset result reads as Cancel; None is last, at 3.
    /// </summary>
    public enum ActivateDialogResult
    {
        Cancel,
        Skip,
        Ok,
        // Named by the desktop (ZenmeRex.Desktop).
        None
    }

    /// <summary>
    /// None sits at 5, not 0, so an unset AddMeasurementFailureReason holds DownloadFailed.
    /// </summary>
    public enum AddMeasurementFailureReason
    {
        DownloadFailed,
        ImportFailed,
        ImportFailedIrbToIs2Convertion,
        ImportFailedFileDoesNotExist,
        ImportFailedFileCorrupted,
        None,
        NotPersistedInCloud,
        AddMeasurementExceptionError,
        InvalidPtuPath,
        UnsupportedMeasurementType,
        NoAssetHasSameSerialNumber,
        // Named by the desktop (ZenmeRex.Desktop).
        FailedNewFile,
        FailedToReadSerial,
        ImportWiFi,
        NotAddMeasurementToDb,
        NotAddProcessMI,
        NotAnalyzeEquipment_SetUp,
        NotAnalyzeIT_File,
        NotProcessDevice_SetUp,
        UpdateMeasurementFailed
    }

    /// <summary>
    /// Names are lower case, so ToString gives plain colour words such as "red".
    /// </summary>
    public enum AssetSeverityColor
    {
        green,
        yellow,
        orange,
        red,
        white
    }

    /// <summary>
    /// Good is 0, so an unset status reads as Good, and Unassigned is last at 4.
    /// </summary>
    public enum AssetSeverityStatus
    {
        [Description("ASSET_STATUS_SEVERITY_GOOD")]
        Good,

        [Description("ASSET_STATUS_SEVERITY_SATISFACTORY")]
        Satisfactory,

        [Description("ASSET_STATUS_SEVERITY_UNSATISFACTORY")]
        Unsatisfactory,

        [Description("ASSET_STATUS_SEVERITY_UNACCEPTABLE")]
        Unacceptable,

        [Description("ASSET_STATUS_SEVERITY_UNASSIGNED")]
        Unassigned
    }

    /// <summary>
    /// Other is 0 and so is the default; Disconnect's key carries an ASSETTYPE_ prefix that the
    /// other keys lack.
    /// </summary>
    public enum AssetType
    {
        [Description("OTHER")]
        Other,
        [Description("PUMP")]
        Pump,
        [Description("SWITCH")]
        Switch,
        [Description("TRANSFORMER")]
        Transformer,
        [Description("UPS")]
        UPS,
        [Description("VALVE")]
        Valve,
        [Description("BOILER")]
        Boiler,
        [Description("BREAKER")]
        Breaker,
        [Description("BUSBAR")]
        Busbar,
        [Description("CONNECTOR")]
        Connector,
        [Description("CONTROLLER")]
        Controller,
        [Description("CHILLER")]
        Chiller,
        [Description("ASSETTYPE_DISCONNECT")]
        Disconnect,
        [Description("FUSE")]
        Fuse,
        [Description("ELECTRICAL_PANEL")]
        ElectricalPanel,
        [Description("GENERATOR")]
        Generator,
        [Description("HEATER")]
        Heater,
        [Description("MOTOR")]
        Motor,
        [Description("STEAM_TRAP")]
        SteamTrap,
        [Description("COMPRESSOR")]
        Compressor,
        [Description("FAN")]
        Fan,
        [Description("BLOWER")]
        Blower,
        // Named by the desktop (ZenmeRex.Desktop).
        [Description("FOLDER")]
        Folder
    }

    /// <summary>
    /// Daily is 0, so an unset interval reads as Daily.
    /// </summary>
    public enum AutomaticUpdateInterval
    {
        [ResourceValue("DAILY")]
        Daily,

        [ResourceValue("WEEKLY")]
        Weekly,

        [ResourceValue("MONTHLY")]
        Monthly,

        [ResourceValue("EVERY_TIME")]
        EveryTime
    }

    /// <summary>
    /// Values are set out of order: Bluetooth is 4, though it is listed after WiFi_Infrastructure
    /// at 5. The members after BluetoothAndWifi = 6 continue from it, so GeminiSocket is 7, Cnx 8,
    /// MTP 9 and BuiltInUsb 10. No member is 0, so an unset field of this type holds a value with
    /// no name.
    /// </summary>
    public enum CommunicationChannel
    {
        USB = 1,
        Ethernet = 2,
        WiFi_AccessPoint = 3,
        WiFi_Infrastructure = 5,
        Bluetooth = 4,
        // Named by the desktop (ZenmeRex.Desktop).
        BluetoothAndWifi = 6,
        GeminiSocket,
        // Named by the tool plug-ins.
        Cnx,
        MTP,
        BuiltInUsb
    }

    public enum CoverFooterType
    {
        [ResourceValue("NONE")]
        None,
        [ResourceValue("Created By")]
        CreatedBy,
        [ResourceValue("CREATED_DATE")]
        CreatedDate,
        [ResourceValue("CUSTOM_TEXT")]
        CustomText
    }

    public enum CustomDateFilterType
    {
        [ResourceValue("DISPLAY_ALL")]
        DisplayAll,

        [ResourceValue("CUSTOM_DATE")]
        CustomDate
    }

    public enum DataFormatEnum
    {
        CSV, Text
    }

    /// <summary>
    /// Unknown is 0 and NoDevice 1, so an unset value is Unknown rather than NoDevice.
    /// </summary>
    public enum DeviceType
    {
        Unknown, NoDevice, CNXDevice, ThermalImageDevice, AcousticDevice
    }

    public enum EditWindowTabSelection
    {
        None,
        Notes,
        PhotoNotes,
        // Named by the desktop (ZenmeRex.Desktop).
        Measurements,
        ThermalView,
        // Named by the plug-in and tool interfaces as their default tab.
        TherImgTab,
        ImageTabSelection,
        Report
    }

    /// <summary>
    /// None (5) and KPA (6) have no ResourceValue key, unlike the five members before them.
    /// </summary>
    public enum EnableType
    {
        [ResourceValue("WIFI")]
        WiFi,

        [ResourceValue("BLUETOOTH_CLASSIC")]
        BluetoothClassic,

        [ResourceValue("BLUETOOTH_LOW_ENERGY")]
        BluetoothLowEnergy,

        [ResourceValue("CNX")]
        CNX,

        [ResourceValue("RADIO")]
        RadioConnect,
        None,
        KPA
    }

    public enum FilterType
    {
        [ResourceValue("VIEW_ALL")]
        ViewAll,
        [ResourceValue("IR_IMAGES")]
        IRImages,
        [ResourceValue("IR_VIDEOS")]
        IRVideos,
        [ResourceValue("NON_IR_IMAGES")]
        NonIRImages,
        [ResourceValue("TOOL_MEASUREMENTS")]
        ToolMeasurements,
        [ResourceValue("NONTHERMALVIDEO")]
        NonThermalVideo,
        [ResourceValue("ACOUSTICMEASUREMENTS")]
        AcousticMeasurements
    }

    public enum GraphType
    {
        [ResourceValue("LINE")]
        Line,

        [ResourceValue("X_PROFILE")]
        XProfile,

        [ResourceValue("Y_PROFILE")]
        YProfile,

        [ResourceValue("HISTOGRAM")]
        Histogram
    }

    public enum ImageType
    {
        [ResourceValue("VIEW_SETTINGS")]
        ViewSettings,

        [ResourceValue("INFRARED_ONLY")]
        InfraredOnly,

        [ResourceValue("VISIBLELIGHT_ONLY")]
        VisibleLightOnly,
    }

    /// <summary>
    /// The first nine results are pinned to 0 through 8. Failed continues at 9, then Undefined 10,
    /// unsupportedMeasurement 11 and NoAssetWithSameSerialNumber 12, and the last three take 13 to
    /// 15.
    /// </summary>
    public enum ImportFileResult
    {
        Success = 0,
        DbError = 1,
        CannotCopyFile = 2,
        CannotConvertIRBFile = 3,
        CannotConvertIRBFileToIS2 = 4,
        CannotImportData = 5,
        FileAlreadyExists = 6,
        FileDoesNotExist = 7,
        BadImage = 8,
        Failed,
        Undefined,
        unsupportedMeasurement,
        NoAssetWithSameSerialNumber,
        // Named by the desktop (ZenmeRex.Desktop).
        FailedReadingCameraSerialNumber,
        FileOutOfApp,
        NewerFileVersion
    }

    /// <summary>
    /// Clean is 0, so an unset status reads as Clean; Delete (3) and Deleted (4) are separate
    /// values.
    /// </summary>
    public enum LocalDataStatus
    {
        Clean,
        Modified,
        New,
        // Named by the desktop (ZenmeRex.Desktop).
        Delete,
        Deleted,
        UnKnown
    }

    /// <summary>
    /// Values follow position: REGISTER is 0, LogLatest 22, and the members after it 23 to 29.
    /// </summary>
    public enum LogTypes
    {
        REGISTER,
        SIGN_IN,
        DEVICE_CONNECTED,
        AGGREGATED,
        REPORT,
        IMPORT,
        REMOTE_DISPLAY,
        CREATE_TEMPLATE,
        BATCH_EDIT,
        EDIT_MEASUREMENTS,
        ASSET,
        OPEN_WEB,
        SHARE,
        GIVE_FEEDBACK,
        CREATE_INSPECTION,
        COACHMARK,
        ACTIVATE_RADIO,
        TILE_VIEW,
        FIRMWARE_UPDATE,
        CREATE_THERMAL_REPORT,
        SAVE_REPORT,
        SAVE_EXISTING_REPORT,
        LogLatest,
        // Named by the desktop (ZenmeRex.Desktop).
        AppEvent,
        CrewNotify,
        Default,
        Event,
        IdentifyUser,
        Track,
        UsageReport,
        UserTracking
    }

    /// <summary>
    /// KeepBoth is 0 and is the value of an unset command.
    /// </summary>
    public enum MeasurementAlreadyExistsCommand
    {
        KeepBoth,
        CancelDownload,
        NewFile,
        // Named by the desktop (ZenmeRex.Desktop).
        CreateNewAndApply,
        Replace,
        Skip,
        SkipAndApply
    }

    /// <summary>
    /// Metric is 0, so an unset unit reads as Metric.
    /// </summary>
    public enum LengthUnit
    {
        [ResourceValue("METRIC")]
        Metric,

        [ResourceValue("IMPERIAL")]
        Imperial,
    }

    public enum AppTab
    {
        Tools,
        Measurements,
        Reports,
        Assets
    }
}
