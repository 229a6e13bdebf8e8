/*
 * Holds the shared literal values that the rest of the program looks up by name. These include
 * report section and template titles, file names and extensions, camera and imager model strings
 * and regular-expression patterns, unit and SI prefix symbols, icon file names, database column
 * names, sign-in and token form field names, country codes and layout numbers. No code runs here:
 * every member except GUIDE_CAMERAS is a compile-time constant, and GUIDE_CAMERAS is a static
 * readonly array. C# copies a const value into each assembly that uses it when that assembly is
 * compiled, so a changed value takes effect elsewhere only after those projects are rebuilt.
 * Several constants hold the same value under different names, so two of them cannot both be case
 * labels in one switch.
 */
namespace ZenmeRex.Utils
{
    /// <summary>
    /// The class is neither static nor sealed, yet every member is reached through the type name;
    /// creating an instance or deriving from it gives access to nothing more and changes no value.
    /// </summary>
    public class CommonConstants
    {
        /// <summary>
        /// Up Swipe
        /// </summary>
        public const string SCROLL_UP = "UP";
        /// <summary>
        /// Down Swipe
        /// </summary>
        public const string SCROLL_DOWN = "DOWN";
        /// <summary>
        /// COMPANYINFO is all upper case while its neighbours are mixed case; under ordinal
        /// comparison "COMPANY INFO" and "Company Info" are different keys, so copy these values
        /// rather than retyping them.
        /// </summary>
        public const string COMPANYNAME = "Company Name";
        public const string COMPANYINFO = "COMPANY INFO";
        public const string COMPANYLOGO = "Company Logo";
        public const string COVERPAGEFOOTER = "Cover Page Footer";
        public const string HEADER = "Header";
        /// <summary>
        /// Table of Content options
        /// </summary>
        public const string TABLEOFCONTENTOPTIONS = "Table of Content Options";
        /// <summary>
        /// REPORTSUMMARY ("ReportSummary") and REPORT_SUMMARY ("Report Summary") differ only by a
        /// space, so they are distinct keys and cannot stand in for each other.
        /// </summary>
        public const string REPORTSUMMARY = "ReportSummary";
        public const string REPORTSUMMARY_SUMMARYDESCRIPTION = "SummaryDescription";
        public const string SITE = "Site";
        public const string REPORTDATE = "ReportDate";
        public const string COVERPAGE_REPORTTITLE = "Report Title";
        /// <summary>
        /// Holds the same text as TEXTBOX, "Textbox"; a switch cannot use both as case labels, and
        /// changing one does not change the other.
        /// </summary>
        public const string COVERPAGE_TEXTBOX = "Textbox";
        public const string COVERPAGE_REPORTSUBTITLE = "Subtitle";
        public const string OTHER = "Other";
        public const string REPORTSUMMARY_SUBTITLE = "SummarySubTitle";
        public const string IR_IMAGE = "IR Image";
        public const string VISIBLE_LIGHT_IMAGE = "Visible Light Image";
        public const string ImageInfo = "ImageInfo";
        public const string MarkerInfo = "MarkerInfo";
        /// <summary>
        /// Both extensions keep their leading dot, matching what Path.GetExtension returns:
        /// Path.GetExtension("a.pdf") gives ".pdf", which equals PDF_FileExtention. A file named
        /// "A.PDF" gives ".PDF", which matches only under a case-insensitive comparison.
        /// </summary>
        public const string PDF_FileExtention = ".pdf";
        public const string DOCX_FileExtention = ".docx";
        public const string PHOTO_NOTES_IMAGE = "Photo Notes Image";
        /// <summary>
        /// Acoustic Photo Notes Image
        /// </summary>
        public const string ACOUSTIC_PHOTO_NOTES_IMAGE = "Acoustic Photo Notes Image";
        public const string NOTES = "Notes";
        public const string ANNOTATIONS = "Annotations";
        public const string TEXTBOX = "Textbox";
        /// <summary>
        /// IMAGEID holds "Image", the same value as IMAGE further down, so the two are
        /// interchangeable as values but cannot both be case labels in one switch.
        /// </summary>
        public const string IMAGEID = "Image";
        public const string DIVIDER = "Divider";
        public const string INSULATION_TABLES = "Insulation Tables";
        public const string COVER_PAGE = "Cover Page";
        public const string TABLE_OF_CONTENTS = "Table Of Contents";
        /// <summary>
        /// TABLE_OF_CONTENTS1 is TABLE_OF_CONTENTS with a trailing "1", so a prefix test with
        /// StartsWith(TABLE_OF_CONTENTS) accepts both names.
        /// </summary>
        public const string TABLE_OF_CONTENTS1 = "Table Of Contents1";
        public const string REPORT_SUMMARY = "Report Summary";
        public const string MEASUREMENTS = "Measurements";
        public const string NEW_PAGE = "New Page";
        public const string DELETE = "Delete";
        public const string SAVE = "Save";
        public const string DOWNLOAD = "Download";
        public const string PRINT = "Print";
        public const string EMAIL = "Email";
        public const string NEXT = "Next";
        public const string PREVIOUS = "Previous";
        public const string FIRST = "First";
        public const string LAST = "Last";
        public const string CURRENT_PAGE = "Current Page";
        public const string MEASUREMENT_TITLES = "Measurement Titles";
        /// <summary>
        /// A single fixed run of periods; it has one set length, so any shorter leader has to be
        /// cut from it with Substring and any longer one has to be built by repeating it.
        /// </summary>
        public const string DOTDOT = ".........................................................................................................................................................................................................................";
        public const string BASICTHERMALIMAGING = "Basic Thermal imaging";
        /// <summary>
        /// Basic Acoustic
        /// </summary>
        public const string BASIC_ACOUSTIC = "Basic Acoustic";
        /// <summary>
        /// BUILDINGDIAGNOSTICS holds the same text as BASIC_BUILDING_DIAGNOSTIC, ELECTROMECHANICAL
        /// the same as BASIC_ELECTROMECHANICAL, and BASICNONTHERMAL the same as
        /// BASIC_NON_THERMAL_REPORT. The numbered variants only append a digit, so "Basic Building
        /// Diagnostic2" starts with the base name and a StartsWith test on it also accepts them.
        /// </summary>
        public const string BUILDINGDIAGNOSTICS = "Basic Building Diagnostic";
        public const string BUILDINGDIAGNOSTICS1 = "Basic Building Diagnostic1";
        public const string BUILDINGDIAGNOSTICS2 = "Basic Building Diagnostic2";
        public const string BUILDINGDIAGNOSTICS3 = "Basic Building Diagnostic3";
        public const string ELECTROMECHANICAL = "Basic Electromechanical";
        public const string ELECTROMECHANICAL1 = "Basic Electromechanical1";
        public const string ELECTROMECHANICAL2 = "Basic Electromechanical2";
        public const string ELECTROMECHANICAL3 = "Basic Electromechanical3";
        /// <summary>
        /// "Basic Insulation" is not the same text as BASIC_INSULATION_REPORT, which appends "
        /// Report"; the two are never equal under any string comparison.
        /// </summary>
        public const string BASICINSUALTION = "Basic Insulation";
        public const string BASICNONTHERMAL = "Basic Non Thermal";
        /// <summary>
        /// ZENMEREXUSER, ZENMEREX and ZENMEREX_FOLDER all hold "ZenmeRex"; which one a caller picks
        /// does not change the text.
        /// </summary>
        public const string ZENMEREXUSER = "ZenmeRex";
        public const string DEVEXPRESSREPORTS = "DevExpressReports";
        public const string OFFICE_2016_WHITE_THEME = "Office2016White";
        public const string FEATURETOGLLE_REPORTS = "Reports";
        public const string EXCEL_EXTENSION = ".xls";
        /// <summary>
        /// CSV Seperator
        /// </summary>
        public const string SEPERATOR = "sep=,";
        /// <summary>
        /// Ethernet Interface
        /// </summary>
        public const string ETHERNET = "Ethernet";

        /// <summary>
        /// Camera types
        /// </summary>
        public const string Ti200 = @"T.200\-.*";
        /// <summary>
        /// These camera entries are regular-expression patterns, not literal names: "T" followed by
        /// any one character, the model digits, a literal hyphen and then anything. For example
        /// "TI300-12345" and "Ti300-x" match the pattern in Ti300, but "Ti300" without a hyphen
        /// does not. The patterns carry no ^ or $ anchors.
        /// </summary>
        public const string Ti300 = @"T.300\-.*";
        public const string Ti400 = @"T.400\-.*";
        public const string Ti450 = @"T.450\-.*";
        public const string Ti480 = @"T.480\-.*";
        /// <summary>
        /// The plus sign is escaped, so the text must contain a literal "32+-": "Ti32+-0001"
        /// matches, while "Ti32-0001" does not, because nothing follows "32" in the place where the
        /// required "+" should be.
        /// </summary>
        public const string Ti32 = @"T.32\+\-.*";
        /// <summary>
        /// For the X and S series, the single wildcard after "T" still stands for exactly one
        /// character, so "TiX500-1" matches while "TX500-1" does not, because the "X" is then
        /// consumed by the wildcard.
        /// </summary>
        public const string TiX500 = @"T.X500\-.*";
        public const string TiX520 = @"T.X520\-.*";
        public const string TiX560 = @"T.X560\-.*";
        public const string TiX580 = @"T.X580\-.*";
        public const string TiS10 = @"T.S10\-.*";
        public const string TiS20 = @"T.S20\-.*";
        public const string TiS40 = @"T.S40\-.*";
        public const string TiS45 = @"T.S45\-.*";
        public const string TiS50 = @"T.S50\-.*";
        public const string TiS55 = @"T.S55\-.*";
        public const string TiS60 = @"T.S60\-.*";
        public const string TiS65 = @"T.S65\-.*";
        public const string TiS75 = @"T.S75\-.*";
        /// <summary>
        /// ZenmeRex User ID
        /// </summary>
        public const string ZENMEREX_USER_ID = "56E1E198-7E1D-4545-9A45-7BA7E024984A";
        /// <summary>
        /// INTEGER, UNIT, DICT and TYPE, along with REAL, BOOLEAN and STRING further down, are all
        /// lower case; ordinal comparison against "Integer" or "INTEGER" fails.
        /// </summary>
        public const string INTEGER = "integer";
        /// <summary>
        /// Celsius Temp Unit
        /// </summary>
        public const string CELSIUS_TEMP_UNIT = "7";
        public const string UNIT = "unit";
        public const string DICT = "dict";
        public const string TYPE = "type";
        /// <summary>
        /// "UTF-8" is a name that Encoding.GetEncoding accepts, and the lookup is case-insensitive,
        /// so "utf-8" resolves to the same encoding.
        /// </summary>
        public const string UTF_8 = "UTF-8";
        public const string ROTATIONANGLE = "rotationangle";
        /// <summary>
        /// Video File Extension
        /// </summary>
        public const string AVI_EXTENSION = ".AVI";
        /// <summary>
        /// Each INT_ constant holds the number in its name. Several repeat values held elsewhere
        /// under word names, such as INT_2 and TWO or INT_100 and NUMBER_HUNDRED, so a switch
        /// cannot list two of them as case labels.
        /// </summary>
        public const int INT_0 = 0;
        public const int INT_1 = 1;
        public const int INT_2 = 2;
        public const int INT_3 = 3;
        public const int INT_4 = 4;
        public const int INT_10 = 10;
        public const int INT_11 = 11;
        public const int INT_12 = 12;
        public const int INT_16 = 16;
        public const int INT_24 = 24;
        public const int INT_30 = 30;
        public const int INT_50 = 50;
        public const int INT_60 = 60;
        public const int INT_64 = 64;
        public const int INT_70 = 70;
        public const int INT_80 = 80;
        public const int INT_90 = 90;
        public const int INT_100 = 100;
        public const int INT_200 = 200;
        public const int INT_255 = 255;
        public const int INT_256 = 256;
        public const int INT_300 = 300;
        public const int INT_480 = 480;
        public const int INT_500 = 500;
        public const int INT_640 = 640;
        public const int INT_660 = 660;
        public const int INT_720 = 720;
        public const int INT_960 = 960;
        public const int INT_1000 = 1000;
        public const int INT_1024 = 1024;
        public const int INT_1899 = 1899;
        public const int INT_3000 = 3000;
        public const int INT_30000 = 30000;
        public const double DOUBLE_ZERO = 0.0;
        /// <summary>
        /// This is a double, while FLOAT_01 below is the float 0.01f; widening 0.01f to double does
        /// not give exactly 0.01, so comparing the two with == is false.
        /// </summary>
        public const double TRANSMISSION_COEFFICIENT = 0.01;
        public const double ADJUST_KELVIN_TEMP = 0.15;
        /// <summary>
        /// Holds the same file name as CALIBRATION_DATA_GPBENC; changing one leaves the other as it
        /// was.
        /// </summary>
        public const string CALIBRATIONDATA_GPBENC = "CalibrationData.gpbenc";
        /// <summary>
        /// The square brackets are part of the value; if it were passed as a regular-expression
        /// pattern, the brackets would form a character class that matches one single letter, not
        /// the whole text.
        /// </summary>
        public const string MERGE = "[Merge]";
        public const string ENABLE = "Enable";
        public const string ACTIV = "Activ";
        /// <summary>
        /// The eight keys follow one naming scheme: an "IR_" or "BMP_" prefix, then "Scale" or
        /// "Offset", then the "_X" or "_Y" axis, with an X and a Y key for each of the four
        /// combinations.
        /// </summary>
        public const string IR_SCALE_X = "IR_Scale_X";
        public const string IR_SCALE_Y = "IR_Scale_Y";
        public const string BMP_SCALE_X = "BMP_Scale_X";
        public const string BMP_SCALE_Y = "BMP_Scale_Y";
        public const string IR_OFFSET_X = "IR_Offset_X";
        public const string IR_OFFSET_Y = "IR_Offset_Y";
        public const string BMP_OFFSET_X = "BMP_Offset_X";
        public const string BMP_OFFSET_Y = "BMP_Offset_Y";
        public const string SELMETRA = "Selmetra";
        public const string SELMETRA_EXPERT_SERIES_CAMERA = "Selmetra Expert Series Camera";
        public const string SELMETRA_TIX640_660 = "Selmetra TiX640/660";
        public const string SELMETRA_TIX1000 = "Selmetra TiX1000";
        public const string CAMERAINFO_GPBENC = "CameraInfo.gpbenc";
        public const string CALIBRATION_DATA_GPBENC = "CalibrationData.gpbenc";
        public const string IRIMAGEINFO_GPBENC = "IRImageInfo.gpbenc";
        public const string VLIMAGEINFO_GPBENC = "VLImageInfo.gpbenc";
        public const string MAIN = "Main";
        public const string IMAGES = "Images";
        public const string STANDARD = "Standard";
        public const string USERDEFINED = "UserDefined";
        public const string MARKERS = "Markers";
        public const string LOW = "low";
        public const string HIGH = "high";
        /// <summary>
        /// IS3_FILE_EXTENSION and IS2_FILE_EXTENSION differ by one digit and are both lower case,
        /// so a file ending in ".IS3" matches only under a case-insensitive comparison.
        /// </summary>
        public const string IS3_FILE_EXTENSION = ".is3";
        /// <summary>
        /// The value starts with a backslash. On Windows, Path.Combine treats an argument that
        /// starts with a separator as rooted and drops every earlier part, so Path.Combine(folder,
        /// this) returns this value alone; plain concatenation keeps the folder.
        /// </summary>
        public const string TEMPORARY_VISUAL_LIGHTDATA_BIN = @"\TemporaryVisualLightData.BIN";
        /// <summary>
        /// The separator includes a trailing space: string.Join(", ", new[] { "a", "b" }) gives "a,
        /// b". Splitting that result on COMMA_CHAR alone leaves " b" with a leading space.
        /// </summary>
        public const string COMMA_SEPARATOR = ", ";
        /// <summary>
        /// UNDERSCORE_SEPARATOR and UNDER_SCORE both hold "_".
        /// </summary>
        public const string UNDERSCORE_SEPARATOR = "_";
        /// <summary>
        /// These are runs of three and four zeros. As .NET custom numeric format strings, each 0
        /// pads with zeros, so 7 becomes "007" or "0007"; a wider number is not cut, so 1234 with
        /// "000" stays "1234".
        /// </summary>
        public const string RECORDING_INDEX = "000";
        public const string FILENAME_INDEX = "0000";
        public const string ASTERISK = "*";
        /// <summary>
        /// The float constants are named by value only loosely: FLOAT_1 holds 0.1f and FLOAT_01
        /// holds 0.01f, while FLOAT_1F holds 1f, so choose one by its value and not by its name.
        /// </summary>
        public const float FLOAT_0F = 0f;
        public const float FLOAT_01 = 0.01f;
        public const float FLOAT_1 = 0.1f;
        public const float FLOAT_1F = 1f;
        public const float FLOAT_2F = 2f;
        /// <summary>
        /// 0.4f has no exact binary form; multiplying by it and casting to int truncates, so a
        /// result just under a whole number drops by one.
        /// </summary>
        public const float FLOAT_40PERCENT = 0.4f;
        public const int INT_MINUS_1 = -1;
        public const string ASSETS = "Assets";
        /// <summary>
        /// TOC_LAYOUT_WIDTH is an int while the other layout sizes are doubles; in int division
        /// such as 580 / 3 the fraction is dropped and the result is 193.
        /// </summary>
        public const int TOC_LAYOUT_WIDTH = 580;

        /// <summary>
        /// General units
        /// </summary>       
        public const string V_DC = "V DC";
        /// <summary>
        /// Each combined label is a symbol, one space and the current kind: V_DC equals Symbol_V +
        /// " " + DC, which is "V DC". A reading labelled "VDC" without the space does not match it.
        /// </summary>
        public const string V_AC = "V AC";
        public const string A_DC = "A DC";
        public const string A_AC = "A AC";
        public const string DC = "DC";
        public const string AC = "AC";
        /// <summary>
        /// Symbol_OHM and the micro sign are not ASCII; this file has to stay saved in an encoding
        /// that keeps them, or the constants change without any compile error.
        /// </summary>
        public const string Symbol_OHM = "Ω";
        public const string Symbol_V = "V";
        public const string Symbol_Capacitance = "F";
        /// <summary>
        /// CHAR_W is a char, not a string, so it compares with char values or with a single string
        /// index, for example text[0] == CHAR_W.
        /// </summary>
        public const char CHAR_W = 'W';
        /// <summary>
        /// These are the SI prefix letters from atto up to exa. Their SI exponents run from -18 to
        /// 18 in steps of three, the same magnitudes as the integer constants from
        /// EIGHTEEN_NEGATIVE to EIGHTEEN below, with kilo standing for 3 and milli for -3.
        /// </summary>
        public const string Symbol_ATTO = "a";
        public const string Symbol_FEMTO = "f";
        public const string Symbol_PICO = "p";
        public const string Symbol_NANO = "n";
        /// <summary>
        /// Char_Micro below holds the same-looking micro sign as a char, and U holds the ASCII
        /// letter 'u'; text written with "u" for micro does not equal text written with the sign.
        /// </summary>
        public const string Symbol_MICRO = "µ";
        public const string Symbol_MILLI = "m";
        public const string Symbol_KILO = "k";
        /// <summary>
        /// Case alone separates several prefixes: "M" is mega and "m" is milli, "P" is peta and "p"
        /// is pico, and "f" is femto while Symbol_Capacitance is "F". A case-insensitive comparison
        /// would treat 10^6 and 10^-3 as the same.
        /// </summary>
        public const string Symbol_MEGA = "M";
        public const string Symbol_GIGA = "G";
        public const string Symbol_TERA = "T";
        public const string Symbol_PETA = "P";
        public const string Symbol_EXA = "E";
        /// <summary>
        /// These upper-case model names are plain text, unlike the patterns named Ti200, Ti300 and
        /// so on above. C# identifiers are case-sensitive, so TI200 (the literal "TI200") and Ti200
        /// (a regular expression) are different members, and using one in place of the other
        /// compiles without error.
        /// </summary>
        public const string TIS60_PLUS = "TIS60+";
        public const string TIS60 = "TIS60";
        public const string TIS65 = "TIS65";
        public const string TIS75 = "TIS75";
        public const string TI90 = "TI90";
        public const string TI95 = "TI95";
        public const string TI100 = "TI100";
        public const string TI105 = "TI105";
        public const string TI110 = "TI110";
        public const string TI125 = "TI125";
        public const string TI200 = "TI200";
        public const string TI300 = "TI300";
        public const string TI400 = "TI400";
        public const string TI450 = "TI450";
        public const string TIX520 = "TIX520";
        public const string TIX560 = "TIX560";
        public const string TIX660 = "TIX660";
        public const string TIX1000 = "TIX1000";
        public const string INFRARED_CAMERA = "INFRARED CAMERA";
        public const string PHANTOM_CAMERA = "Phantom Camera";
        public const string TIR = "TIR";
        public const string TI = "TI";
        /// <summary>
        /// Model numbers are kept as strings, so "1550" and "1550B" are different values, and
        /// StartsWith(MODEL_1550) is true for MODEL_1550B and MODEL_1550C too.
        /// </summary>
        public const string MODEL_1555 = "1555";
        public const string MODEL_1550 = "1550";
        public const string MODEL_1550B = "1550B";
        public const string MODEL_1550C = "1550C";
        public const string LOGGED_USER = "LoggedUser";
        /// <summary>
        /// EEVEE is "EeVee", while EEVEE_REPORT_RESISTANCE_GRAPH begins "Eevee"; an ordinal
        /// comparison between the two spellings fails.
        /// </summary>
        public const string EEVEE = "EeVee";

        /// <summary>
        /// MeasuredPI and MeasuredDAR share the prefix "Measured", so they differ only in their
        /// last two or three letters.
        /// </summary>
        public const string MeasuredPI = "MeasuredPI";
        public const string MeasuredDAR = "MeasuredDAR";
        public const char U = 'u';
        public const char Char_Micro = 'µ';

        public const string SELMETRA_1555FC = "SELMETRA 1555FC";
        /// <summary>
        /// RSE is a prefix of both RSE600 and RSE300, so a StartsWith(RSE) test also accepts the
        /// longer names; tests that tell them apart have to check the longer values first.
        /// </summary>
        public const string RSE600 = "RSE600";
        public const string RSE300= "RSE300";
        public const string RSE = "RSE";
        /// <summary>
        /// TWO = 2
        /// </summary>
        public const int TWO = 2;

        /// <summary>
        /// ZERO = 0
        /// </summary>
        public const int ZERO = 0;

        /// <summary>
        /// THREE = 3
        /// </summary>
        public const int THREE = 3;

        /// <summary>
        /// ONE = 1
        /// </summary>
        public const int ONE = 1;

        /// <summary>
        /// FOURTEEN = 14
        /// </summary>
        public const int FOURTEEN = 14;

        /// <summary>
        /// SEVEN = 7
        /// </summary>
        public const int SEVEN = 7;

        /// <summary>
        /// COMMA_CHAR = ','
        /// </summary>     
        public const char COMMA_CHAR = ',';

        /// <summary>
        /// SPACE_CHAR = ' '
        /// </summary>
        public const char SPACE_CHAR = ' ';

        /// <summary>
        /// DOT_CHAR = '.'
        /// </summary>
        public const char DOT_CHAR = '.';

        /// <summary>
        /// HYPHEN_CHAR = '-'
        /// </summary>
        public const char HYPHEN_CHAR = '-';

        /// <summary>
        /// Twelve = 12
        /// </summary>
        public const int TWELVE = 12;

        /// <summary>
        /// EIGHTEEN = 18
        /// </summary>
        public const int EIGHTEEN = 18;

        /// <summary>
        /// FIFTEEN = 15
        /// </summary>
        public const int FIFTEEN = 15;

        /// <summary>
        /// NINE = 9
        /// </summary>
        public const int NINE = 9;

        /// <summary>
        /// SIX = 6
        /// </summary>
        public const int SIX = 6;

        /// <summary>
        /// THREE_NEGATIVE = -3
        /// </summary>
        public const int THREE_NEGATIVE = -3;

        /// <summary>
        /// SIX_NEGATIVE = -6
        /// </summary>
        public const int SIX_NEGATIVE = -6;

        /// <summary>
        /// NINE_NEGATIVE = -9
        /// </summary>
        public const int NINE_NEGATIVE = -9;

        /// <summary>
        /// Twelve_NEGATIVE = -12
        /// </summary>
        public const int TWELVE_NEGATIVE = -12;

        /// <summary>
        /// FIFTEEN_NEGATIVE = -15
        /// </summary>
        public const int FIFTEEN_NEGATIVE = -15;

        /// <summary>
        /// EIGHTEEN_NEGATIVE = -18
        /// </summary>
        public const int EIGHTEEN_NEGATIVE = -18;

        /// <summary>
        /// TEN = 10
        /// </summary>
        public const int TEN = 10;

        /// <summary>
        /// FOUR = 4
        /// </summary>
        public const int FOUR = 4;

        /// <summary>
        /// FIVE = 5
        /// </summary>
        public const int FIVE = 5;

        /// <summary>
        /// THIRTY = 30
        /// </summary>
        public const int THIRTY = 30;

        /// <summary>
        /// HUNDRED FIFTY = 150
        /// </summary>
        public const int ONE_FIFTY = 150;

        /// <summary>
        /// ONE_STRING = "1"
        /// </summary>
        public const string ONE_STRING = "1";

        /// <summary>
        /// ZERO_STRING = "0"
        /// </summary>
        public const string ZERO_STRING = "0";

        /// <summary>
        /// N2 = "N2"
        /// </summary>
        public const string N2 = "N2";
        /// <summary>
        /// Token Column Name
        /// </summary>  
        public const string TOKEN_COLUMN = "Token";
        /// <summary>
        /// Token Time Column Name
        /// </summary>  
        public const string TOKEN_TIME_COLUMN = "TokenTime";
        /// <summary>
        /// Users Table Name
        /// </summary>  
        public const string USERS_TABLE = "Users";
        /// <summary>
        /// FIVE_THOUSAND and TEN_THOUSAND are ints; anything that takes a TimeSpan needs an
        /// explicit conversion, such as TimeSpan.FromMilliseconds(FIVE_THOUSAND).
        /// </summary>
        public const int FIVE_THOUSAND = 5000;
        public const int TEN_THOUSAND = 10000;
        /// <summary>
        /// These four labels mix cases and contain spaces, so they have to be matched exactly as
        /// written.
        /// </summary>
        public const string By_User = "By User";
        public const string Time_Limited = "Time Limited";
        public const string Battery_depleted = "Battery depleted";
        public const string Not_Available = "Not Available";
        public const string REAL = "real";
        public const string BOOLEAN = "boolean";
        public const string STRING = "string";
        /// <summary>
        /// The value is the name of a setting, "ZenmeRexMeasurementServiceBaseUrl", not an address;
        /// the base URL itself has to be read from wherever that setting is kept.
        /// </summary>
        public const string ZENMEREXMEASUREMENTSERVICEBASEURL = "ZenmeRexMeasurementServiceBaseUrl";
        /// <summary>
        /// SelmetraWeb
        /// </summary>
        public const string SELMETRA_WEB = "SelmetraWeb";
        /// <summary>
        /// DS70
        /// </summary>
        public const string DS70 = "DS70";
        /// <summary>
        /// PTi120
        /// </summary>
        public const string PTI120 = "PTi120";
        /// <summary>
        /// PTI120
        /// </summary>
        public const string PTI120_UPPERCASE = "PTI120";
        /// <summary>
        /// TIS20+
        /// </summary>
        public const string TIS20_UPPERCASE = "TIS20+";
        /// <summary>
        /// TiS20+
        /// </summary>
        public const string TIS20_PLUS = "TiS20+";
        /// <summary>
        /// DS-703FC
        /// </summary>
        public const string DS703FC = "DS703FC";
        /// <summary>
        /// DS-701
        /// </summary>
        public const string DS701 = "DS701";
        /// <summary>
        /// .avi
        /// </summary>
        public const string AVI_FILE_EXTENSION = ".avi";
        /// <summary>
        /// .thumb
        /// </summary>
        public const string THUMB_FILE_EXTENSION = ".thumb";
        /// <summary>
        /// Success
        /// </summary>
        public const string SUCCESS = "Success";
        /// <summary>
        /// Failed
        /// </summary>
        public const string FAILED = "Failed";
        /// <summary>
        /// Cancel
        /// </summary>
        public const string CANCEL = "Cancel";
        /// <summary>
        /// No
        /// </summary>
        public const string NO = "No";
        /// <summary>
        /// JPG_EXTENSION
        /// </summary>
        public const string JPG_FILE_EXTENSION = ".jpg";
        /// <summary>
        /// BMP_FILE_EXTENSION is lower case like JPG_FILE_EXTENSION above, so a file ending ".BMP"
        /// matches only under a case-insensitive comparison.
        /// </summary>
        public const string BMP_FILE_EXTENSION = ".bmp";
        /// <summary>
        /// Forward slash separator
        /// </summary>
        public const char FORWARD_SEPARATOR = '/';
        /// <summary>
        /// Backslash separator
        /// </summary>
        public const char BACKWARD_SEPARATOR = '\\';
        /// <summary>
        /// DS-701FC
        /// </summary>
        public const string DS701FC = "DS701FC";
        /// <summary>
        /// Diagnostic Videoscope
        /// </summary>
        public const string DIAGNOSTIC_VIDEOSCOPE = "Diagnostic Videoscope";
        /// <summary>
        /// This value equals SELMETRA_LOGO.
        /// </summary>
        public const string FLUKELOGO = "Selmetra Logo";
        /// <summary>
        /// The three table titles contain spaces and title case, and they are separate from the
        /// double layout values that follow.
        /// </summary>
        public const string TEST_DETAILS_TABLE = "Test Details";
        public const string ENVIRONMENT_DETAILS_TABLE = "Environment Details";
        public const string TEST_RESULTS_TABLE = "Test Results";
        /// <summary>
        /// The value has to be matched character for character exactly as it is written here,
        /// because any lookup keyed on it compares against this precise text.
        /// </summary>
        public const string EEVEE_REPORT_RESISTANCE_GRAPH = "Eevee report Resistance Grpah";
        /// <summary>
        /// The signature label is "Signature" followed by a fixed run of periods; as with DOTDOT,
        /// its length does not adapt to the space it fills.
        /// </summary>
        public const string EEVEE_REPORT_SIGNATURE = "Signature...............................................................";
        public const double TOTAL_PAGE_HEIGHT = 835;
        /// <summary>
        /// These sizes are doubles, so arithmetic on them stays in floating point: 485 / 45 is
        /// about 10.78 rather than the integer 10, and code that needs whole rows has to round or
        /// truncate on purpose.
        /// </summary>
        public const double TEST_RESULT_TABLE_Y_POINT = 425;
        public const double TEST_RESULT_TABLE_SECTION_HEIGHT = 55;
        public const double TEST_RESULT_TABLE_HEADER_HEIGHT = 75;
        public const double TEST_RESULT_DATA_ROW_HEIGHT = 45;
        public const double TEST_RESULT_TABLE_WIDTH = 680;
        /// <summary>
        /// X_POSITION_TWNETY holds 20; the value, not the spelling of the name, is what a caller
        /// gets.
        /// </summary>
        public const double X_POSITION_TWNETY = 20;
        public const double X_POSITION_TEN = 10;
        public const double Y_POSITION_TEN = 10;
        public const double X_POSITION_THREE = 3;
        /// <summary>
        /// BASIC_INSULATION_GRPAH_WIDTH is 675, while the test result tables use 680 and the detail
        /// tables use 671, so these widths are not interchangeable.
        /// </summary>
        public const double BASIC_INSULATION_GRPAH_HEIGHT = 347;
        public const double BASIC_INSULATION_GRPAH_WIDTH = 675;
        public const double TEST_RESULT_TABLE_FIRSTPAGE_Y_POINT = 367;
        /// <summary>
        /// Test Result Table HEIGHT
        /// </summary>
        public const double TEST_RESULT_TABLE_FIRSTPAGE_HEIGHT = 485;
        /// <summary>
        /// Test Result Table WIDTH
        /// </summary>
        public const double TEST_RESULT_TABLE_FIRSTPAGE_WIDTH = 680;
        /// <summary>
        /// TEST_DETAILS_TABLE_Y_POSITION plus TEST_DETAILS_TABLE_HEIGHT is 131 + 235 = 366, one
        /// below the 367 held by TEST_RESULT_TABLE_FIRSTPAGE_Y_POINT; changing either number
        /// changes that gap.
        /// </summary>
        public const double TEST_DETAILS_TABLE_HEIGHT = 235;
        public const double TEST_DETAILS_TABLE_Y_POSITION = 131;
        public const double TEST_DETAILS_TABLE_WIDTH = 671;
        /// <summary>
        /// ENVIRONMENT_DETAILS_TABLE_Y_POSITION plus its height is 450 + 144 = 594.
        /// </summary>
        public const double ENVIRONMENT_DETAILS_TABLE_HEIGHT = 144;
        public const double ENVIRONMENT_DETAILS_TABLE_WIDTH = 671;
        public const double ENVIRONMENT_DETAILS_TABLE_Y_POSITION = 450;
        public const string SELMETRA_LOGO = "Selmetra Logo";
        /// <summary>
        /// BASIC_INSULATION_REPORT ends with " Report", unlike BASICINSUALTION;
        /// BASIC_NON_THERMAL_REPORT, BASIC_BUILDING_DIAGNOSTIC and BASIC_ELECTROMECHANICAL repeat
        /// values held by older constants above.
        /// </summary>
        public const string BASIC_INSULATION_REPORT = "Basic Insulation Report";
        public const string BASIC_NON_THERMAL_REPORT = "Basic Non Thermal";
        public const string BASIC_BUILDING_DIAGNOSTIC = "Basic Building Diagnostic";
        public const string BASIC_ELECTROMECHANICAL = "Basic Electromechanical";
        /// <summary>
        /// "Comparison Report" with a space is a different value from COMPARISON__REPORT further
        /// down, which is "ComparisonReport".
        /// </summary>
        public const string COMPARISON_REPORT = "Comparison Report";
        /// <summary>
        /// PERCENTAGE and HumiditySymbol are separate strings, so a label such as "45 %RH" has to
        /// be built by concatenating both.
        /// </summary>
        public const string PERCENTAGE = "%";
        public const string HumiditySymbol = "RH";
        public const string Thermal = "Thermal";
        public const double TEMPERATURE_COMPENSATION_FACTOR = 0.5;
        /// <summary>
        /// The three baselines are one temperature in three scales: 40 °C × 9/5 + 32 = 104 °F, and
        /// 40 + 273.15 = 313.15 K. Changing one without the other two breaks that match.
        /// </summary>
        public const double BASELINE_TEMPERATURE_CELSIUS = 40;
        public const double BASELINE_TEMPERATURE_FAHRENHEIT = 104;
        public const double BASELINE_TEMPERATURE_KELVIN = 313.15;

        /// <summary>
        /// A relative path with backslash separators; it has no drive or user folder in front, so
        /// it must be combined with a base folder before use.
        /// </summary>
        public const string LIVE_STREAM_CAPTURE_IMAGE_PATH = @"Documents\SELMETRA\OnlineImages";

        /// <summary>
        /// This is a line feed only, not Environment.NewLine, which is "\r\n" on Windows.
        /// </summary>
        public const string NEXT_LINE_CHAR = "\n";

        /// <summary>
        /// ZENMEREX_EXE includes the ".exe" extension, while ZENMEREX holds the bare name.
        /// </summary>
        public const string ZENMEREX_EXE = "ZenmeRex.exe";

        /// <summary>
        /// The trailing slash is part of the value, so appending a file name by plain concatenation
        /// gives "zenmerex-win/name" with no extra separator needed.
        /// </summary>
        public const string ZENMEREX_WIN = "zenmerex-win/";

        /// <summary>
        /// Free
        /// </summary>
        public const string FREE = "Free";
        /// <summary>
        /// Paid
        /// </summary>
        public const string PAID = "Paid";

        /// <summary>
        /// FC Assets - Trial
        /// </summary>
        public const string FC_ASSETS_TRIAL = "FC Assets - Trial";

        /// <summary>
        /// FC Assets - Original User
        /// </summary>
        public const string FC_ASSETS_ORIGINAL_USER = "FC Assets - Original User";

        /// <summary>
        /// Marker Prefix Number
        /// </summary>		
        public const string MARKER_PREFIX_POINT = "P";

        /// <summary>
        /// Marker Prefix Number
        /// </summary>		
        public const string MARKER_PREFIX_LINE = "L";

        /// <summary>
        /// Marker Prefix Number
        /// </summary>		
        public const string MARKER_PREFIX_BATCH = "BATCH";

        /// <summary>
        /// Marker Prefix Number
        /// </summary>		
        public const string MARKER_PREFIX_AREA = "A";

        /// <summary>
        /// Empty Space
        /// </summary>
        public const string EMPTY_SPACE = " ";

        /// <summary>
        /// Both labels are title-cased phrases with a space; they are distinct from ASSETS
        /// ("Assets").
        /// </summary>
        public const string ASSET_TAGGING = "Asset Tagging";

        public const string ASSET_ASSIGNMENT = "Asset Assignment";

        /// <summary>
        /// .mp4
        /// </summary>
        public const string MP4_FILE_EXTENSION = ".mp4";

        /// <summary>
        /// METADATA uses mixed case, "MetaData", which an ordinal comparison with "Metadata" treats
        /// as different.
        /// </summary>
        public const string METADATA = "MetaData";

        /// <summary>
        /// File Name of the text notes
        /// </summary>
        public const string TEXTNOTE_FILENAME = "TextNote.txt";

        /// <summary>
        /// TEXTNOTE_FILENAME_LOWER is the all-lower-case form of TEXTNOTE_FILENAME. On Windows file
        /// systems both names open the same file, but an ordinal string comparison between them
        /// fails.
        /// </summary>
        public const string TEXTNOTE_FILENAME_LOWER = "textnote.txt";

        /// <summary>
        /// Path to fetch the asset icon
        /// </summary>
        public const string IconPath = "/ZenmeRex.UserControls;component/Themes/Icons/";
        /// <summary>
        /// Boiler icon
        /// </summary>
        public const string BoilerIcon = "boiler_small.png";

        /// <summary>
        /// Breaker Icon
        /// </summary>
        public const string BreakerIcon = "breaker_small.png";

        /// <summary>
        /// Busbar Icon
        /// </summary>
        public const string BusbarIcon = "busbar_small.png";

        /// <summary>
        /// Chiller Icon
        /// </summary>
        public const string ChillerIcon = "chiller_small.png";

        /// <summary>
        /// Conenctor Icon
        /// </summary>
        public const string ConnectorIcon = "connector_small.png";

        /// <summary>
        /// Controller Icon
        /// </summary>
        public const string ControllerIcon = "controller_small.png";

        /// <summary>
        /// Isolator Icon
        /// </summary>
        public const string DisconnectIcon = "disconnect_small.png";

        /// <summary>
        /// Electrical Panel Icon
        /// </summary>
        public const string ElectricPanelIcon = "electricalpanel_small.png";
        
        /// <summary>
        /// Fuse Icon
        /// </summary>
        public const string FuseIcon = "fuse_small.png";

        /// <summary>
        /// Generator Icon
        /// </summary>
        public const string GeneratorIcon = "generator_small.png";

        /// <summary>
        /// Heater Icon
        /// </summary>
        public const string HeaterIcon = "heater_small.png";

        /// <summary>
        /// Motor Icon
        /// </summary>
        public const string MotorIcon = "motor_small.png";

        /// <summary>
        /// Pump Icon
        /// </summary>
        public const string PumpIcon = "pump_small.png";

        /// <summary>
        /// Switch Icon
        /// </summary>
        public const string SwitchIcon = "switch_small.png";

        /// <summary>
        /// Transformer Icon
        /// </summary>
        public const string TransformerIcon = "transformer_small.png";

        /// <summary>
        /// UPS Icon
        /// </summary>
        public const string UPSIcon = "UPS_small.png";

        /// <summary>
        /// Valve Icon
        /// </summary>
        public const string ValveIcon = "valve_small.png";

        public const string TestPointIcon = "test-point@2x.png";

        public const string ClosedFolderIcon = "folder_closed@2x.png";

        /// <summary>
        /// Unlike the bare icon names, SteamTrap and the later Blower, Compressor and Fan entries
        /// already start with "Assets/", so adding a folder prefix to them again would double it.
        /// </summary>
        public const string SteamTrap = "Assets/_steamtrap_small@2x.png";

        /// <summary>
        /// Selected Test Point Icon
        /// </summary>
        public const string TestPointIcon_Selected = "test-point-selected@2x.png";

        /// <summary>
        /// Boiler icon_Selected
        /// </summary>
        public const string BoilerIcon_Selected = "_boiler_small_selected@2x.png";

        /// <summary>
        /// Breaker Icon_Selected
        /// </summary>
        public const string BreakerIcon_Selected = "_breaker_small_selected@2x.png";

        /// <summary>
        /// Busbar Icon_Selected
        /// </summary>
        public const string BusbarIcon_Selected = "_busbar_small_selected@2x.png";

        /// <summary>
        /// Chiller Icon_Selected
        /// </summary>
        public const string ChillerIcon_Selected = "_chiller_small_selected@2x.png";

        /// <summary>
        /// Conenctor Icon_Selected
        /// </summary>
        public const string ConnectorIcon_Selected = "_connector_small_selected@2x.png";

        /// <summary>
        /// Controller Icon_Selected
        /// </summary>
        public const string ControllerIcon_Selected = "_controller_small_selected@2x.png";

        /// <summary>
        /// Isolator Icon_Selected
        /// </summary>
        public const string DisconnectIcon_Selected = "_disconnect_small_selected@2x.png";

        /// <summary>
        /// Electrical Panel Icon_Selected
        /// </summary>
        public const string ElectricPanelIcon_Selected = "_electricalpanel_small_selected@2x.png";

        /// <summary>
        /// Fuse Icon_Selected
        /// </summary>
        public const string FuseIcon_Selected = "_fuse_small_selected@2x.png";

        /// <summary>
        /// Generator Icon_Selected
        /// </summary>
        public const string GeneratorIcon_Selected = "_generator_small_selected@2x.png";

        /// <summary>
        /// Heater Icon_Selected
        /// </summary>
        public const string HeaterIcon_Selected = "_heater_small_selected@2x.png";

        /// <summary>
        /// Motor Icon_Selected
        /// </summary>
        public const string MotorIcon_Selected = "_motor_small_selected@2x.png";

        /// <summary>
        /// Pump Icon_Selected
        /// </summary>
        public const string PumpIcon_Selected = "_pump_small_selected@2x.png";

        /// <summary>
        /// Switch Icon_Selected
        /// </summary>
        public const string SwitchIcon_Selected = "_switch_small_selected@2x.png";

        /// <summary>
        /// Transformer Icon_Selected
        /// </summary>
        public const string TransformerIcon_Selected = "_transformer_small_selected@2x.png";

        /// <summary>
        /// UPS Icon_Selected
        /// </summary>
        public const string UPSIcon_Selected = "UPS_small.png";

        /// <summary>
        /// Valve Icon_Selected
        /// </summary>
        public const string ValveIcon_Selected = "_valve_small_selected@2x.png";

        /// <summary>
        /// Selected Steam Trap Icon
        /// </summary>
        public const string SteamTrap_Selected = "Assets/_steamtrap_small_selected@2x.png";

        /// <summary>
        /// Blower Icon
        /// </summary>
        public const string Blower = "Assets/Blower_small@2x.png";
        /// <summary>
        /// Compressor Icon
        /// </summary>
        public const string Compressor = "Assets/Compressor_small@2x.png";
        /// <summary> 
        /// Fan Icon
        /// </summary>
        public const string Fan = "Assets/Fan_small@2x.png";
        /// <summary> 
        /// Unknown / Default Icon
        /// </summary>
        public const string Asset_Unknown = "Assets/Asset_NoImage.png";

        /// <summary>
        /// Selected Compressor Icon
        /// </summary>
        public const string Compressor_small_Selected = "Assets/Compressor_small_Selected@2x.png";

        /// <summary>
        /// Selected Fan Icon
        /// </summary>
        public const string Fan_small_Selected = "Assets/Fan_small_Selected@2x.png";

        /// <summary>
        /// Selected Blower Icon
        /// </summary>
        public const string Blower_small_Selected = "Assets/Blower_small_Selected@2x.png";

        /// <summary>
        /// The value includes "12 Months" as literal text, so it is a fixed label, not a number of
        /// months that can be parsed from elsewhere.
        /// </summary>
        public const string ASSET_PRICING = "Asset Pricing 12 Months";

        /// <summary>
        /// Inspection Round one
        /// </summary>
        public const string INSPECTION_ROUND1 = "Inspection Round1";

        /// <summary>
        /// Character '>'
        /// </summary>
        public const char GREATER_THAN_CHAR = '>';

        /// <summary>
        /// Greater than symbol
        /// </summary>
        public const string GREATER_THAN_STRING = " > ";

        public const string IS2_FILE_EXTENSION = ".is2";

        /// <summary>
        /// Delta - T
        /// </summary>
        public const string DELTA_T = "Delta-T";
        /// <summary>
        /// REFERNCE_MARKER holds "Reference Marker" and REF holds "Ref"; REF is not a prefix of the
        /// full label under ordinal comparison, because "Ref" and "Reference" differ after their
        /// shared three letters only if compared beyond that point.
        /// </summary>
        public const string REFERNCE_MARKER = "Reference Marker";

        public const string REF = "Ref";

        public const string NEW_USER_ONBOARDING = "New User Onboarding";

        /// <summary>
        /// ZENMEREX_BUILD and the build kinds below are upper-case words; the value in
        /// ZENMEREX_BUILD_ALL is "ALLDEPLOPYMENT", so any configuration text compared with it has
        /// to match that exact spelling.
        /// </summary>
        public const string ZENMEREX_BUILD = "BUILD";

        public const string ZENMEREX_BUILD_DEBUG = "DEBUG";

        public const string ZENMEREX_BUILD_PROD = "PRODUCTION";

        public const string ZENMEREX_BUILD_RELEASE = "RELEASE";

        public const string ZENMEREX_BUILD_ALL = "ALLDEPLOPYMENT";

        /// <summary>
        /// Coachmark
        /// </summary>
        public const string COACHMARK = "Coachmark";

        /// <summary>
        /// The leading space is part of the value: 30 + SECONDS gives "30 Seconds".
        /// </summary>
        public const string SECONDS = " Seconds";

        public const string IMPORT_FROM_DISK = "Import from disk";

        /// <summary>
        /// The user coach mark count should be 5 for a FC user
        /// </summary>
        public const int MAX_COACHMARK_COUNT = 5;

        /// <summary>
        /// DEFAULT_MEASUREMEMT_TYPES holds "measurementtype", all lower case and singular.
        /// </summary>
        public const string DEFAULT_FEATURE_TOGGLES = "defaultFeatureToggles";
        public const string DEFAULT_MEASUREMEMT_TYPES = "measurementtype";

        /// <summary>
        /// Country Information
        /// </summary>
        public const string UNITED_STATES = "US";

        /// <summary>
        /// Country Information
        /// </summary>
        public const string UNITED_KINGDOM = "GB";

        /// <summary>
        /// Country Information
        /// </summary>
        public const string GERMANY = "DE";
        /// <summary>
        /// Country Information
        /// </summary>
        public const string CANADA = "CA";

        /// <summary>
        /// Asset trial product id
        /// </summary> 
        public const string ASSET_TRIAL_PRODUCT_ID = "04A8D2E4-48A5-48B4-9213-4B48BF185179";

        /// <summary>
        /// Free Trial Expansion
        /// </summary> 
        public const string FREE_TRIAL_EXPANSION = "FREE_TRIAL_EXPANSION";

        /// <summary>
        /// Single select category
        /// </summary>
        public const string SINGLE_SELECT_CATEGORY = "one";
        /// <summary>
        /// Multi select category
        /// </summary>
        public const string MULTI_SELECT_CATEGORY = "many";
        /// <summary>
        /// User multi select category
        /// </summary>
        public const string USER_MULTI_SELECT_CATEGORY = "user";

        /// <summary>
        /// DEW_POINT_ALARMS is a title-cased label with spaces.
        /// </summary>
        public const string DEW_POINT_ALARMS = "Dew Point Alarms";
        /// <summary>
        /// Question mark
        /// </summary>
        public const string QUESTION_MARK = "?";
        /// <summary>
        /// XML
        /// </summary>
        public const string XML = ".xml";
        /// <summary>
        /// .json
        /// </summary>
        public const string JSON = ".json";

        /// <summary>
        /// BACKGROUND APPLICATION
        /// </summary>
        public const string BGAPP = "bgapp";
        /// <summary>
        /// .zip
        /// </summary>
        public const string ZIP = ".zip";
        /// <summary>
        /// CRASH is upper case; the two keys that follow hold setting names, not addresses, and the
        /// value of CRASH_SELVEVO_URL is "CrashReportSelmetraURL", which differs from its
        /// identifier.
        /// </summary>
        public const string CRASH = "CRASH";
        public const string CRASH_AWS_URL = "CrashReportAWSURL";
        public const string CRASH_SELVEVO_URL = "CrashReportSelmetraURL";

        /// <summary>
        /// FCCloud
        /// </summary>
        public const string ZENMEREXCLOUD = "FC Cloud";

        /// <summary>
        /// Sample Data
        /// </summary>
        public const string SampleData = "sampleData"; 


        /// <summary>
        /// DM_Version is an int, so comparing it with a version read from DMConfig.json needs that
        /// value parsed as a number first.
        /// </summary>
        public const string DM_CONFIG_FILE = "DMConfig.json";

        public const int DM_Version = 3;  

        /// <summary>
        /// The three column names are mixed case; how a database matches column names against them
        /// depends on the database, not on these strings.
        /// </summary>
        public const string DB_USERFOLDER_PARENTFOLDER_COLUMNNAME = "ParentFolder";

        public const string DB_USERFOLDER_CLOUDFOLDER_COLUMNNAME = "CloudFolder";

        public const string DB_USERFOLDER_MAILIDFOLDER_COLUMNNAME = "MailIdFolder";

        public const string FCSERVICEHOST_PATH = "FCServiceHostPath";
        /// <summary>
        /// The process name has no extension, matching what Process.GetProcessesByName expects;
        /// FCSERVICEHOST_EXE below adds ".exe" for launching the file.
        /// </summary>
        public const string FCSERVICEHOST_PROCESS_NAME = "FCServiceHost";

        /// <summary>
        /// TWO_THOUSAND = 2000
        /// </summary>
        public const int TWO_THOUSAND = 2000;
        /// <summary>
        /// SQUEAKYLEMURTOOLCONNECT and the later SQUEAKYLEMURFIRMWAREUPDATE hold their own names as
        /// values, so the identifier and the text match exactly.
        /// </summary>
        public const string SQUEAKYLEMURTOOLCONNECT = "SqueakyLemurToolConnect";
        public const string II900 = "II900";

        /// <summary>
        /// The verbatim prefix changes nothing here, since the value contains no backslash.
        /// </summary>
        public const string ZENMEREX_SQLITE_FILE = @"ZenmeRex.sqlite";
        public const string DESKTOPSYNCSERVICE = "DesktopSyncService";
        public const string ZENMEREX = "ZenmeRex";
        public const string FCSERVICEHOST_EXE = "FCServiceHost.exe";
        public const string DESKTOPSYNCSERVICE_EXE = "DesktopSyncService.exe";
        public const string EXPLORER_EXE = "explorer.exe";
        /// <summary>
        /// AS2_FORMAT is ".AS2" and AS2_FORMAT_LOWERCASE is ".as2"; a check that must accept both
        /// cases can use either with StringComparison.OrdinalIgnoreCase.
        /// </summary>
        public const string AS2_FORMAT = ".AS2";
        /// <summary>
        /// Selmetra Applocalfolders
        /// </summary>
        public const string DB_PATHCONFIG_FOLDER = "Selmetra\\ZenmeRex";
        /// <summary>
        /// In a verbatim string "\" is one backslash, so this value has the same separator as the
        /// escaped "\\" in DB_PATHCONFIG_FOLDER above.
        /// </summary>
        public const string ACOUSTIC_IMAGER_VERSION_CONFIG = @"User Data\version.conf";
        public const string PNG_FILE_EXTENSION = ".png";
        public const string UNGROUPED_ASSETS = "Ungrouped Assets";
        public const string ACOUSTICIMAGE = "AcousticImage";

        /// <summary>
        /// Equipment Type Name: Cnx
        /// </summary>
        public const string CNX_TYPE = "Cnx";

        public const string SQUEAKYLEMURFIRMWAREUPDATE = "SqueakyLemurFirmwareUpdate";
        /// <summary>
        /// NO_OF_RETRIES is 3; code that counts a first try plus retries would run four times,
        /// while code that counts all tries would run three.
        /// </summary>
        public const int NO_OF_RETRIES = 3;

        public const string AS2_FORMAT_LOWERCASE = ".as2";

        public const string IOSLocalFolder = "LF";

        /// <summary>
        /// These four node names are case-sensitive, as XML element names are, so "version" would
        /// not match VERSION_NODE_NAME.
        /// </summary>
        public const string VERSION_NODE_NAME = "Version";

        public const string UPDATE_FILE_NODE_NAME = "UpdateFile";

        public const string SIZE_NODE_NAME = "Size";

        public const string TOP_NODE_NAME = "ZenmeRexRelease";
        public const string SLIM = "SLIM";

        public const string SLIM_RELEASE_NOTES_CONFIGURATION = "SlimReleaseNote.xml";

        public const string RELEASE_NOTES = "ReleaseNotes";

        public const string RELEASE_NOTES_URL = "ReleaseNotesURL"; 

        /// <summary>
        /// NUMBER_HUNDRED holds 100, the same value as INT_100.
        /// </summary>
        public const int NUMBER_HUNDRED = 100;    

        public const string SHUTDOWN = "shutdown"; 

        public const string UNINSTALL_DAT = "uninstall.dat"; 

        /// <summary>
        /// SLIMUPDATES is SLIMUPDATE with a trailing "s", so StartsWith(SLIMUPDATE) accepts both
        /// values.
        /// </summary>
        public const string SLIMUPDATES = "SlimUpdates"; 

        public const string SLIMUPDATE = "SlimUpdate"; 

        public const string PLUGINS = "Plugins"; 

        /// <summary>
        /// Each plugin name lines up with a DLL name below: CNXTOOL plus ".Plugin.dll" gives
        /// CNX_DLL, and the same holds for DIAGNOSTICSCOPE, FLASHAIR, IMAGE, REXTOOL,
        /// SIMULATEDTHERMALIMAGING and THERMALIMAGING.
        /// </summary>
        public const string CNXTOOL = "CnxTool"; 

        public const string DIAGNOSTICSCOPE = "DiagnosticScope"; 

        public const string FLASHAIR = "FlashAir"; 

        public const string IMAGE = "Image"; 

        public const string REXTOOL = "RexTool"; 

        public const string SIMULATEDTHERMALIMAGING = "SimulatedThermalImaging"; 

        public const string THERMALIMAGING = "ThermalImaging"; 

        /// <summary>
        /// USBSCANNER breaks that pattern: USBSCANNER_DLL is "ZenmeRex.UsbScanner.Plugin.dll", with
        /// a "ZenmeRex." prefix that the other plugin DLL names lack.
        /// </summary>
        public const string USBSCANNER = "UsbScanner"; 

        /// <summary>
        /// The core DLL names each begin with "ZenmeRex." and end in ".dll", so they are full file
        /// names rather than assembly names.
        /// </summary>
        public const string USERCONTROLS_DLL = "ZenmeRex.UserControls.dll";

        public const string SERVICES_DLL = "ZenmeRex.Services.dll"; 

        public const string OPENACCESSWRAPPER_DLL = "ZenmeRex.OpenAccessWrapper.dll";  

        public const string DAL_DLL = "ZenmeRex.DAL.dll"; 

        public const string MODELENTITIES_DLL = "ZenmeRex.ModelEntities.dll"; 

        public const string BASE_DLL = "ZenmeRex.Base.dll";  

        public const string UTILS_DLL = "ZenmeRex.Utils.dll";  

        public const string LANGUAGE_DLL = "ZenmeRex.Language.dll"; 

        public const string LOGGER_DLL = "ZenmeRex.Logger.dll";

        public const string CNX_DLL = "CnxTool.Plugin.dll"; 

        public const string DIAGNOSTICSCOPE_DLL =  "DiagnosticScope.Plugin.dll";

        public const string FLASHAIR_DLL = "FlashAir.Plugin.dll"; 

        public const string IMAGE_DLL = "Image.Plugin.dll"; 

        public const string REXTOOL_DLL = "RexTool.Plugin.dll"; 

        public const string SIMULATEDTHERMALIMAGING_DLL = "SimulatedThermalImaging.Plugin.dll"; 

        public const string THERMALIMAGING_DLL = "ThermalImaging.Plugin.dll"; 

        public const string USBSCANNER_DLL = "ZenmeRex.UsbScanner.Plugin.dll";

        public const string DEVEXPRESS_DLL = "ZenmeRex.DevExpressTemplates.dll";

        /// <summary>
        /// ALL_EQUIPMENT is a display label, distinct from UNGROUPED_ASSETS and the other asset
        /// labels.
        /// </summary>
        public const string ALL_EQUIPMENT = "All Equipment";

        /// <summary>
        /// These are single path segments with no separators, so they have to be joined with
        /// Path.Combine or explicit separators; for example, Path.Combine(APP_DATA, ROAMING) gives
        /// "AppData\Roaming" on Windows.
        /// </summary>
        public const string APP_DATA = "AppData";
        public const string ROAMING = "Roaming";
        public const string SELMETRA_FOLDER = "Selmetra";
        public const string LOGS = "logs";
        public const string TEMP = "temp";
        public const string PATCHSERVICE = "PatchService";
        public const string SERVICE = "Service";
        public const string LOG = "Log";
        public const string UNDER_SCORE = "_";
        public const string DDMMYY = "ddmmyyyy";
        public const string USERS = "Users";
        public const string ZENMEREX_FOLDER = "ZenmeRex";
        /// <summary>
        /// The escaped backslash makes this a three-character root, "C:\".
        /// </summary>
        public const string C = "C:\\";
        /// <summary>
        /// ZenmeRex Background Application
        /// </summary>
        public const string ZENMEREX_BACKGROUND_APPLICATION = "ZenmeRex Background Application";

        /// <summary>
        /// AcousticImager model names
        /// </summary>
        public const string II910 = "II910";
        /// <summary>
        /// The imager model names are upper-case "II" followed by digits, so "II910" and "II9100"
        /// differ only by length, and StartsWith("II910") accepts both.
        /// </summary>
        public const string II915 = "II915";
        public const string II905 = "II905";
        public const string II500 = "II500";
        public const string II1030 = "II1030";
        public const string II1050 = "II1050";

        public const string PDQ = "PDQ";
        /// <summary>
        /// LEAQ holds "LeaQ" and LEAKQ holds "LeakQ", so the two are different values.
        /// </summary>
        public const string LEAQ = "LeaQ";
        public const string LEAKQ = "LeakQ";
        public const string MECQ = "MecQ";
        /// <summary>
        /// The capture-mode labels end in the trademark sign, so LEAKQ_CAPTURE_MODE is not equal to
        /// LEAKQ; stripping or comparing must handle that non-ASCII character.
        /// </summary>
        public const string LEAKQ_CAPTURE_MODE = "LeakQ™";
        public const string PDQ_CAPTURE_MODE = "PDQ Mode™";
        public const string MECQ_CAPTURE_MODE = "MecQ™";


        /// <summary>
        /// The three MECQ_ keys match the MECQMODE_ labels below by suffix: MECQ_FSF goes with
        /// MECQMODE_MECQ_FSF, and so on.
        /// </summary>
        public const string MECQ_FSF = "MECQ_FSF";
        public const string MECQ_UCF = "MECQ_UCF";
        public const string MECQ_FMFP = "MECQ_FMFP";


        /// <summary>
        /// These labels are display text that includes numbers and units, not values to parse.
        /// </summary>
        public const string MECQMODE_MECQ_FSF = "30 kHz";
        public const string MECQMODE_MECQ_UCF = "User selection (2-100kHz)";
        public const string MECQMODE_MECQ_FMFP = "Fixed Multi Mode (15/20/30/40/60kHz)";

        /// <summary>
        /// Unit names use mixed case: "bar" and "pa" are lower case, "Psi" is title case and "CFM"
        /// is upper case, so ordinal comparisons against other spellings fail.
        /// </summary>
        public const string BAR = "bar";
        public const string PASCAL = "pa";
        public const string PSI = "Psi";
        public const string CFM = "CFM";
        public const string LITERMINUTE = "l/min";

        // Acoustic Rover
        public const string ROVER_FEATURE_TOGGLE = "Rover Release One Enabled";
        public const string ACOUSTIC_TEMPERATUREUNIT_FAHRENHEIT = "Fahrenheit";
        /// <summary>
        /// METRIC is title case while METER and FEET are upper case.
        /// </summary>
        public const string METRIC = "Metric";
        public const string METER = "METER";
        public const string FEET = "FEET";

        /// <summary>
        /// Asset Sync
        /// </summary>
        public const string BACKGROUND_ASSET_SYNC = "BackgroundAssetSync";

        /// <summary>
        /// 60000 is 60 × 1000, so as a count of milliseconds it equals one minute.
        /// </summary>
        public const int ONE_MINUTES = 60000;

        /// <summary>
        /// TIS55_PLUS and TIS75_PLUS use "Ti", while the _UPPERCASE forms use "TI"; they are equal
        /// only under a case-insensitive comparison.
        /// </summary>
        public const string TIS55_PLUS = "TiS55+";

        public const string TIS75_PLUS = "TiS75+";

        public const string TIS55_PLUS_UPPERCASE = "TIS55+";

        public const string TIS75_PLUS_UPPERCASE = "TIS75+";

        /// <summary>
        /// A C# const cannot hold an array, so this field is static readonly; readonly stops the
        /// field from being reassigned but not its elements from being changed. The array repeats
        /// the values of TIS20_PLUS, TIS75_PLUS, TIS55_PLUS and PTI120 as literals, so editing
        /// those constants does not update this list.
        /// </summary>
        public static readonly string[] GUIDE_CAMERAS = { "TiS20+", "TiS75+", "TiS55+", "PTi120" };

        /// <summary>
        /// One double value of 20 serves as the default for two quantities; changing it changes
        /// both defaults together.
        /// </summary>
        public const double DEFAULT_AIRTEMPERATURE_AND_HUMIDITY = 20;

        public const string FIRMWARE_UPDATE = "Firmware Update";

        public const string OPEN_FC_WEB_APP = "Open FC Web App";

        public const string CUSTOM = "Custom";

        /// <summary>
        /// MUSE_DEVICE_TYPE and FC_MUSE both hold "279FC", and MUSE_MODEL_NAME is that value
        /// followed by "-MUSE".
        /// </summary>
        public const string MUSE_DEVICE_TYPE = "279FC";

        public const string MUSE_MODEL_NAME = "279FC-MUSE";

        public const string SOCIAL_SIGNIN = "Social SignIn";

        /// <summary>
        /// COUNTRY_VALUE_IS_REQUIRED is a full message sentence rather than a key.
        /// </summary>
        public const string COUNTRY_VALUE_IS_REQUIRED = "Country value is required";

        /// <summary> 
        /// Google Login
        /// </summary>
        public const string GOOGLE_LOGIN = "Google Login";

        /// <summary>
        /// FC Login
        /// </summary>
        public const string FC_LOGIN = "FC Login";

        /// <summary>
        /// The file names are the values, not the identifiers: AssetDetailsCoachMark points to
        /// "AssetDetailCoachMark.png", and AssetListCoachMark points to "AssetsListCoachMark.png".
        /// </summary>
        public const string AssetAddCoachMark = "Assets/AssetAddCoachMark.png";

        public const string AssetAddGroupCoachMark = "Assets/AssetAddGroupCoachMark.png";

        public const string AssetDetailsCoachMark = "Assets/AssetDetailCoachMark.png";

        public const string AssetListCoachMark = "Assets/AssetsListCoachMark.png";

        public const string AssetsTreeCoachMark = "Assets/AssetsTreeCoachMark.png";

        public const string AssetWelcomeCoachMark = "Assets/AssetWelcomeCoachMark.png";

        public const string FC_MUSE = "279FC";

        public const string VT = "VT";

        public const string ACOUSTIC_MEASUREMENTS = "AcousticMeasurements";

        /// <summary>
        /// ISS through SUB are registered JSON Web Token claim names; all are lower case and
        /// case-sensitive.
        /// </summary>
        public const string ISS = "iss";

        public const string IAT = "iat";

        public const string EXP = "exp";

        public const string AUD = "aud";

        public const string SUB = "sub";

        /// <summary>
        /// "kid" and "typ" are JSON Web Token header parameter names rather than payload claims.
        /// </summary>
        public const string KID = "kid";

        public const string TYP = "typ";

        /// <summary>
        /// APPLEIDTOKEN has a trailing "=" and no leading "&amp;", while APPLEUSER starts with
        /// "&amp;", so APPLEIDTOKEN + token + APPLEUSER + user forms a form-encoded body
        /// "id_token=…&amp;user=…" once the values are URL-encoded.
        /// </summary>
        public const string APPLEIDTOKEN = "id_token=";

        public const string APPLEUSER = "&user=";

        /// <summary>
        /// These four field names are in camel case or lower case, as the JSON they are read from
        /// spells them.
        /// </summary>
        public const string APPLEFIRSTNAME = "firstName";

        public const string APPLELASTNAME = "lastName";

        public const string APPLENAME = "name";

        public const string APPLEEMAIL = "email";

        /// <summary>
        /// These are OAuth 2.0 token request form field names, each lower case with underscores.
        /// </summary>
        public const string CLIENT_ID = "client_id";

        public const string CLIENT_SECRET = "client_secret";

        public const string GRANT_TYPE = "grant_type";

        public const string REFRESH_TOKEN = "refresh_token";

        public const string CODE = "code";

        /// <summary>
        /// AUTH_CODE is a value for grant_type, not a field name: a request sends
        /// grant_type=authorization_code, while CODE names the field that carries the code itself.
        /// </summary>
        public const string AUTH_CODE = "authorization_code";

        public const string REDIRECT_URI = "redirect_uri";

        /// <summary>
        /// code_verifier is the PKCE field that carries the verifier string in the token request.
        /// </summary>
        public const string CODE_VERIFIER = "code_verifier";

        public const string REPORT = "Report";

        /// <summary>
        /// COMPARISON__REPORT has a double underscore in its identifier, and its value
        /// "ComparisonReport" has no space, unlike COMPARISON_REPORT.
        /// </summary>
        public const string COMPARISON__REPORT = "ComparisonReport";

        public const string CUSTOM_TEMPLATES = "Custom Templates";

        /// <summary>
        /// The slash is part of the value, so splitting it on "/" gives the two parts "INVALID" and
        /// "UNSPEC".
        /// </summary>
        public const string PI_DAR_INVALID_UNSPEC = "INVALID/UNSPEC";

        public const string APP_IDLE_TIME = "AppIdleTime";

        public const string EULA = "EULA";

        public const string RED_GUIDE_CAMERA = "REDForGuideCameras";

        /// <summary>
        /// The version is held as text with a leading "v", so it cannot be parsed directly by
        /// Version.Parse without removing that letter first.
        /// </summary>
        public const string PROTOCOL_VERSION_RED = "v2.0.0";

        public const string NEW_PASSWORD_POLICY = "new_password_policy";

        /// <summary>
        /// The role IDs are lower-case GUID text, while ZENMEREX_USER_ID is upper case. Guid.Parse
        /// ignores case, but an ordinal string comparison with an upper-case form of the same GUID
        /// fails.
        /// </summary>
        public const string ORG_ADMIN_USER_ROLE_ID = "66dd3a48-5185-11e3-9430-fbcf1b1a2e9a";

        public const string ORG_INDIVIDUAL_USER_ROLE_ID = "b5c423c8-bc53-11e2-9678-15b654818c3b";

        /// <summary>
        /// EU_DATA_ACT is a title-cased label with spaces, and it ends the list of constants.
        /// </summary>
        public const string EU_DATA_ACT = "EU Data Act";
    }
}
