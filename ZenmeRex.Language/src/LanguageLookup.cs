/*
 * Turns phrase keys into text in the chosen language and keeps the thread cultures in step with
 * that choice. Every lookup reads one shared LanguageLookupInternal, whose translator maps a
 * language code to a table of key-to-phrase entries. GetString serves the current UserLanguage
 * with an English fallback, while GetTranslation and FindInLanguage translate between languages
 * and resolve display text back to keys. Assigning UserLanguage calls SetCultureForThread, which
 * maps the code to a culture name and installs it on the calling thread and as the default for new
 * threads; OSCurrentUICulture maps a culture name the other way. CleanPhraseID and MakeIntoTagS
 * turn free text into key form, and keys are cased with a fixed English culture so that a Turkish
 * or other thread culture cannot change which table entry is found.
 */
using System.Collections.Generic;
using System.Globalization;
using System;
using System.Threading;
using ZenmeRex.Logger;

namespace ZenmeRex.Language
{
    /// <summary>
    /// The instance methods (FindInLanguage, both GetTranslation overloads, MakeIntoTag and
    /// GetMatchingLanguages) read only the static shared state. Any instance therefore gives the
    /// same results as any other, and the static members work without creating one.
    /// </summary>
    public class LanguageLookup
    {
        /// <summary>
        /// The single shared lookup loaded from this file name. Every static member of this class
        /// reads its phrase tables, language list and language names from this instance, so all
        /// callers see the same data.
        /// </summary>
        private static LanguageLookupInternal defaultInstance = new LanguageLookupInternal("FC-LanguageLookup.xml");

        /// <summary>
        /// Culture names matched exactly against the OS culture name, and returned when a language
        /// code is turned back into a culture.
        /// </summary>
        private const string cs_CZ = "cs-CZ";

        /// <summary>
        /// OSCurrentUICulture maps exactly this name to DE, and GetCultureNameByLanguageCode maps
        /// DE back to it, so German always round-trips through de-DE whatever German region the
        /// system uses.
        /// </summary>
        private const string de_DE = "de-DE";

        /// <summary>
        /// The only Spanish culture name that OSCurrentUICulture recognises, and the name ES is
        /// turned into when UserLanguage is set to it.
        /// </summary>
        private const string es_ES = "es-ES";

        /// <summary>
        /// Exact match for FI in OSCurrentUICulture, and FI's target in
        /// GetCultureNameByLanguageCode.
        /// </summary>
        private const string fi_FI = "fi-FI";

        /// <summary>
        /// Exact match for FR. The thread overload of SetCultureForThread does not use this
        /// constant; for the neutral "fr" it lets CreateSpecificCulture pick the region.
        /// </summary>
        private const string fr_FR = "fr-FR";

        /// <summary>
        /// Paired with IT in both directions of the code-to-culture mapping.
        /// </summary>
        private const string it_IT = "it-IT";

        /// <summary>
        /// Paired with JA in both directions of the code-to-culture mapping.
        /// </summary>
        private const string ja_JP = "ja-JP";

        /// <summary>
        /// Paired with KO in both directions of the code-to-culture mapping.
        /// </summary>
        private const string ko_KR = "ko-KR";

        /// <summary>
        /// Paired with PL in both directions of the code-to-culture mapping.
        /// </summary>
        private const string pl_PL = "pl-PL";

        private const string pt_BR = "pt-BR";

        /// <summary>
        /// The one Portuguese culture name that OSCurrentUICulture turns into PT, and the name PT
        /// maps back to, so choosing Portuguese formats numbers and dates as pt-PT.
        /// </summary>
        private const string pt_PT = "pt-PT";

        /// <summary>
        /// Paired with RU in both directions of the code-to-culture mapping.
        /// </summary>
        private const string ru_RU = "ru-RU";

        /// <summary>
        /// Paired with SV in both directions of the code-to-culture mapping.
        /// </summary>
        private const string sv_SE = "sv-SE";

        /// <summary>
        /// Once SetCultureForThread installs this culture, a plain ToUpper on the thread would turn
        /// "i" into a dotted capital I. That is why every key is cased with enCulture rather than
        /// the thread culture.
        /// </summary>
        private const string tr_TR = "tr-TR";

        /// <summary>
        /// Matched together with zh_CHS for Simplified Chinese, and returned by
        /// GetCultureNameByLanguageCode for ZH_CHS. The thread overload of SetCultureForThread also
        /// builds this culture when it is given the neutral "zh-CHS".
        /// </summary>
        private const string zh_CN = "zh-CN";

        /// <summary>
        /// Has the same text as the language code ZH_CHS, so this single value is both an OS
        /// culture name and a phrase-table key. OSCurrentUICulture returns this constant directly
        /// as the code.
        /// </summary>
        private const string zh_CHS = "zh-CHS";

        /// <summary>
        /// One of the three names that OSCurrentUICulture folds into the Traditional Chinese table.
        /// </summary>
        private const string zh_TW = "zh-TW";

        /// <summary>
        /// Also the fixed region that the thread overload of SetCultureForThread uses when it is
        /// given the neutral "zh-CHT".
        /// </summary>
        private const string zh_HK = "zh-HK";

        /// <summary>
        /// Same text as ZH_CHT, so OSCurrentUICulture can return it as the table key. The thread
        /// overload of SetCultureForThread compares the incoming name against it.
        /// </summary>
        private const string zh_CHT = "zh-CHT";

        /// <summary>
        /// Paired with NL in both directions of the code-to-culture mapping.
        /// </summary>
        private const string nl_NL = "nl-NL";

        /// <summary>
        /// Paired with HU in both directions of the code-to-culture mapping.
        /// </summary>
        private const string hu_HU = "hu-HU";

        /// <summary>
        /// Returned only for ZH_CHT by GetCultureNameByLanguageCode. It names a script without a
        /// region, unlike the other targets, and SetCultureForThread installs it as it is.
        /// </summary>
        private const string zh_Hant = "zh-Hant";

        /// <summary>
        /// The target of GetCultureNameByLanguageCode for EN and for any code it does not know. The
        /// formatted GetString also uses it as the fixed culture when it falls back to the English
        /// phrase.
        /// </summary>
        private const string en_US = "en-US";

        /// <summary>
        /// Phrase keys: each value is looked up, as given or upper-cased, in the phrase tables
        /// loaded from the XML file.
        /// </summary>
        public const string THIRTY_SECONDS = "THIRTY_SECONDS";

        /// <summary>
        /// CleanPhraseID("2nd") gives this same key, because a leading "2ND" is rewritten to
        /// "SECOND" and nothing follows it.
        /// </summary>
        public const string SECOND = "SECOND";

        public const string COLOR_ALARM = "COLOR_ALARM";

        public const string HALF_SECOND = "HALF_SECOND";

        public const string ALL_FRAMES = "ALL_FRAMES";

        public const string ISOTHERM = "ISOTHERM";

        public const string WHITEBLACK = "WHITEBLACK";

        public const string REDBLUE = "REDBLUE";

        public const string STANDARD = "STANDARD";

        public const string FILESPEC_FILTERSPEC_MKV = "FILESPEC_FILTERSPEC_MKV";

        public const string PALSCHEME_PHANTOM_SWVARIO = "PALSCHEME_PHANTOM_SWVARIO";

        public const string PALSCHEME_PHANTOM_SEPIA = "PALSCHEME_PHANTOM_SEPIA";

        public const string PALSCHEME_PHANTOM_MENTHOL = "PALSCHEME_PHANTOM_MENTHOL";

        public const string PALSCHEME_PHANTOM_FIRE = "PALSCHEME_PHANTOM_FIRE";

        public const string PALSCHEME_PHANTOM_BKRED = "PALSCHEME_PHANTOM_BKRED";

        public const string PALSCHEME_PHANTOM_STUF10 = "PALSCHEME_PHANTOM_STUF10";

        public const string PALSCHEME_PHANTOM_VVARIO = "PALSCHEME_PHANTOM_VVARIO";

        public const string PALSCHEME_PHANTOM_RAINBOW = "PALSCHEME_PHANTOM_RAINBOW";

        public const string PALSCHEME_PHANTOM_BLRED = "PALSCHEME_PHANTOM_BLRED";

        public const string AMBER_INVERTED = "AMBER_INVERTED";

        public const string AMBER = "AMBER";

        public const string PALSCHEME_PHANTOM_VIRON = "PALSCHEME_PHANTOM_VIRON";

        public const string HOT_METAL = "HOT_METAL";

        public const string HIGH_CONTRAST = "HIGH_CONTRAST";

        public const string BLUE_RED = "BLUE_RED";

        public const string PALSCHEME_GRAYSCALE_INVERTED = "PALSCHEME_GRAYSCALE_INVERTED";

        public const string PALSCHEME_GRAYSCALE = "PALSCHEME_GRAYSCALE";

        /// <summary>
        /// The key GetTranslation reaches on its last step when it is given "LANGUAGE_NAME". As a
        /// plain key it can also be passed straight to GetString.
        /// </summary>
        public const string LANGUAGE_NAME_TAG = "LANGUAGE_NAME_TAG";

        public const string APPLICATION = "APPLICATION";

        public const string HELP = "HELP";

        public const string ABOUT = "ABOUT";

        public const string MEASUREMENTS = "MEASUREMENTS";

        public const string TOOLS = "TOOLS";

        public const string UNKNOWN = "UNKNOWN";

        public const string DISCRETE_MEASUREMENT = "DISCRETE_MEASUREMENT";

        public const string IMAGE = "IMAGE";

        public const string VIDEO = "VIDEO";

        public const string THERMAL_IMAGE = "THERMAL_IMAGE";

        public const string SUPPORTED_TYPES = "SUPPORTED_TYPES";

        public const string FILE_OPEN = "FILE_OPEN";

        public const string SELECT_TOOL = "SELECT_TOOL";

        public const string DOWNLOAD = "DOWNLOAD";

        public const string DOWNLD = "DOWNLD";

        public const string IMPORT = "IMPORT";

        public const string ERROR_LOAD = "ERROR_LOAD";

        public const string ERROR_LOAD_MISSING = "ERROR_LOAD_MISSING";

        public const string EQUIPMENT = "EQUIPMENT";

        public const string ASSIGN_EQUIPMENT = "ASSIGN_EQUIPMENT";

        public const string WORK_ORDER = "WORK_ORDER";

        public const string NOTES = "NOTES";

        public const string EMAIL = "EMAIL";

        public const string PREVIEW_FILES = "PREVIEW_FILES";

        public const string MEASUREMENT_PREVIEW = "MEASUREMENT_PREVIEW";

        public const string LIST_VIEW = "LIST_VIEW";

        public const string THUMBS_VIEW = "THUMBS_VIEW";

        public const string PASSWORD = "PASSWORD";

        public const string SIGNIN = "SIGNIN";

        public const string FORGOT_PASSWORD = "FORGOT_PASSWORD";

        public const string CREATE_ACCOUNT = "CREATE_ACCOUNT";

        public const string SELECT_ALL = "SELECT_ALL";

        public const string CLOSE = "CLOSE";

        public const string CANCEL = "CANCEL";

        public const string NEXT = "NEXT";

        public const string WELCOME = "WELCOME";

        public const string LOGOUT = "LOGOUT";

        public const string CONFIRM_LOGOUT = "CONFIRM_LOGOUT";

        public const string CLEAR_CAMERA_MEMEORY = "CLEAR_CAMERA_MEMEORY";

        public const string CONFIRM_DELETE_FILES = "CONFIRM_DELETE_FILES";

        public const string FULL_NAME = "FULL_NAME";

        public const string ROLE = "ROLE";

        public const string COUNTRY = "COUNTRY";

        public const string CONFIRM_PASSWORD = "CONFIRM_PASSWORD";

        public const string EULA_DESCRIPTION = "EULA_DESCRIPTION";

        public const string EULA = "EULA";

        public const string PRIVACY_POLICY = "PRIVACY_POLICY";

        public const string SERVICES_AGREEMENT = "SERVICES_AGREEMENT";

        public const string END_USER_LICENCE = "END_USER_LICENCE";

        public const string AGREEMENT = "AGREEMENT";

        public const string AND = "AND";

        public const string CURRENT_PASSWORD = "CURRENT_PASSWORD";

        public const string NEW_PASSWORD = "NEW_PASSWORD";

        public const string CONFIRM_NEW_PASSWORD = "CONFIRM_NEW_PASSWORD";

        public const string PASSWORD_CHANGED_SUCCESSFULLY = "PASSWORD_CHANGED_SUCCESSFULLY";

        public const string USER_MENU = "USER_MENU";

        public const string EDIT_PROFILE = "EDIT_PROFILE";

        public const string CHANGE_PASSWORD = "CHANGE_PASSWORD";

        public const string SIGN_OUT = "SIGN_OUT";

        public const string SAVE = "SAVE";

        public const string NEWEST_TO_OLDEST = "NEWEST_TO_OLDEST";

        public const string OLDEST_TO_NEWEST = "OLDEST_TO_NEWEST";

        public const string EQUIPMENT_AZ = "EQUIPMENT_AZ";

        public const string EQUIPMENT_ZA = "EQUIPMENT_ZA";

        public const string WORK_ORDER_AZ = "WORK_ORDER_AZ";

        public const string WORK_ORDER_ZA = "WORK_ORDER_ZA";

        public const string ALL = "ALL";

        public const string MEASUREMENTS_ONLY = "MEASUREMENTS_ONLY";

        public const string THERMAL_IMAGES_ONLY = "THERMAL_IMAGES_ONLY";

        public const string UNASSIGNED_ONLY = "UNASSIGNED_ONLY";

        public const string TOOL_NOT_FOUND = "TOOL_NOT_FOUND";

        public const string FIND_TOOL_TIP = "FIND_TOOL_TIP";

        public const string AVAILABLE_TOOLS = "AVAILABLE_TOOLS";

        public const string FILTER = "FILTER";

        public const string SORT = "SORT";

        public const string SEARCH_HISTORY = "SEARCH_HISTORY";

        public const string SELECTED_MEASUREMENT = "SELECTED_MEASUREMENT";

        public const string SELECTED_MEASUREMENTS = "SELECTED_MEASUREMENTS";

        public const string SELECT_MEASUREMENTS = "SELECT_MEASUREMENTS";

        public const string DELETE = "DELETE";

        public const string DELETE_MEASUREMENTS = "DELETE_MEASUREMENTS";

        public const string INVALID_CREDENTIALS = "INVALID_CREDENTIALS";

        public const string REGISTER_TOOL = "REGISTER_TOOL";

        public const string ZENMEREX_MEASUREMENT = "ZENMEREX_MEASUREMENT";

        public const string PHONE_NUMBER = "PHONE_NUMBER";

        public const string ZENMEREX_MEASUREMENTS = "ZENMEREX_MEASUREMENTS";

        public const string ZENMEREX_THERMAL_IMAGE = "ZENMEREX_THERMAL_IMAGE";

        public const string ZENMEREX_THERMAL_IMAGES = "ZENMEREX_THERMAL_IMAGES";

        public const string EMAIL_MEASUREMENTS = "EMAIL_MEASUREMENTS";

        public const string SELECTED_THERMAL_IMAGE = "SELECTED_THERMAL_IMAGE";

        public const string SELECTED_THERMAL_IMAGES = "SELECTED_THERMAL_IMAGES";

        public const string INCLUDE_TEMPERATURE_SCALE = "INCLUDE_TEMPERATURE_SCALE";

        public const string FILES_WILL_BE_ATTACHED_TO_A_NEW_EMAIL_MESSAGE_IN_DEFAULT_MAIL_PROGRAM = "FILES_WILL_BE_ATTACHED_TO_A_NEW_EMAIL_MESSAGE_IN_DEFAULT_MAIL_PROGRAM";

        public const string CONTINUE = "CONTINUE";

        public const string SEND_A_COPY_TO_MY_EMAIL = "SEND_A_COPY_TO_MY_EMAIL";

        public const string SENT_USING_ZENMEREX = "SENT_USING_ZENMEREX";

        public const string ERROR_INVALID_EMAIL = "ERROR_INVALID_EMAIL";

        public const string ERROR_INVALID_PHONE_NUMBER = "ERROR_INVALID_PHONE_NUMBER";

        public const string BACK = "BACK";

        public const string DOWNLOAD_NEW = "DOWNLOAD_NEW";

        public const string DOWNLOAD_ALL = "DOWNLOAD_ALL";

        public const string DELETE_ALL = "DELETE_ALL";

        public const string SELECT_FILES = "SELECT_FILES";

        public const string SELECT_TOOL_ACTION = "SELECT_TOOL_ACTION";

        public const string DELETE_CONFIRMATION = "DELETE_CONFIRMATION";

        public const string TEXT_NOTES = "TEXT_NOTES";

        public const string VOICE_NOTES = "VOICE_NOTES";

        public const string CONFIRM_DELETE_MEASUREMENT = "CONFIRM_DELETE_MEASUREMENT";

        public const string ERROR_REQUIRED_FIELD = "ERROR_REQUIRED_FIELD";

        public const string ERROR_PASSWORD_TOO_SHORT = "ERROR_PASSWORD_TOO_SHORT";

        public const string ERROR_PASSWORDS_MUST_MATCH = "ERROR_PASSWORDS_MUST_MATCH";

        public const string ERROR_OCCURRED = "ERROR_OCCURRED";

        public const string ERROR_REGISTRATION_NOT_SUCCESSFUL = "ERROR_REGISTRATION_NOT_SUCCESSFUL";

        public const string A_USER_WITH_THIS_EMAIL_ALREADY_EXISTS = "A_USER_WITH_THIS_EMAIL_ALREADY_EXISTS";

        public const string UNABLE_TO_CONNECT_TO_THE_SERVER = "UNABLE_TO_CONNECT_TO_THE_SERVER";

        public const string OFFLINE_MESSAGE = "OFFLINE_MESSAGE";

        public const string ERROR_LOGIN_NOT_SUCCESSFUL = "ERROR_LOGIN_NOT_SUCCESSFUL";

        public const string ERROR_REGISTRATION_CHANGE_PASSWORD_NOT_SUCCESSFUL = "ERROR_REGISTRATION_CHANGE_PASSWORD_NOT_SUCCESSFUL";

        public const string ERROR_EDIT_PROFILE_NOT_SUCCESSFUL = "ERROR_EDIT_PROFILE_NOT_SUCCESSFUL";

        public const string REQUIRED = "REQUIRED";

        public const string PASSWORD_INCORRECT = "PASSWORD_INCORRECT";

        public const string COUNT_SELECTED_THERMAL_IMAGE = "COUNT_SELECTED_THERMAL_IMAGE";

        public const string THERMALIMAGE = "THERMALIMAGE";

        public const string COUNT_SELECTED_THERMAL_IMAGES = "COUNT_SELECTED_THERMAL_IMAGES";

        public const string SEND_JPG_FILE = "SEND_JPG_FILE";

        public const string SEND_IS2_FILE = "SEND_IS2_FILE";

        public const string SEND_JPG_FILES = "SEND_JPG_FILES";

        public const string SEND_IS2_FILES = "SEND_IS2_FILES";

        public const string ERROR_TOO_LONG = "ERROR_TOO_LONG";

        public const string DATA_TOO_LONG = "DATA_TOO_LONG";

        public const string MEASUREMENT_DETAILS = "MEASUREMENT_DETAILS";

        public const string EDIT = "EDIT";

        public const string SYNCING_ITEMS = "SYNCING_ITEMS";

        public const string SYNCING_ITEM = "SYNCING_ITEM";

        public const string ALL_DATA_SYNCED = "ALL_DATA_SYNCED";

        public const string INTERNET_UNAVAILABLE = "INTERNET_UNAVAILABLE";

        public const string LAST_SYNC_TIME = "LAST_SYNC_TIME";

        public const string SYNC_CONFLICTS = "SYNC_CONFLICTS";

        public const string SYNC_CONFLICT = "SYNC_CONFLICT";

        public const string CONFIRM_IMPORT_FROM_SMARTVIEW = "CONFIRM_IMPORT_FROM_SMARTVIEW";

        public const string IMPORT_RESULT_INFO = "IMPORT_RESULT_INFO";

        public const string IMPORT_STATUS = "IMPORT_STATUS";

        public const string IMPORT_FAILED = "IMPORT_FAILED";

        public const string IMPORT_FAILED_IRB = "IMPORT_FAILED_IRB";

        public const string VOICE_AND_TEXT_NOTES = "VOICE_AND_TEXT_NOTES";

        public const string RESOLVE = "RESOLVE";

        public const string KEEP_BOTH = "KEEP_BOTH";

        public const string SKIP = "SKIP";

        public const string SYNC_AND_REPLACE = "SYNC_AND_REPLACE";

        public const string SYNC_AND_REPLACE_QUESTION = "SYNC_AND_REPLACE_QUESTION";

        public const string LOCAL_COPY = "LOCAL_COPY";

        public const string CLOUD_COPY = "CLOUD_COPY";

        public const string SYNC_MODIFIED_AT = "SYNC_MODIFIED_AT";

        public const string SYNC_UPDATES_IN_CONFLICT_WITH_CLOUD = "SYNC_UPDATES_IN_CONFLICT_WITH_CLOUD";

        public const string SYNC_CONFLICTS_TITLE = "SYNC_CONFLICTS_TITLE";

        public const string DO_THIS_FOR_THE_NEXT_CONFLICTS = "DO_THIS_FOR_THE_NEXT_CONFLICTS";

        public const string DO_THIS_FOR_THE_NEXT_CONFLICT = "DO_THIS_FOR_THE_NEXT_CONFLICT";

        public const string ZENMEREX_DESKTOP_SETTINGS = "ZENMEREX_DESKTOP_SETTINGS";

        public const string LOCAL_FILE_SAVING_LOCATION = "LOCAL_FILE_SAVING_LOCATION";

        public const string TEMPERATURE_UNIT = "TEMPERATURE_UNIT";

        public const string FAHRENHEIT = "FAHRENHEIT";

        public const string KELVIN = "KELVIN";

        public const string CELSIUS = "CELSIUS";

        public const string BROWSE = "BROWSE";

        public const string CHECK_FOR_SOFTWARE_UPDATES = "CHECK_FOR_SOFTWARE_UPDATES";

        public const string CHECK_NOW = "CHECK_NOW";

        public const string DAILY = "DAILY";

        public const string WEEKLY = "WEEKLY";

        public const string MONTHLY = "MONTHLY";

        public const string FILE = "FILE";

        public const string OPEN_ZENMEREX_WEBSITE = "OPEN_ZENMEREX_WEBSITE";

        public const string CONFIRM_DELETE_SELECTED_MEASUREMENT = "CONFIRM_DELETE_SELECTED_MEASUREMENT";

        public const string CONFIRM_DELETE_SELECTED_MEASUREMENTS = "CONFIRM_DELETE_SELECTED_MEASUREMENTS";

        public const string OK = "OK";

        public const string YES = "YES";

        public const string NO = "NO";

        public const string CREATE = "CREATE";

        public const string USER_MANUAL = "USER_MANUAL";

        public const string CHECK_FOR_UPDATES = "CHECK_FOR_UPDATES";

        public const string ZENMEREX_UPDATE = "ZENMEREX_UPDATE";

        public const string CHECKING_FOR_UPDATES = "CHECKING_FOR_UPDATES";

        public const string DOWNLOADING_UPDATE = "DOWNLOADING_UPDATE";

        public const string DOWNLOAD_SUCCESS = "DOWNLOAD_SUCCESS";

        public const string INSTALL_NOW = "INSTALL_NOW";

        public const string INSTALL = "INSTALL";

        public const string UP_TO_DATE = "UP_TO_DATE";

        public const string UNABLE_CHECK_UPDATES = "UNABLE_CHECK_UPDATES";

        public const string ERROR_CHECKING_UPDATES = "ERROR_CHECKING_UPDATES";

        public const string ERROR_PASSWORD_TOO_LONG = "ERROR_PASSWORD_TOO_LONG";

        public const string ERROR_CURRENT_PASSWORD_REQUIRED_FIELD = "ERROR_CURRENT_PASSWORD_REQUIRED_FIELD";

        public const string ERROR_NEW_PASSWORD_REQUIRED_FIELD = "ERROR_NEW_PASSWORD_REQUIRED_FIELD";

        public const string ERROR_CONFIRM_PASSWORD_REQUIRED_FIELD = "ERROR_CONFIRM_PASSWORD_REQUIRED_FIELD";

        public const string ERROR_FULL_NAME_REQUIRED_FIELD = "ERROR_FULL_NAME_REQUIRED_FIELD";

        public const string ERROR_EMAIL_REQUIRED_FIELD = "ERROR_EMAIL_REQUIRED_FIELD";

        public const string ERROR_PASSWORD_REQUIRED_FIELD = "ERROR_PASSWORD_REQUIRED_FIELD";

        public const string FILE_NAME = "FILE_NAME";

        /// <summary>
        /// A separate key from FILE_NAME. CleanPhraseID("File name") gives FILE_NAME, while
        /// "Filename" gives this one, so the two spellings never share an entry.
        /// </summary>
        public const string FILENAME = "FILENAME";

        public const string MODIFIED_DATE = "MODIFIED_DATE";

        public const string PRESS_CONNECT = "PRESS_CONNECT";

        public const string ZENMEREX_TOOLS = "ZENMEREX_TOOLS";

        public const string TOOL_CONNECTION_HELP = "TOOL_CONNECTION_HELP";

        public const string DOWNLOADING_MEASUREMENTS = "DOWNLOADING_MEASUREMENTS";

        public const string NEW_VERSION_MSG = "NEW_VERSION_MSG";

        public const string DOWNLOAD_IN_PROGRESS = "DOWNLOAD_IN_PROGRESS";

        public const string DOWNLOAD_PROGRESS = "DOWNLOAD_PROGRESS";

        public const string CANT_CLOSE_APP_BECAUSE_DOWNLOAD_IN_PROGRESS = "CANT_CLOSE_APP_BECAUSE_DOWNLOAD_IN_PROGRESS";

        public const string CANT_LOG_OUT_BECAUSE_DOWNLOAD_IN_PROGRESS = "CANT_LOG_OUT_BECAUSE_DOWNLOAD_IN_PROGRESS";

        public const string DOWNLOAD_FAILED = "DOWNLOAD_FAILED";

        public const string DOWNLOAD_FAILED_LIST_FILES = "DOWNLOAD_FAILED_LIST_FILES";

        public const string IMPORT_FAILED_LIST_FILES = "IMPORT_FAILED_LIST_FILES";

        public const string IMPORT_FAILED_SUMMARY = "IMPORT_FAILED_SUMMARY";

        public const string IMPORT_FAILED_CONVERSION_IRB_IS2_LIST_FILES = "IMPORT_FAILED_CONVERSION_IRB_IS2_LIST_FILES";

        public const string IMPORT_FAILED_FILES_DO_NOT_EXIST_LIST_FILES = "IMPORT_FAILED_FILES_DO_NOT_EXIST_LIST_FILES";

        public const string IMPORT_FAILED_FILES_CORRUPTED = "IMPORT_FAILED_FILES_CORRUPTED";

        public const string CANCEL_DOWNLOAD = "CANCEL_DOWNLOAD";

        public const string CONNECTED_TOOLS = "CONNECTED_TOOLS";

        public const string CONNECT = "CONNECT";

        public const string DISCONNECT = "DISCONNECT";

        public const string CLEAR_MEMORY = "CLEAR_MEMORY";

        public const string VIEW_MANUAL = "VIEW_MANUAL";

        public const string HIDDEN_NETWORK = "HIDDEN_NETWORK";

        public const string GET_CONNECTED = "GET_CONNECTED";

        public const string CONNECT_WITH_THERMAL_IMAGER = "CONNECT_WITH_THERMAL_IMAGER";

        public const string CONNECT_WITH_SELMETRA_MODULE = "CONNECT_WITH_SELMETRA_MODULE";

        public const string WIRED_CONNECTION = "WIRED_CONNECTION";

        public const string RECOMMENDED = "RECOMMENDED";

        public const string USB_PAR = "USB_PAR";

        public const string WIFI_CONNECTION = "WIFI_CONNECTION";

        public const string HOTSPOT_MODE = "HOTSPOT_MODE";

        public const string INFRASTRUCTURE_MODE = "INFRASTRUCTURE_MODE";

        public const string NEW_THERMAL_IMAGER = "NEW_THERMAL_IMAGER";

        public const string ACTIVATE_WIRELESS_RADIOS = "ACTIVATE_WIRELESS_RADIOS";

        public const string LEARN_MORE = "LEARN_MORE";

        public const string WIRED_CONNECTION_USB = "WIRED_CONNECTION_USB";

        public const string BLUETOOTH = "BLUETOOTH";

        public const string TOOLS_IN_RANGE_DESRIPTION = "TOOLS_IN_RANGE_DESRIPTION";

        public const string SERIAL_NUMBER_SN = "SERIAL_NUMBER_SN";

        public const string COPYRIGHT_SELMETRA_ADDRESS = "COPYRIGHT_SELMETRA_ADDRESS";

        public const string ERROR_CODE_REQUIRED_FIELD = "ERROR_CODE_REQUIRED_FIELD";

        public const string ERROR_INVALID_CODE = "ERROR_INVALID_CODE";

        public const string ERROR_ACTIVATE_NOT_SUCCESSFUL = "ERROR_ACTIVATE_NOT_SUCCESSFUL";

        public const string ACTIVATE_TOOL = "ACTIVATE_TOOL";

        public const string AUTH_CODE = "AUTH_CODE";

        public const string SUBMIT = "SUBMIT";

        public const string MEASUREMENT_ALREADY_EXISTS = "MEASUREMENT_ALREADY_EXISTS";

        public const string DOWNLOAD_ERROR = "DOWNLOAD_ERROR";

        public const string DO_THIS_FOR_ALL_ERRORS = "DO_THIS_FOR_ALL_ERRORS";

        public const string IMPORT_TOOLTIP = "IMPORT_TOOLTIP";

        public const string WIFI = "WIFI";

        public const string BLUETOOTH_CLASSIC = "BLUETOOTH_CLASSIC";

        public const string BLUETOOTH_LOW_ENERGY = "BLUETOOTH_LOW_ENERGY";

        public const string CNX = "CNX";

        public const string SUCCESS_RADIO_ACTIVATED = "SUCCESS_RADIO_ACTIVATED";

        public const string CURRENT_RADIO_NUMBER = "CURRENT_RADIO_NUMBER";

        public const string ACTIVATE_WIRELESS_RADIO = "ACTIVATE_WIRELESS_RADIO";

        public const string RADIO = "RADIO";

        public const string SKIP_RADIO = "SKIP_RADIO";

        public const string GET_AUTHORIZATION_CODE = "GET_AUTHORIZATION_CODE";

        public const string USE_CABLE_TO_CONNECT_TI_TO_PC = "USE_CABLE_TO_CONNECT_TI_TO_PC";

        public const string TI_IN_CONNECTED_TOOLS = "TI_IN_CONNECTED_TOOLS";

        public const string USE_CABLE_TO_CONNECT = "USE_CABLE_TO_CONNECT";

        public const string ACTIVATE_RADIOS_BUTTON_DISPLAYED = "ACTIVATE_RADIOS_BUTTON_DISPLAYED";

        public const string TYPE_REGISTRATION_INFO = "TYPE_REGISTRATION_INFO";

        public const string ENTER_PASSPHRASE = "ENTER_PASSPHRASE";

        public const string ENABLE_HOTSPOT = "ENABLE_HOTSPOT";

        public const string SEARCH_CAMERA = "SEARCH_CAMERA";

        public const string CONNECT_SSID = "CONNECT_SSID";

        public const string CAMERA_IN_CONNECTED_TOOLS = "CAMERA_IN_CONNECTED_TOOLS";

        public const string ENABLE_INFRASTRUCTURE_WIFI = "ENABLE_INFRASTRUCTURE_WIFI";

        public const string CAMERA_BEGINS_SCAN = "CAMERA_BEGINS_SCAN";

        public const string SELECT_SSID = "SELECT_SSID";

        public const string DOWNLOAD_FROM_TOOL = "DOWNLOAD_FROM_TOOL";

        public const string SELMETRA_PREFIX = "SELMETRA_PREFIX";

        public const string UNABLE_TO_CONNECT = "UNABLE_TO_CONNECT";

        public const string NONE = "NONE";

        public const string BLENDING_LEVEL_FULL_INFRARED = "BLENDING_LEVEL_FULL_INFRARED";

        public const string BLENDING_LEVEL_FULL_VISIBLE = "BLENDING_LEVEL_FULL_VISIBLE";

        public const string ZOOM_LEVEL = "ZOOM_LEVEL";

        /// <summary>
        /// These three values end with a space, and that space is part of the key.
        /// </summary>
        public const string UNIT_SYMBOL_C = "UNIT_SYMBOL_C ";

        /// <summary>
        /// GetString upper-cases the id but never trims it, so the trailing space reaches the
        /// dictionary lookup intact. Passing the key through CleanPhraseID or MakeIntoTagS would
        /// remove the space and look up a different entry.
        /// </summary>
        public const string UNIT_SYMBOL_F = "UNIT_SYMBOL_F ";

        /// <summary>
        /// Like the other two unit symbols, the table must hold the key with its trailing space for
        /// either the user-language or the English step of GetString to find it.
        /// </summary>
        public const string UNIT_SYMBOL_K = "UNIT_SYMBOL_K ";

        public const string EMISSIVITY = "EMISSIVITY";

        public const string BACKGROUND_TEMPERATURE = "BACKGROUND_TEMPERATURE";

        public const string AVERAGE_TEMPERATURE = "AVERAGE_TEMPERATURE";

        public const string TRANSMISSION = "TRANSMISSION";

        public const string CAMERA_MODEL = "CAMERA_MODEL";

        public const string CAMERA_SERIAL_NUMBER = "CAMERA_SERIAL_NUMBER";

        public const string CAMERA_MANUFACTURER = "CAMERA_MANUFACTURER";

        public const string SELMETRA_CORPORATION = "SELMETRA_CORPORATION";

        public const string CAMERA_MEMORY_EMPTY = "CAMERA_MEMORY_EMPTY";

        public const string ALARM_ABOVE_THRESHOLD = "ALARM_ABOVE_THRESHOLD";

        public const string ALARM_BELOW_THRESHOLD = "ALARM_BELOW_THRESHOLD";

        public const string ALARM_INSIDE_RANGE = "ALARM_INSIDE_RANGE";

        public const string ALARM_OUTSIDE_RANGE = "ALARM_OUTSIDE_RANGE";

        public const string MARKERS = "MARKERS";

        public const string TOOLTIP_SELECT_MARKERS = "TOOLTIP_SELECT_MARKERS";

        public const string TOOLTIP_DRAW_POINT_MARKERS = "TOOLTIP_DRAW_POINT_MARKERS";

        public const string TOOLTIP_DRAW_LINE_MARKERS = "TOOLTIP_DRAW_LINE_MARKERS";

        public const string TOOLTIP_DRAW_RECTANGLE_MARKERS = "TOOLTIP_DRAW_RECTANGLE_MARKERS";

        public const string TOOLTIP_DRAW_ELLIPSE_MARKERS = "TOOLTIP_DRAW_ELLIPSE_MARKERS";

        public const string TOOLTIP_DRAW_POLYGON_MARKERS = "TOOLTIP_DRAW_POLYGON_MARKERS";

        public const string ADD_NEW_MARKER = "ADD_NEW_MARKER";

        /// <summary>
        /// Language codes that are keys of the phrase tables. The Chinese ones carry the script
        /// suffix because one table serves several regions.
        /// </summary>
        public const string CS = "cs"; // Czech

        /// <summary>
        /// OSCurrentUICulture returns this code only for the exact name de-DE. Going the other way,
        /// GetCultureNameByLanguageCode turns it into de-DE, so a de-AT system that picks German
        /// ends up formatting as de-DE.
        /// </summary>
        public const string DE = "de"; // German

        /// <summary>
        /// The table every fallback reads: the last step of GetTranslationStatic, the second step
        /// of GetString and the reverse lookups in GetTranslation. Both enCulture.Name and the
        /// initial _languageId have this same text, so GetString's English fallback lands on this
        /// table.
        /// </summary>
        public const string EN = "en"; // English

        /// <summary>
        /// Reached from es-ES only, and turned back into es-ES when UserLanguage is set to it.
        /// </summary>
        public const string ES = "es"; // Spanish

        /// <summary>
        /// Reached from fi-FI only, and turned back into fi-FI when UserLanguage is set to it.
        /// </summary>
        public const string FI = "fi"; // Finnish

        /// <summary>
        /// Reached from fr-FR only, and turned back into fr-FR when UserLanguage is set to it.
        /// </summary>
        public const string FR = "fr"; // French

        /// <summary>
        /// Reached from it-IT only, and turned back into it-IT when UserLanguage is set to it.
        /// </summary>
        public const string IT = "it"; // Italian

        /// <summary>
        /// Reached from ja-JP only, and turned back into ja-JP when UserLanguage is set to it.
        /// </summary>
        public const string JA = "ja"; // Japanese

        /// <summary>
        /// Reached from ko-KR only, and turned back into ko-KR when UserLanguage is set to it.
        /// </summary>
        public const string KO = "ko"; // Korean

        /// <summary>
        /// Reached from pl-PL only, and turned back into pl-PL when UserLanguage is set to it.
        /// </summary>
        public const string PL = "pl"; // Polish

        /// <summary>
        /// Reached from pt-PT only. A pt-BR system does not reach this code and is given English by
        /// OSCurrentUICulture.
        /// </summary>
        public const string PT = "pt"; // Portuguese

        /// <summary>
        /// Reached from ru-RU only, and turned back into ru-RU when UserLanguage is set to it.
        /// </summary>
        public const string RU = "ru"; // Russian

        /// <summary>
        /// Reached from sv-SE only, and turned back into sv-SE when UserLanguage is set to it.
        /// </summary>
        public const string SV = "sv"; // Swedish

        /// <summary>
        /// Reached from tr-TR only. Setting UserLanguage to it installs tr-TR, the culture whose
        /// casing rules enCulture is kept away from.
        /// </summary>
        public const string TR = "tr"; // Turkish

        /// <summary>
        /// Mapped to zh-CN by GetCultureNameByLanguageCode, so choosing this table installs a
        /// region-specific Simplified Chinese culture rather than the neutral name.
        /// </summary>
        public const string ZH_CHS = "zh-CHS"; // Simplified Chinese for China

        /// <summary>
        /// GetTranslationStatic also accepts the shorter "CHT" for this table.
        /// GetCultureNameByLanguageCode maps this code to zh-Hant.
        /// </summary>
        public const string ZH_CHT = "zh-CHT"; // Traditional Chinese for Taiwan, Hong Kong

        /// <summary>
        /// Reached from nl-NL only, and turned back into nl-NL when UserLanguage is set to it.
        /// </summary>
        public const string NL = "nl"; //Dutch      

        /// <summary>
        /// Reached from hu-HU only, and turned back into hu-HU when UserLanguage is set to it.
        /// </summary>
        public const string HU = "hu"; //Hungarian

        /// <summary>
        /// Phrase keys resume here. The codes just above name phrase tables, not phrases.
        /// </summary>
        public const string DELETE_MARKER = "DELETE_MARKER";

        public const string BATCH_THERMAL_EDITOR = "BATCH_THERMAL_EDITOR";

        public const string ENABLE_ULTRA_CONTRAST_MODE = "ENABLE_ULTRA_CONTRAST_MODE";

        public const string DISPLAY_MARKERS = "DISPLAY_MARKERS";

        public const string BATCH_EDITING_MULTIPLE_IMAGES = "BATCH_EDITING_MULTIPLE_IMAGES";

        public const string BATCH_EDITING_FILE_NOTEXISTS = "BATCH_EDITING_FILE_NOTEXISTS";

        public const string BATCH_EDITING_CLOSE_WINDOW = "BATCH_EDITING_CLOSE_WINDOW";

        public const string PAGE_NAME = "PAGE_NAME";

        public const string NEW_PAGE_OPTIONS = "NEW_PAGE_OPTIONS";

        public const string FEATURE = "FEATURE";

        public const string THERMAL_IMAGE_REPORT = "THERMAL_IMAGE_REPORT";

        public const string PREVIEW = "PREVIEW";

        public const string LAYOUT_OPTIONS = "LAYOUT_OPTIONS";

        public const string PAGE_SETUP = "PAGE_SETUP";

        public const string COVER_PAGE = "COVER_PAGE";

        public const string TABLE_OF_CONTENTS = "TABLE_OF_CONTENTS";

        public const string REPORT_SUMMARY = "REPORT_SUMMARY";

        public const string MEASUREMENT_OPTIONS = "MEASUREMENT_OPTIONS";

        public const string BASIC_INFO = "BASIC_INFO";

        public const string IMAGE_INFO = "IMAGE_INFO";

        public const string MARKER_NAME = "MARKER_NAME";

        public const string MARKER_INFO = "MARKER_INFO";

        public const string COMMENTS_AND_NOTES = "COMMENTS_AND_NOTES";

        public const string PALLETES_AND_TEMPERATURE_SCALE = "PALLETES_AND_TEMPERATURE_SCALE";

        public const string VISIBLE_LIGHT_REFERENCE_IMAGES = "VISIBLE_LIGHT_REFERENCE_IMAGES";

        public const string MARKER_INFO_TABLE = "MARKER_INFO_TABLE";

        public const string IMAGE_INFO_TABLE = "IMAGE_INFO_TABLE";

        /// <summary>
        /// Matches what CleanPhraseID makes of "Selected measurement(s)": the brackets become
        /// underscores, giving "SELECTED_MEASUREMENT_S_", and the trailing underscore is trimmed.
        /// </summary>
        public const string SELECTED_MEASUREMENT_S = "SELECTED_MEASUREMENT_S";

        public const string HEADER = "HEADER";

        public const string FOOTER_LEFT = "FOOTER_LEFT";

        public const string FOOTER_RIGHT = "FOOTER_RIGHT";

        public const string PAGE_SIZE = "PAGE_SIZE";

        public const string COMPANY_INFO = "COMPANY_INFO";

        public const string COMPANY_NAME = "COMPANY_NAME";

        public const string COMPANY_INFO_ADDRESS = "COMPANY_INFO_ADDRESS";

        public const string COMPANY_LOGO = "COMPANY_LOGO";

        public const string UPLOAD_IMAGE = "UPLOAD_IMAGE";

        public const string EDIT_IMAGE = "EDIT_IMAGE";

        public const string DELETE_IMAGE = "DELETE_IMAGE";

        public const string SAVE_COMPANY_INFO_DEFAULT = "SAVE_COMPANY_INFO_DEFAULT";

        public const string REPORT_CONTENT = "REPORT_CONTENT";

        public const string REPORT_TITLE = "REPORT_TITLE";

        public const string SUBTITLE = "SUBTITLE";

        /// <summary>
        /// CleanPhraseID("Additional info (140 characters)") yields this key. The space and "("
        /// form "__", which one pass reduces to "_", and the trailing ")" underscore is trimmed.
        /// </summary>
        public const string ADDITIONAL_INFO_140_CHARACTERS = "ADDITIONAL_INFO_140_CHARACTERS";

        public const string COVER_PAGE_FOOTER = "COVER_PAGE_FOOTER";

        public const string TITLE = "TITLE";

        public const string SUMMARY = "SUMMARY";

        public const string INCLUDE = "INCLUDE";

        public const string MAXIMUM = "MAXIMUM";

        public const string MINIMUM = "MINIMUM";

        public const string AVERAGE = "AVERAGE";

        public const string STANDARD_DEVIATION = "STANDARD_DEVIATION";

        public const string DRAGDROP_REORDER_MEASUREMENTS = "DRAGDROP_REORDER_MEASUREMENTS";

        public const string ADD_MEASUREMENTS = "ADD_MEASUREMENTS";

        public const string THERMAL_IMAGE_REPORT_SETTING = "THERMAL_IMAGE_REPORT_SETTING";

        public const string THERMAL_IMAGES = "THERMAL_IMAGES";

        public const string BACKGROUND = "BACKGROUND";

        public const string STD_DEV = "STD_DEV";

        public const string LABEL_PLACEMENT = "LABEL_PLACEMENT";

        /// <summary>
        /// The value has a space and lower-case letters. GetString looks up "CREATED BY" in the
        /// user's table and then "Created By" exactly in English, whereas CleanPhraseID of the same
        /// text would give "CREATED_BY", a different key.
        /// </summary>
        public const string CREATED_BY = "Created By";

        public const string CREATED_DATE = "CREATED_DATE";

        public const string FOOTER_TYPE = "FOOTER_TYPE";

        public const string CUSTOM_TEXT = "CUSTOM_TEXT";

        public const string NO_AUDIO_PLAYBACK_DEVICE_AVAILABLE = "NO_AUDIO_PLAYBACK_DEVICE_AVAILABLE";

        public const string DELETE_DOWNLOADED_FILES = "DELETE_DOWNLOADED_FILES";

        public const string PROMPT_ARE_YOU_SURE_YOU_WANT_TO_DELETE_VOICE_ANNOTATION = "PROMPT_ARE_YOU_SURE_YOU_WANT_TO_DELETE_VOICE_ANNOTATION";

        public const string BASIC = "BASIC";

        public const string ADVANCED_THERMAL = "ADVANCED_THERMAL";

        public const string BASIC_THERMAL = "BASIC_THERMAL";

        public const string BASIC_THERMAL_IMAGING = "BASIC_THERMAL_IMAGING";

        public const string DEFAULT_THERMAL = "DEFAULT_THERMAL";

        public const string AMBIENT_AIR_TEMP = "AMBIENT_AIR_TEMP";

        public const string AREA = "AREA";

        public const string CAMERA = "CAMERA";

        public const string DESCRIPTION = "DESCRIPTION";

        public const string DEW_POINT_INSIDE = "DEW_POINT_INSIDE";

        public const string EMISSIVITY_COLON = "EMISSIVITY_COLON";

        public const string EQUIPMENT_NAME = "EQUIPMENT_NAME";

        public const string EXCEPTION_TEMPERATURE = "EXCEPTION_TEMPERATURE";

        public const string INDOOR_AIR_TEMPERATURE = "INDOOR_AIR_TEMPERATURE";

        public const string INDOOR_RELATIVE_HUMIDITY = "INDOOR_RELATIVE_HUMIDITY";

        public const string INSPECTION_DATE = "INSPECTION_DATE";

        public const string LOAD_PERCENT = "LOAD_PERCENT";

        public const string MAX_RATED_LOAD = "MAX_RATED_LOAD";

        public const string OUTDOOR_RELATIVE_HUMIDITY = "OUTDOOR_RELATIVE_HUMIDITY";

        public const string OUTDOOR_AIR_TEMPERATURE = "OUTDOOR_AIR_TEMPERATURE";

        public const string POTENTIAL_PROBLEM = "POTENTIAL_PROBLEM";

        public const string PROBLEM = "PROBLEM";

        public const string RECOMMENDED_ACTION = "RECOMMENDED_ACTION";

        public const string REFLECTED_TEMPERATURE = "REFLECTED_TEMPERATURE";

        public const string REPAIR_PRIORITY = "REPAIR_PRIORITY";

        public const string WEATHER_CONDITIONS = "WEATHER_CONDITIONS";

        public const string WIND_SPEED = "WIND_SPEED";

        /// <summary>
        /// Its own key, separate from BACKGROUND_TEMPERATURE; the tables need an entry under each
        /// spelling for both to resolve.
        /// </summary>
        public const string BACKGROUNG_TEMPERATURE = "BACKGROUNG_TEMPERATURE";

        public const string CALIBRATION_RANGE = "CALIBRATION_RANGE";

        public const string IMAGE_RANGE = "IMAGE_RANGE";

        public const string IR_SENSOR_SIZE = "IR_SENSOR_SIZE";

        public const string DSP_VERSION = "DSP_VERSION";

        public const string OCA_VERSION = "OCA_VERSION";

        public const string LENS_DESCRIPTION = "LENS_DESCRIPTION";

        public const string LENS_SERIAL_NUMBER = "LENS_SERIAL_NUMBER";

        public const string IMAGE_TIME = "IMAGE_TIME";

        public const string FILE_LOCATION = "FILE_LOCATION";

        public const string FILE_RESOLUTION = "FILE_RESOLUTION";

        public const string GPS_INFORMATION = "GPS_INFORMATION";

        public const string AIR_TEMPERATURE_ADJUSTMENT = "AIR_TEMPERATURE_ADJUSTMENT";

        public const string HUMIDITY_ADJUSTMENT = "HUMIDITY_ADJUSTMENT";

        public const string COMPASS_INFORMATION = "COMPASS_INFORMATION";

        public const string SEVERITY = "SEVERITY";

        public const string REPORTS = "REPORTS";

        public const string SHOW_MY_REPORTS_ONLY = "SHOW_MY_REPORTS_ONLY";

        public const string GROUP_ACTIONS = "GROUP_ACTIONS";

        public const string CREATE_REPORT = "CREATE_REPORT";

        public const string BASIC_THERMAL_REPORT = "BASIC_THERMAL_REPORT";

        public const string TITLE_SUBTITLE = "TITLE_SUBTITLE";

        public const string REPORT_TYPE = "REPORT_TYPE";

        public const string LAST_MODIFIED = "LAST_MODIFIED";

        public const string MODIFIED_BY = "MODIFIED_BY";

        public const string COVERPAGE_TITLE = "COVERPAGE_TITLE";

        public const string IRANALYSIS_OPTIMIZE = "IRANALYSIS_OPTIMIZE";

        public const string IRANALYSIS_ANALYZE = "IRANALYSIS_ANALYZE";

        public const string IRANALYSIS_IMAGEINFO = "IRANALYSIS_IMAGEINFO";

        public const string REPORTSETTING = "REPORTSETTING";

        public const string FEATURES = "FEATURES";

        public const string OPTIMIZE = "OPTIMIZE";

        public const string ANALYZE = "ANALYZE";

        public const string SHOW_ALL_MARKERS = "SHOW_ALL_MARKERS";

        public const string IMAGE_TAKEN = "IMAGE_TAKEN";

        public const string COMPASS = "COMPASS";

        public const string GPS = "GPS";

        public const string HUMIDITY = "HUMIDITY";

        public const string DISTANCE_TO_TARGET = "DISTANCE_TO_TARGET";

        public const string R = "R";

        public const string IR_FUSION_BLENDING = "IR_FUSION_BLENDING";

        public const string PIP = "PIP";

        public const string LEFT = "LEFT";

        public const string RIGHT = "RIGHT";

        public const string UP = "UP";

        public const string DOWN = "DOWN";

        public const string ZOOM_OUT = "ZOOM_OUT";

        public const string ZOOM_IN = "ZOOM_IN";

        public const string MARKER_COLOR = "MARKER_COLOR";

        public const string MARKER_DATA = "MARKER_DATA";

        public const string TEMPERATURE = "TEMPERATURE";

        public const string SAVE_REPORT = "SAVE_REPORT";

        public const string DOWNLOAD_REPORT = "DOWNLOAD_REPORT";

        public const string REPORT_DOWNLOADED_AT = "REPORT_DOWNLOADED_AT";

        public const string NO_REPORT_TO_SAVE = "NO_REPORT_TO_SAVE";

        public const string REPORT_SAVED_WANT_TO_CLOSE = "REPORT_SAVED_WANT_TO_CLOSE";

        public const string REPORT_SAVED_WHAT_YOU_WANT_TO_DO = "REPORT_SAVED_WHAT_YOU_WANT_TO_DO";

        public const string REPORTS_DOWNLOADED_TO_DOCUMENTS = "REPORTS_DOWNLOADED_TO_DOCUMENTS";

        public const string LOADING_DATA = "LOADING_DATA";

        public const string SOMETHING_WENT_WRONG = "SOMETHING_WENT_WRONG";

        public const string SAVING_DATA = "SAVING_DATA";

        public const string DOWNLOADING_TO_DOCUMENTS = "DOWNLOADING_TO_DOCUMENTS";

        public const string CAP_UPDATE = "CAP_UPDATE";

        public const string EXCLUDE_FROM_COVER_PAGE = "EXCLUDE_FROM_COVER_PAGE";

        public const string REPORT_IRIMAGE_DELETE_MESSAGE = "REPORT_IRIMAGE_DELETE_MESSAGE";

        public const string DELETE_DIVIDER = "DELETE_DIVIDER";

        public const string TEMPLATE_WIDGET = "TEMPLATE_WIDGET";

        public const string PALETTE = "PALETTE";

        public const string SATURATION = "SATURATION";

        public const string RANGE = "RANGE";

        public const string AUTO_SCALE = "AUTO_SCALE";

        public const string ISOTHERM_COLOR = "ISOTHERM_COLOR";

        public const string ANNOTATIONS = "ANNOTATIONS";

        public const string REFERENCE_IMAGE = "REFERENCE_IMAGE";

        public const string PHOTO_NOTES = "PHOTO_NOTES";

        public const string IRFUSION = "IRFUSION";

        public const string VOICE_ANNOTATION = "VOICE_ANNOTATION";

        public const string EXPORT = "EXPORT";

        public const string REPORT = "REPORT";

        public const string FULL_FRAME = "FULL_FRAME";

        public const string SAVE_CHANGES = "SAVE_CHANGES";

        public const string DO_YOU_WANT_TO_SAVE_CHANGES = "DO_YOU_WANT_TO_SAVE_CHANGES";

        public const string PLEASE_SELECT_ANY_PHOTO_NOTE_IMAGE_BEFORE_YOU_CLICK_ON_EXPORT = "PLEASE_SELECT_ANY_PHOTO_NOTE_IMAGE_BEFORE_YOU_CLICK_ON_EXPORT";

        public const string CLOUD_SYNCHRONIZATION = "CLOUD_SYNCHRONIZATION";

        public const string NO_ITEMS_TO_DISPLAY = "NO_ITEMS_TO_DISPLAY";

        public const string PLAYORPAUSE = "PLAYORPAUSE";

        public const string STOP = "STOP";

        public const string EXPORTDOTDOT = "EXPORTDOTDOT";

        public const string IMPORTDOTDOT = "IMPORTDOTDOT";

        public const string IMAGE_SAVED_IN = "IMAGE_SAVED_IN";

        public const string EXPAND = "EXPAND";

        public const string COLLAPSE = "COLLAPSE";

        public const string PAGE_NO_1_3 = "PAGE_NO_1_3";

        public const string SELECTED_MEASUREMENTS_TEXT = "SELECTED_MEASUREMENTS_TEXT";

        public const string DELETE_CONFIRMATION_MESSAGE = "DELETE_CONFIRMATION_MESSAGE";

        /// <summary>
        /// CleanPhraseID("%1 file(s) exported") gives this key. "%" becomes "_percent_", the
        /// brackets add underscores, the collapse passes and upper-casing follow, and the leading
        /// underscore is trimmed.
        /// </summary>
        public const string PERCENT_1_FILE_S_EXPORTED = "PERCENT_1_FILE_S_EXPORTED";

        public const string INCLUDE_SCALE = "INCLUDE_SCALE";

        public const string INCLUDE_DATE_TIME_STAMP = "INCLUDE_DATE_TIME_STAMP";

        public const string FORMAT = "FORMAT";

        public const string TYPE = "TYPE";

        public const string LOCATION = "LOCATION";

        public const string MESSAGE_THE_FOLLOWING_FILES_COULD_NOT_BE_EXPORTED = "MESSAGE_THE_FOLLOWING_FILES_COULD_NOT_BE_EXPORTED";

        public const string MESSAGE_THE_FILES_MAY_BE_WRITE_PROTECTED_OR_IN_USE_OR_THE_FOLDER_MAY_NOT_EXIST = "MESSAGE_THE_FILES_MAY_BE_WRITE_PROTECTED_OR_IN_USE_OR_THE_FOLDER_MAY_NOT_EXIST";

        public const string FILE_ALREADY_EXISTS_OVERWRITE = "FILE_ALREADY_EXISTS_OVERWRITE";

        public const string IMAGES = "IMAGES";

        public const string IMAGE_NAME_PREFIX = "IMAGE_NAME_PREFIX";

        public const string DESTINATION_FOLDER = "DESTINATION_FOLDER";

        public const string IMAGE_FORMAT = "IMAGE_FORMAT";

        public const string IMAGE_TYPE = "IMAGE_TYPE";

        public const string VIEW_SETTINGS = "VIEW_SETTINGS";

        public const string INFRARED_ONLY = "INFRARED_ONLY";

        public const string VISIBLELIGHT_ONLY = "VISIBLELIGHT_ONLY";

        public const string IMAGES_WILL_BE_APPENDED_WITH_LEADING_NUMBERS = "IMAGES_WILL_BE_APPENDED_WITH_LEADING_NUMBERS";

        public const string DATA_WILL_BE_APPENDED_WITH_LEADING_NUMBERS = "DATA_WILL_BE_APPENDED_WITH_LEADING_NUMBERS";

        /// <summary>
        /// CleanPhraseID("All temperatures in %1") gives "ALL_TEMPERATURES_IN__percent_1". The
        /// doubled underscore is collapsed, and the second upper-casing turns "percent" into
        /// "PERCENT".
        /// </summary>
        public const string ALL_TEMPERATURES_IN_PERCENT_1 = "ALL_TEMPERATURES_IN_PERCENT_1";

        public const string LABEL = "LABEL";

        public const string POINTS = "POINTS";

        public const string INCLUDE_MARKERS = "INCLUDE_MARKERS";

        public const string MARKERS_ONLY = "MARKERS_ONLY";

        public const string TEMPERATURE_OPERATION_TEXT = "TEMPERATURE_OPERATION_TEXT";

        public const string DATA_FORMAT_TEXT = "DATA_FORMAT_TEXT";

        public const string FILENAME_FORMAT_TEXT = "FILENAME_FORMAT_TEXT";

        public const string FILENAME_EXAMPLE = "FILENAME_EXAMPLE";

        public const string INCLUDE_TEMPERATURE_REGIONS = "INCLUDE_TEMPERATURE_REGIONS";

        public const string INCLUDE_CALCULATED_STATISTICS = "INCLUDE_CALCULATED_STATISTICS";

        public const string DATATABLE_WINDOW_TITLE = "DATATABLE_WINDOW_TITLE";

        public const string DATATABLE_DATA = "DATATABLE_DATA";

        public const string DATATABLE_EXPORT_SUCCESS_MESSAGE = "DATATABLE_EXPORT_SUCCESS_MESSAGE";

        public const string DATATABLE_EXPORT_MEASUREMENT_EXPORTED = "DATATABLE_EXPORT_MEASUREMENT_EXPORTED";

        public const string DATATABLE_EXPORT_FAILURE_MESSAGE = "DATATABLE_EXPORT_FAILURE_MESSAGE";

        public const string PATH_EMPTY = "PATH_EMPTY";

        public const string PATH_INVALAID = "PATH_INVALAID";

        public const string ACCESS_DENIED = "ACCESS_DENIED";

        public const string PATH_TOO_LONG = "PATH_TOO_LONG";

        public const string COMPARE = "COMPARE";

        public const string COMPAREIMAGES = "COMPAREIMAGES";

        public const string CAPTURE_DATE = "CAPTURE_DATE";

        public const string REPORT_UPDATE_OR_NEW_VERSION = "REPORT_UPDATE_OR_NEW_VERSION";

        public const string IMG_CREATED_DATE = "IMG_CREATED_DATE";

        /// <summary>
        /// Follows the same "%" rule as the other PERCENT_1 keys, so text containing "%1" cleaned
        /// by CleanPhraseID ends up with "PERCENT_1" in the same place.
        /// </summary>
        public const string MESSAGE_THE_FILE_PATH_PERCENT_1_DOES_NOT_EXIST = "MESSAGE_THE_FILE_PATH_PERCENT_1_DOES_NOT_EXIST";

        public const string UPDATE = "UPDATE";

        public const string CREATE_NEW_VERSION = "CREATE_NEW_VERSION";

        public const string DELETE_REPORT = "DELETE_REPORT";

        public const string ARE_YOU_SURE_YOU_WANT_TO_DELETE_SELECTED_REPORTS = "ARE_YOU_SURE_YOU_WANT_TO_DELETE_SELECTED_REPORTS";

        public const string SELECTED_REPORTS_ARE_DELETED = "SELECTED_REPORTS_ARE_DELETED";

        public const string REPORTS_DOWNLOADED_TO_DOCUMENTS_FOLDER = "REPORTS_DOWNLOADED_TO_DOCUMENTS_FOLDER";

        public const string NO_PROBLEM_FOUND = "NO_PROBLEM_FOUND";

        public const string MODERATE = "MODERATE";

        public const string SEVERE = "SEVERE";

        public const string EXTREME = "EXTREME";

        public const string NORMAL = "NORMAL";

        public const string SELMETRA_MFG_CO_SELMETRA = "SELMETRA_MFG_CO_SELMETRA";

        public const string ADD_PAGE = "ADD_PAGE";

        public const string EDIT_SELECTED = "EDIT_SELECTED";

        public const string BATCHEDIT_ALERT = "BATCHEDIT_ALERT";

        public const string BATCHEDIT_ALERT_TITLE = "BATCHEDIT_ALERT_TITLE";

        public const string BATCH_AUTO_SCALE = "BATCH_AUTO_SCALE";

        public const string CHKDISPLAYMARKER = "CHKDISPLAYMARKER";

        public const string BTNDELETEMARKER = "BTNDELETEMARKER";

        public const string BATCH_OUT_OF_MEMEORY = "BATCH_OUT_OF_MEMEORY";

        public const string BATCH_EDIT_NOT_ALLOWED = "BATCH_EDIT_NOT_ALLOWED";

        public const string LINE = "LINE";

        public const string X_PROFILE = "X_PROFILE";

        public const string Y_PROFILE = "Y_PROFILE";

        public const string HISTOGRAM = "HISTOGRAM";

        public const string GRAPH = "GRAPH";

        public const string IR_PHOTO_NOTES = "IR_PHOTO_NOTES";

        public const string OPEN_FOLDER = "OPEN_FOLDER";

        public const string FILESPEC_DESCRIPTION_JPG_BMP = "FILESPEC_DESCRIPTION_JPG_BMP";

        public const string SELMETRA_INFRARED_CAMERA = "SELMETRA_INFRARED_CAMERA";

        public const string YOUR_FIRMWARE_IS_UP_TO_DATE = "YOUR_FIRMWARE_IS_UP_TO_DATE";

        public const string YOUR_FIRMWARE_IS_NOT_UP_TO_DATE = "YOUR_FIRMWARE_IS_NOT_UP_TO_DATE";

        public const string MARKERSTEXT = "MARKERSTEXT";

        public const string EDITMARKER = "EDITMARKER";

        public const string ADD_NEW_NOTE = "ADD_NEW_NOTE";

        public const string CREATE_TEMPLATES = "CREATE_TEMPLATES";

        public const string TEMPLATE_EDITOR = "TEMPLATE_EDITOR";

        public const string REPORT_PAGES = "REPORT_PAGES";

        public const string REPORT_WIDGETS = "REPORT_WIDGETS";

        public const string SHOW_PALETTE_AND_TEMERATURE_SCALE = "SHOW_PALETTE_AND_TEMERATURE_SCALE";

        public const string SHOW_VISIBLE_LIGHT_REFERENCE_IMAGES = "SHOW_VISIBLE_LIGHT_REFERENCE_IMAGES";

        public const string SHOW_GRAPHS = "SHOW_GRAPHS";

        public const string SHOW_ANNOTATIONS = "SHOW_ANNOTATIONS";

        public const string PLEASE_CONNECT_CAMERA = "PLEASE_CONNECT_CAMERA";

        public const string BOLD = "BOLD";

        public const string ITALIC = "ITALIC";

        public const string UNDERLINE = "UNDERLINE";

        public const string ALIGN_LEFT = "ALIGN_LEFT";

        public const string ALIGN_CENTER = "ALIGN_CENTER";

        public const string ALIGN_RIGHT = "ALIGN_RIGHT";

        public const string TEMPLATE_NAME = "TEMPLATE_NAME";

        public const string FOOTER = "FOOTER";

        public const string CUSTOM_FOOTER_TEXT = "CUSTOM_FOOTER_TEXT";

        public const string SITE = "SITE";

        public const string COMPANY_INFO_SMALL = "COMPANY_INFO_SMALL";

        public const string DATE = "DATE";

        public const string OF = "OF";

        public const string NEW_PAGE = "NEW_PAGE";

        public const string EXCLUDE_FOOTER = "EXCLUDE_FOOTER";

        public const string INCLUDE_PAGE_BORDER = "INCLUDE_PAGE_BORDER";

        public const string MEASUREMENT_DISPLAY_OPTIONS = "MEASUREMENT_DISPLAY_OPTIONS";

        public const string REPORT_SUMMARY_OPTIONS = "REPORT_SUMMARY_OPTIONS";

        public const string TABLE_OF_CONTENT_OPTIONS = "TABLE_OF_CONTENT_OPTIONS";

        public const string COVER_PAGE_OPTIONS = "COVER_PAGE_OPTIONS";

        public const string GENERAL_INFO = "GENERAL_INFO";

        public const string MEASUREMENT_TITLES = "MEASUREMENT_TITLES";

        public const string SHOW_MARKER_INFO = "SHOW_MARKER_INFO";

        public const string SHOW_IMAGE_INFO = "SHOW_IMAGE_INFO";

        public const string NEW_THERMAL_IMAGING_REPORT = "NEW_THERMAL_IMAGING_REPORT";

        public const string COVER_PAGE_DETAILS = "COVER_PAGE_DETAILS";

        public const string ADD = "ADD";

        public const string CLEAR = "CLEAR";

        public const string REPORT_NAME = "REPORT_NAME";

        public const string TABLE_OF_CONTENTS_DETAILS = "TABLE_OF_CONTENTS_DETAILS";

        public const string REPORT_SUMMARY_DETAILS = "REPORT_SUMMARY_DETAILS";

        public const string THIS_IS_A_TITLE = "THIS_IS_A_TITLE";

        public const string THIS_IS_A_SUMMARY = "THIS_IS_A_SUMMARY";

        public const string SAVE_REPORT_AS = "SAVE_REPORT_AS";

        public const string SAVE_TEMPLATE_AS = "SAVE_TEMPLATE_AS";

        public const string SAVE_TEMPLATE = "SAVE_TEMPLATE";

        public const string REPORT_FORMAT = "REPORT_FORMAT";

        public const string COMMA_SEPARATED_CSV = "COMMA_SEPARATED_CSV";

        public const string REPORT_DOENLOADED = "REPORT_DOENLOADED";

        public const string YOUR_REPORT_DOWNLOADED_SUCCESSFULLY = "YOUR_REPORT_DOWNLOADED_SUCCESSFULLY";

        public const string OPEN_REPORT = "OPEN_REPORT";

        public const string SELECT_A_REPORT_TEMPLATE = "SELECT_A_REPORT_TEMPLATE";

        public const string DIVIDER = "DIVIDER";

        public const string SAVE_TEMPLATE_TEXT = "SAVE_TEMPLATE_TEXT";

        public const string VIEW_ALL = "VIEW_ALL";

        public const string IR_IMAGES = "IR_IMAGES";

        public const string IR_IMAGE = "IR_IMAGE";

        public const string IR_VIDEOS = "IR_VIDEOS";

        public const string IR_VIDEO = "IR_VIDEO";

        public const string NON_IR_IMAGES = "NON_IR_IMAGES";

        public const string TOOL_MEASUREMENTS = "TOOL_MEASUREMENTS";

        public const string MONTH_NEWEST_TO_OLDEST = "MONTH_NEWEST_TO_OLDEST";

        public const string MONTH_OLDEST_TO_NEWEST = "MONTH_OLDEST_TO_NEWEST";

        public const string NAME_A_TO_Z = "NAME_A_TO_Z";

        public const string NAME_Z_TO_A = "NAME_Z_TO_A";

        public const string SYNCED_WITH_ZENMEREX_ON = "SYNCED_WITH_ZENMEREX_ON";

        public const string BATCHEDIT_SELECTED_MEASUREMENT = "BATCHEDIT_SELECTED_MEASUREMENT";

        public const string SAVE_FAILED = "SAVE_FAILED";

        public const string BATCHEDIT_SAVING = "BATCHEDIT_SAVING";

        public const string BATCHEDIT_SAVING_COMPLETED = "BATCHEDIT_SAVING_COMPLETED";

        public const string EXPORT_CSV = "EXPORT_CSV";

        public const string STILL_IMAGE = "STILL_IMAGE";

        public const string BEGINNING = "BEGINNING";

        public const string END = "END";

        public const string SLOW_DOWN = "SLOW_DOWN";

        public const string SPEED_UP = "SPEED_UP";

        public const string BACK_FRAME = "BACK_FRAME";

        public const string FORWARD_FRAME = "FORWARD_FRAME";

        public const string SPEED = "SPEED";

        public const string VOLUME = "VOLUME";

        public const string OPEN_FULLSCREEN = "OPEN_FULLSCREEN";

        public const string EXIT_FULLSCREEN = "EXIT_FULLSCREEN";

        public const string CAMERA_INITIALIZING = "CAMERA_INITIALIZING";

        public const string DEVICE_MIRRIR_MODE = "DEVICE_MIRRIR_MODE";

        public const string CAMERA_CONTROL = "CAMERA_CONTROL";

        public const string REMOTE_CONTROL = "REMOTE_CONTROL";

        public const string DISPLAY_GRAPHICS = "DISPLAY_GRAPHICS";

        public const string CAMERA_INITIALIZING_FRAME = "CAMERA_INITIALIZING_FRAME";

        public const string CAMERA_DISCONNECTED = "CAMERA_DISCONNECTED";

        public const string AUTO_FOCUS = "AUTO_FOCUS";

        public const string IR_FUSION = "IR_FUSION";

        public const string REMOTE_ZOOM = "REMOTE_ZOOM";

        public const string MEMORY = "MEMORY";

        public const string RESCALE = "RESCALE";

        public const string AUTO = "AUTO";

        public const string MANUAL = "MANUAL";

        public const string MENU = "MENU";

        public const string CAPTURE_IS2_IMAGE_TITLE = "CAPTURE_IS2_IMAGE_TITLE";

        public const string CAPTURE_IS2_IMAGE_MESSAGE = "CAPTURE_IS2_IMAGE_MESSAGE";

        public const string CAPTURE_IS3_VIDEO_TITLE = "CAPTURE_IS3_VIDEO_TITLE";

        public const string CAPTURE_IS3_VIDEO_MESSAGE = "CAPTURE_IS3_VIDEO_MESSAGE";

        public const string LIVE = "LIVE";

        public const string RECORD = "RECORD";

        public const string MESSAGE_THERE_IS_A_PROBLEM_COMMUNICATING_WITH_THE_CAMERA = "MESSAGE_THERE_IS_A_PROBLEM_COMMUNICATING_WITH_THE_CAMERA";

        public const string MESSAGE_PLEASE_CHECK_THE_SD_CARD = "MESSAGE_PLEASE_CHECK_THE_SD_CARD";

        public const string MESSAGE_PLEASE_RESTART_CAMERA = "MESSAGE_PLEASE_RESTART_CAMERA";

        public const string STR_ERROR = "STR_ERROR";

        public const string NO_LINE_MARKERS_FOR_GRAPH = "NO_LINE_MARKERS_FOR_GRAPH";

        public const string MAX = "MAX";

        public const string MIN = "MIN";

        public const string AVG = "AVG";

        public const string STDIV = "STDIV";

        public const string CONNECT_CAMERA_NETWORK = "CONNECT_CAMERA_NETWORK";

        public const string CAPS_SAVE = "CAPS_SAVE";

        public const string CAPS_CANCEL = "CAPS_CANCEL";

        public const string CONFIRM_EMAIL_CHANGE = "CONFIRM_EMAIL_CHANGE";

        public const string COMPANY_INF = "COMPANY_INF";

        public const string PREVIOUS_EMAIL = "PREVIOUS_EMAIL";

        public const string NEW_EMAIL = "NEW_EMAIL";

        public const string CONFIRM_NEW_EMAIL = "CONFIRM_NEW_EMAIL";

        public const string ENTER_PASSWORD_EMAIL_CHANGE = "ENTER_PASSWORD_EMAIL_CHANGE";

        public const string SELECT_REPORT_TEMPLATE = "SELECT_REPORT_TEMPLATE";

        public const string THERMAL_EDITOR = "THERMAL_EDITOR";

        public const string DATATABLE = "DATATABLE";

        public const string LINEGRAPH = "LINEGRAPH";

        public const string EMAIL_CHANGED_SUCCESSFULLY = "EMAIL_CHANGED_SUCCESSFULLY";

        public const string CHANGE_EMAIL = "CHANGE_EMAIL";

        public const string CHANGE_EMAIL_NOT_SUCCESSFULL = "CHANGE_EMAIL_NOT_SUCCESSFULL";

        public const string DOWNLOADS = "DOWNLOADS";

        public const string FILES_OVERWRITE_CONFIRMATION = "FILES_OVERWRITE_CONFIRMATION";

        public const string NUMBER_OF_MEASUREMENTS_S_EXPORTED = "NUMBER_OF_MEASUREMENTS_S_EXPORTED";

        public const string SETTINGS = "SETTINGS";

        public const string DESKTOP_SETTINGS = "DESKTOP_SETTINGS";

        public const string USER_PROFILE = "USER_PROFILE";

        public const string COMPANY_PROFILE = "COMPANY_PROFILE";

        public const string UNABLE_TO_EDIT_FILE = "UNABLE_TO_EDIT_FILE";

        public const string FILE_NOT_SUPPORTED_TO_EDIT = "FILE_NOT_SUPPORTED_TO_EDIT";

        public const string BATCH_LOAD_FAIL = "BATCH_LOAD_FAIL";

        public const string VERIFY_EMAIL = "VERIFY_EMAIL";

        public const string ACCOUNT_VERIFICATION = "ACCOUNT_VERIFICATION";

        public const string PLEASE_VERIFY = "PLEASE_VERIFY";

        public const string WHILE_VERIFY = "WHILE_VERIFY";

        public const string DIDNOTRECEVIE = "DIDNOTRECEVIE";

        public const string RESEND_VERIFICATION = "RESEND_VERIFICATION";

        public const string SUCCESS_MESSAGE = "SUCCESS_MESSAGE";

        public const string NEED_HELP = "NEED_HELP";

        public const string PHONE = "PHONE";

        public const string EMAIL_ADD = "EMAIL_ADD";

        public const string IFNOTRECEVIE = "IFNOTRECEVIE";

        public const string UPDATING_DATABASE = "UPDATING_DATABASE";

        public const string PROCESSING_IMAGES = "PROCESSING_IMAGES";

        public const string PRINTING_REPORT = "PRINTING_REPORT";

        public const string SAVING_REPORT = "SAVING_REPORT";

        public const string SAVING_TEMPLATE = "SAVING_TEMPLATE";

        public const string DOWNLOADING_REPORT = "DOWNLOADING_REPORT";

        public const string ERROR_CREATING_REPORT = "ERROR_CREATING_REPORT";

        public const string ERROR_CREATING_TEMPLATE = "ERROR_CREATING_TEMPLATE";

        public const string YOUR_TEMPLATE_HAS_BEEN_SAVED = "YOUR_TEMPLATE_HAS_BEEN_SAVED";

        public const string YOUR_TEMPLATE_HAS_BEEN_UPDATED = "YOUR_TEMPLATE_HAS_BEEN_UPDATED";

        public const string PLEASE_CLEAR_THR_OVERLAPS_BEFORE_SAVING = "PLEASE_CLEAR_THR_OVERLAPS_BEFORE_SAVING";

        public const string ALL_PAGES_ARE_CLEARED = "ALL_PAGES_ARE_CLEARED";

        public const string OVERLAP = "OVERLAP";

        public const string PLEASE_WAIT_WHILE_CLEARING_CACHE = "PLEASE_WAIT_WHILE_CLEARING_CACHE";

        public const string UNABLE_TO_PROCESS_FILE = "UNABLE_TO_PROCESS_FILE";

        public const string DELETE_TEMPLATE = "DELETE_TEMPLATE";

        public const string ARE_YOU_SURE_YOU_WANT_TO_DELETE_SELECTED_TEMPLATES = "ARE_YOU_SURE_YOU_WANT_TO_DELETE_SELECTED_TEMPLATES";

        public const string NON_THERMAL_IMAGE = "NON_THERMAL_IMAGE";

        public const string THERMAL_VIDEO = "THERMAL_VIDEO";

        public const string SELECT_A_MEASUREMENT_FOR_PREVIEW = "SELECT_A_MEASUREMENT_FOR_PREVIEW";

        public const string FREEVERSION = "FREEVERSION";

        public const string TXTVERSION = "TXTVERSION";

        public const string PLUGINSINSTALLED = "PLUGINSINSTALLED";

        public const string UPDATETOPRO = "UPDATETOPRO";

        public const string DUPLICATE = "DUPLICATE";

        public const string VIEW_CLOSING_REPORT = "VIEW_CLOSING_REPORT";

        public const string VIEW_CLOSING_TEMPLATE = "VIEW_CLOSING_TEMPLATE";

        public const string CLOSE_REPORT = "CLOSE_REPORT";

        public const string CLOSE_TEMPLATE = "CLOSE_TEMPLATE";

        public const string ARE_YOU_SURE_YOU_WANT_TO_DELETE_AND_CLOSE = "ARE_YOU_SURE_YOU_WANT_TO_DELETE_AND_CLOSE";

        public const string CONVERTING_TO_PDF = "CONVERTING_TO_PDF";

        public const string NO_WIDGETS_AVAILABLE_MEASUREMENT = "NO_WIDGETS_AVAILABLE_MEASUREMENT";

        public const string NO_WIDGETS_AVAILABLE = "NO_WIDGETS_AVAILABLE";

        public const string VOICE_ANNOTATION_CAN_NOT_BE_IMPORTED_FROM_THE_SELECTED_AUDIO_FILE = "VOICE_ANNOTATION_CAN_NOT_BE_IMPORTED_FROM_THE_SELECTED_AUDIO_FILE";

        public const string CRITICAL_ERROR = "CRITICAL_ERROR";

        public const string ERROR_REPORT_FORM_LB_CRITICAL_ERROR = "ERROR_REPORT_FORM_LB_CRITICAL_ERROR";

        public const string ERROR_PLEASE_RESTART_APP = "ERROR_PLEASE_RESTART_APP";

        public const string ACTION_THAT_CAUSED_THE_ERROR = "ACTION_THAT_CAUSED_THE_ERROR";

        public const string WOULD_YOU_LIKE_TO_SEND_AN_ERROR_REPORT = "WOULD_YOU_LIKE_TO_SEND_AN_ERROR_REPORT";

        public const string SEND_REPORT = "SEND_REPORT";

        public const string DONT_SEND = "DONT_SEND";

        public const string ERROR_REPORT_CONFIRMATION_TITLE = "ERROR_REPORT_CONFIRMATION_TITLE";

        public const string ERROR_REPORT_CONFIRMATION_MESSAGE = "ERROR_REPORT_CONFIRMATION_MESSAGE";

        public const string ERROR_REPORT_FAILED_TITLE = "ERROR_REPORT_FAILED_TITLE";

        public const string ERROR_REPORT_FAILED_MESSAGE = "ERROR_REPORT_FAILED_MESSAGE";

        public const string RANGE_OF_FRAMES = "RANGE_OF_FRAMES";

        public const string INDIVIDUAL_FRAMES = "INDIVIDUAL_FRAMES";

        /// <summary>
        /// CleanPhraseID("1st frame") gives this key through the leading-ordinal rewrite, "1ST" to
        /// "FIRST".
        /// </summary>
        public const string FIRST_FRAME = "FIRST_FRAME";

        /// <summary>
        /// A plain key. CleanPhraseID("Last frame") gives it through the space-to-underscore step
        /// alone.
        /// </summary>
        public const string LAST_FRAME = "LAST_FRAME";

        public const string FIRST_FRAME_PREVIEW = "FIRST_FRAME_PREVIEW";

        public const string LAST_FRAME_PREVIEW = "LAST_FRAME_PREVIEW";

        public const string SELECT_FRAME = "SELECT_FRAME";

        public const string ADD_FRAME = "ADD_FRAME";

        public const string SELECT_FRAMES = "SELECT_FRAMES";

        public const string FRAME_PREVIEW = "FRAME_PREVIEW";

        public const string REMOVE_LAST_FRAME = "REMOVE_LAST_FRAME";

        public const string REMOVE_ALL_FRAMES = "REMOVE_ALL_FRAMES";

        public const string EXPORT_SUCCESS = "EXPORT_SUCCESS";

        public const string FIRMWARE_AVAILABLE = "FIRMWARE_AVAILABLE";

        public const string BLUETOOTH_PROTOCOL_UPDATE = "BLUETOOTH_PROTOCOL_UPDATE";

        public const string BLUETOOTH_FIRMWARE_UPDATE_SETTINGS = "BLUETOOTH_FIRMWARE_UPDATE_SETTINGS";

        public const string SELMETRA_FIRMWARE = "SELMETRA_FIRMWARE";

        public const string CHECKING_NEWFILES = "CHECKING_NEWFILES";

        public const string SELECT_AN_INFRARED_IMAGE = "SELECT_AN_INFRARED_IMAGE";

        public const string SELECT_AN_IR_PHOTONOTE_IMAGE = "SELECT_AN_IR_PHOTONOTE_IMAGE";

        public const string AN_IMAGE_CANNOT_REFER_TO_ITSELF = "AN_IMAGE_CANNOT_REFER_TO_ITSELF";

        public const string INFRARED_REFERENCE_IMAGE = "INFRARED_REFERENCE_IMAGE";

        public const string IR_FUSION_LIGHT_REFERENCE_IMAGE = "IR_FUSION_LIGHT_REFERENCE_IMAGE";

        public const string THIS_IMAGE_IS_PART_OF_A_FUSION_IMAGE_IT_CANNOT_BE_REMOVED = "THIS_IMAGE_IS_PART_OF_A_FUSION_IMAGE_IT_CANNOT_BE_REMOVED";

        /// <summary>
        /// CleanPhraseID("Delete %1") gives "DELETE__percent_1", which collapses to
        /// "DELETE_percent_1" and becomes this key after upper-casing.
        /// </summary>
        public const string DELETE_PERCENT_1 = "DELETE_PERCENT_1";

        public const string ADD_INFRARED_IMAGES = "ADD_INFRARED_IMAGES";

        public const string ADD_IR_PHOTO_NOTES = "ADD_IR_PHOTO_NOTES";

        public const string ADD_PHOTO_NOTES = "ADD_PHOTO_NOTES";

        public const string SELECT_AN_IMAGE = "SELECT_AN_IMAGE";

        public const string ON = "ON";

        public const string OFF = "OFF";

        public const string SYNCSTATUS = "SYNCSTATUS";

        public const string UPLOAD = "UPLOAD";

        public const string SYNC_NOT_SET_BY_USER = "SYNC_NOT_SET_BY_USER";

        public const string NO_SYNC_PERFORMED_YET = "NO_SYNC_PERFORMED_YET";

        public const string SYNC_PREVIEW_GENERATION_FAILED = "SYNC_PREVIEW_GENERATION_FAILED";

        public const string SYNC_IS_IN_PROGRESS = "SYNC_IS_IN_PROGRESS";

        public const string MARKERNAME_ALREADY_EXISTS = "MARKERNAME_ALREADY_EXISTS";

        public const string WHAT_WOULD_YOU_LIKE_TO_EXPORT = "WHAT_WOULD_YOU_LIKE_TO_EXPORT";

        public const string WARNING = "WARNING";

        public const string SELECT_ITEM_FOR_OPERATION = "SELECT_ITEM_FOR_OPERATION";

        public const string SELECT_CATEGORY_FOR_OPERATION = "SELECT_CATEGORY_FOR_OPERATION";

        public const string NEW_CATEGORY = "NEW_CATEGORY";

        public const string NEW_ANNOTATION = "NEW_ANNOTATION";

        /// <summary>
        /// Lower-case values. GetString still finds an upper-case key for these, because it
        /// upper-cases the id first.
        /// </summary>
        public const string ONE = "one";

        /// <summary>
        /// In GetString, the user-language step looks for "MANY", but the English fallback looks
        /// for "many" exactly. The English table therefore needs the lower-case key for that
        /// fallback to succeed.
        /// </summary>
        public const string MANY = "many";

        public const string PHANTOM_ONLINE_ANALYSIS = "PHANTOM_ONLINE_ANALYSIS";

        public const string FILESPEC_DESCRIPTION_IS2_FILES_IS2 = "FILESPEC_DESCRIPTION_IS2_FILES_IS2";

        public const string FILESPEC_FILTERSPEC_IS2 = "FILESPEC_FILTERSPEC_IS2";

        public const string ASSETS = "ASSETS";

        public const string MOVE = "MOVE";

        public const string MOVE_ASSETS = "MOVE_ASSETS";

        public const string MOVE_ASSET = "MOVE_ASSET";

        public const string ADD_ASSET_GROUP = "ADD_ASSET_GROUP";

        public const string EDIT_ASSET_GROUP = "EDIT_ASSET_GROUP";

        public const string DELETE_ASSET_GROUP = "DELETE_ASSET_GROUP";

        public const string DELETING_ASSET_GROUP_MESSAGE = "DELETING_ASSET_GROUP_MESSAGE";

        public const string ADD_SUBGROUP = "ADD_SUBGROUP";

        public const string RENAME = "RENAME";

        public const string ASSET_GROUPS = "ASSET_GROUPS";

        public const string STATUS = "STATUS";

        public const string ASSET_NAME = "ASSET_NAME";

        public const string ASSET_TYPE = "ASSET_TYPE";

        public const string LAST_MODIFIED_BY = "LAST_MODIFIED_BY";

        public const string ELECTRICAL_PANEL = "ELECTRICAL_PANEL";

        public const string ASSET_SYNC_IS_IN_PROGRESS = "ASSET_SYNC_IS_IN_PROGRESS";

        public const string ASSIGN_TO_ASSET = "ASSIGN_TO_ASSET";

        public const string SELECT_ASSET_ASSIGN_MEASUREMENT = "SELECT_ASSET_ASSIGN_MEASUREMENT";

        public const string ASSIGN_ASSET = "ASSIGN_ASSET";

        public const string UNASSIGN = "UNASSIGN";

        public const string GROUP_ASSIGN_ASSET = "GROUP_ASSIGN_ASSET";

        public const string UNGROUPED_ASSETS = "UNGROUPED_ASSETS";

        public const string UNASSIGN_ASSET_CONFIRMATION = "UNASSIGN_ASSET_CONFIRMATION";

        public const string UNASSIGN_ASSET_MESSAGE = "UNASSIGN_ASSET_MESSAGE";

        public const string ASSIGN_ASSET_CONFIRMATION = "ASSIGN_ASSET_CONFIRMATION";

        public const string ASSIGN_ASSET_MESSAGE_1 = "ASSIGN_ASSET_MESSAGE_1";

        public const string ASSIGN_ASSET_MESSAGE_2 = "ASSIGN_ASSET_MESSAGE_2";

        public const string REMOVE_CONFIRMATION = "REMOVE_CONFIRMATION";

        public const string REMOVE_ASSET_MESSAGE = "REMOVE_ASSET_MESSAGE";

        public const string FETCHING_ASSETS_FROM_CLOUD = "FETCHING_ASSETS_FROM_CLOUD";

        public const string PUMP = "PUMP";

        public const string SWITCH = "SWITCH";

        public const string TRANSFORMER = "TRANSFORMER";

        public const string UPS = "UPS";

        public const string VALVE = "VALVE";

        public const string BOILER = "BOILER";

        public const string BREAKER = "BREAKER";

        public const string BUSBAR = "BUSBAR";

        public const string CONNECTOR = "CONNECTOR";

        public const string CONTROLLER = "CONTROLLER";

        public const string CHILLER = "CHILLER";

        public const string ASSETTYPE_DISCONNECT = "ASSETTYPE_DISCONNECT";

        public const string FUSE = "FUSE";

        public const string GENERATOR = "GENERATOR";

        public const string HEATER = "HEATER";

        public const string MOTOR = "MOTOR";

        public const string SAVE_SUCCESSFUL = "SAVE_SUCCESSFUL";

        public const string ASSIGN_ASSET_SAVE_MESSAGE = "ASSIGN_ASSET_SAVE_MESSAGE";

        public const string SEARCH_WATERMARK = "SEARCH_WATERMARK";

        public const string AUDIT_TRAIL = "AUDIT_TRAIL";

        public const string ASSET_STATUS = "ASSET_STATUS";

        public const string ASSET_STATUS_SEVERITY_GOOD = "ASSET_STATUS_SEVERITY_GOOD";

        public const string ASSET_STATUS_SEVERITY_SATISFACTORY = "ASSET_STATUS_SEVERITY_SATISFACTORY";

        public const string ASSET_STATUS_SEVERITY_UNSATISFACTORY = "ASSET_STATUS_SEVERITY_UNSATISFACTORY";

        public const string ASSET_STATUS_SEVERITY_UNACCEPTABLE = "ASSET_STATUS_SEVERITY_UNACCEPTABLE";

        public const string ASSET_STATUS_SEVERITY_UNASSIGNED = "ASSET_STATUS_SEVERITY_UNASSIGNED";

        public const string ASSET_IMAGES = "ASSET_IMAGES";

        public const string TEST_POINTS = "TEST_POINTS";

        public const string ALARM_SETUP = "ALARM_SETUP";

        public const string MANUALS_REFERENCES = "MANUALS_REFERENCES";

        public const string NAME = "NAME";

        public const string ID = "ID";

        public const string SINGLE_SELECT = "SINGLE_SELECT";

        public const string MULTI_SELECT = "MULTI_SELECT";

        public const string EDIT_CATEGORY = "EDIT_CATEGORY";

        public const string ADD_CATEGORY = "ADD_CATEGORY";

        public const string ADD_ANNOTATION = "ADD_ANNOTATION";

        public const string EDIT_ANNOTATION = "EDIT_ANNOTATION";

        public const string CONFIRM_DELETE_CATEGORY = "CONFIRM_DELETE_CATEGORY";

        public const string CONFIRM_DELETE_ANNOTATION = "CONFIRM_DELETE_ANNOTATION";

        public const string ANNOTATION_EXIST = "ANNOTATION_EXIST";

        public const string CATEGORY_EXIST = "CATEGORY_EXIST";

        public const string DELETE_CATEGORY = "DELETE_CATEGORY";

        public const string DELETE_ANNOTATION = "DELETE_ANNOTATION";

        public const string SELECT_ASSET_TO_ASSIGN_MEASUREMENTS = "SELECT_ASSET_TO_ASSIGN_MEASUREMENTS";

        public const string SAVED_MEASUREMENTS = "SAVED_MEASUREMENTS";

        public const string CENTER_POINT = "CENTER_POINT";

        public const string RECORDING = "RECORDING";

        public const string RECORDING_SETTINGS = "RECORDING_SETTINGS";

        public const string RECORDING_TIME_LIMIT = "RECORDING_TIME_LIMIT";

        public const string SAVE_TO = "SAVE_TO";

        public const string FILE_NAME_PREFIX = "FILE_NAME_PREFIX";

        public const string LIVE_FEED = "LIVE_FEED";

        public const string START_RECORDING = "START_RECORDING";

        public const string STOP_RECORDING = "STOP_RECORDING";

        public const string REC = "REC";

        public const string LIVE_STREAMING_MAXIMUM_VIDEO_LENGTH = "LIVE_STREAMING_MAXIMUM_VIDEO_LENGTH";

        public const string RECORD_CONTINUOUSLY = "RECORD_CONTINUOUSLY";

        public const string ZOOM_1X = "ZOOM_1X";

        public const string ZOOM_2X = "ZOOM_2X";

        public const string ZOOM_3X = "ZOOM_3X";

        public const string CONFIRM_CALIBRATION_CHANGE = "CONFIRM_CALIBRATION_CHANGE";

        public const string AUTO_IMPORT = "AUTO_IMPORT";

        public const string LIVE_STREAMING_AUTO_IMPORT_1 = "LIVE_STREAMING_AUTO_IMPORT_1";

        public const string LIVE_STREAMING_AUTO_IMPORT_2 = "LIVE_STREAMING_AUTO_IMPORT_2";

        public const string ASSIGN_TEST_POINT = "ASSIGN_TEST_POINT";

        public const string TO = "TO";

        public const string TEST_POINT = "TEST_POINT";

        public const string UPDATED = "UPDATED";

        public const string ADDED = "ADDED";

        public const string DELETED = "DELETED";

        public const string REMOVED = "REMOVED";

        public const string RENAMED = "RENAMED";

        public const string ASSIGN = "ASSIGN";

        public const string ASSET_LOCATION = "ASSET_LOCATION";

        public const string COMING_SOON = "COMING_SOON";

        public const string ASSET_COMING_SOON_DESC1 = "ASSET_COMING_SOON_DESC1";

        public const string ASSET_COMING_SOON_DESC2 = "ASSET_COMING_SOON_DESC2";

        public const string ASSET_COMING_SOON_DESC3 = "ASSET_COMING_SOON_DESC3";

        public const string ZENMEREX_WEB_APP = "ZENMEREX_WEB_APP";

        public const string ANALYSIS = "ANALYSIS";

        public const string OVERVIEW = "OVERVIEW";

        public const string ASSET_TEST_POINTS = "ASSET_TEST_POINTS";

        public const string SELECT_THIS_ASSET = "SELECT_THIS_ASSET";

        public const string NO_ASSET_IS_THERE_IN_ASSET_LIST = "NO_ASSET_IS_THERE_IN_ASSET_LIST";

        public const string AN_ALARM = "AN_ALARM";

        public const string MEASUREMENT = "MEASUREMENT";

        public const string DEFAULT_IMAGE = "DEFAULT_IMAGE";

        public const string AN_IMAGE = "AN_IMAGE";

        public const string NO_MEASUREMENTS_ASSIGNED_TO_THIS_ASSET = "NO_MEASUREMENTS_ASSIGNED_TO_THIS_ASSET";

        public const string FILEFORMAT_PDF = "FILEFORMAT_PDF";

        public const string FILEFORMAT_DOCX = "FILEFORMAT_DOCX";

        public const string CONVERTING_TO_DOCX = "CONVERTING_TO_DOCX";

        public const string SUCCESS = "SUCCESS";

        public const string FILES_IMPORTED = "FILES_IMPORTED";

        public const string ERROR_DOWNLOAD_DOCX = "ERROR_DOWNLOAD_DOCX";

        public const string MAX_LENGTH = "MAX_LENGTH";

        public const string SEQUENCE_TIME = "SEQUENCE_TIME";

        public const string INTERVAL_LENGTH = "INTERVAL_LENGTH";

        public const string START = "START";

        public const string LIVE_STREAMING = "LIVE_STREAMING";

        public const string FOCUS = "FOCUS";

        public const string AUTOCAPTURE = "AUTOCAPTURE";

        public const string MULTI_SHARP = "MULTI_SHARP";

        public const string SEQUENCE_SETTINGS = "SEQUENCE_SETTINGS";

        public const string AUTOCAPTURE_BROWSE = "AUTOCAPTURE_BROWSE";

        public const string TEST_DURATION = "TEST_DURATION";

        public const string TEST_RESULTS = "TEST_RESULTS";

        /// <summary>
        /// Its own key, separate from TEST_CONDTIONS further down; each needs its own table entry.
        /// </summary>
        public const string TEST_CONDITIONS = "TEST_CONDITIONS";

        public const string VOLTAGE = "VOLTAGE";

        public const string RAMP = "RAMP";

        public const string TIME_LIMIT = "TIME_LIMIT";

        public const string TEST_ENDED = "TEST_ENDED";

        public const string CALUCULATED_RESULT = "CALUCULATED_RESULT";

        public const string CAPACITANCE = "CAPACITANCE";

        public const string PI = "PI";

        public const string DAR = "DAR";

        public const string CNX_TOOL_DOWNLOAD_PROGRESS_HEADER = "CNX_TOOL_DOWNLOAD_PROGRESS_HEADER";

        public const string NOT_AVAILABLE = "NOT_AVAILABLE";

        public const string DATE_TIME = "DATE_TIME";

        public const string DISPLAYED_READINGS_FORM = "DISPLAYED_READINGS_FORM";

        public const string REV_3_0 = "REV_3_0";

        public const string TEST_DESCRIPTION = "TEST_DESCRIPTION";

        public const string DOWNLOAD_SUCCESSFUL = "DOWNLOAD_SUCCESSFUL";

        public const string UNKNOWN_DEVICE = "UNKNOWN_DEVICE";

        public const string TRIAL_NOTIFICATION = "TRIAL_NOTIFICATION";

        public const string REGISTER_TRIAL_NOTIFICATION = "REGISTER_TRIAL_NOTIFICATION";

        public const string PURCHASE_LICENSE = "PURCHASE_LICENSE";

        public const string NONTHERMALVIDEO = "NONTHERMALVIDEO";

        public const string ASSET_TEST_POINT = "ASSET_TEST_POINT";

        public const string STEAM_TRAP = "STEAM_TRAP";

        /// <summary>
        /// The value is "FILTERS", not the constant's name, so this constant and any caller passing
        /// "FILTERS" read the same entry.
        /// </summary>
        public const string ASSET_FILTERS = "FILTERS";

        public const string SEARCH_CONTENT = "SEARCH_CONTENT";

        public const string FILTER_ASSET_TYPE = "FILTER_ASSET_TYPE";

        public const string FILTER_ASSET_STATUS = "FILTER_ASSET_STATUS";

        public const string CLEAR_ALL = "CLEAR_ALL";

        public const string SELMETRA_DIAGNOSTIC_SCOPE = "SELMETRA_DIAGNOSTIC_SCOPE";

        public const string CAMERA_NAME = "CAMERA_NAME";

        public const string DEVICE_DESCRIPTION = "DEVICE_DESCRIPTION";

        public const string CAMERA_FIRMWARE = "CAMERA_FIRMWARE";

        public const string SERIAL_NUMBER = "SERIAL_NUMBER";

        public const string CAMERA_INFORMATION = "CAMERA_INFORMATION";

        public const string NETWORK_DISCONNECTED = "NETWORK_DISCONNECTED";

        public const string OPERATION_CANCELLED = "OPERATION_CANCELLED";

        public const string UNMOUNT_THE_DEVICE_TO_UPDATE_THE_FIRMWARE = "UNMOUNT_THE_DEVICE_TO_UPDATE_THE_FIRMWARE";

        public const string UPDATE_NOT_SUPPORTED_IN_THIS_MODE = "UPDATE_NOT_SUPPORTED_IN_THIS_MODE";

        public const string EVERY_TIME = "EVERY_TIME";

        public const string ERROR_CHECKING_UPDATES_EXTRA = "ERROR_CHECKING_UPDATES_EXTRA";

        public const string SELMETRA_FC_FIRMWARE_UPDATE_COMPLETE = "SELMETRA_FC_FIRMWARE_UPDATE_COMPLETE";

        public const string FIRMWARE_UPDATE_FINISHED_INFO = "FIRMWARE_UPDATE_FINISHED_INFO";

        /// <summary>
        /// The value mixes cases. GetString checks the user table for "UPDATE_SELMETRA_FC_FIRMWARE"
        /// and English for this exact text. GetTranslationStatic tries the exact text first and
        /// then the upper-cased form.
        /// </summary>
        public const string UPDATE_Selmetra_FC_FIRMWARE = "UPDATE_Selmetra_FC_FIRMWARE";

        public const string FIRMWARE_DOWNLOADED_AND_READY_TO_INSTALL = "FIRMWARE_DOWNLOADED_AND_READY_TO_INSTALL";

        public const string THIS_PROCESS_MAY_TAKE_SEVERAL_MINUTES = "THIS_PROCESS_MAY_TAKE_SEVERAL_MINUTES";

        public const string PERCENT_COMPLETED = "PERCENT_COMPLETED";

        public const string SELMETRA_FC_FIRMWARE_INFORMATION = "SELMETRA_FC_FIRMWARE_INFORMATION";

        public const string FIRMWARE_UPDATE_AVAILABLE = "FIRMWARE_UPDATE_AVAILABLE";

        public const string SELECT_FILES_TO_DOWNLOAD = "SELECT_FILES_TO_DOWNLOAD";

        public const string MODIFIED_DATE_TOOLS_TAB = "MODIFIED_DATE_TOOLS_TAB";

        public const string NEWEST_TO_OLDEST_SORT_OPTION = "NEWEST_TO_OLDEST_SORT_OPTION";

        public const string OLDEST_TO_NEWEST_SORT_OPTION = "OLDEST_TO_NEWEST_SORT_OPTION";

        public const string FETCHING_SERIES_READING_FROM_CLOUD = "FETCHING_SERIES_READING_FROM_CLOUD";

        public const string TIME = "TIME";

        public const string NO_SERIES_READING_AVAILABLE = "NO_SERIES_READING_AVAILABLE";

        public const string IT_WILL_TAKE_SEVERAL_MINUTES = "IT_WILL_TAKE_SEVERAL_MINUTES";

        public const string APPLY_CHANGES = "APPLY_CHANGES";

        public const string ITEM_ALREADY_EXISTS = "ITEM_ALREADY_EXISTS";

        public const string BASIC_INSULATION = "BASIC_INSULATION";

        public const string RESULTS = "RESULTS";

        public const string OHMS = "OHMS";

        public const string VDC = "VDC";

        public const string ADC = "ADC";

        public const string VAC = "VAC";

        public const string TEST_RESULTS_TEST_DURATION = "TEST_RESULTS_TEST_DURATION";

        public const string CALCULATED_RESULTS = "CALCULATED_RESULTS";

        public const string CAPACIT = "CAPACIT";

        /// <summary>
        /// Separate from TEST_CONDITIONS; a lookup under this key does not fall back to that one.
        /// </summary>
        public const string TEST_CONDTIONS = "TEST_CONDTIONS";

        public const string RATED_POWER = "RATED_POWER";

        public const string INSTRUMENT_MODEL = "INSTRUMENT_MODEL";

        public const string SITE_LOCATION = "SITE_LOCATION";

        public const string CALIBERATION_DATE = "CALIBERATION_DATE";

        public const string REASON_FOR_TESTING = "REASON_FOR_TESTING";

        public const string ENGINEER_NAME = "ENGINEER_NAME";

        public const string ORDER_NUMBER = "ORDER_NUMBER";

        public const string AMBIENT_TEMP = "AMBIENT_TEMP";

        public const string TEMPERATURE_COMPENSATION = "TEMPERATURE_COMPENSATION";

        public const string ENVIRONMENTAL_CONDITIONS = "ENVIRONMENTAL_CONDITIONS";

        public const string DEW_POINT = "DEW_POINT";

        /// <summary>
        /// The value is "CABEL_TYPE", which differs from the constant's name. Lookups use the
        /// value, so the tables must hold that exact key.
        /// </summary>
        public const string CABLE_TYPE = "CABEL_TYPE";

        public const string ENVIRONMENTAL_DETAILS = "ENVIRONMENTAL_DETAILS";

        public const string TEST_DETAILS = "TEST_DETAILS";

        public const string TEST_TAG = "TEST_TAG";

        public const string NEW_INSULATION_TEST_REPORT = "NEW_INSULATION_TEST_REPORT";

        public const string BASIC_INSULATION_REPORT = "BASIC_INSULATION_REPORT";

        public const string DEFAULT_INSULATION = "DEFAULT_INSULATION";

        public const string DEFAULT_NON_THERMAL = "DEFAULT_NON_THERMAL";

        public const string BASIC_NON_THERMAL = "BASIC_NON_THERMAL";

        public const string GRAPH_MODE = "GRAPH_MODE";

        public const string EEVEEINSTRUCTION = "EEVEEINSTRUCTION";

        public const string LIVE_DATA = "LIVE_DATA";

        public const string DO_YOU_WANT_TO_SAVE_TEST_RESULT = "DO_YOU_WANT_TO_SAVE_TEST_RESULT";

        public const string EEVEE_TEST_DURATION = "EEVEE_TEST_DURATION";

        public const string ACCEPTABLE_INSULATION_RESISTANCE = "ACCEPTABLE_INSULATION_RESISTANCE";

        public const string ASSET_SPECIFICATIONS = "ASSET_SPECIFICATIONS";

        public const string COMPENSATED_RESISTANCE = "COMPENSATED_RESISTANCE";

        public const string COMPENSATED_VALUES = "COMPENSATED_VALUES";

        public const string ERROR_PASSWORD_ONE_UPPERCASE = "ERROR_PASSWORD_ONE_UPPERCASE";

        public const string ERROR_PASSWORD_ONE_SPECIAL_CHARACTER = "ERROR_PASSWORD_ONE_SPECIAL_CHARACTER";

        public const string ERROR_PASSWORD_ONE_LOWERCASE = "ERROR_PASSWORD_ONE_LOWERCASE";

        public const string ERROR_PASSWORD_ONE_NUMBER = "ERROR_PASSWORD_ONE_NUMBER";

        public const string IMPORT_IS2FILES = "IMPORT_IS2FILES";

        public const string SUBGROUP = "SUBGROUP";

        public const string ADDED_UNDER = "ADDED_UNDER";

        public const string RENAME_SUBGROUP = "RENAME_SUBGROUP";

        public const string ADD_ASSETGROUP = "ADD_ASSETGROUP";

        public const string HAS_BEEN_RENAMED_TO = "HAS_BEEN_RENAMED_TO";

        public const string DELETE_SUBGROUP_CONFIRMATION = "DELETE_SUBGROUP_CONFIRMATION";

        public const string DELETE_SUBGROUP_CONFIRMATION_LONGTEXT1 = "DELETE_SUBGROUP_CONFIRMATION_LONGTEXT1";

        public const string DELETE_SUBGROUP_CONFIRMATION_LONGTEXT2 = "DELETE_SUBGROUP_CONFIRMATION_LONGTEXT2";

        public const string DELETE_SUBGROUP_CONFIRMATION_LONGTEXT3 = "DELETE_SUBGROUP_CONFIRMATION_LONGTEXT3";

        public const string HAS_BEEN_DELETED = "HAS_BEEN_DELETED";

        public const string MOVED_TO = "MOVED_TO";

        public const string ADD_ASSET = "ADD_ASSET";

        public const string UPDATE_ASSET_STATUS = "UPDATE_ASSET_STATUS";

        public const string UPDATE_ASSET_STATUS_TEXT1 = "UPDATE_ASSET_STATUS_TEXT1";

        public const string UPDATE_ASSET_STATUS_TEXT2 = "UPDATE_ASSET_STATUS_TEXT2";

        public const string CONFRIM_CAPS = "CONFRIM_CAPS";

        public const string EDIT_BASIC_INFO = "EDIT_BASIC_INFO";

        public const string ASSET_ID = "ASSET_ID";

        public const string ADD_COMPONENT = "ADD_COMPONENT";

        public const string EDIT_COMPONENT_NAME = "EDIT_COMPONENT_NAME";

        public const string DELETE_COMPONENT = "DELETE_COMPONENT";

        public const string MOVE_COMPONENT = "MOVE_COMPONENT";

        public const string ADD_TESTPOINTCOMP = "ADD_TESTPOINTCOMP";

        public const string ADD_IMAGE = "ADD_IMAGE";

        public const string SET_AS_DEFAULT = "SET_AS_DEFAULT";

        public const string UPLOAD_NEW_IMAGE = "UPLOAD_NEW_IMAGE";

        public const string ASSET_IMAGE_DELETE_CONFIRMATION = "ASSET_IMAGE_DELETE_CONFIRMATION";

        public const string ASSET_NAME_CANNOT_BE_EMPTY = "ASSET_NAME_CANNOT_BE_EMPTY";

        public const string ASSET_GROUP = "ASSET_GROUP";

        public const string HAS_BEEN_SUCCESSFULLY_CREATED = "HAS_BEEN_SUCCESSFULLY_CREATED";

        public const string CONNECT_IMAGER = "CONNECT_IMAGER";

        public const string CONNECT_EVEETOOL = "CONNECT_EVEETOOL";

        public const string FUSION = "FUSION";

        public const string REMOTE_DISPLAY = "REMOTE_DISPLAY";

        public const string CENTER_BOX = "CENTER_BOX";

        public const string HOT_POINT_MARKER = "HOT_POINT_MARKER";

        public const string COLD_POINT_MARKER = "COLD_POINT_MARKER";

        public const string LIVE_STREAM_CAPTURE_IMAGE = "LIVE_STREAM_CAPTURE_IMAGE";

        public const string RENAME_ASSET_IMAGE = "RENAME_ASSET_IMAGE";

        public const string DELETE_ASSET_IMAGE = "DELETE_ASSET_IMAGE";

        public const string CHOOSE_IMAGE = "CHOOSE_IMAGE";

        public const string DELETE_TEST_POINT_TEXT = "DELETE_TEST_POINT_TEXT";

        public const string RENAME_TEST_POINT = "RENAME_TEST_POINT";

        public const string ADD_TEST_POINT = "ADD_TEST_POINT";

        public const string DELETE_SUBGROUP = "DELETE_SUBGROUP";

        public const string ADD_TEST_POINTS = "ADD_TEST_POINTS";

        public const string ASSET_HAS_BEEN_ADDED_UNDER = "ASSET_HAS_BEEN_ADDED_UNDER";

        public const string EDIT_LIST = "EDIT_LIST";

        public const string DONE = "DONE";

        public const string SELECT_ASSET_GROUP = "SELECT_ASSET_GROUP";

        public const string ASSETS_MOVED = "ASSETS_MOVED";

        public const string ASSETS_DELETED = "ASSETS_DELETED";

        public const string ASSETS_DELETE_CONFIRMATION_HEADER = "ASSETS_DELETE_CONFIRMATION_HEADER";

        public const string ASSETS_DELETE_SUB_HEADER = "ASSETS_DELETE_SUB_HEADER";

        public const string ASSETS_DELETE_CONFIRMATION = "ASSETS_DELETE_CONFIRMATION";

        public const string ASSETS_DELETE_WARNING = "ASSETS_DELETE_WARNING";

        public const string ASSETS_DELETE_CONFIRMATION_MESSAGE = "ASSETS_DELETE_CONFIRMATION_MESSAGE";

        public const string UNASSIGNED = "UNASSIGNED";

        public const string CHANGES_SAVED = "CHANGES_SAVED";

        public const string DELETE_TESTPOINT = "DELETE_TESTPOINT";

        public const string COMPRESSOR = "COMPRESSOR";

        public const string FAN = "FAN";

        public const string BLOWER = "BLOWER";

        public const string OTHER = "OTHER";

        public const string GROUP = "GROUP";

        public const string MEASUREMENTS_IMPORTED = "MEASUREMENTS_IMPORTED";

        public const string MEASUREMENTS_DOWNLOADED = "MEASUREMENTS_DOWNLOADED";

        public const string MEASUREMENTS_DOWNLOADED_SUCCESSFULLY = "MEASUREMENTS_DOWNLOADED_SUCCESSFULLY";

        public const string DELETE_DOWNLOADED_MEASUREMENTS = "DELETE_DOWNLOADED_MEASUREMENTS";

        public const string TECHNICAL_SUPPORT = "TECHNICAL_SUPPORT";

        public const string PHONE_NO = "PHONE_NO";

        public const string CONTACT_EMAIL = "CONTACT_EMAIL";

        public const string EMAIL_ID = "EMAIL_ID";

        public const string CLICK_TO_ADD_NOTES = "CLICK_TO_ADD_NOTES";

        public const string REGISTERATION = "REGISTERATION";

        public const string DOWNLOAD_MEASUREMENTS_TITLE = "DOWNLOAD_MEASUREMENTS_TITLE";

        public const string WHERE_WOULD_YOU_LIKE_TO_DOWNLOAD = "WHERE_WOULD_YOU_LIKE_TO_DOWNLOAD";

        public const string DOWNLOAD_FILES_LOCAL_DRIVE = "DOWNLOAD_FILES_LOCAL_DRIVE";

        public const string DOWNLOAD_FILES_ZENMEREX = "DOWNLOAD_FILES_ZENMEREX";

        public const string SELMETRA = "SELMETRA";

        public const string GIVE_FEEDBACK = "GIVE_FEEDBACK";

        public const string APP_VERSION = "APP_VERSION";

        public const string WINDOWS_VERSION = "WINDOWS_VERSION";

        public const string TOOL_NAME = "TOOL_NAME";

        public const string ISSUE_TYPE = "ISSUE_TYPE";

        public const string SELECT_ISSUE_TYPE = "SELECT_ISSUE_TYPE";

        public const string ADDITIONAL_INFO = "ADDITIONAL_INFO";

        public const string SEND = "SEND";

        public const string FEEDBACK_CONFIRMATION_TITLE = "FEEDBACK_CONFIRMATION_TITLE";

        public const string FEEDBACK_CONFIRMATION_MESSAGE = "FEEDBACK_CONFIRMATION_MESSAGE";

        public const string ADDITIONAL_INFO_COUNTER = "ADDITIONAL_INFO_COUNTER";

        public const string CANCEL_FEEDBACK = "CANCEL_FEEDBACK";

        public const string CLOSE_FEEDBACK = "CLOSE_FEEDBACK";

        public const string NO_MEASUREMENTS_IN_CAMERA_MEMORY = "NO_MEASUREMENTS_IN_CAMERA_MEMORY";

        public const string CLEAR_CAMERA_MEMORY_CAPTION = "CLEAR_CAMERA_MEMORY_CAPTION";

        public const string REFRESH_CAPS = "REFRESH_CAPS";

        public const string CONNECTIVITY_LOST = "CONNECTIVITY_LOST";

        public const string CONNECTION_LOST_MESSAGE = "CONNECTION_LOST_MESSAGE";

        public const string ASSET_ALREADY_EXISTS = "ASSET_ALREADY_EXISTS";

        public const string MEASUREMENTS_DOWNLOAD_ASSIGN_ASSETS = "MEASUREMENTS_DOWNLOAD_ASSIGN_ASSETS";

        public const string CONNECTIVITY_CHECK = "CONNECTIVITY_CHECK";

        public const string ASSIGNMENT = "ASSIGNMENT";

        public const string DOWNLOADING = "DOWNLOADING";

        public const string DELETE_DOWNLOADED_MEASUREMENTS_TOOL = "DELETE_DOWNLOADED_MEASUREMENTS_TOOL";

        public const string MEASUREMENTS_DOWNLOADED_PROGRESS = "MEASUREMENTS_DOWNLOADED_PROGRESS";

        public const string CHECK_CONNECTIVITY = "CHECK_CONNECTIVITY";

        public const string ASSIGNING_MEASUREMENTS_ASSETS = "ASSIGNING_MEASUREMENTS_ASSETS";

        /// <summary>
        /// Separate from MEASUREMENTS_ASSIGNED_ASSSETS below; each constant resolves only its own
        /// entry.
        /// </summary>
        public const string MEASUREMENTS_ASSIGNED_ASSETS = "MEASUREMENTS_ASSIGNED_ASSETS";

        public const string NEW_ASSSETS_CREATED = "NEW_ASSSETS_CREATED";

        public const string RENAME_IMAGE = "RENAME_IMAGE";

        public const string RENAME_MEASUREMENT_VALIDATION_MESSAGE = "RENAME_MEASUREMENT_VALIDATION_MESSAGE";

        public const string MEASUREMENT_WITH_SAME_NAME_EXSITS_TITLE = "MEASUREMENT_WITH_SAME_NAME_EXSITS_TITLE";

        public const string MEASUREMENT_WITH_SAME_NAME_EXSITS_MESSAGE = "MEASUREMENT_WITH_SAME_NAME_EXSITS_MESSAGE";

        public const string UPDATE_IMAGE = "UPDATE_IMAGE";

        /// <summary>
        /// The value keeps its mixed case. GetString finds it in the user's table only as
        /// "ANALYSING_MEASUREMENTS" and in English only as written here.
        /// </summary>
        public const string Analysing_Measurements = "Analysing_Measurements";

        /// <summary>
        /// A different key from MEASUREMENTS_ASSIGNED_ASSETS, so the two can hold different text.
        /// </summary>
        public const string MEASUREMENTS_ASSIGNED_ASSSETS = "MEASUREMENTS_ASSIGNED_ASSSETS";

        public const string INTERNET_CONNECTIVITY_NOT_AVAILABLE = "INTERNET_CONNECTIVITY_NOT_AVAILABLE";

        public const string NON_IR_VIDEO = "NON_IR_VIDEO";

        public const string INSPECTIONS = "INSPECTIONS";

        /// <summary>
        /// The value has a space. CleanPhraseID of the same words gives "CREATE_INSPECTION", which
        /// is a different key, so callers must pass this constant and not a cleaned form.
        /// </summary>
        public const string CREATE_INSPECTION = "CREATE INSPECTION";

        public const string ASSETS_ADDED = "ASSETS_ADDED";

        public const string ASSETS_MODIFIED = "ASSETS_MODIFIED";

        public const string ASSETS_OR_TEST_POINTS = "ASSETS_OR_TEST_POINTS";

        public const string NO_INSPECTIONS_CURRENTLY = "NO_INSPECTIONS_CURRENTLY";

        public const string NEW_INSPECTION = "NEW_INSPECTION";

        public const string ADD_ASSETS = "ADD_ASSETS";

        public const string ADD_ASSETS_TO_THE_INSPECTION = "ADD_ASSETS_TO_THE_INSPECTION";

        public const string ASSET_LIST = "ASSET_LIST";

        public const string SELECT_ASSETS_TESTPOINTS_TO_ADD_TO_THE_INSPECTION = "SELECT_ASSETS_TESTPOINTS_TO_ADD_TO_THE_INSPECTION";

        public const string ADD_TO_INSPECTION = "ADD_TO_INSPECTION";

        public const string SELECTING_ALL_THE_ASSETS_AND_TESTPOINTS = "SELECTING_ALL_THE_ASSETS_AND_TESTPOINTS";

        public const string SAVE_INSPECTION_AS = "SAVE_INSPECTION_AS";

        public const string INSPECTION_NAME = "INSPECTION_NAME";

        public const string CLIENT_NAME = "CLIENT_NAME";

        public const string SITE_NAME = "SITE_NAME";

        public const string INSPECTION_HAS_BEEN_CREATED = "INSPECTION_HAS_BEEN_CREATED";

        public const string SEND_INSPECTION = "SEND_INSPECTION";

        public const string SEND_THE_INSPECTION_TO_A_SELMETRA_TOOL = "SEND_THE_INSPECTION_TO_A_SELMETRA_TOOL";

        public const string COMPLETE_INSPECTION = "COMPLETE_INSPECTION";

        public const string CLOSE_THE_INSPECTION_IMPORTED_FROM_SELMETRA_TOOL = "CLOSE_THE_INSPECTION_IMPORTED_FROM_SELMETRA_TOOL";

        /// <summary>
        /// The value ends with a space, which GetString keeps and upper-casing does not remove.
        /// CleanPhraseID or MakeIntoTagS would trim it and miss this entry.
        /// </summary>
        public const string CREATE_A_NEW_INSPECTION_USING_THE_SAME_INSPECTION = "CREATE_A_NEW_INSPECTION_USING_THE_SAME_INSPECTION ";

        public const string DELETE_THE_INSPECTION_AND_INSPECTION_RESULTS = "DELETE_THE_INSPECTION_AND_INSPECTION_RESULTS";

        public const string INTERNET_CONNECTION_ERROR = "INTERNET_CONNECTION_ERROR";

        public const string ERROR_IN_ASSIGNING_ASSETS = "ERROR_IN_ASSIGNING_ASSETS";

        public const string DO_YOU_WANT_UPDATE = "DO_YOU_WANT_UPDATE";

        public const string DELETE_PROGRESS = "DELETE_PROGRESS";

        public const string DELETE_COMPLETED = "DELETE_COMPLETED";

        public const string ASSETID_ERROR = "ASSETID_ERROR";

        public const string ASSETID_LENGTH_ERROR = "ASSETID_LENGTH_ERROR";

        public const string DELTA = "DELTA";

        public const string LANGUAGE_PREFERENCE = "LANGUAGE_PREFERENCE";

        public const string LANGUAGE_PREFERENCES_CHANGED_TITLE = "LANGUAGE_PREFERENCES_CHANGED_TITLE";

        public const string LANGUAGE_PREFERENCES_CHANGED = "LANGUAGE_PREFERENCES_CHANGED";

        public const string LANGUAGE_PREFERENCES_CHANGED_REMINDER = "LANGUAGE_PREFERENCES_CHANGED_REMINDER";

        public const string DELTA_T = "DELTA_T";

        public const string APPLY = "APPLY";

        public const string DELETE_INSPECTION = "DELETE_INSPECTION";

        public const string IMPORT_MEASUREMENT = "IMPORT_MEASUREMENT";

        public const string IMPORT_MEASUREMENTS = "IMPORT_MEASUREMENTS";

        public const string IMPORT_MEASUREMENTS_CONTENT = "IMPORT_MEASUREMENTS_CONTENT";

        public const string CONNECT_TOOL = "CONNECT_TOOL";

        public const string CONNECT_TOOL_CONTENT = "CONNECT_TOOL_CONTENT";

        public const string EDIT_MEASUREMENT = "EDIT_MEASUREMENT";

        public const string EDIT_MEASUREMENT_CONTENT = "EDIT_MEASUREMENT_CONTENT";

        public const string DOWNLOADING_LATEST_FIRMWARE = "DOWNLOADING_LATEST_FIRMWARE";

        public const string DOWNLOAD_COACHMARK_TITLE = "DOWNLOAD_COACHMARK_TITLE";

        public const string DOWNLOAD_COACHMARK = "DOWNLOAD_COACHMARK";

        public const string REPORT_COACHMARK_TITLE = "REPORT_COACHMARK_TITLE";

        public const string REPORT_COACHMARK = "REPORT_COACHMARK";

        /// <summary>
        /// The value has a space. GetString upper-cases it unchanged to "END TOUR" for both steps,
        /// since the text is already upper case.
        /// </summary>
        public const string END_TOUR = "END TOUR";

        public const string COACHMARK_TRACKER_TITLE = "COACHMARK_TRACKER_TITLE";

        public const string DELETETING_MEASUREMENTS = "DELETETING_MEASUREMENTS";

        public const string DEVICE_DISCONNECTED_TITLE = "DEVICE_DISCONNECTED_TITLE";

        public const string DEVICE_DISCONNECTED_MESSAGE = "DEVICE_DISCONNECTED_MESSAGE";

        public const string SEND_PNG_FILES = "SEND_PNG_FILES";

        public const string CALCULATE_ATTACHMENT_SIZE = "CALCULATE_ATTACHMENT_SIZE";

        public const string RADIO_ACTIVATION_CERTIFICATION_UNAVAILABLE = "RADIO_ACTIVATION_CERTIFICATION_UNAVAILABLE";

        public const string RADIO_ACTIVATION = "RADIO_ACTIVATION";

        public const string SIGNING_OUT = "SIGNING_OUT";

        public const string SIGNING_IN = "SIGNING_IN";

        public const string ASSETS_TRAIL_NOTIFICATION = "ASSETS_TRAIL_NOTIFICATION";

        public const string ASSET_TRIAL_NOTIFICATION_MESSAGE_FREETRAIL = "ASSET_TRIAL_NOTIFICATION_MESSAGE_FREETRAIL";

        public const string ASSET_TRIAL_NOTIFICATION_MESSAGE_PAID = "ASSET_TRIAL_NOTIFICATION_MESSAGE_PAID";

        public const string ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE = "ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE";

        public const string RADIO_ACTIVATION_SUCCESS = "RADIO_ACTIVATION_SUCCESS";

        public const string RADIO_ALREADY_ACTIVATED = "RADIO_ALREADY_ACTIVATED";

        public const string RADIO_ACTIVATION_FAIL_CAPTION = "RADIO_ACTIVATION_FAIL_CAPTION";

        public const string RADIO_ACTIVATION_CERTIFICATION_ERROR = "RADIO_ACTIVATION_CERTIFICATION_ERROR";

        public const string RADIO_ACTIVATION_RESTART_CAMERA = "RADIO_ACTIVATION_RESTART_CAMERA";

        public const string CAMERA_MEMORY_CLEARED = "CAMERA_MEMORY_CLEARED";

        public const string ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE_FREE = "ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE_FREE";

        public const string ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE_PAID = "ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE_PAID";

        public const string SINGLE_SELECT_CATEGORY = "SINGLE_SELECT_CATEGORY";

        public const string MULTI_SELECT_CATEGORY = "MULTI_SELECT_CATEGORY";

        public const string ADD_NEW_ANNOTATION = "ADD_NEW_ANNOTATION";

        public const string EXCEPTION = "EXCEPTION";

        public const string SOURCE = "SOURCE";

        public const string DATA = "DATA";

        public const string TARGET_TYPE = "TARGET_TYPE";

        public const string NULL = "NULL";

        public const string STACK_TRACE = "STACK_TRACE";

        public const string HELP_LINK = "HELP_LINK";

        public const string OS_FULLNAME = "OS_FULLNAME";

        public const string OS_VERSION = "OS_VERSION";

        public const string OS_BIT_DEPTH = "OS_BIT_DEPTH";

        public const string CULTURE = "CULTURE";

        public const string TOTAL_PHYSICAL_MEMORY = "TOTAL_PHYSICAL_MEMORY";

        public const string TOTAL_VIRTUAL_MEMORY = "TOTAL_VIRTUAL_MEMORY";

        public const string AVAILABLE_PHYSICAL_MEMORY = "AVAILABLE_PHYSICAL_MEMORY";

        public const string AVAILABLE_VIRTUAL_MEMORY = "AVAILABLE_VIRTUAL_MEMORY";

        public const string AVAILABLE_FREE_DISK = "AVAILABLE_FREE_DISK";

        public const string NO_REPORTS_HAVE_BEEN_CREATED = "NO_REPORTS_HAVE_BEEN_CREATED";

        public const string CREATE_YOUR_FIRST_REPORT = "CREATE_YOUR_FIRST_REPORT";

        public const string CLOUD_SYNC = "CLOUD_SYNC";

        public const string UPDATE_MEAS = "UPDATE_MEAS";

        public const string MIGRATING_DATA = "MIGRATING_DATA";

        public const string EXPLORER_VIEW = "EXPLORER_VIEW";

        public const string EXPLORER_VIEW_MESSAGE = "EXPLORER_VIEW_MESSAGE";

        public const string GROUP_ACTIONS_MESSAGE = "GROUP_ACTIONS_MESSAGE";

        public const string SKIP_OR_RENAME = "SKIP_OR_RENAME";

        public const string DO_THIS_FOR_REMAINING_FILES = "DO_THIS_FOR_REMAINING_FILES";

        public const string SELECT_ONE_MEAS_MSG = "SELECT_ONE_MEAS_MSG";

        public const string SELECT_TWO_MEAS_MSG = "SELECT_TWO_MEAS_MSG";

        public const string BATCH_EDIT = "BATCH_EDIT";

        public const string THERMAL_IMAGE_SUPPORT_MSG = "THERMAL_IMAGE_SUPPORT_MSG";

        public const string BATCH_EXPORT_SAME_TYPE_MSG = "BATCH_EXPORT_SAME_TYPE_MSG";

        public const string BATCH_EXPORT_SUPPORT_MSG = "BATCH_EXPORT_SUPPORT_MSG";

        public const string ACOUSTICMEASUREMENTS = "ACOUSTICMEASUREMENTS";

        public const string FETCHING_MEASUREMENTS = "FETCHING_MEASUREMENTS";

        public const string DONOT_DELETE_FOLDER = "DONOT_DELETE_FOLDER";

        public const string BATCH_EMAIL_SUPPORT_MSG = "BATCH_EMAIL_SUPPORT_MSG";

        public const string FILE_NOT_CURRENT_USER = "FILE_NOT_CURRENT_USER";

        public const string FILES_CANNOT_OPEN = "FILES_CANNOT_OPEN";

        public const string FILE_CORRUPTED = "FILE_CORRUPTED";

        public const string SELMETRA_ACOUSTIC_IMAGER = "SELMETRA_ACOUSTIC_IMAGER";

        public const string GROUP_ASSET_ASSIGN_CLOUD = "GROUP_ASSET_ASSIGN_CLOUD";

        public const string GROUP_ASSET_ASSIGN_SUCCESS = "GROUP_ASSET_ASSIGN_SUCCESS";

        public const string ACOUSTIC_IMAGE = "ACOUSTIC_IMAGE";

        public const string TYPE_OF_CAPTURE = "TYPE_OF_CAPTURE";

        public const string MIN_FREQUENCY = "MIN_FREQUENCY";

        public const string MAX_FREQUENCY = "MAX_FREQUENCY";

        public const string SOUND_PRESSURE_AT_SENSOR = "SOUND_PRESSURE_AT_SENSOR";

        public const string DISTANCE_TO_SOURCE = "DISTANCE_TO_SOURCE";

        public const string SOUND_PRESSURE_AT_SOURCE = "SOUND_PRESSURE_AT_SOURCE";

        public const string SURVEY_NAME = "SURVEY_NAME";

        public const string GAS_TYPE = "GAS_TYPE";

        public const string LEAK_TYPE = "LEAK_TYPE";

        public const string CAMERA_OS_VERSION = "CAMERA_OS_VERSION";

        public const string SENSOR_HEAD_VERSION = "SENSOR_HEAD_VERSION";

        public const string SENSOR_HEAD_SERIALNUMBER = "SENSOR_HEAD_SERIALNUMBER";

        public const string CLOUD_SYNC_MESSAGE = "CLOUD_SYNC_MESSAGE";

        public const string BASIC_ACOUSTIC = "BASIC_ACOUSTIC";

        public const string DEFAULT_ACOUSTIC = "DEFAULT_ACOUSTIC";

        public const string SELMETRA_ACOUSTIC_IMAGER_FIRMWARE_DOWNLOAD_SUCCESS = "SELMETRA_ACOUSTIC_IMAGER_FIRMWARE_DOWNLOAD_SUCCESS";

        public const string FIRMWARE_UPDATE_FAILED = "FIRMWARE_UPDATE_FAILED";

        public const string CLOUD_SYNC_FCCLOUD_NA = "CLOUD_SYNC_FCCLOUD_NA";

        public const string CLOUD_SYNC_MESSAGE_FOR_CLOUD_MEASUREMENTS = "CLOUD_SYNC_MESSAGE_FOR_CLOUD_MEASUREMENTS";

        public const string ZENMEREX_SLIM_UPDATE = "ZENMEREX_SLIM_UPDATE";

        public const string RESTART_NOW = "RESTART_NOW";

        public const string RESTART_LATER = "RESTART_LATER";

        public const string RESTART_YOUR_MACHINE = "RESTART_YOUR_MACHINE";

        public const string SLIM_DOWNLOAD_SUCCESS = "SLIM_DOWNLOAD_SUCCESS";

        public const string RESET_DEFAULT_TEMPLATE_MESSAGE = "RESET_DEFAULT_TEMPLATE_MESSAGE";

        public const string RESET_TEMPLATE = "RESET_TEMPLATE";

        public const string RESET = "RESET";

        public const string RESET_DEFAULT = "RESET_DEFAULT";

        public const string MIN_DB = "MIN_DB";

        public const string MAX_DB = "MAX_DB";

        public const string ASSET_IMAGE_UPLOAD_FAILURE_MESSAGE = "ASSET_IMAGE_UPLOAD_FAILURE_MESSAGE";

        public const string SEARCH_ASSETS_GROUPS = "SEARCH_ASSETS_GROUPS";

        public const string GROUPS = "GROUPS";

        public const string SEARCH_RESULTS = "SEARCH_RESULTS";

        public const string FIELD_LIST = "FIELD_LIST";

        public const string PAGES = "PAGES";

        public const string UPDATE_MEASUREMENTS = "UPDATE_MEASUREMENTS";

        public const string TEMPLATE_USED = "TEMPLATE_USED";

        public const string ACTIONS = "ACTIONS";

        public const string REPORT_DELETE_CONFIRMATION_MESSAGE = "REPORT_DELETE_CONFIRMATION_MESSAGE";

        public const string TEMPLATE_DELETE_CONFIRMATION_MESSAGE = "TEMPLATE_DELETE_CONFIRMATION_MESSAGE";

        public const string EMAIL_REPORT_FAILED = "EMAIL_REPORT_FAILED";

        public const string EMAIL_REPORT = "EMAIL_REPORT";

        public const string IMAGING_REPORTS = "IMAGING_REPORTS";

        public const string ASSIGN_ASSET_FAIL = "ASSIGN_ASSET_FAIL";

        public const string UNASSIGN_ASSET_FAIL = "UNASSIGN_ASSET_FAIL";

        public const string ACCESS_ERROR_DOWNLOAD_REPORT = "ACCESS_ERROR_DOWNLOAD_REPORT";

        public const string PD_COUNT = "PD_COUNT";

        public const string AMBIENT_TEMPERATURE = "AMBIENT_TEMPERATURE";

        public const string DISCHARGETYPE = "DISCHARGETYPE";

        public const string RELATIVE_HUMIDITY = "RELATIVE_HUMIDITY";

        public const string WEATHERNOTE = "WEATHERNOTE";

        public const string ASSETID = "ASSETID";

        public const string INTERPOSERVERSION = "INTERPOSERVERSION";

        public const string VIDEO_FRAME_COUNT = "VIDEO_FRAME_COUNT";

        public const string MEAS_FILE_NOT_FOUND = "MEAS_FILE_NOT_FOUND";

        public const string FILE_NOT_FOUND_CAPTION = "FILE_NOT_FOUND_CAPTION";

        public const string PRESSURE = "PRESSURE";

        public const string COSTSOFGAS = "COSTSOFGAS";

        public const string COSTSOFELECTRICITY = "COSTSOFELECTRICITY";

        public const string SPECIFICPOWER = "SPECIFICPOWER";

        public const string OPERATINGPRESSURE = "OPERATINGPRESSURE";

        public const string OPERATINGPRESSUREUNIT = "OPERATINGPRESSUREUNIT";

        public const string BAR = "BAR";

        public const string PA = "PA";

        public const string PSI = "PSI";

        public const string METRIC = "METRIC";

        public const string IMPERIAL = "IMPERIAL";

        public const string AIR = "AIR";

        public const string ARGON = "ARGON";

        public const string HELIUM = "HELIUM";

        public const string NITROGEN = "NITROGEN";

        public const string HYDROGEN = "HYDROGEN";

        public const string NATURALGAS = "NATURALGAS";

        public const string OTHERGASTYPE = "OTHERGASTYPE";

        public const string LEAKQCALCULATOR = "LEAKQCALCULATOR";

        public const string LEAKQSUMMARY = "LEAKQSUMMARY";

        public const string LEAKQDETAILS = "LEAKQDETAILS";

        public const string DOWNLOADING_LATEST_MULTIPLE_FIRMWARES = "DOWNLOADING_LATEST_MULTIPLE_FIRMWARES";

        public const string MEASUREMENT_NOT_FOUND = "MEASUREMENT_NOT_FOUND";

        public const string MEASUREMENTS_NOT_FOUND_DELETED = "MEASUREMENTS_NOT_FOUND_DELETED";

        public const string NO_MEASUREMENT_EMAIL = "NO_MEASUREMENT_EMAIL";

        public const string NO_MEASUREMENT_EXPORT = "NO_MEASUREMENT_EXPORT";

        public const string NO_MEASUREMENT_REPORT = "NO_MEASUREMENT_REPORT";

        public const string NO_MEASUREMENT_COMPARE = "NO_MEASUREMENT_COMPARE";

        public const string NO_MEASUREMENT_BATCHEDIT = "NO_MEASUREMENT_BATCHEDIT";

        public const string NO_MEASUREMENT_GROUP_ASSET = "NO_MEASUREMENT_GROUP_ASSET";

        public const string LENGTH_UNIT = "LENGTH_UNIT";

        public const string SHOW_HIDE_COVERPAGE = "SHOW_HIDE_COVERPAGE";

        public const string TEST_RESULTS_AND_NOTES = "TEST_RESULTS_AND_NOTES";

        public const string BASIC_ELECTROMECHANICAL = "BASIC_ELECTROMECHANICAL";

        public const string BASIC_BUILDING_DIAGNOSTIC = "BASIC_BUILDING_DIAGNOSTIC";

        /// <summary>
        /// Distinct from INSPECTION_DATE. Neither CleanPhraseID nor MakeIntoTagS can produce this
        /// key, since both collapse "__" to "_".
        /// </summary>
        public const string INSPECTION__DATE = "INSPECTION__DATE";

        /// <summary>
        /// Distinct from WEATHER_CONDITIONS. The double underscore survives GetString, which only
        /// upper-cases the id.
        /// </summary>
        public const string WEATHER__CONDITIONS = "WEATHER__CONDITIONS";

        /// <summary>
        /// Distinct from INDOOR_RELATIVE_HUMIDITY; the double underscore keeps it from matching any
        /// cleaned phrase.
        /// </summary>
        public const string INDOOR_RELATIVE__HUMIDITY = "INDOOR_RELATIVE__HUMIDITY";

        /// <summary>
        /// Distinct from OUTDOOR_RELATIVE_HUMIDITY; the double underscore keeps it from matching
        /// any cleaned phrase.
        /// </summary>
        public const string OUTDOOR_RELATIVE__HUMIDITY = "OUTDOOR_RELATIVE__HUMIDITY";

        /// <summary>
        /// Distinct from DEW_POINT_INSIDE; the double underscore keeps it from matching any cleaned
        /// phrase.
        /// </summary>
        public const string DEW_POINT__INSIDE = "DEW_POINT__INSIDE";

        /// <summary>
        /// Distinct from REPAIR_PRIORITY; the double underscore keeps it from matching any cleaned
        /// phrase.
        /// </summary>
        public const string REPAIR__PRIORITY = "REPAIR__PRIORITY";

        /// <summary>
        /// Distinct from REFLECTED_TEMPERATURE; the double underscore keeps it from matching any
        /// cleaned phrase.
        /// </summary>
        public const string REFLECTED__TEMPERATURE = "REFLECTED__TEMPERATURE";

        /// <summary>
        /// A separate key from CAMERA; the two resolve independently.
        /// </summary>
        public const string CAMERAA = "CAMERAA";

        public const string DEWPOINT_ALARM = "DEWPOINT_ALARM";

        public const string REPORT_SELECTION_LIMIT_MESSAGE = "REPORT_SELECTION_LIMIT_MESSAGE";

        public const string DEWPOINT_ALARM_OUTSIDE_RANGE_INPUT_VALUES = "DEWPOINT_ALARM_OUTSIDE_RANGE_INPUT_VALUES";

        /// <summary>
        /// Distinct from EQUIPMENT_NAME; the double underscore keeps it from matching any cleaned
        /// phrase.
        /// </summary>
        public const string EQUIPMENT__NAME = "EQUIPMENT__NAME";

        public const string AMBIENT_AIR_TEMPERATURE = "AMBIENT_AIR_TEMPERATURE";

        /// <summary>
        /// Distinct from MAX_RATED_LOAD; the double underscore keeps it from matching any cleaned
        /// phrase.
        /// </summary>
        public const string MAX_RATED__LOAD = "MAX_RATED__LOAD";

        /// <summary>
        /// Distinct from EXCEPTION_TEMPERATURE; the double underscore keeps it from matching any
        /// cleaned phrase.
        /// </summary>
        public const string EXCEPTION__TEMPERATURE = "EXCEPTION__TEMPERATURE";

        public const string ASSET = "ASSET";

        public const string DOWNLOAD_CAMERA_CALIBRATION_CERTIFICATE = "DOWNLOAD_CAMERA_CALIBRATION_CERTIFICATE";

        public const string CAMERA_CALIBRATION_CERTIFICATE_DOWNLOAD_FAILED = "CAMERA_CALIBRATION_CERTIFICATE_DOWNLOAD_FAILED";

        public const string CAMERA_CALIBRATION_CERTIFICATE_DOWNLOAD_SUCCESS = "CAMERA_CALIBRATION_CERTIFICATE_DOWNLOAD_SUCCESS";

        public const string DOWNLOADING_CAMERA_CALIBRATION_CERTIFICATE = "DOWNLOADING_CAMERA_CALIBRATION_CERTIFICATE";

        public const string REPORT_TEMPLATES = "REPORT_TEMPLATES";

        public const string SOMETHING_WENT_WRONG_TRY_AGAIN = "SOMETHING_WENT_WRONG_TRY_AGAIN";

        public const string APPLY_CHANGES_CONFIRMATION = "APPLY_CHANGES_CONFIRMATION";

        public const string NO_INTERNET_AVAILABLE = "NO_INTERNET_AVAILABLE";

        public const string SIGN_IN_FAILED = "SIGN_IN_FAILED";

        public const string SIGN_IN_WITH_GOOGLE = "SIGN_IN_WITH_GOOGLE";

        public const string SIGN_IN_WITH_APPLE = "SIGN_IN_WITH_APPLE";

        public const string SIGN_IN_TO_THE_GOOGLE_ACCOUNT_ON_THE_OPENED_BROWSER_TAB = "SIGN_IN_TO_THE_GOOGLE_ACCOUNT_ON_THE_OPENED_BROWSER_TAB";

        public const string SELECT_COUNTRY = "SELECT_COUNTRY";

        public const string ENTER_DETAILS = "ENTER_DETAILS";

        public const string EMAIL_ID_ALREADY_EXISTS_TRY_LOGGING_IN_WITH_ZENMEREX_CREDENTIALS = "EMAIL_ID_ALREADY_EXISTS_TRY_LOGGING_IN_WITH_ZENMEREX_CREDENTIALS";

        public const string LOGIN_ERROR = "LOGIN_ERROR";

        public const string WELCOME_ASSETS = "WELCOME_ASSETS";

        public const string ASSETS_TREE = "ASSETS_TREE";

        public const string ASSETS_DETAILS = "ASSETS_DETAILS";

        public const string WELCOME_ASSETS_COACHMARK = "WELCOME_ASSETS_COACHMARK";

        public const string ASSETS_TREE_COACHMARK = "ASSETS_TREE_COACHMARK";

        public const string ADD_ASSET_GROUP_COACHMARK = "ADD_ASSET_GROUP_COACHMARK";

        public const string ASSET_LIST_COACHMARK = "ASSET_LIST_COACHMARK";

        public const string ASSETS_DETAILS_COACHMARK = "ASSETS_DETAILS_COACHMARK";

        public const string ADD_ASSET_COACHMARK = "ADD_ASSET_COACHMARK";

        public const string PREVIOUS = "PREVIOUS";

        public const string REFRESHING_REPORT_PREVIEW = "REFRESHING_REPORT_PREVIEW";

        public const string THIS_MEASUREMENT_IS_DELETED = "THIS_MEASUREMENT_IS_DELETED";

        public const string SAVE_AS = "SAVE_AS";

        public const string LOADING = "LOADING";

        public const string REGISTERING_TYPES = "REGISTERING_TYPES";

        public const string AUTHENTICATING = "AUTHENTICATING";

        public const string LOADING_PLUGINS = "LOADING_PLUGINS";

        public const string INITIALIZING = "INITIALIZING";

        public const string THERMAL = "THERMAL";

        public const string ASSET_REPORT = "ASSET_REPORT";

        public const string DELETE_ACROSS_PLATFORM = "DELETE_ACROSS_PLATFORM";

        public const string VIEW = "VIEW";

        public const string LOADING_REPORT = "LOADING_REPORT";

        public const string REPORT_NOT_AVAILABLE_TO_OPEN = "REPORT_NOT_AVAILABLE_TO_OPEN";

        public const string VIEW_REPORT = "VIEW_REPORT";

        public const string DISPLAY_ALL = "DISPLAY_ALL";

        public const string CUSTOM_DATE = "CUSTOM_DATE";

        public const string SELECT_CUSTOM_DATE = "SELECT_CUSTOM_DATE";

        public const string FROM_DATE = "FROM_DATE";

        public const string TO_DATE = "TO_DATE";

        public const string CUSTOM_DATE_VALIDATION_ERROR = "CUSTOM_DATE_VALIDATION_ERROR";

        public const string COMPARISON_REPORT = "COMPARISON_REPORT";

        public const string ATLEAST_TWO_MEASUREMENTS = "ATLEAST_TWO_MEASUREMENTS";

        public const string READ_ONLY_REPORT = "READ_ONLY_REPORT";

        public const string SELECT_MEASUREMENTS_INCLUDE = "SELECT_MEASUREMENTS_INCLUDE";

        public const string DRAG_TO_RESIZE_IMAGE = "DRAG_TO_RESIZE_IMAGE";

        public const string SELECT_MARKER_OR_ESCAPE = "SELECT_MARKER_OR_ESCAPE";

        public const string LINE_GRAPH_DATA = "LINE_GRAPH_DATA";

        public const string CREATE_TEMPLATE = "CREATE_TEMPLATE";

        public const string NO_CHANGES_MADE_TO_TEMPLATE = "NO_CHANGES_MADE_TO_TEMPLATE";

        public const string PREPARING_REPORT_DOCUMENT = "PREPARING_REPORT_DOCUMENT";

        public const string ASSET_INSPECTION_STATUS = "ASSET_INSPECTION_STATUS";

        public const string ASSET_CALIBRATION_STATUS_ASLEFT = "ASSET_CALIBRATION_STATUS_ASLEFT";

        public const string ASSET_CALIBRATION_STATUS_ASFOUND = "ASSET_CALIBRATION_STATUS_ASFOUND";

        public const string ASSET_CALIBRATION_STATUS_UNDETERMINED = "ASSET_CALIBRATION_STATUS_UNDETERMINED";

        public const string SYSTEM_PRESSURE = "SYSTEM_PRESSURE";

        public const string COST_OF_ELECTRICITY = "COST_OF_ELECTRICITY";

        public const string COST_OF_GAS = "COST_OF_GAS";

        public const string OPERATING_HOURS = "OPERATING_HOURS";

        public const string SPECIFIC_POWER_RATIO = "SPECIFIC_POWER_RATIO";

        public const string PDQ_OPERATING_FREQUENCY_DC = "PDQ_OPERATING_FREQUENCY_DC";

        public const string PDQ_OPERATING_FREQUENCY_50HZ = "PDQ_OPERATING_FREQUENCY_50HZ";

        public const string PDQ_OPERATING_FREQUENCY_60HZ = "PDQ_OPERATING_FREQUENCY_60HZ";

        public const string PDQ_OPERATING_FREQUENCY_OTHER = "PDQ_OPERATING_FREQUENCY_OTHER";

        public const string PDQMODE = "PDQMODE";

        public const string PRPDPLOT = "PRPDPLOT";

        public const string PDTYPE = "PDTYPE";

        public const string OPERATINGFREQUENCY = "OPERATINGFREQUENCY";

        public const string PULSECOUNTPERMINUTE = "PULSECOUNTPERMINUTE";

        public const string DISCHARGETYPEEXTERNAL = "DISCHARGETYPEEXTERNAL";

        public const string DISCHARGETYPEINTERNAL = "DISCHARGETYPEINTERNAL";

        public const string DISCHARGETYPEOTHER = "DISCHARGETYPEOTHER";

        public const string DISCHARGETYPETRACKING = "DISCHARGETYPETRACKING";

        public const string MIXED_LEAKQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT = "MIXED_LEAKQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT";

        public const string MIXED_PDQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT = "MIXED_PDQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT";

        public const string ACTION = "ACTION";

        public const string ACTIONREQUIREMENT = "ACTIONREQUIREMENT";

        public const string ACTIONPRIORITY = "ACTIONPRIORITY";

        public const string ACTIONNOTES = "ACTIONNOTES";

        public const string MECHANICAL = "MECHANICAL";

        public const string COMPONENTTYPE = "COMPONENTTYPE";

        public const string SPEEDRPM = "SPEEDRPM";

        public const string MECQMODE = "MECQMODE";

        public const string PDQ_MODE_DICHARGE_TYPE_CLASSIFICATION = "PDQ_MODE_DICHARGE_TYPE_CLASSIFICATION";

        public const string DICHARGE_TYPE_TAG = "DICHARGE_TYPE_TAG";

        public const string APPLY_IMAGER_SETTINGS = "APPLY_IMAGER_SETTINGS";

        public const string APPLY_REPORT_SETTINGS = "APPLY_REPORT_SETTINGS";

        public const string AS2_ONLY_REPORT_MSG = "AS2_ONLY_REPORT_MSG";

        public const string MECHANICALCOMPONENT_BEARING_DRIVE = "MECHANICALCOMPONENT_BEARING_DRIVE";

        public const string MECHANICALCOMPONENT_BEARING_ELECTRICMOTOR = "MECHANICALCOMPONENT_BEARING_ELECTRICMOTOR";

        public const string MECHANICALCOMPONENT_BEARING_FAN = "MECHANICALCOMPONENT_BEARING_FAN";

        public const string MECHANICALCOMPONENT_BEARING_IDLER = "MECHANICALCOMPONENT_BEARING_IDLER";

        public const string MECHANICALCOMPONENT_BEARING_PILLOWBLOCK = "MECHANICALCOMPONENT_BEARING_PILLOWBLOCK";

        public const string MECHANICALCOMPONENT_BEARING_PUMP = "MECHANICALCOMPONENT_BEARING_PUMP";

        public const string MECHANICALCOMPONENT_BEARING_ROLLER = "MECHANICALCOMPONENT_BEARING_ROLLER";

        public const string MECHANICALCOMPONENT_DRIVE_BELT = "MECHANICALCOMPONENT_DRIVE_BELT";

        public const string MECHANICALCOMPONENT_DRIVE_CHAIN = "MECHANICALCOMPONENT_DRIVE_CHAIN";

        public const string MECHANICALCOMPONENT_CAM = "MECHANICALCOMPONENT_CAM";

        public const string MECHANICALCOMPONENT_CLUTCH = "MECHANICALCOMPONENT_CLUTCH";

        public const string MECHANICALCOMPONENT_COMPRESSOR = "MECHANICALCOMPONENT_COMPRESSOR";

        public const string MECHANICALCOMPONENT_COUPLING = "MECHANICALCOMPONENT_COUPLING";

        public const string MECHANICALCOMPONENT_ELECTRICMOTOR = "MECHANICALCOMPONENT_ELECTRICMOTOR";

        public const string MECHANICALCOMPONENT_GEAR = "MECHANICALCOMPONENT_GEAR";

        public const string MECHANICALCOMPONENT_GEARBOX = "MECHANICALCOMPONENT_GEARBOX";

        public const string MECHANICALCOMPONENT_LEVER = "MECHANICALCOMPONENT_LEVER";

        public const string MECHANICALCOMPONENT_LINKAGE = "MECHANICALCOMPONENT_LINKAGE";

        public const string MECHANICALCOMPONENT_PISTON = "MECHANICALCOMPONENT_PISTON";

        public const string MECHANICALCOMPONENT_PULLEY = "MECHANICALCOMPONENT_PULLEY";

        public const string MECHANICALCOMPONENT_PUMP = "MECHANICALCOMPONENT_PUMP";

        public const string MECHANICALCOMPONENT_TROLLEY = "MECHANICALCOMPONENT_TROLLEY";

        public const string MECHANICALCOMPONENT_OTHER = "MECHANICALCOMPONENT_OTHER";

        public const string MECHANICALCOMPONENT_ACTUATOR = "MECHANICALCOMPONENT_ACTUATOR";

        public const string SECONDARY_READINGS = "SECONDARY_READINGS";

        public const string INVALID_PIN = "INVALID_PIN";

        public const string INVALID_PIN_CONTROL_DESCRIPTION = "INVALID_PIN_CONTROL_DESCRIPTION";

        public const string INVALID_PIN_TIME = "INVALID_PIN_TIME";

        public const string DISMISS = "DISMISS";

        /// <summary>
        /// The value is display-style text. GetString looks up "ENTER CAMERA PIN" in the user's
        /// table and "Enter Camera PIN" exactly in English. GetTranslation could also reach it in
        /// reverse if some English phrase equals that text.
        /// </summary>
        public const string ENTER_CAMERA_PIN = "Enter Camera PIN";

        public const string CAMERA_PIN_INFORMATION = "CAMERA_PIN_INFORMATION";

        public const string FORGOT_PIN_MESSAGE = "FORGOT_PIN_MESSAGE";

        public const string FORGOT_YOUR_PIN = "FORGOT_YOUR_PIN";

        public const string INCORRECT_PIN_MESSAGE = "INCORRECT_PIN_MESSAGE";

        public const string ENTER_CANCEL = "ENTER_CANCEL";

        public const string ENTER_SUBMIT = "ENTER_SUBMIT";

        public const string CONNECTION_LOST_PLEASE_RE_TRY_TO_CONNECT_THE_DEVICE = "CONNECTION_LOST_PLEASE_RE_TRY_TO_CONNECT_THE_DEVICE";

        public const string NEW_ERROR_PASSWORD_TOO_SHORT = "NEW_ERROR_PASSWORD_TOO_SHORT";

        public const string REQUEST_DATA_EXPORT = "REQUEST_DATA_EXPORT";

        /// <summary>
        /// Nothing in this class reassigns the field behind this property, so every caller gets the
        /// same instance that was built when the class was first used.
        /// </summary>
        public static LanguageLookupInternal Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// The language code used by GetString. Setting it also switches the calling thread's
        /// culture and the process-wide default culture for new threads, through
        /// SetCultureForThread.
        /// </summary>
        public static string UserLanguage
        {  
            get
            {
                // Returns whatever was last stored, even a code with no phrase table or null;
                // GetString handles those cases when it reads the value.
                return _languageId;
            }
           set{

                // The value is not checked against Languages. An unknown code is kept; GetString
                // then serves English for it, and SetCultureForThread maps it to en-US.
                _languageId = value;
                // Any assignment changes thread culture as a side effect. An empty or null value
                // is stored, but the culture is left as it was.
                SetCultureForThread(_languageId);
            }      
        }

        /// <summary>
        /// Keys are upper- and lower-cased with this fixed culture instead of the thread culture.
        /// Otherwise a thread culture such as Turkish would case "i" differently, and the resulting
        /// key would miss the dictionary.
        /// </summary>
        private static CultureInfo enCulture = new CultureInfo("en");

        /// <summary>
        /// The backing field for UserLanguage. It starts as English, so GetString works before any
        /// language has been chosen.
        /// </summary>
        private static string _languageId = "en";

        /// <summary>
        /// An empty value means no override has been set, and CurrentUICulture then falls back to
        /// the operating-system culture.
        /// </summary>
        private static string currentUICulture = string.Empty;

        /// <summary>
        /// These three properties return the shared instance's own collections, so any change a
        /// caller makes is seen by all other callers.
        /// </summary>
        public static List<string> PhraseIDs
        {
            get
            {
                return Default.phraseIDs;
            }
        }

        /// <summary>
        /// The list GetMatchingLanguages iterates. Adding or removing codes while that loop runs
        /// makes the enumeration throw.
        /// </summary>
        public static List<string> Languages
        {
            get
            {
                return Default.languages;
            }
        }

        /// <summary>
        /// Maps a language code to its display name; GetLanguageFromLanguageName searches the
        /// values of this dictionary.
        /// </summary>
        public static Dictionary<string, string> LanguageNames
        {
            get
            {
                return Default.languageNames;
            }
        }

        /// <summary>
        /// A linear search over display names that returns the first language code whose name
        /// matches exactly, or null if none does.
        /// </summary>
        public static string GetLanguageFromLanguageName(string languageName)
        {
            // Walks the pairs in the dictionary's enumeration order. The comparison is ordinal and
            // case-sensitive, so "german" does not match "German".
            foreach (KeyValuePair<string, string> kvp in Default.languageNames)
            {
                if (kvp.Value == languageName) return kvp.Key;
            }
            // Also the result for an empty dictionary or a null languageName that matches no
            // stored value.
            return null;
        }

        /// <summary>
        /// Reverse lookup: finds the first key in searchLanguage whose phrase equals find exactly,
        /// then returns that key's phrase in returnLanguage. Returns null when no phrase matches.
        /// Throws if searchLanguage has no table, because the indexer is not guarded.
        /// </summary>
        public string FindInLanguage(string find, string searchLanguage, string returnLanguage)
        {
            // Stays null when the text is not found or when the found key has no phrase in
            // returnLanguage or English.
            string result = null;
            // A null searchLanguage throws ArgumentNullException here, and a missing table throws
            // KeyNotFoundException. Neither is caught in this method.
            Dictionary<string, string> dict = Default.translator[searchLanguage];
            // This pre-check scans all values once, and the loop below scans again to find the
            // key. When several keys share the same text, the first one in dictionary order is
            // used.
            if (dict.ContainsValue(find))
            {
                // The second pass finds which key holds the value that ContainsValue confirmed.
                // The comparison is ordinal and case-sensitive, like ContainsValue.
                foreach (KeyValuePair<string, string> kvp in dict)
                {
                    if (kvp.Value == find)
                    {
                        // Goes through GetTranslationStatic. A key missing in returnLanguage
                        // therefore yields its English phrase, and an unknown returnLanguage
                        // yields null. Example: if English maps CANCEL to "Cancel",
                        // FindInLanguage("Cancel", "en", "de") returns the German CANCEL phrase.
                        result = GetTranslation(kvp.Key, returnLanguage);
                        // Only the first matching key is used, so the same text stored under
                        // several keys is always translated through the first one.
                        break;
                    }
                }
            }
            // Null when no value matched, even if find itself is a valid key; key lookup is left
            // to the caller.
            return result;
        }

        /// <summary>
        /// Resolves a phrase that may be either English display text or a phrase key. Steps, in
        /// order: reverse-look the text up among English values as given, then lower-cased, then
        /// upper-cased. Next, treat it as a key. Finally, treat it with "_TAG" appended as a key.
        /// The first non-empty result wins.
        /// </summary>
        public string GetTranslation(string english, string language, bool isTag)
        {
            // A null english throws NullReferenceException from the case conversions before any
            // lookup runs, and that exception is not caught here.
            string result = null;

            // This dictionary is never read afterwards. Throwing when English is missing is its
            // only effect.
            Dictionary<string, string> dict = Default.translator[EN];
            string englishUpper = english.ToUpper(enCulture);
            string englishLower = english.ToLower(enCulture);
            string originalInput = english;
            // Trace for "save" when English maps SAVE to "Save": the exact, lower-case and
            // upper-case value searches all miss, because "save" and "SAVE" differ from "Save".
            // The key step then finds SAVE through its upper-case retry.
            result = FindInLanguage(english, EN, language);
            if (string.IsNullOrEmpty(result))
            {
                // Each FindInLanguage call scans the whole English table twice, so up to six full
                // scans can run before the key interpretation is tried.
                result = FindInLanguage(english.ToLower(enCulture), EN, language);
            }
            if (string.IsNullOrEmpty(result))
            {
                // The upper-case form differs from the key step below: here "SAVE" is compared
                // against phrase values, not used as a key.
                result = FindInLanguage(english.ToUpper(enCulture), EN, language);
            }
            if (string.IsNullOrEmpty(result))
            {
                // Only reached when the text is not an English phrase value. Here it is taken as a
                // phrase key instead.
                result = GetTranslation(english, language);
            }
            if (string.IsNullOrEmpty(result))
            {
                // Some phrases exist only under a key with the "_TAG" suffix. For example,
                // "LANGUAGE_NAME" would be found as "LANGUAGE_NAME_TAG".
                result = GetTranslation(english + "_TAG", language);
            }
            // With isTag set, the translated text is turned into key form by MakeIntoTag. A null
            // or empty result is returned unchanged.
            if (isTag && !string.IsNullOrEmpty(result))
            {
                result = MakeIntoTag(result);
            }
            return result;
        }

        /// <summary>
        /// A wrapper so the tag conversion can be called through an instance; it uses no instance
        /// state.
        /// </summary>
        public string MakeIntoTag(string src) { return MakeIntoTagS(src); }
        /// <summary>
        /// Turns display text into key-like form. The text is trimmed, spaces and listed
        /// punctuation become "_", single passes collapse double underscores, and leading and
        /// trailing "_" are trimmed. Case is kept. Example: "Hot (Spot)" becomes "Hot__Spot_", then
        /// "Hot_Spot_", then "Hot_Spot". A run of three underscores only shrinks to two in the one
        /// pass. Throws on null.
        /// </summary>
        public static string MakeIntoTagS(string src) {
            // Trim removes every kind of whitespace at the ends. Inside the text only the plain
            // space is replaced, so a tab in the middle stays.
            string result = src.Trim();
            result = result.Replace(" ", "_");
            // Both the straight apostrophe and the typographic one become separators, so "Don't"
            // and "Don’t" give the same "Don_t".
            result = result.Replace("'", "_");
            result = result.Replace("’", "_");
            // The masculine ordinal sign and the halfwidth middle dot are handled the same way as
            // the brackets below.
            result = result.Replace("º", "_");
            result = result.Replace("･", "_");
            result = result.Replace("(", "_");
            result = result.Replace(")", "_");
            result = result.Replace("{", "_");
            result = result.Replace("}", "_");
            // A single pass. Unlike CleanPhraseID, there is no upper-casing, no "%", "#" or "/"
            // handling and no second or third collapse pass, so the two methods can give different
            // keys for the same text.
            result = result.Replace("__", "_");
            // Only underscores are trimmed here. Whitespace that was not at the ends was already
            // turned into "_" above.
            result = result.Trim("_".ToCharArray());
            return result;
        }

        /// <summary>
        /// Instance access to the static lookup, the form used by FindInLanguage, GetTranslation
        /// with the isTag flag, and GetMatchingLanguages.
        /// </summary>
        public string GetTranslation(string phraseID, string language)
        {
            return GetTranslationStatic(phraseID, language);
        }
        /// <summary>
        /// Returns the phrase for phraseID in the given language. The order is: the exact key, then
        /// the key upper-cased, then the exact key in English. Any exception gives null. This
        /// covers an unknown language, a null argument, or a key that is also missing from English.
        /// </summary>
        public static string GetTranslationStatic(string phraseID, string language)
        {
            try
            {
                string translation = null;

                string finalLanguage;
                // "CHT" is accepted as a short alias for the Traditional Chinese table. A null
                // language throws here, and the catch below turns that into null.
                if(language.CompareTo("CHT")==0) {
                    finalLanguage = ZH_CHT;
                }
                else {
                    finalLanguage = language;
                }

                // The dictionary indexer throws for a language with no table, so an unknown
                // language ends in the catch and yields null. It does not fall back to English.
                Dictionary<string, string> dict = Default.translator[finalLanguage];
                // The indexer either returns a table or throws, so this is false only for a null
                // table stored under the code. In that case the English step below still runs.
                if (dict != null)
                {
                    // The exact key wins over its upper-cased form when both exist, so a
                    // mixed-case entry shadows the upper-case one for that same text.
                    if (dict.ContainsKey(phraseID))
                    {
                        translation = dict[phraseID];
                    }
                    else if (dict.ContainsKey(phraseID.ToUpper(enCulture)))
                    {
                        translation = dict[phraseID.ToUpper(enCulture)];
                    }
                    else
                    {
                        // A present but empty phrase is also treated as missing by the check
                        // below.
                        translation = null;
                    }
                }
                if (string.IsNullOrEmpty(translation))
                {
                    // The English fallback uses only the key as given, not the upper-cased form. A
                    // key found in English only in upper case therefore still yields null.
                    translation = Default.translator[EN][phraseID];
                }
                // Never empty at this point unless the English entry itself is empty. In that case
                // the empty string is returned rather than null.
                return translation;
            }
            catch
            {
                // Swallows every exception, including ArgumentNullException from a null phraseID
                // in ContainsKey, so callers see only null.
                return null;
            } 
        }

        /// <summary>
        /// Returns every language whose translation of the given text equals unknownTranslatedWord,
        /// which may be several or none. The comparison uses the current culture and is
        /// case-sensitive.
        /// </summary>
        public List<string> GetMatchingLanguages(string english, string unknownTranslatedWord)
        {
            // Empty when no language matches, never null.
            List<string> result = new List<string>();
            foreach (string language in Languages)
            {
                // The two-argument GetTranslation treats english as a phrase key, not as display
                // text. Missing phrases fall back to English, so the English text matches every
                // language that lacks its own phrase. A null unknownTranslatedWord matches every
                // language where the lookup gives null, because string.Compare treats two nulls as
                // equal.
                if (string.Compare(GetTranslation(english, language), unknownTranslatedWord) == 0)
                {
                    result.Add(language);
                }
            }
            // The order follows the order of the shared Languages list.
            return result;
        }

        /// <summary>
        /// Looks up a phrase in UserLanguage. First the upper-cased key is tried in that language,
        /// then the key exactly as given in English. Returns null when neither is found or when any
        /// lookup throws, for example on a null resourceID.
        /// </summary>
        public static string GetString(string resourceID)
        {
            // Read once, so a concurrent change to UserLanguage cannot split one lookup between
            // two languages.
            string language = UserLanguage;

            string translation = null;
            // If UserLanguage is null, ContainsKey below throws and the catch returns null. Every
            // GetString call then gives null until a language is set again.
            try
            {
                // A user language with no phrase table falls back to English rather than failing.
                if (!Default.translator.ContainsKey(language))
                {
                    // enCulture.Name is "en", the same text as EN, so this selects the English
                    // table.
                    language = LanguageLookup.enCulture.Name;  // Defaults to English when nothing in the Dictionary
                }

                // Only the upper-cased id is tried in the user's table. A lower- or mixed-case
                // entry there is never found through GetString. Trace: GetString("cancel") with
                // "de" looks for "CANCEL" in the German table and, if that is missing, for
                // "cancel" in English.
                if (Default.translator[language].ContainsKey(resourceID.ToUpper(new CultureInfo("en"))))
                    translation = Default.translator[language][resourceID.ToUpper(LanguageLookup.enCulture)];
                // An empty translation counts as missing, so the English text is used for phrases
                // left blank in the chosen language.
                if (string.IsNullOrEmpty(translation))
                {
                    // The English step uses the id exactly as given. In the trace above, "cancel"
                    // misses an English table that holds only "CANCEL", and the result is null.
                    if (Default.translator[LanguageLookup.EN].ContainsKey(resourceID))
                        translation = Default.translator[LanguageLookup.EN][resourceID];
                }
            }
            catch
            {
                // Any failure, including a null resourceID or a null table, ends as null and is
                // not logged here.
                translation = null;
            }
            // Null means the key was not found or was empty in both languages. The formatting
            // overload below relies on that null to choose its fallback.
            return translation;
        }

        /// <summary>
        /// GetString with String.Format arguments. If formatting the phrase in the user's language
        /// throws, for example because a translation has placeholders that don't match args, the
        /// English phrase is formatted instead and the error is logged.
        /// </summary>
        public static string GetString(string resourceID, params Object[] args)
        {
            string translatedString;
            try
            {
                // Formats with the thread's current culture, which SetCultureForThread has set.
                // For example, "{0:N1}" with 1234.5 gives "1.234,5" under de-DE. A null phrase
                // makes String.Format throw, which also leads into the catch.
                translatedString = String.Format(GetString(resourceID), args);
            }
            catch (Exception ex)
            {
                // The English phrase is formatted with the English culture directly, so neither
                // UserLanguage nor any thread or default culture is switched.
                string englishPhrase = GetTranslationStatic(resourceID, LanguageLookup.EN);
                // If the English phrase cannot be formatted either, this throws out of the method.
                translatedString = String.Format(CultureInfo.GetCultureInfo(en_US), englishPhrase, args);
                // Logging runs only after the English fallback has formatted without error; if
                // that second format throws, nothing is logged.
                ZenmeRexLogger.Logger.LogException("Resource Error for : "+resourceID, ex);
            }
            return translatedString;
        }

        /// <summary>
        /// The language override if one has been set, otherwise the code derived from the OS
        /// culture. Assigning null or an empty string clears the override.
        /// </summary>
        public static string CurrentUICulture
        {
            // Read on every access. Without an override, the result follows the current thread's
            // culture, which SetCultureForThread may already have changed to the chosen language.
            get
            {
                if (string.IsNullOrEmpty(currentUICulture))
                    return OSCurrentUICulture;

                return currentUICulture;
            }
            // Any string is stored without checking it against Languages, and no thread culture is
            // changed, unlike UserLanguage.
            set
            {
                currentUICulture = value;
            }
        }

        /// <summary>
        /// Maps the current thread's formatting culture to one of the supported language codes.
        /// Only the exact culture names listed below match, so for example "de-AT" or "pt-BR" yield
        /// "en". This reads CurrentCulture, not CurrentUICulture.
        /// </summary>
        public static string OSCurrentUICulture
        {
            get
            {
                // Cached culture data is cleared so that a change to the user's regional settings
                // made while the app runs is picked up.
                Thread.CurrentThread.CurrentCulture.ClearCachedData();
                // After UserLanguage = "de", this thread's culture is de-DE, so the property
                // returns "de": it reports the installed culture, not necessarily the system
                // setting.
                string culture = Thread.CurrentThread.CurrentCulture.Name;

                // The match is exact and case-sensitive on the full name. A neutral name such as
                // "de", and the invariant culture's empty name, go to the default case.
                switch (culture)
                {
                    case cs_CZ:
                        culture = CS;
                        break;
                    case de_DE:
                        culture = DE;
                        break;
                    case es_ES:
                        culture = ES;
                        break;
                    case fi_FI:
                        culture = FI;
                        break;
                    case fr_FR:
                        culture = FR;
                        break;
                    case it_IT:
                        culture = IT;
                        break;
                    case ja_JP:
                        culture = JA;
                        break;
                    case ko_KR:
                        culture = KO;
                        break;
                    case pl_PL:
                        culture = PL;
                        break;
                    // Only pt-PT appears here, so Brazilian Portuguese systems fall through to
                    // English.
                    case pt_PT:
                        culture = PT;
                        break;
                    case ru_RU:
                        culture = RU;
                        break;
                    case sv_SE:
                        culture = SV;
                        break;
                    case tr_TR:
                        culture = TR;
                        break;
                    // Both the specific and the older neutral names for Simplified Chinese map to
                    // the single "zh-CHS" table.
                    case zh_CN:
                    case zh_CHS:
                        // The returned text equals ZH_CHS, the key of the Simplified Chinese
                        // table.
                        culture = zh_CHS;
                        break;
                    // Taiwan, Hong Kong and the older neutral name all share the one Traditional
                    // Chinese table.
                    case zh_TW:
                    case zh_HK:
                    case zh_CHT:
                        // The returned text equals ZH_CHT, the key of the Traditional Chinese
                        // table.
                        culture = zh_CHT;
                        break;
                    case nl_NL:
                        culture = NL;
                        break;
                    case hu_HU:
                        culture = HU;
                        break;
                    // Covers every other culture, including en-GB and all regional variants not
                    // listed above.
                    default:
                        culture = EN;
                        break;
                }

                return culture;
            }
        }

        /// <summary>
        /// The reverse of OSCurrentUICulture: turns a supported language code into a specific
        /// culture name, such as "de" to "de-DE". Traditional Chinese maps to "zh-Hant" rather than
        /// a region, and any unknown code maps to "en-US".
        /// </summary>
        private static string GetCultureNameByLanguageCode(string languageCode)
        {
            // The case labels are exact and case-sensitive: "DE" or "De" go to the default. A null
            // code also reaches the default, because no case label is null.
            switch (languageCode)
            {
                case CS:
                    return cs_CZ;
                case DE:
                    return de_DE;
                case ES:
                    return es_ES;
                case FI:
                    return fi_FI;
                case FR:
                    return fr_FR;
                case IT:
                    return it_IT;
                case JA:
                    return ja_JP;
                case KO:
                    return ko_KR;
                case PL:
                    return pl_PL;
                case PT:
                    return pt_PT;
                case RU:
                    return ru_RU;
                case SV:
                    return sv_SE;
                case TR:
                    return tr_TR;
                case ZH_CHS:
                    return zh_CN;
                case ZH_CHT:
                    // The only target with a script and no region. Traditional Chinese therefore
                    // formats with the framework's data for zh-Hant rather than a Taiwan or Hong
                    // Kong culture.
                    return zh_Hant;
                case NL:
                    return nl_NL;
                case HU:
                    return hu_HU;
                default:
                    // Any code without a case, including "en" itself, lands on en-US.
                    return en_US;
            }
        }

        /// <summary>
        /// Sets the calling thread's UI and formatting culture, and also the defaults for threads
        /// created later. A null or empty code is ignored. An unknown code falls back to "en-US"
        /// through the mapping above.
        /// </summary>
        public static void SetCultureForThread(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                return;
            }
            // Examples: "de" gives "de-DE", "zh-CHT" gives "zh-Hant", and an unknown "xx" gives
            // "en-US", so this step never yields a name that GetCultureInfo rejects.
            string cultureName = GetCultureNameByLanguageCode(languageCode);
            // GetCultureInfo returns a cached, read-only instance, so the same object can be
            // shared by every thread it is assigned to.
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo(cultureName);
            // The calling thread gets the same object for UI resources and for number and date
            // formatting, so the two cannot drift apart.
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            // These two apply to threads that have not set their own culture, including threads
            // started later. Threads that already set one keep it.
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
        }

        /// <summary>
        /// Sets the cultures of the given thread from a culture name. The constructor throws for an
        /// unrecognised name, and a null thread throws below.
        /// </summary>
        public static void SetCultureForThread(string cultureCode, Thread thread)
        {
            // Throws CultureNotFoundException for an unknown name and ArgumentNullException for
            // null; nothing in this method catches either.
            CultureInfo culture = new CultureInfo(cultureCode);

  
            // LCIDs are compared, not names. Cultures that have no LCID of their own all share
            // 4096, so switching between two of them counts as the same and nothing changes.
            if (thread.CurrentUICulture.LCID == culture.LCID && thread.CurrentCulture.LCID == culture.LCID) return;  // It is the same - do nothing

            // A neutral culture such as "de" cannot be used as CurrentCulture for number and date
            // formatting, so a specific culture is chosen for it below.
            if (!culture.IsNeutralCulture)
            {
                // A specific culture serves as both the UI and the formatting culture of the
                // target thread.
                thread.CurrentUICulture = culture;
                thread.CurrentCulture = thread.CurrentUICulture;
            }
            else 
            {

                // The old neutral Chinese names are mapped to fixed regions: Simplified to
                // mainland China, and Traditional to Hong Kong.
                if (cultureCode.CompareTo(zh_CHS) == 0)
                {
                    // A single new culture is assigned to both properties through the chained
                    // assignment. Unlike the one-argument overload, this overload never changes
                    // the process-wide default cultures.
                    thread.CurrentCulture = thread.CurrentUICulture = new CultureInfo(zh_CN);
                }
                else
                    if (cultureCode.CompareTo(zh_CHT) == 0)
                    {
                        // Hong Kong is used even though OSCurrentUICulture also folds zh-TW into
                        // this table, so formatting here can differ from a thread set through the
                        // zh-TW name.
                        thread.CurrentCulture = thread.CurrentUICulture = new CultureInfo(zh_HK);
                    }
                    else
                    {
                        // The framework picks the default region, for example "fr" to "fr-FR".
                        thread.CurrentUICulture = CultureInfo.CreateSpecificCulture(cultureCode);
                        // The formatting culture is copied from the UI culture just set, so both
                        // name the same specific culture.
                        thread.CurrentCulture = thread.CurrentUICulture;
                    }
            }
        
        }

        /// <summary>
        /// This function will trim, convert to uppercase, remove problematic characters
        /// </summary>
        /// <param name="phraseId"></param>
        /// <returns>string - Cleaned up phrase id</returns>
        public static string CleanPhraseID(string phraseId)
        {
            // Normalises free text into a phrase key. Example: "1st Frame (%)" becomes "FIRST
            // FRAME (%)". The "%" and brackets then expand, giving "FIRST_FRAME___percent__".
            // After the underscore passes, upper-casing and trimming, the result is
            // "FIRST_FRAME_PERCENT". Throws on null.
            phraseId = phraseId.ToUpper(enCulture);
            // Trimming happens before the ordinal-prefix checks so that leading spaces do not hide
            // "1ST", "2ND" or "3RD".
            phraseId = phraseId.Trim();
            // Only a prefix at the very start is rewritten, for example "1ST_DAY" to "FIRST_DAY".
            // The same letters later in the text are kept.
            if (phraseId.StartsWith("1ST")) phraseId = "FIRST" + phraseId.Remove(0, 3);
            // The checks run in sequence on the updated text, but a result starting with "FIRST"
            // cannot start with "2ND", so at most one rewrite applies. "2ND_HALF" becomes
            // "SECOND_HALF".
            if (phraseId.StartsWith("2ND")) phraseId = "SECOND" + phraseId.Remove(0, 3);
            // "3RD" at the start becomes "THIRD". The rewrite keeps the rest of the text
            // unchanged, so "3RD PARTY" becomes "THIRD PARTY" before spaces are replaced.
            if (phraseId.StartsWith("3RD")) phraseId = "THIRD" + phraseId.Remove(0, 3);

            // Only the plain space is replaced. Whitespace at the ends was already removed by the
            // trim, but a tab inside the text stays.
            phraseId = phraseId.Replace(" ", "_");
            // The inserted words are lower case. The second ToUpper below brings them into line
            // with the rest of the key.
            phraseId = phraseId.Replace("%", "_percent_");
            // "#" expands to "_num_". Trace: "Item #" becomes "ITEM_#", then "ITEM__num_", which
            // collapses to "ITEM_num_", is upper-cased to "ITEM_NUM_" and trimmed to "ITEM_NUM".
            phraseId = phraseId.Replace("#", "_num_");
            // The apostrophes, ordinal sign, middle dot and brackets below use the same separator
            // set as MakeIntoTagS.
            phraseId = phraseId.Replace("'", "_");
            phraseId = phraseId.Replace("’", "_");
            phraseId = phraseId.Replace("º", "_");
            phraseId = phraseId.Replace("･", "_");
            phraseId = phraseId.Replace("(", "_");
            phraseId = phraseId.Replace(")", "_");
            phraseId = phraseId.Replace("{", "_");
            phraseId = phraseId.Replace("}", "_");
            phraseId = phraseId.Replace("}", "_");
            // Each Replace pass halves runs of underscores without rescanning the result. Three
            // passes bring a run of up to eight underscores down to one, since 8, 4, 2, 1.
            phraseId = phraseId.Replace("__", "_");
            phraseId = phraseId.Replace("__", "_");
            phraseId = phraseId.Replace("__", "_");
            // A slash is removed outright rather than turned into "_". For example, "ON/OFF"
            // becomes "ONOFF".
            phraseId = phraseId.Replace("/", "");
            phraseId = phraseId.ToUpper(enCulture);
            // Trims underscores left by leading or trailing punctuation. For example, "(NOTE)"
            // gives "_NOTE_", then "NOTE".
            phraseId = phraseId.Trim("_".ToCharArray());
            // The key is upper case with no leading or trailing underscores, the form GetString's
            // upper-cased lookup expects.
            return phraseId;
        }

    }
}
