/*
 * Defines the data model of an advanced report template: which measurement and image details to
 * print, where each tag sits on a page, page headers and footers, title and visible-image
 * placement, schema version and page size, sample preview content, and text styles. The only logic
 * is AdvanceReportMeasurementOptions.GetInstance, which turns a list of label strings into boolean
 * switches on a new or existing options object. AdvanceReportSummary and AdvanceReportTOC derive
 * from ReportPageBase and inherit its list of AdvanceReportTagItem entries, each of which can
 * point to a TextStyles object. TemplateInfo ties a template id and version to its list of pages.
 * The other types only hold properties, which start at their type defaults unless noted.
 */
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    /// <summary>
    /// Holds one boolean switch for each measurement or image detail a report may show. Every
    /// switch starts false, so a new instance selects nothing.
    /// </summary>
    [Serializable]
    public class AdvanceReportMeasurementOptions
    {
        #region -- Constants --

        /// <summary>
        /// GetInstance matches these labels against incoming strings with an exact, case-sensitive
        /// comparison, so each constant's spelling and casing is part of the contract. "Lens Serial
        /// number" and "Humidity adjustment" must arrive with a lower-case second word, and a label
        /// with other casing or extra spaces is ignored without any error.
        /// </summary>
        private const string BACKGROUND_TEMPERATURE = "Background Temperature";

        private const string EMISSIVITY = "Emissivity";

        private const string TRANSMISSION = "Transmission";

        private const string AVERAGE_TEMPERATURE = "Average Temperature";

        private const string CALIBRATION_RANGE = "Calibration Range";

        private const string IMAGE_RANGE = "Image Range";

        private const string CAMERA_MODEL = "Camera Model";

        private const string IR_SENSOR_SIZE = "IR Sensor Size";

        private const string CAMERA_SERIAL_NUMBER = "Camera Serial Number";

        private const string DSP_VERSION = "DSP Version";

        private const string OCA_VERSION = "OCA Version";

        private const string CAMERA_MANUFACTURER = "Camera Manufacturer";

        private const string LENS_DESCRIPTION = "Lens Description";

        private const string LENS_SERIAL_NUMBER = "Lens Serial number";

        private const string IMAGE_TIME = "Image Time";

        private const string FILE_LOCATION = "File Location";

        private const string FILE_RESOLUTION = "File Resolution";

        private const string SEVERITY = "Severity";

        private const string GPS_INFORMATION = "GPS Information";

        private const string COMPASS_INFORMATION = "Compass Information";

        private const string AIR_TEMPERATURE_ADJUSTMENT = "Air Temperature Adjustment";

        private const string HUMIDITY_ADJUSTMENT = "Humidity adjustment";

        private const string MAXIMUM = "Maximum";

        private const string MINIMUM = "Minimum";

        private const string AVERAGE = "Average";

        /// <summary>
        /// EMMISIVITY1 and BACKGROUND are separate labels from EMISSIVITY and
        /// BACKGROUND_TEMPERATURE and set separate flags: "Emissivity" sets Emissivity while
        /// "Emmisivity1" sets Emmisivity1, and "Background Temperature" sets
        /// ImageInfoBackgroundTemperature while "Background" sets Background.
        /// </summary>
        private const string EMMISIVITY1 = "Emmisivity1";

        private const string BACKGROUND = "Background";

        private const string STADDEVIATION = "StadDeviation";

        private const string DELTAT = "DeltaT";
        
        #endregion

        #region -- Public Methods --

        /// <summary>
        /// Merges the labels in attachments into an options object. If attachments is null,
        /// existingOptions is returned untouched, and it may itself be null. Otherwise
        /// existingOptions is reused and changed in place, or a new object is created when none was
        /// given. Each recognised label turns on its flag. For example, an existing object with
        /// Maximum set plus attachments {"Minimum", "Minimum", "Foo"} comes back as the same
        /// reference with Maximum and Minimum true and nothing else changed.
        /// </summary>
        public static AdvanceReportMeasurementOptions GetInstance(IEnumerable<string> attachments, AdvanceReportMeasurementOptions existingOptions)
        {
            // The caller's object is worked on directly, not copied, so the caller sees every
            // change even if it ignores the return value.
            AdvanceReportMeasurementOptions options = existingOptions;
            // A null list is the only case in which no object is created. Passing null for both
            // arguments therefore returns null, while an empty non-null list with no existing
            // options returns a new object with every switch off.
            if (attachments != null)
            {
                // Ensure we have a valid AdvanceReportMeasurementOptions object.
                if (options == null)
                {
                    options = new AdvanceReportMeasurementOptions();
                }
                // Flags are only ever set to true here, never cleared. Dropping a label from the
                // list therefore does not turn its flag off on a reused object; to get a fresh
                // selection, pass null as existingOptions.
                foreach (string tag in attachments)
                {
                    // The switch compares whole strings and has no default branch, so any entry
                    // that equals none of the constants, including a null entry, has no effect.
                    // Repeated labels just set the same flag again.
                    switch (tag)
                    {
                        case BACKGROUND_TEMPERATURE:
                            options.ImageInfoBackgroundTemperature = true;
                            break;
                        case EMISSIVITY:
                            options.Emissivity = true;
                            break;
                        case TRANSMISSION:
                            options.Transmission = true;
                            break;
                        case AVERAGE_TEMPERATURE:
                            options.AverageTemperature = true;
                            break;
                        case CALIBRATION_RANGE:
                            options.CalibrationRange = true;
                            break;
                        case IMAGE_RANGE:
                            options.ImageRange = true;
                            break;
                        case CAMERA_MODEL:
                            options.CameraModel = true;
                            break;
                        case IR_SENSOR_SIZE:
                            options.IRSensorSize = true;
                            break;
                        case CAMERA_SERIAL_NUMBER:
                            options.CameraSerialNumber = true;
                            break;
                        case DSP_VERSION:
                            options.DSPVersion = true;
                            break;
                        case OCA_VERSION:
                            options.OCAVersion = true;
                            break;
                        case CAMERA_MANUFACTURER:
                            options.CameraManufacturer = true;
                            break;
                        case LENS_DESCRIPTION:
                            options.LensDescription = true;
                            break;
                        case LENS_SERIAL_NUMBER:
                            options.LensSerialnumber = true;
                            break;
                        case IMAGE_TIME:
                            options.ImageTime = true;
                            break;
                        case FILE_LOCATION:
                            options.FileLocation = true;
                            break;
                        case FILE_RESOLUTION:
                            options.FileResolution = true;
                            break;
                        case SEVERITY:
                            options.Severity = true;
                            break;
                        case GPS_INFORMATION:
                            options.GPSInformation = true;
                            break;
                        case COMPASS_INFORMATION:
                            options.CompassInformation = true;
                            break;
                        case AIR_TEMPERATURE_ADJUSTMENT:
                            options.AirTemperatureAdjustment = true;
                            break;
                        case HUMIDITY_ADJUSTMENT:
                            options.Humidityadjustment = true;
                            break;
                        case MAXIMUM:
                            options.Maximum = true;
                            break;
                        case MINIMUM:
                            options.Minimum = true;
                            break;
                        case AVERAGE:
                            options.Average = true;
                            break;
                        case EMMISIVITY1:
                            options.Emmisivity1 = true;
                            break;
                        case BACKGROUND:
                            options.Background = true;
                            break;
                        case STADDEVIATION:
                            options.StadDeviation = true;
                            break;
                        case DELTAT:
                            options.DeltaT = true;
                            break;
                    }
                }
            }

            // Returns the caller's object, a newly created one, or null when both inputs were
            // null.
            return options;
        }

        #endregion

        #region -- Public Properties --

        /// <summary>
        /// The switches from here down to ShowImageInfo have no label in GetInstance. They change
        /// only when a caller assigns the property.
        /// </summary>
        bool _hasAnnotations = false;
        public bool HasAnnotations
        {
            get { return _hasAnnotations; }
            set { _hasAnnotations = value; }
        }

        /// <summary>
        /// HasMeasurementTiles is stored in _measurementTitles; the property and field names
        /// differ, so a rename must update both.
        /// </summary>
        bool _measurementTitles = false;
        public bool HasMeasurementTiles
        {
            get { return _measurementTitles; }
            set { _measurementTitles = value; }
        }

        bool _notes = false;
        public bool HasNotes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        bool _photoNotes = false;
        public bool HasPhotoNotes
        {
            get { return _photoNotes; }
            set { _photoNotes = value; }
        }

        bool _showPaletteAndTemperatureScale = false;
        public bool ShowPaletteAndTemperatureScale
        {
            get { return _showPaletteAndTemperatureScale; }
            set { _showPaletteAndTemperatureScale = value; }
        }

        bool _showVisibleLightReferenceImages = false;
        public bool ShowVisibleLightReferenceImages
        {
            get { return _showVisibleLightReferenceImages; }
            set { _showVisibleLightReferenceImages = value; }
        }

        bool _showMarkerInfoTable = false;
        public bool ShowMarkerInfo
        {
            get { return _showMarkerInfoTable; }
            set { _showMarkerInfoTable = value; }
        }

        bool _showImageInfoTable = false;
        public bool ShowImageInfo
        {
            get { return _showImageInfoTable; }
            set { _showImageInfoTable = value; }
        }

        /// <summary>
        /// Maximum, Minimum, Average, Emmisivity1, Background, StadDeviation and DeltaT are turned
        /// on in GetInstance by the labels "Maximum", "Minimum", "Average", "Emmisivity1",
        /// "Background", "StadDeviation" and "DeltaT".
        /// </summary>
        bool _maximum = false;
        public bool Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }

        bool _minimum = false;
        public bool Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }

        bool _average = false;
        public bool Average
        {
            get { return _average; }
            set { _average = value; }
        }

        bool _emissivity = false;
        /// <summary>
        /// Emmisivity1 is stored in _emissivity, while the Emissivity property further down uses
        /// _imageInfoEmissivity. The two flags are independent, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public bool Emmisivity1
        {
            get { return _emissivity; }
            set { _emissivity = value; }
        }

        bool _backgroungTempereature = false;
        /// <summary>
        /// Background is stored in _backgroungTempereature and is independent of
        /// ImageInfoBackgroundTemperature, which the "Background Temperature" label sets.
        /// </summary>
        public bool Background
        {
            get { return _backgroungTempereature; }
            set { _backgroungTempereature = value; }
        }

        bool _standardDeviation = false;
        public bool StadDeviation
        {
            get { return _standardDeviation; }
            set { _standardDeviation = value; }
        }
		
        bool _deltaT = false;
        public bool DeltaT
        {
            get { return _deltaT; }
            set { _deltaT = value; }
        }

        /// <summary>
        /// TypeOfCapture through SensorHeadSerialNumber are auto-properties with no label in
        /// GetInstance, so they stay false unless a caller assigns them.
        /// </summary>
        public bool TypeOfCapture { get; set; }

        public bool MinFrequency { get; set; }

        public bool MaxFrequency { get; set; }

        public bool SoundPressureLevelAtSensor { get; set; }

        public bool DistanceToSource { get; set; }

        public bool SoundPressureLevelAtSource { get; set; }

        public bool SurveyName { get; set; }

        public bool GasType { get; set; }

        public bool LeakType { get; set; }

        public bool Location { get; set; }

        public bool CameraOSVersion { get; set; }

        public bool SensorHeadVersion { get; set; }

        public bool SensorHeadSerialNumber { get; set; }

        /// <summary>
        /// From here to the end of the class, each switch is stored in an _imageInfo field and set
        /// by the matching label in GetInstance. For example, "Camera Model" sets CameraModel and
        /// "Compass Information" sets CompassInformation.
        /// </summary>
        bool _imageInfoBackgroundTemperature = false;
        public bool ImageInfoBackgroundTemperature
        {
            get { return _imageInfoBackgroundTemperature; }
            set { _imageInfoBackgroundTemperature = value; }
        }

        bool _imageInfoEmissivity = false;
        public bool Emissivity
        {
            get { return _imageInfoEmissivity; }
            set { _imageInfoEmissivity = value; }
        }

        bool _imageInfoTransmission = false;
        public bool Transmission
        {
            get { return _imageInfoTransmission; }
            set { _imageInfoTransmission = value; }
        }

        bool _imageInfoAverageTemperature = false;
        public bool AverageTemperature
        {
            get { return _imageInfoAverageTemperature; }
            set { _imageInfoAverageTemperature = value; }
        }

        bool _imageInfoCalibrationRange = false;
        public bool CalibrationRange
        {
            get { return _imageInfoCalibrationRange; }
            set { _imageInfoCalibrationRange = value; }
        }

        bool _imageInfoImageRange = false;
        public bool ImageRange
        {
            get { return _imageInfoImageRange; }
            set { _imageInfoImageRange = value; }
        }

        bool _imageInfoCameraModel = false;
        public bool CameraModel
        {
            get { return _imageInfoCameraModel; }
            set { _imageInfoCameraModel = value; }
        }

        bool _imageInfoIRSensorSize = false;
        public bool IRSensorSize
        {
            get { return _imageInfoIRSensorSize; }
            set { _imageInfoIRSensorSize = value; }
        }

        bool _imageInfoCameraSerialNumber = false;
        public bool CameraSerialNumber
        {
            get { return _imageInfoCameraSerialNumber; }
            set { _imageInfoCameraSerialNumber = value; }
        }

        bool _imageInfoDSPVersion = false;
        public bool DSPVersion
        {
            get { return _imageInfoDSPVersion; }
            set { _imageInfoDSPVersion = value; }
        }

        bool _imageInfoOCAVersion = false;
        public bool OCAVersion
        {
            get { return _imageInfoOCAVersion; }
            set { _imageInfoOCAVersion = value; }
        }

        bool _imageInfoCameraManufacturer = false;
        public bool CameraManufacturer
        {
            get { return _imageInfoCameraManufacturer; }
            set { _imageInfoCameraManufacturer = value; }
        }

        bool _imageInfoLensdescriptionr = false;
        public bool LensDescription
        {
            get { return _imageInfoLensdescriptionr; }
            set { _imageInfoLensdescriptionr = value; }
        }

        bool _imageInfoLensserialnumber = false;
        public bool LensSerialnumber
        {
            get { return _imageInfoLensserialnumber; }
            set { _imageInfoLensserialnumber = value; }
        }

        bool _imageInfoImageTime = false;
        public bool ImageTime
        {
            get { return _imageInfoImageTime; }
            set { _imageInfoImageTime = value; }
        }

        bool _imageInfoFileLocation = false;
        public bool FileLocation
        {
            get { return _imageInfoFileLocation; }
            set { _imageInfoFileLocation = value; }
        }

        bool _imageInfoFileResolution = false;
        public bool FileResolution
        {
            get { return _imageInfoFileResolution; }
            set { _imageInfoFileResolution = value; }
        }

        bool _imageInfoGPSInformation = false;
        public bool GPSInformation
        {
            get { return _imageInfoGPSInformation; }
            set { _imageInfoGPSInformation = value; }
        }

        bool _imageInfoAirTemperatureAdjustment = false;
        public bool AirTemperatureAdjustment
        {
            get { return _imageInfoAirTemperatureAdjustment; }
            set { _imageInfoAirTemperatureAdjustment = value; }
        }

        bool _imageInfoHumidityAdjustment = false;
        public bool Humidityadjustment
        {
            get { return _imageInfoHumidityAdjustment; }
            set { _imageInfoHumidityAdjustment = value; }
        }

		bool _imageInfoCompassInfo = false;		
		public bool CompassInformation
        {
            get { return _imageInfoCompassInfo; }
            set { _imageInfoCompassInfo = value; }
        }

		bool _imageInfoSeverity = false;
		public bool Severity
        {
            get { return _imageInfoSeverity; }
            set { _imageInfoSeverity = value; }
        }

        #endregion
    }
	/// <summary>
	/// Report summary page
	/// </summary>
    public class AdvanceReportSummary : ReportPageBase
    {

    }
	/// <summary>
	/// Advance report tag item - It holds the information of each tag present in a page.
	/// </summary>
    [Serializable]
    public class AdvanceReportTagItem
    {
        /// <summary>
        /// Backing fields for the tag's visibility, position, size and tag text. They start at
        /// false, 0 and null, so a new tag is hidden and has zero size until these are set.
        /// </summary>
        private bool _isVisible;
        private double _relativeX;
        private double _relativeY;
        private double _width;
        private double _height;
        private string _tag;

        /// <summary>
        /// Unlike the other flags in this file, CanResize and CanMove start true through their
        /// initialisers, so a tag built with the parameterless constructor can be moved and resized
        /// by default.
        /// </summary>
        public bool CanResize { get; set; } = true;

        public bool CanMove { get; set; } = true;


        /// <summary>
        /// Leaves every field at its default apart from CanResize and CanMove. A public
        /// parameterless constructor is what serializers such as XmlSerializer need to rebuild an
        /// instance.
        /// </summary>
        public AdvanceReportTagItem()
        {


        }

        /// <summary>
        /// Copies every property of tag into the new item. Strings, numbers and flags are copied by
        /// value, but Styles and Attachment are reference types, so the copy shares the source's
        /// TextStyles object and List&lt;string&gt;. Adding to one item's Attachment list, or
        /// changing its font size, also changes the other item. Value is shared the same way when
        /// it holds a reference type. A null tag throws NullReferenceException at the first read.
        /// </summary>
        public AdvanceReportTagItem(AdvanceReportTagItem tag)
        {
            IsVisible = tag.IsVisible;
            RelativeX = tag.RelativeX;
            RelativeY = tag.RelativeY;
            Width = tag.Width;
            Height = tag.Height;
            ActualTag = tag.ActualTag;
            Tag = tag.Tag;
            Value = tag.Value;
            Styles = tag.Styles;
            Attachment = tag.Attachment;
            IsDefault = tag.IsDefault;
            CanResize = tag.CanResize;
            CanMove = tag.CanMove;
            Type = tag.Type;
            SelectionType = tag.SelectionType;
        }
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        /// <summary>
        /// RelativeX and RelativeY are stored exactly as given. The class does no scaling or
        /// clamping, so the caller's coordinate space is kept as it is.
        /// </summary>
        public double RelativeX
        {
            get { return _relativeX; }
            set { _relativeX = value; }
        }

        public double RelativeY
        {
            get { return _relativeY; }
            set { _relativeY = value; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// ActualTag is held separately from Tag, and the copy constructor copies each one on its
        /// own.
        /// </summary>
        public string ActualTag { get; set; }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Value is typed object, so it can hold text, numbers or any other payload, and readers
        /// must cast it to the type they expect.
        /// </summary>
        public object Value { get; set; }

        public TextStyles Styles { get; set; }

        /// <summary>
        /// The parameterless constructor leaves Attachment null, so readers must handle a missing
        /// list as well as an empty one.
        /// </summary>
        public List<string> Attachment { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Image or Text
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Multiple or Single
        /// </summary>
        public string SelectionType { get; set; }
    }
	/// <summary>
	/// Advance report title. It has the actual position of the title.
	/// </summary>
    public class AdvanceReportTitle
    {
        #region -- Private Members --

        /// <summary>
        /// Title placement is stored as a start corner and an end corner, not as an origin and
        /// size. Nothing checks that EndX is at least StartX or that EndY is at least StartY.
        /// </summary>
        private bool _isVisible;
        private double _startX;
        private double _startY;
        private double _endX;
        private double _endY;
        /// <summary>
        /// Extra is a free-form string with no format enforced here.
        /// </summary>
        private string _extra;
        #endregion

        #region -- C'tor --

        public AdvanceReportTitle()
        {

        }

        #endregion

        #region -- Public Properties --
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public double StartX
        {
            get { return _startX; }
            set { _startX = value; }
        }

        public double StartY
        {
            get { return _startY; }
            set { _startY = value; }
        }

        public double EndX
        {
            get { return _endX; }
            set { _endX = value; }
        }

        public double EndY
        {
            get { return _endY; }
            set { _endY = value; }
        }

        public string Extra
        {
            get { return _extra; }
            set { _extra = value; }
        }

        #endregion
    }

    /// <summary>
    /// Table-of-contents page. It adds no members, so its header, footer, title and tag list all
    /// come from ReportPageBase.
    /// </summary>
    [Serializable]
    public class AdvanceReportTOC : ReportPageBase
    {

    }
	/// <summary>
	/// Advance report version - holds the version of the current template schema. 
	/// </summary>
    public class AdvanceReportVersion
    {
        #region -- Private Members --
        /// <summary>
        /// Version and Id are plain strings, stored as given; nothing here parses or compares
        /// versions.
        /// </summary>
        private string _version;
        private string _id;
        // Cover Page
        private bool _hasCoverPage;
        // Table of contents
        private bool _hasTOC;
        // report summary
        private bool _hasReportSummary;
        // Extra pages
        private bool _hasExtraPages;
        // measurments ( IR, Audio )
        private bool _hasMeasurments;
        // Page vidth
        private double _pageWidth;
        // Page height
        private double _pageHeight;
        #endregion

        /// <summary>
        /// All flags start false and both page dimensions start at 0. A new instance therefore
        /// describes a template with no optional sections and no page size until the properties are
        /// set.
        /// </summary>
        public AdvanceReportVersion()
        {

        }
        #region -- Public Properties --
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Each Has flag records whether the template includes that section, and the flags are
        /// independent of one another; for example, HasTOC can be true while HasCoverPage is false.
        /// </summary>
        public bool HasCoverPage
        {
            get { return _hasCoverPage; }
            set { _hasCoverPage = value; }
        }

        public bool HasReportSummary
        {
            get { return _hasReportSummary; }
            set { _hasReportSummary = value; }
        }

        public bool HasTOC
        {
            get { return _hasTOC; }
            set { _hasTOC = value; }
        }

        public bool HasExtraPages
        {
            get { return _hasExtraPages; }
            set { _hasExtraPages = value; }
        }

        public bool HasMeasurments
        {
            get { return _hasMeasurments; }
            set { _hasMeasurments = value; }
        }

        /// <summary>
        /// PageWidth and PageHeight are plain doubles with no unit or range check, and 0 is their
        /// value before assignment. This PageHeight is separate from ReportPageBase.PageHeight.
        /// </summary>
        public double PageWidth
        {
            get { return _pageWidth; }
            set { _pageWidth = value; }
        }

        public double PageHeight
        {
            get { return _pageHeight; }
            set { _pageHeight = value; }
        }

        #endregion
    }
	/// <summary>
	/// Advance report visible image - holds actual position of the visible image
	/// </summary>
    public class AdvanceReportVisibleImage
    {
        #region -- Private Members --

        /// <summary>
        /// Uses the same start-and-end-corner layout as AdvanceReportTitle, but the two types share
        /// no base class, so a change to one does not carry over to the other.
        /// </summary>
        private bool _isVisible;
        private double _startX;
        private double _startY;
        private double _endX;
        private double _endY;
        private string _extra;
        #endregion

        #region -- C'tor --

        public AdvanceReportVisibleImage()
        {

        }
        #endregion

        #region -- Public Properties --
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public double StartX
        {
            get { return _startX; }
            set { _startX = value; }
        }

        public double StartY
        {
            get { return _startY; }
            set { _startY = value; }
        }

        public double EndX
        {
            get { return _endX; }
            set { _endX = value; }
        }

        public double EndY
        {
            get { return _endY; }
            set { _endY = value; }
        }

        public string Extra
        {
            get { return _extra; }
            set { _extra = value; }
        }
        #endregion
    }
	/// <summary>
	/// Report page base - Holds information for the base page
	/// </summary>
    [Serializable]
    public class ReportPageBase
    {
        /// <summary>
        /// Backing fields for page height and footer settings. FooterType is a plain int with no
        /// range check.
        /// </summary>
        private double _pageHeight;
        private bool _hasFooter;
        private int _footerType;
        private string _footerText;
		/// <summary>
		/// Page visibility
		/// </summary>
        public bool IsVisible { get; set; }
		/// <summary>
		/// page tag
		/// </summary>
        public string Tag { get; set; }
		/// <summary>
		/// Page Title
		/// </summary>
        public string Title { get; set; }

        /// <summary>
        /// HasFooter and the footer values are independent, so FooterText and FooterType keep their
        /// values while HasFooter is false.
        /// </summary>
        public bool HasFooter
        {
            get { return _hasFooter; }
            set { _hasFooter = value; }
        }

        public int FooterType
        {
            get { return _footerType; }
            set { _footerType = value; }
        }

        public string FooterText
        {
            get { return _footerText; }
            set { _footerText = value; }
        }

        public double PageHeight
        {
            get { return _pageHeight; }
            set { _pageHeight = value; }
        }

        /// <summary>
        /// HeaderText and HasHeader are auto-properties, while the footer values use explicit
        /// fields; both pairs are plain get and set with no extra logic.
        /// </summary>
        public string HeaderText { get; set; }

        public bool HasHeader { get; set; }

        /// <summary>
        /// This class has no constructor that creates TagItems, so the list is null on a new page,
        /// and code that adds tags must assign a list first.
        /// </summary>
        public List<AdvanceReportTagItem> TagItems { get; set; }
    }

	/// <summary>
	/// Sample template data - Holds all sample date for a template.
	/// </summary>
    [Serializable]
    public class SampleTemplateData
    {
		
		/// <summary>
		/// Comment
		/// </summary>
        public string Comment { get; set; }

		/// <summary>
		/// Sample IR image Image Url
		/// </summary>
        public string IrImageLink { get; set; }

		/// <summary>
		/// Sample pallate Image Url
		/// </summary>
        public string IrPallateImageLink { get; set; }

		/// <summary>
		/// Sample Visible Image Url
		/// </summary>
        public string VisibleImageLink { get; set; }

		/// <summary>
		/// Notes
		/// </summary>
        public string Notes { get; set; }

		/// <summary>
		/// Titles
		/// </summary>
        public string Titles { get; set; }

		/// <summary>
		/// Photo Notes
		/// </summary>
        public string PhotoNoteImageLink { get; set; }

		/// <summary>
		/// Basic Image information
		/// </summary>
        public List<ModelEntities.ReportGeneration.Default.KeyValueModel> BasicInfoList { get; set; }

		/// <summary>
		/// Image information
		/// </summary>
        public List<ModelEntities.ReportGeneration.Default.KeyValueModel> ImageInfo { get; set; }

		/// <summary>
		/// Marker Information
		/// </summary>
        public List<ModelEntities.ReportGeneration.Default.MarkerInfoDisplayModel> MarkerInfo { get; set; }

		/// <summary>
		/// Annotations
		/// </summary>
        public string Annotations { get; set; }
    }
	/// <summary>
	/// Report template information
	/// </summary>
    [Serializable]
    public class TemplateInfo
    {
		/// <summary>
		/// Template Id
		/// </summary>
        public string TemplateId { get; set; }
		/// <summary>
		/// Template version
		/// </summary>
        public string Version { get; set; }

		/// <summary>
		/// All pages present in the report
		/// </summary>
        public List<AdvanceReportCoverPage> ReportPages { get; set; }
    }
	/// <summary>
	/// Text styles - Holds style informations for the tag.
	/// </summary>
    [Serializable]
    public class TextStyles
    {
		/// <summary>
		/// Font style
		/// </summary>
        public string TextFontStyle { get; set; }
		/// <summary>
		/// Font weight
		/// </summary>
        public string TextFontWeight { get; set; }
		/// <summary>
		/// Font family
		/// </summary>
        public string TextFontFamilyName { get; set; }
		/// <summary>
		/// Font object color
		/// </summary>
        public string ObjectColor { get; set; }
		/// <summary>
		/// Font size
		/// </summary>
        public double TextFontSize { get; set; }
		/// <summary>
		/// Text decorator
		/// </summary>
        public string TextDecorator { get; set; }
		/// <summary>
		/// Alignment
		/// </summary>
        public string Alignment { get; set; }
    }
}
