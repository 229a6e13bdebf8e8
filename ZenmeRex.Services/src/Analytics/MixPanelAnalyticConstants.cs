namespace ZenmeRex.Services.Analytics
{
    /// <summary>
    /// To maintain all the analytics keys
    /// </summary>
    public static class MixPanelAnalyticConstants
    {
        #region Properties

        #region Default Properties

        /// <summary>
        /// Contains the constant value for APP token
        /// </summary>
        public const string TOKEN = "token";

        /// <summary>
        /// The error in the event will be tracked
        /// </summary>
        public const string ERROR = "Error";

        /// <summary>
        /// The action which it performs to be tracked
        /// </summary>
        public const string DURATION = "Duration";

        #endregion
                
        #region User Properties

        /// <summary>
        /// the register email id of the user
        /// </summary>
        public const string EMAIL = "$email";

        /// <summary>
        /// the first name of the user
        /// </summary>
        public const string FIRST_NAME = "$first_name";

        /// <summary>
        /// the last name of the user
        /// </summary>
        public const string LAST_NAME = "$last_name";

        /// <summary>
        /// the time in milli seconds
        /// </summary>
        public const string TIME = "time";

        /// <summary>
        /// the distinct id of the user
        /// </summary>
        public const string DISTINCT_ID = "distinct_id";
        /// <summary>
        /// the user id of the user
        /// </summary>
        public const string USER_ID = "User ID";

        /// <summary>
        /// the city in user profile
        /// </summary>
        public const string CITY = "$city";

        /// <summary>
        /// the region property in user profile
        /// </summary>
        public const string REGION = "$region";

        /// <summary>
        /// The analytics library name
        /// </summary>
        public const string MIXPANELP_LIBRARY = "mp_lib";
       
        /// <summary>
        /// The user OS name
        /// </summary>
        public const string OS = "$os";
        
        /// <summary>
        /// The user browser name
        /// </summary>
        public const string BROWSER = "$browser";
        
        /// <summary>
        /// The current country
        /// </summary>
        public const string COUNTRY_CODE = "mp_country_code";

        /// <summary>
        /// The app Version
        /// </summary>
        public const string APP_VERSION = "$app_version_string";

        /// <summary>
        /// The count of sign in's the user performs
        /// </summary>
        public const string NO_OF_SIGN_INS = "# of Sign Ins";

        /// <summary>
        /// The first successful sign in
        /// </summary>
        public const string FIRST_SIGN_IN = "First Sign In";

        /// <summary>
        /// The last successful sign in
        /// </summary>
        public const string LAST_SIGN_IN = "Last Sign In";

        /// <summary>
        /// The currently activated license type
        /// </summary>
        public const string LICENCE_TYPE = "License Type";

        /// <summary>
        /// The date on which the user has signedup
        /// </summary>
        public const string SIGN_UP_DATE = "Sign Up Date";

        /// <summary>
        /// The user role while sign up
        /// </summary>
        public const string USER_ROLE = "User Role";

        /// <summary>
        /// The current subscription type, like Paid or Trail
        /// </summary>
        public const string SUBSCRIPTION_TYPE = "Subscription Type";

        /// <summary>
        /// The opt-in check box status
        /// </summary>
        public const string PRODUCT_UPDATES_OPT_IN = "Product Updates Opt-In";
        #endregion

        #region Event Properties

        /// <summary>
        /// Number of email support request the user has sent
        /// </summary>
        public const string NO_OF_SUPPORT_EMAILS_SENT = "# of Support Emails Sent";

        /// <summary>
        /// The page on which the user did the event
        /// </summary>
        public const string PAGE_NAME = "Page Name";

        /// <summary>
        /// currently FC desktop
        /// </summary>
        public const string PRODUCT_ID = "Product ID";

        /// <summary>
        /// unique id unique to each sign in
        /// </summary>
        public const string SESSION_ID = "Session ID";

        /// <summary>
        /// Ip Address of the user getting tracked in service
        /// </summary>
        public const string IP_ADDRESS = "IP Address";

        /// <summary>
        /// Type of tool connected etc.., TI,Multimeter or something else is part of FC 
        /// </summary>
        public const string TOOL_TYPE = "Tool Type";

        /// <summary>
        /// number of tool connected
        /// </summary>
        public const string NO_OF_CONNECTED_TOOLS = "# of Connected Tools";

        /// <summary>
        /// The first connected tool name
        /// </summary>
        public const string FIRST_CONNECTED_TOOL = "First Connected Tool";

        /// <summary>
        /// the Last connected tool name
        /// </summary>
        public const string LAST_CONNECTED_TOOL = "Last Connected Tool";

        /// <summary>
        /// the unknown event service contains
        /// </summary>
        public const string UNKNOWN = "UnKnown";

        /// <summary>
        /// the not supported tool connected
        /// </summary>
        public const string NOT_SUPPORTED = "Not Supported";

        /// <summary>
        /// the value which contains when there is no value for the parameter availbale
        /// </summary>
        public const string NOT_APPLICABLE = "NA";

        /// <summary>
        /// the windows os
        /// </summary>
        public const string WINDOWS = "Windows";

        /// <summary>
        /// Constant FC Desktop Id
        /// </summary>
        public const string FC_PRODUCT_ID="FC Desktop";

        /// <summary>
        /// constant for the product name
        /// </summary>
        public const string FC_PRODUCT_NAME = "ZenmeRex";

        /// <summary>
        /// Values to track product plan free or paid
        /// </summary>
        public const string FREE = "Free";

        /// <summary>
        /// The name of connected tool
        /// </summary>
        public const string TOOL_NAME = "Tool Name";

        /// <summary>
        /// The tool category connected
        /// </summary>
        public const string TOOL_CATEGORY = "Tool Category";

        /// <summary>
        /// to track save operation status like saved successfully or not 
        /// </summary>
        public const string SUCCESSFULLY_SAVED = "Successfully Saved";

        /// <summary>
        /// to track save error while performing save action on measurement or to cloud like save fails
        /// </summary>
        public const string SAVE_ERROR = "Save Error";

        /// <summary>
        /// to track notes added to measurement
        /// </summary>
        public const string ADDED_NOTES = "Added Notes";

        /// <summary>
        /// to track added voicenote to measurement
        /// </summary>
        public const string ADDED_VOICENOTE = "Added Voicenote";

        /// <summary>
        /// to track added work order to measurement
        /// </summary>
        public const string ADDED_WORK_ORDER = "Added Work Order";

        /// <summary>
        /// to track added asset to measurement
        /// </summary>
        public const string ADDED_ASSET = "Added Asset";

        /// <summary>
        /// to track thermal imager tool categpry measurement,so for thermal imagers value shall be Thermal Imagers
        /// </summary>
        public const string TI = "Thermal Imagers";

        /// <summary>
        /// to track Insulation Testers tool categpry measurement,so for Insulation Testers value shall be Insulation Testers
        /// </summary>
        public const string INSULATION_TESTERS = "Insulation Testers";

        /// <summary>
        /// to track Handheld tool categpry measurement,so for Handheld value shall be Handheld
        /// </summary>
        public const string HANDHELD = "Handheld";

        /// <summary>
        /// to get number of measurements shared by action like email/partner,etc..
        /// </summary>
        public const string NO_OF_SHARED_MEASUREMENTS = "# of Shared Measurements";

        /// <summary>
        /// share option type like edit/view
        /// </summary>
        public const string SHARE_TYPE = "Share Type";

        /// <summary>
        /// mark deleted on FC meadured data
        /// </summary>
        public const string MODIFY_MEASUREMENT = "Modify Measurement";

        /// <summary>
        /// measurement action type like sucessfull/fail,etc..
        /// </summary>
        public const string ISSUE_TYPE = "Issue Type";

        /// <summary>
        /// to track inspection operation
        /// </summary>
        public const string CREATE_INSPECTION = "Create Inspection";

        /// <summary>
        /// to track inspection name
        /// </summary>
        public const string INSPECTION_NAME = "Inspection Name";

        /// <summary>
        /// to track number of assets or test points associated with inspection
        /// </summary>
        public const string NUMBER_OF_ASSETS_TEST_POINTS = "Number of Assets/Test Points";

        /// <summary>
        /// to track client name
        /// </summary>
        public const string CLIENT_NAME = "Client Name";

        /// <summary>
        /// to track site name where inspection done
        /// </summary>
        public const string SITE_NAME="Site Name";

        /// <summary>
        /// to track the brand of connected tool
        /// </summary>
        public const string BRAND = "$brand";

        /// <summary>
        /// to track the asset name
        /// </summary>
        public const string ASSET_NAME="Asset Name";

        /// <summary>
        /// to track the asset id
        /// </summary>
        public const string ASSET_ID="Asset ID";

        /// <summary>
        /// to track serial number of created asset
        /// </summary>
        public const string SERIAL_NUMBER="Serial Number";

        /// <summary>
        /// to track type of asset like CpA
        /// </summary>
        public const string ASSET_TYPE="Asset Type";

        /// <summary>
        /// to track asset operation
        /// </summary>
        public const string ADD_ASSET="Add Asset";

        /// <summary>
        /// to track asset analysis option open
        /// </summary>
        public const string ASSET_ANALYSIS="Asset Analysis";

        /// <summary>
        /// to track number of measurements assigned to asset
        /// </summary>
        public const string ASSIGN_MEASUREMENTS_TO_ASSET="Assign Measurements to Asset";

        /// <summary>
        /// to track which coach mark shown
        /// </summary>
        public const string COACHMARK_NAME="Coachmark Name";

        /// <summary>
        /// to track cach mark displayed how many times
        /// </summary>
        public const string COACHMARK_DISPLAY_COUNT="Display Count";

        /// <summary>
        /// to track what view user has opened like list,sorted,etc..
        /// </summary>
        public const string TILE_VIEW="Tile View";

        /// <summary>
        /// to track create basic thermal report operation
        /// </summary>
        public const string CREATE_BASIC_THERMAL_REPORT="Create Basic Thermal Imaging Report";

        /// <summary>
        /// to track create basic building diagnostic report operation
        /// </summary>
        public const string CREATE_BASIC_BULDING_DIAGNOSTIC_REPORT="Create Basic Building Diagnostic Report";

        /// <summary>
        /// to track create electrical report operation
        /// </summary>
        public const string CREATE_BASIC_ELECTROMECHANICAL_REPORT= "Create Basic Electromechanical Report";

        /// <summary>
        /// to track create acoustic report operation
        /// </summary>
        public const string CREATE_BASIC_ACOUSTIC_REPORT="Create Basic Acoustic Report";

        /// <summary>
        /// to track custom report operation
        /// </summary>
        public const string CREATE_CUSTOM_REPORT="Create Custom Report";

        /// <summary>
        /// to track report type
        /// </summary>
        public const string REPORT_TYPE="Report Type";

        /// <summary>
        /// to track platform
        /// </summary>
        public const string PLATFORM="Platform";

        /// <summary>
        /// to track created date
        /// </summary>
        public const string DATE_OF_CREATION = "Date of Creation";

        /// <summary>
        /// to track create non thermal report operation
        /// </summary>
        public const string CREATE_NON_THERMAL_REPORT = "Create Non Thermal Report";

        /// <summary>
        /// to track create insulation report operation
        /// </summary>
        public const string CREATE_INSULATION_REPORT="Create Insulation Report";

        /// <summary>
        /// to track save report operation
        /// </summary>
        public const string SAVE_REPORT="Save Report";

        /// <summary>
        /// to track report name
        /// </summary>
        public const string REPORT_NAME = "Report Name";

        /// <summary>
        /// to track firmware version of tool for submission and following up.
        /// </summary>
        public const string FIRMWARE_VERSION = "Firmware Version";

        #endregion

        #endregion
    }
}
