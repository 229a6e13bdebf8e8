namespace ZenmeRex.Desktop.ViewModels
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using ZenmeRex.Language;

    /// <summary>
    /// Define <see cref="TemplateConstants" />
    /// </summary>
    public static class TemplateConstants
    {
        /// <summary>
        /// Base template name 
        /// </summary>
        public const string DEFAULT_TEMPLATE_NAME = "Basic Thermal Imaging Report";

        /// <summary>
        /// Save Widget ID
        /// </summary>
        public const string SAVE_WIDGET = "SaveWidget";

        /// <summary>
        /// Harcode Values
        /// </summary>
        public const int DEFAULT_STROKE_SIZE = 2;
        /// <summary>
        /// Defines the DEFAULT_IMAGE_WIDTH
        /// </summary>
        public const double DEFAULT_IMAGE_WIDTH = 250;

        /// <summary>
        /// Defines the DEFAULT_IMAGE_HEIGHT
        /// </summary>
        public const double DEFAULT_IMAGE_HEIGHT = 250;

        /// <summary>
        /// Defines the DEFAULT_TEXT_WIDTH
        /// </summary>
        public const double DEFAULT_TEXT_WIDTH = 180;

        /// <summary>
        /// Narrow text width for short labels, well under DEFAULT_TEXT_WIDTH (180) and
        /// DEFAULT_MEDIUM_TEXT_WIDTH (120).
        /// </summary>
        public const double DEFAULT_SHORT_TEXT_WIDTH = 70;

        /// <summary>
        /// Middle text width between DEFAULT_SHORT_TEXT_WIDTH (70) and DEFAULT_TEXT_WIDTH (180), so
        /// the three widths form a rising series.
        /// </summary>
        public const double DEFAULT_MEDIUM_TEXT_WIDTH = 120;

        /// <summary>
        /// Defines the DEFAULT_TEXT_HEIGHT
        /// </summary>
        public const double DEFAULT_TEXT_HEIGHT = 30;

        /// <summary>
        /// Defines the DEFAULT_SITE_IMAGE_WIDTH
        /// </summary>
        public const double DEFAULT_SITE_IMAGE_WIDTH = 150;

        /// <summary>
        /// Defines the DEFAULT_SITE_IMAGE_HEIGHT
        /// </summary>
        public const double DEFAULT_SITE_IMAGE_HEIGHT = 150;

        /// <summary>
        /// Defines the DEFAULT_TEXT_SUMMARY_WIDTH
        /// </summary>
        public const double DEFAULT_TEXT_SUMMARY_WIDTH = 300;

        /// <summary>
        /// Defines the DEFAULT_TEXT_SUMMARY_HEIGHT
        /// </summary>
        public const double DEFAULT_TEXT_SUMMARY_HEIGHT = 250;

        /// <summary>
        /// Defines the DEFAULT_IR_IMAGE_X_POSITION
        /// </summary>
        public const double DEFAULT_IR_IMAGE_X_POSITION = 65;

        /// <summary>
        /// Defines the DEFAULT_IR_IMAGE_Y_POSITION
        /// </summary>
        public const double DEFAULT_IR_IMAGE_Y_POSITION = 70;

        /// <summary>
        /// Defines the DEFAULT_IR_IMAGEINFO_Y_POSITION
        /// </summary>
        public const double DEFAULT_IR_IMAGEINFO_Y_POSITION = 260;

        /// <summary>
        /// Defines the DEFAULT_IR_MARKERINFO_Y_POSITION
        /// </summary>
        public const double DEFAULT_IR_MARKERINFO_Y_POSITION = 410;

        /// <summary>
        /// Defines the DEFAULT_IR_IMAGE_SPACE
        /// </summary>
        public const double DEFAULT_IR_IMAGE_SPACE = 50;

        /// <summary>
        /// Defines the DEFAULT_PAGE_WIDTH
        /// </summary>
        public const double DEFAULT_PAGE_WIDTH = 700;

        /// <summary>
        /// Defines the DEFAULT_PAGE_HEIGHT
        /// </summary>
        public const double DEFAULT_PAGE_HEIGHT = 835;

        /// <summary>
        /// Defines the DEFAULT_VISIBLELIGHT_WIDTH
        /// </summary>
        public const double DEFAULT_VISIBLELIGHT_WIDTH = 620;

        /// <summary>
        /// Defines the DEFAULT_VISIBLELIGHT_HEIGHT
        /// </summary>
        public const double DEFAULT_VISIBLELIGHT_HEIGHT = 245;

        /// <summary>
        /// Places and sizes of the insulation report's test details and environment details tables
        /// on the cover page; each name carries its value.
        /// </summary>
        public const double POINT131 = 131;

        public const double POINT450 = 450;

        public const double WIDTH671 = 671;

        public const double HEIGHT235 = 235;

        public const double HEIGHT144 = 144;

        /// <summary>
        /// Defines the DEFAULT_VISIBLELIGHTX
        /// </summary>
        public const double DEFAULT_VISIBLELIGHTX = 365d;

        /// <summary>
        /// Defines the DEFAULT_VISIBLELIGHTY
        /// </summary>
        public const double DEFAULT_VISIBLELIGHTY = 70d;

        /// <summary>
        /// Defines the NONE
        /// </summary>
        public const string NONE = "None";

        /// <summary>
        /// Defines the SETTINGS_MODULE_ID   
        /// </summary>
        public const string SETTINGS_MODULE_ID = "SettingsModule";

        /// <summary>
        /// Defines the WIDGET_MODULE_ID   
        /// </summary>
        public const string WIDGET_MODULE_ID = "WidgetsModule";

        /// <summary>
        /// Defines the PAGE_MODULE_ID
        /// </summary>
        public const string PAGE_MODULE_ID = "PageModule";

        /// <summary>
        /// Defines the PREVIEW_TOOLBAR_ID
        /// </summary>
        public const string PREVIEW_TOOLBAR_ID = "PreviewToolbar";

        /// <summary>
        /// Defines the COVER_PAGE_ID
        /// </summary>
        public const string COVER_PAGE_ID = "CoverPageId";

        /// <summary>
        /// Defines the TOC_PAGE_ID
        /// </summary>
        public const string TOC_PAGE_ID = "TocPageId";

        /// <summary>
        /// Defines the SUMMARY_PAGE_ID
        /// </summary>
        public const string SUMMARY_PAGE_ID = "SummaryPageID";

        /// <summary>
        /// Defines the MEASUREMENT_PAGE_ID
        /// </summary>
        public const string MEASUREMENT_PAGE_ID = "MeasurementPageId";

        /// <summary>
        /// Defines the OTHER_PAGE_ID
        /// </summary>
        public const string OTHER_PAGE_ID = "OtherPageId";

        /// <summary>
        /// Defines the ADD_PAGE_ID
        /// </summary>
        public const string ADD_PAGE_ID = "AddPageId";

        /// <summary>
        /// Defines the TEXT - Common ID for all widget.for eg: header,footer,weeklyreport. so that these widget can be inser/appicable to any page of the reports
        /// </summary>
        public const string TEXT = "Text";

        /// <summary>
        /// Defines the IMAGE
        /// </summary>
        public const string IMAGE = "Image";

        /// <summary>
        /// Defines the HEADER_TEXT
        /// </summary>
        public const string HEADER_TEXT = "HeaderText";

        /// <summary>
        /// Defines the FOOTER_TEXT
        /// </summary>
        public const string FOOTER_TEXT = "FooterText";

        /// <summary>
        /// Defines the DATE_TEXT
        /// </summary>
        public const string DATE_TEXT = "DateText";

        /// <summary>
        /// Defines the UI_LIST
        /// </summary>
        public const string UI_LIST = "UIList";

        /// <summary>
        /// Defines the Divider
        /// </summary>
        public const string Divider = "Divider";

        /// <summary>
        /// Defines the MAXIMUM
        /// </summary>
        public const string MAXIMUM = "Maximum";

        /// <summary>
        /// Defines the MINIMUM
        /// </summary>
        public const string MINIMUM = "Minimum";

        /// <summary>
        /// Defines the AVERAGE
        /// </summary>
        public const string AVERAGE = "Average";

        /// <summary>
        /// Defines the Emmisivity constant
        /// </summary>
        public const string EMMISIVITY_1 = "Emmisivity1";

        /// <summary>
        /// DEfines the BACKGROUNG
        /// </summary>
        public const string BACKGROUND_TEMPERATURE_1 = "Background";

        /// <summary>
        /// DEINES THE STANDARD_DEVIATON
        /// </summary>
        public const string STANDARD_DEVIATION = "StadDeviation";

        /// <summary>
        /// Defines the DELTA_T
        /// </summary>
        public const string DELTA_T = "DeltaT";

        /// <summary>
        /// Defines the SHOW_PALLETE
        /// </summary>
        public const string SHOW_PALLETE = "Show Palette and Temperature Scale";

        /// <summary>
        /// Defines the SHOW_VISIBLE_LIGHT
        /// </summary>
        public const string SHOW_VISIBLE_LIGHT = "Show Visible Light Reference Images";

        /// <summary>
        /// Defines the ANNOTATIONS
        /// </summary>
        public const string ANNOTATIONS = "Annotations";

        /// <summary>
        /// Defines the IR_IMAGE_ID
        /// </summary>
        public const string IR_IMAGE_ID = "IR Image";

        /// <summary>
        /// Defines the VL_IMAGE_ID
        /// </summary>
        public const string VL_IMAGE_ID = "Visible Light Image";

        /// <summary>
        /// Defines the PHOTO_NOTES_ID
        /// </summary>
        public const string PHOTO_NOTES_ID = "Photo Notes Image";

        /// <summary>
        /// Defines the BASIC_ID
        /// </summary>
        public const string BASIC_ID = "Basic";

        /// <summary>
        /// Defines the IMAGE_INFO_ID
        /// </summary>
        public const string IMAGE_INFO_ID = "ImageInfo";

        /// <summary>
        /// Defines the MARKER_INFO_ID
        /// </summary>
        public const string MARKER_INFO_ID = "MarkerInfo";

        /// <summary>
        /// Defines the NOTES_ID
        /// </summary>
        public const string NOTES_ID = "Notes";

        /// <summary>
        /// Defines the MEASUREMENT_TITLES_ID
        /// </summary>
        public const string MEASUREMENT_TITLES_ID = "Measurement Titles";

        /// <summary>
        /// Defines constant string for Default Place Holder
        /// </summary>
        public const string DEFAULT_PLACE_HOLDER = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/SELMETRA_desktop_icon_measurement.png";

        /// <summary>
        /// Defines constant string for Report summary image path
        /// </summary>
        public const string REPORT_SUMMARY_IMAGE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/SELMETRA_desktop_icon_list.png";

        /// <summary>
        /// Defines constant string for Cover page Image path
        /// </summary>
        public const string COVER_PAGE_IMAGE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/widget_image.png";

        /// <summary>
        /// Defines constant string for Site Image path
        /// </summary>
        public const string SITE_IMAGE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/widget_image.png";

        /// <summary>
        /// Defines constant string for Header Image path
        /// </summary>
        public const string HEADER_IMAGE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/header_text.png";

        /// <summary>
        /// Defines constant string for Footer Image path
        /// </summary>
        public const string FOOTER_IMAGE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/footer_text.png";

        /// <summary>
        /// Defines constant string for Summary Text Image path
        /// </summary>
        public const string TEXT_IMAGE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/text_small.png";

        /// <summary>
        /// Defines constant string for Report Date image path
        /// </summary>
        public const string REPORT_DATE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/calendar.png";

        /// <summary>
        /// Defines constant string for Divider image path
        /// </summary>
        public const string DIVIDER_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/divider.png";

        /// <summary>
        /// Defines constant string for default ir image path
        /// </summary>
        public const string DEFAULT_IR_IMAGE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/selmetra_motor.png";

        /// <summary>
        /// Defines constant string for measurement titles image path
        /// </summary>
        public const string DEFAULT_IR_TITLE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/measurement_titles.png";

        /// <summary>
        /// Defines constant string for default ir image palatte path
        /// </summary>
        public const string DEFAULT_IR_IMAGE_PALATTE_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/selmetra_motor_with_palatte.png";

        /// <summary>
        /// Defines constant string for default visible light path
        /// </summary>
        public const string DEFAULT_VISIBLELIGHT_PATH = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/ReportTemplate/selmetra_motor_visible_image.png";

        /// <summary>
        /// Defines the DEFAULT_FONT_STYLE
        /// </summary>
        public static readonly FontStyle DEFAULT_FONT_STYLE = FontStyles.Normal;

        /// <summary>
        /// Defines the DEFAULT_FONT_WEIGHT
        /// </summary>
        public static readonly FontWeight DEFAULT_FONT_WEIGHT = FontWeights.Normal;

        /// <summary>
        /// Defines the DEFAULT_FONT_FAMILY
        /// </summary>
        public static readonly string DEFAULT_FONT_FAMILY = "Arial";

        /// <summary>
        /// Defines the DEFAULT_FONT_SIZE
        /// </summary>
        public static readonly double DEFAULT_FONT_SIZE = 14.0f;

        /// <summary>
        /// Defines the DEFAULT_TEXT_ALIGNMENT
        /// </summary>
        public static readonly TextAlignment DEFAULT_TEXT_ALIGNMENT = TextAlignment.Left;

        /// <summary>
        /// Defines the DEFAULT_FONT_COLOR
        /// </summary>
        public static readonly Color DEFAULT_FONT_COLOR = (Color)ColorConverter.ConvertFromString("#4D4D4D");

        /// <summary>
        /// Defines the DEFAULT_FONT_WEIGHT_BOLD
        /// </summary>
        public static readonly FontWeight DEFAULT_FONT_WEIGHT_BOLD = FontWeights.Bold;

        /// <summary>
        /// Defines the DEFAULT_FONT_SIZE_BIG
        /// </summary>
        public static readonly double DEFAULT_FONT_SIZE_BIG = 20.0f;

        /// <summary>
        /// Defines the DEFAULT_STROKE_COLOR
        /// </summary>
        public static readonly Color DEFAULT_STROKE_COLOR = Colors.DarkOrange;

        /// <summary>
        /// Main toolbar id
        /// </summary>
        public static readonly string TOOL_BAR_ID = "Toolbar";

        /// <summary>
        /// Main tool bar caption
        /// </summary>
        public static readonly string TOOL_BAR_TITLE = "Tool bar";

        /// <summary>
        /// Defines the PREVIEW_TOOLBAR_TITLE
        /// </summary>
        public static readonly string PREVIEW_TOOLBAR_TITLE = "PreviewToolbar";

        /// <summary>
        /// Page title caaption
        /// </summary>
        public static readonly string PAGE_TITLE = "PageTitle";

        /// <summary>
        /// COMPANY_LOGO
        /// </summary>
        public static readonly string COMPANY_LOGO = LanguageLookup.GetString("COMPANY_LOGO");

        /// <summary>
        /// COMPANY_NAME
        /// </summary>
        public static readonly string COMPANY_NAME = LanguageLookup.GetString("COMPANY_NAME");

        /// <summary>
        /// COMPANY_INFO
        /// </summary>
        public static readonly string COMPANY_INFO = LanguageLookup.GetString("COMPANY_INFO");

        /// <summary>
        /// REPORT_TITLE
        /// </summary>
        public static readonly string REPORT_TITLE = LanguageLookup.GetString("REPORT_TITLE");

        /// <summary>
        /// SUBTITLE
        /// </summary>
        public static readonly string SUBTITLE = LanguageLookup.GetString("SUBTITLE");

        /// <summary>
        /// PAGE_FOOTER
        /// </summary>
        public static readonly string PAGE_FOOTER = LanguageLookup.GetString("FOOTER");

        /// <summary>
        /// PAGE_HEADER
        /// </summary>
        public static readonly string PAGE_HEADER = LanguageLookup.GetString("HEADER");

        /// <summary>
        /// OTHER
        /// </summary>
        public static readonly string OTHER = "Textbox";

        /// <summary>
        /// SITE_PAGE
        /// </summary>
        public static readonly string SITE = "Site";

        /// <summary>
        /// REPORT_DATE
        /// </summary>
        public static readonly string REPORT_DATE = "ReportDate";

        /// <summary>
        /// IMAGE_ID
        /// </summary>
        public static readonly string IMAGE_ID = "Image";

        /// <summary>
        /// TOC_CONTENT
        /// </summary>
        public static readonly string TOC_CONTENT = "Table of Content Options";

        /// <summary>
        /// TOC_FOOTER
        /// </summary>
        public static readonly string TOC_FOOTER = "Footer";

        /// <summary>
        /// REPORT_SUMMARY_ID
        /// </summary>
        public static readonly string REPORT_SUMMARY_ID = "ReportSummary";

        /// <summary>
        /// REPORT_SUMMARY
        /// </summary>
        public static readonly string REPORT_SUMMARY = LanguageLookup.GetString("REPORT_SUMMARY");

        /// <summary>
        /// SUMMARY_TITLE
        /// </summary>
        public static readonly string SUMMARY_TITLE = LanguageLookup.GetString("TITLE");

        /// <summary>
        /// SUMMARY_SUB_TITLE
        /// </summary>
        public static readonly string SUMMARY_SUB_TITLE = "SummarySubTitle";

        /// <summary>
        /// SUMMARY_DESCRIPTION
        /// </summary>
        public static readonly string SUMMARY_DESCRIPTION = "SummaryDescription";

        /// <summary>
        /// DIVIDER_ID
        /// </summary>
        public static readonly string DIVIDER_ID = "Divider";

        /// <summary>
        /// IR_IMAGE
        /// </summary>
        public static readonly string IR_IMAGE = "IR Image";

        /// <summary>
        /// VL_IMAGE
        /// </summary>
        public static readonly string VL_IMAGE = "Visible Light Image";

        /// <summary>
        /// COMMENTS
        /// </summary>
        public static readonly string COMMENTS = "Comments";

        /// <summary>
        /// BASIC_INFO
        /// </summary>
        public static readonly string BASIC_INFO = LanguageLookup.GetString("BASIC_INFO");

        /// <summary>
        /// IMAGE_INFO
        /// </summary>
        public static readonly string IMAGE_INFO = LanguageLookup.GetString("IMAGE_INFO");

        /// <summary>
        /// MARKET_INFO
        /// </summary>
        public static readonly string MARKET_INFO = LanguageLookup.GetString("MARKER_INFO");

        /// <summary>
        /// EQUIPMENT
        /// </summary>
        public static readonly string EQUIPMENT = "Equipment";

        /// <summary>
        /// WORK_ORDER
        /// </summary>
        public static readonly string WORK_ORDER = "WorkOrder";

        /// <summary>
        /// INSPECTION_DATE_AND_TIME
        /// </summary>
        public static readonly string INSPECTION_DATE_AND_TIME = "Inspection Date and Time";

        /// <summary>
        /// FILE_NAME
        /// </summary>
        public static readonly string FILE_NAME = "File Name";

        /// <summary>
        /// BACKGROUND_TEMPERATURE
        /// </summary>
        public static readonly string BACKGROUND_TEMPERATURE = "Background Temperature";

        /// <summary>
        /// EMMISIVITY
        /// </summary>
        public static readonly string EMMISIVITY = "Emissivity";

        /// <summary>
        /// TRANSMISSION
        /// </summary>
        public static readonly string TRANSMISSION = "Transmission";

        /// <summary>
        /// AVERAGE_TEMPERATURE
        /// </summary>
        public static readonly string AVERAGE_TEMPERATURE = "Average Temperature";

        /// <summary>
        /// CALLIBERATION_RANGE
        /// </summary>
        public static readonly string CALLIBERATION_RANGE = "Calibration Range";

        /// <summary>
        /// BASIC_INFO_LIST
        /// </summary>
        public static readonly List<string> BASIC_INFO_LIST = new List<string>
        {
            EQUIPMENT,
            "Work Order",
            INSPECTION_DATE_AND_TIME,
            FILE_NAME,
        };

        /// <summary>
        /// IMAGE_INFO_LIST
        /// </summary>
        public static readonly List<string> IMAGE_INFO_LIST = new List<string>
        {
            BACKGROUND_TEMPERATURE,
            EMMISIVITY,
            TRANSMISSION,
            AVERAGE_TEMPERATURE,
            CALLIBERATION_RANGE,
        };

        /// <summary>
        /// MARKER_INFO_LIST
        /// </summary>
        public static readonly List<string> MARKER_INFO_LIST = new List<string>
        {
            MAXIMUM,
            MINIMUM,
            AVERAGE,
            EMMISIVITY_1,
            BACKGROUND_TEMPERATURE_1,
            STANDARD_DEVIATION,
            DELTA_T,
        };

        /// <summary>
        /// MARKER_INFO_PROPERTY_LIST
        /// </summary>
        public static readonly List<string> MARKER_INFO_PROPERTY_LIST = new List<string>
        {
            MAXIMUM,
            MINIMUM,
            AVERAGE,
            EMMISIVITY_1,
            BACKGROUND_TEMPERATURE_1,
            STANDARD_DEVIATION,
            DELTA_T,
        };

        /// <summary>
        /// FONT_SIZES
        /// </summary>
        public static readonly IEnumerable<int> FONT_SIZES = new List<int> { 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 };

        /// <summary>
        /// FONT_FAMILISE
        /// </summary>
        public static readonly IEnumerable<string> FONT_FAMILISE = new List<string>
        {
            "Arial",
            "Tahoma",
            "Times New Roman",
        };
    } //// End class
} //// End namespace
