/*
 * Central string constants for device identification, device families and types, event keys, file
 * extensions, broadcast action names and the JSON property names exchanged with devices. The
 * nested classes only group fields; nothing here holds state or runs logic. Const fields are
 * copied into calling assemblies at compile time, while static readonly fields are read at run
 * time, so changing a const value needs dependent assemblies rebuilt.
 */
using System;

namespace BriviFen.Utils
{
    public class CommonConstants
    {
        //This is updated if the
        //Protocol changes in a random circumstance
        //like bug fix , patch etc.
        public static readonly String PROTOCOL_VERSION2 = "v2.0.0";

        /// <summary>
        /// Holds only the scheme; a host and path must be appended to form a request address.
        /// </summary>
        public static readonly String BASE_URL = "http://";
        
        /// <summary>
        /// This class is not static, so it can be instantiated, but it exposes only static fields
        /// reached through the class name.
        /// </summary>
        public class DeviceNames
        {
            //Thermal image
            public static readonly String SELMETRA_43x = "Selmetra 43";
            public static readonly String SELMETRA_43x_INFO = "Selmetra_43";
            // FluRom device names
            public static readonly String SELMETRA_ROMULUS = "selmetra_";
            public static readonly String SELMETRA_GEMINI = "SELMETRA";

            /// <summary>
            /// Each DIRECT and AP pair shares a model prefix and differs only in its trailing
            /// characters, so any comparison must keep those characters intact to tell the two
            /// variants apart.
            /// </summary>
            public static readonly String SELMETRA_1736_DIRECT = "SELMETRA1736<";
            public static readonly String SELMETRA_1738_DIRECT = "SELMETRA1738<";
            public static readonly String SELMETRA_1736_AP = "SELMETRA1736 -";
            public static readonly String SELMETRA_1738_AP = "SELMETRA1738 -";

            //Power logger
            public static readonly String SELMETRA_123B = "123B";
            public static readonly String SELMETRA_124B = "124B";
            public static readonly String SELMETRA_125B = "125B";

            //power quality analyzer

            public static readonly String SELMETRA_3501 = "3501<";
            /// <summary>
            /// Like SELMETRA_3501, this value ends in '&lt;', which is part of the value and must
            /// be present in any text compared against it.
            /// </summary>
            public static readonly String SELMETRA_3540 = "3540FC<";

        }

        /// <summary>
        /// Mixes static readonly and const fields; only the const ones can be used as switch case
        /// labels or attribute arguments.
        /// </summary>
        public class DeviceFamily
        {
            public static readonly String POWER_LOGGER = "Aron";
            public static readonly String SCOPEMETER = "Prism";
            public static readonly String WIFI_DEVICE = "WiFi";
            public const String FLASH_AIR = "Flash Air";

            //FLUROM Device Family names
            public const string GEMINI = "Gemini";
            public const string UNKNOWN = "Unknown";
            public const string ROVER = "Rover";
            public const string REX = "Rex";
        }

        /// <summary>
        /// Identifiers stored as upper-case, hyphenated GUID text; matching them by plain string
        /// equality requires the other side to use the same case and format.
        /// </summary>
        public class DeviceIds
        {
            public static readonly String UNKNOWN_DEVICE = "25F1A2F0-B98F-11E2-9678-15B654818C3B";

            public static readonly String ARON_DEVICE = "47A1874C-0B6E-4244-B8A2-C1830C483201";

            public static readonly String PRISM_DEVICE = "BC0933EB-B083-43BF-A3A9-AD4A8E9B34D9";


            public static readonly String DONAR_DEVICE = "D9A67695-3B73-4AEF-8A45-12FA4A79B0BF";


            public static readonly String THERMAL_IMAGE_DEVICE = "25F1A372-B98F-11E2-9678-15B654818C3B";

            public static readonly String TI_ROMULOUS_DEVICE = "8739050E-AA2B-41E5-A473-52970AD1374F";
            public static readonly String TI_GEMINI_DEVICE = "AA24B554-BF63-4832-89D1-A0DDF9280129";
        }

        /// <summary>
        /// UNKNOWN here has the same value as DeviceFamily.UNKNOWN, so the two cannot be told apart
        /// by value alone.
        /// </summary>
        public class DeviceTypes
        {
            public static readonly String THERMAL_IMAGE = "ThermalImager";
            public static readonly String POWER_LOGGER = "PowerLogger";
            public static readonly String POWER_QUALITY_ANALYZER = "PowerQualityAnalyzer";
            public static readonly String SCOPE_METER = "ScopeMeter";
            public static readonly String UNKNOWN = "Unknown";
        }

        /// <summary>
        /// Unlike its sibling classes this one is static, so it cannot be instantiated; each value
        /// is distinct, so a key string identifies exactly one field.
        /// </summary>
        public static class DeviceResponseKey
        {
             public static readonly String THERMAL_IMAGE_FILE = "ThermalImageFile";

             public static readonly String WIFI_DEVICE = "WifiDevice";

             public static readonly String ARON_COMMUNICATION_EVENT = "AronCommunicationEvent";
             public static readonly String FILE_DOWNLOAD_PROGRESS = "FileDownloadProgress";
             public static readonly String FILE_DOWNLOAD_CODE = "FileDownloadCode";
             public static readonly String GEMINI_ALL_SETTINGS = "GeminiAllSettings";
             public static readonly String EXTRA_AUTO_FOCUS_ENABLED = "ExtraAutoFocusEnabled";

             public static readonly String ARON_HEARTBEAT_EVENT = "AronHeartbeatEvent";
             public static readonly String ARON_SCREENSHOT_EVENT = "AronScreenshotEvent";
             public static readonly String ARON_SESSION_LIST_EVENT = "AronSessionListEvent";
             public static readonly String ARON_RESET_ENERGY_COUNTER_EVENT = "AronResetEnergyCounterEvent";
             public static readonly String ARON_LATEST_FIRMWARE_EVENT = "AronLatestFirmwareEvent";
             /// <summary>
             /// The field name and its value differ: the key string is AronDataAvailableEvent, and
             /// any code matching on the value sees that text.
             /// </summary>
             public static readonly String ARON_IS_DOWNLOAD_AVAILABLE_EVENT = "AronDataAvailableEvent";
             public static readonly String ARON_DEVICE_FILES_EVENT = "AronDeviceFilesEvent";

             public static readonly String ARON_FILE = "SELVEVOAronFile";

             public static readonly String GEMINI_STREAMING_DISPLAY_IMAGE = "DisplayImage";
             public static readonly String GEMINI_STREAMING_OVERLAY_IMAGE = "OverlayImage";
             public static readonly String FILE_LIST = "FileList";

             public static readonly String SCOPEMETER_LIVE_IMAGE = "LiveScreenImage";
             public static readonly String SCOPEMETER_EXTRA_SNAPSHOT = "CapturedImage";
             public static readonly String STOP_LIVE_STREAM = "StopLiveStream";
        }
        

        /// <summary>
        /// Abstract, so it cannot be instantiated. Except for GZIP, these values have no leading
        /// dot, unlike the FileUtils constants such as .JPG, so the two sets cannot be compared
        /// directly.
        /// </summary>
        public abstract class Extensions
        {
            
            /// <summary>
            /// This is the only entry with a leading dot and in lower case, so it matches a
            /// file-name suffix exactly as written.
            /// </summary>
            public static readonly String GZIP = ".gz";

            public static readonly String BMP = "BMP";

            public static readonly String IS2 = "IS2";

            public static readonly String IRB = "IRB";

            public static readonly String JPG = "JPG";
                        
        }

        
        /// <summary>
        /// Each action and extra name is prefixed with "CommonConstants.", which keeps these values
        /// distinct from other string keys of the same kind.
        /// </summary>
        public static readonly String ACTION_WIFI_INSTRUMENT_CONNECTED = "CommonConstants.ACTION_WIFI_INSTRUMENT_CONNECTED";
        public static readonly String ACTION_WIFI_INSTRUMENT_DISCONNECTED = "CommonConstants.ACTION_WIFI_INSTRUMENT_DISCONNECTED";
        public static readonly String ACTION_WIFI_INSTRUMENT_READY = "CommonConstants.ACTION_WIFI_INSTRUMENT_READY";
        public static readonly String ACTION_DIFFERENT_ACCESS_POINT = "CommonConstants.ACTION_DIFFERENT_ACCESS_POINT";

        public static readonly String EXTRA_WIFI_INSTRUMENT_NAME = "CommonConstants.EXTRA_WIFI_INSTRUMENT_NAME";
        /// <summary>
        /// Property names must match the wire text exactly, including case; the set mixes camelCase
        /// (ipAddress, remoteControlAvailable) and snake_case (firmware_version) spellings.
        /// </summary>
        public static class JsonTokens
        {
            // Protocol tokens
            public const string IP_ADDRESS = "ipAddress";
            public const string USB_IP_ADDRESS_PREFIX = "usbipAddressPrefix";
            public const string PORT = "port";
            public const string FAMILY = "family";
            public const string MODELS = "models";
            public const string RESOURCE_PATHS = "resourcePaths";
            public const string NAME = "name";
            public const string REMOTE_CONTROL_AVAILABLE = "remoteControlAvailable";
            public const string LIVE_VIEW_AVAILABLE = "liveViewAvailable";
            public const string CAMERA_HARDWARE_CONFIG = "camera_hardware_config";
            public const string CAMERA_SERIAL_NUMBER = "camera_serial_number";
            public const string GEMINI_SERIAL_NUMBER = "gemini_serial_number";
            public const string AURORA_SERIAL_NUMBER = "aurora_serial_number";
            public const string ERROR = "error";
            public const string FIRMWARE_VERSION = "firmware_version";
            public const string ID = "id";
            public const string MODEL = "model";
            public const string REMAINING_MEMORY = "remaining_memory";
            public const string SERIAL = "serial";
            public const string PROTOCOL = "protocol";
            public const string CODE = "code";
            public const string MSG = "msg";

            /// <summary>
            /// These are const strings, so they can be used as switch labels when branching on a
            /// parsed property name.
            /// </summary>
            public const string BATTERY = "battery";
            public const string WALL = "wall";
            public const string WIFISSID = "wifi_ssid";
        }
    }
}
