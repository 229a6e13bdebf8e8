/*
 * Shared string constants. They cover USB-style device identifiers, device family names, endpoint
 * resource names, URL scheme prefixes, update download path pieces, and local folder and version
 * file paths.
 */
using System.Collections.Generic;
namespace BriviFen.Configuration
{
    internal static class SelmetraConfigurationConstants
    {
        internal static readonly string[] SELVEVO_DNS_SUFFIX = { "cameras.devices.example" };
        /// <summary>
        /// ROVER_IP is declared below but is a const, fixed at compile time. So this list always
        /// holds its value, unlike a static readonly field, which would still be null at this point
        /// in textual initialization order.
        /// </summary>
        internal static readonly List<string> INTERESTED_DEVICES = new List<string>() { ROVER_IP };
        internal const string ROVER_IP = "VID_0525&PID_A4A5";
        internal const string REX_PTI_IP = "VID_18D1&PID_4E42&MI_00";
        internal const string DUMMY_IP = "VID_0781&PID_5567";
        internal const string HTTTP = "http://";
        internal const string HTTTPS = "https://";
        internal const string GEMINI = "Gemini";
        internal const string ROMULUS = "Romulus";
        internal const string ROVER = "Rover";
        internal const string REX = "Rex";
        internal const string FILE_LIST_MMC = "fileListMMC";
        internal const string FILE_LIST_USB = "fileListUSB";
        internal const string FILE_LIST_SD = "fileListSD";
        internal const string LIVE_STREAMING = "liveStreaming";
        internal const string GUI_OVER_LAY = "guiOverlayAll";
        internal const string REMOTE_CONTROL = "remoteControl";
        internal const string GUI_EVENT = "guiEvent";
        internal const string PLATFORM = "platform";
        internal const string SENSOR = "sensor";
        internal const string VERSION = "version";
        internal const string POWER = "power";
        internal const string UPDATE = "update";
        internal const string AUTHENTICATE = "authenticate";
        internal const string LOCK_STATUS = "lockstatus";
        internal const string ROVER_UPADTE_BASE_URL = "https://downloads.example/SmartView/TUpdates/videoscope";
        internal const string BETA = "/beta";
        internal const string DS703FC = "/DS703FC.xml";
        internal const string DS701FC = "/DS701FC.xml";
        internal const string TAR_EXTENSION = ".tar";
        internal const string URL_DELIMITER = "/";
        /// <summary>
        /// These are verbatim strings, so each backslash is literal. VERSION_FILE and
        /// REX_VERSION_FILE already begin with a backslash, so they can be appended straight to a
        /// folder path.
        /// </summary>
        internal const string FILE_SYSTEM_DELIMITER = @"\";
        internal const string VERSION_FILE = @"\.version";
        internal const string REX_VERSION_FILE = @"\.conf";
        internal const string LOCAL_DRIVE_CONFIG_PATH = @"DCIM\100SELMETRA";
        internal const string REX_LOCAL_DRIVE_CONFIG_PATH = @"Internal storage\GCameraExt\Update";
    }
}
