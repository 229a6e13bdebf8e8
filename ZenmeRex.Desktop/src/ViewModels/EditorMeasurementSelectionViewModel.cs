/*
 * Holds one boolean flag per piece of measurement information a report editor can show, and
 * switches flags on from two lists of display names when it is built. The constructor passes the
 * basic list and then the marker list to SetPropertyValues. That method turns each name into a
 * property name and sets that property to true by reflection. Every flag setter also copies its
 * value into _latestValue. StatusChangedCommand runs OnCommandExecuteRequested, which raises
 * OnDataUpdated with the command parameter and that last written value.
 */
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using ZenmeRex.ModelEntities;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class EditorMeasurementSelectionViewModel : DynamicRenderControlViewModel
    {
        #region Variables
        string _status;
        /// <summary>
        /// _latestValue is written by every flag setter below and read only when OnDataUpdated is
        /// raised; it holds whichever flag was written most recently, not a combination of them.
        /// </summary>
        bool _showEqupment, _showWorkOrder, _backgroundTemperature, _latestValue;
        bool _emmissivity, _transmission, _cameraModel, _imageRange, _calibrationRange, _averageTemperature, _iRSensorSize, _cameraSerialNumber, _imageTime, _lensDescription,
            _oCAVersion, _dSPVersion, _cameraManufacturer, _fileLocation, _fileResolution, _severity, _gPSInformation, _compassInformation, _airTemperatureAdjustment, _humidityadjustment;
        /// <summary>
        /// The two name lists passed to the constructor, kept as given; in this class they are read
        /// only during construction.
        /// </summary>
        IEnumerable<string> _basicInfoList, _markerInfoList;
        /// <summary>
        /// _emmisivity1 and _backgroundTemperature1 back the temperature marker flags Emmisivity1
        /// and Background, separate from the basic-information fields _emmissivity and
        /// _backgroundTemperature.
        /// </summary>
        bool _lensSerialnumber, _maximum, _minimum, _average, _emmisivity1, _backgroundTemperature1, _standardDeviation, _deltaT, _showVisibleLightReferenceImages, _showPaletteandTemperatureScale;
        #endregion
        #region Private Methods
        /// <summary>
        /// Sets to true each flag whose property name matches an entry of the list. Flags not named
        /// keep their value, so this only ever switches flags on. A null or empty list does
        /// nothing.
        /// </summary>
        private void SetPropertyValues(IEnumerable<string> basicInfoList, bool isMarker = false)
        {
            if (basicInfoList != null && basicInfoList.Count() > 0)
            {
                foreach (var infoKey in basicInfoList)
                {
                    // Display names become property names by removing spaces, e.g. "Camera Model"
                    // becomes "CameraModel". The later lookup is case-sensitive, so any other
                    // difference in spelling or case finds no property.
                    var name = infoKey.Replace(" ", "");
                    // Emissivity can appear in both lists; from the marker list it is redirected
                    // to Emmisivity1, so the marker flag and the basic Emissivity flag stay
                    // independent.
                    if (isMarker && name.Equals("Emissivity"))
                        name = "Emmisivity1";
                    // The standard deviation flag's property name differs from its display name.
                    if (name.Equals("StandardDeviation"))
                        name = "StadDeviation";
                    // GetProperty looks up a public property on the runtime type; a name with no
                    // such property gives null and the entry is skipped without error. SetValue
                    // goes through the setter, so each hit also updates _latestValue: after
                    // construction it is true if any entry matched and false otherwise.
                    PropertyInfo prop = this.GetType().GetProperty(name);
                    if (prop != null)
                        prop.SetValue(this, true, null);
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Stores the parameter as the status when it is a string, and null otherwise. It then
        /// passes the parameter to OnDataUpdated as the sender, paired with _latestValue. Nothing
        /// is raised when no handler is attached.
        /// </summary>
        public void OnCommandExecuteRequested(object param)
        {
            _status = param as string;
            OnDataUpdated?.Invoke(param, _latestValue);
        }
        #endregion

        public EditorMeasurementSelectionViewModel(string id, string title, ICommand command, IEnumerable<string> basicList, IEnumerable<string> markerList)
            : base(id, title, command)
        {
            StatusChangedCommand = new RelayCommand(OnCommandExecuteRequested);
            _basicInfoList = basicList;
            _markerInfoList = markerList;
            // Basic names are applied with no redirection of Emissivity; the marker list follows
            // with isMarker set, so its Emissivity entry reaches Emmisivity1 instead.
            SetPropertyValues(_basicInfoList, false);
            SetPropertyValues(_markerInfoList, true);
        }

        public ICommand StatusChangedCommand { get; set; }

        #region Data Updated
        /// <summary>
        /// Overrides the base event; in this class it is raised only from
        /// OnCommandExecuteRequested, never from the flag setters.
        /// </summary>
        public override event System.EventHandler<object> OnDataUpdated;
        #endregion

        #region Properties
        #region Basic Information
        /// <summary>
        /// Like every flag in this class, the setter raises no property change notification; it
        /// only stores the value and copies it into _latestValue.
        /// </summary>
        public bool Equipment
        {
            get { return _showEqupment; }
            set { _showEqupment = value; _latestValue = value; }
        }

        public bool WorkOrder
        {
            get { return _showWorkOrder; }
            set { _showWorkOrder = value; _latestValue = value; }
        }

        public bool BackgroundTemperature
        {
            get { return _backgroundTemperature; }
            set { _backgroundTemperature = value; _latestValue = value; }
        }

        public bool Emissivity
        {
            get { return _emmissivity; }
            set { _emmissivity = value; _latestValue = value; }
        }

        public bool Transmission
        {
            get { return _transmission; }
            set { _transmission = value; _latestValue = value; }
        }

        public bool AverageTemperature
        {
            get { return _averageTemperature; }
            set { _averageTemperature = value; _latestValue = value; }
        }

        public bool CalibrationRange
        {
            get { return _calibrationRange; }
            set { _calibrationRange = value; _latestValue = value; }
        }

        public bool ImageRange
        {
            get { return _imageRange; }
            set { _imageRange = value; _latestValue = value; }
        }
        #endregion

        #region Camera Info

        public bool CameraModel
        {
            get { return _cameraModel; }
            set { _cameraModel = value; _latestValue = value; }
        }

        public bool IRSensorSize
        {
            get { return _iRSensorSize; }
            set { _iRSensorSize = value; _latestValue = value; }
        }


        public bool CameraSerialNumber
        {
            get { return _cameraSerialNumber; }
            set { _cameraSerialNumber = value; _latestValue = value; }
        }

        public bool DSPVersion
        {
            get { return _dSPVersion; }
            set { _dSPVersion = value; _latestValue = value; }
        }
        public bool OCAVersion
        {
            get { return _oCAVersion; }
            set { _oCAVersion = value; _latestValue = value; }
        }

        public bool CameraManufacturer
        {
            get { return _cameraManufacturer; }
            set { _cameraManufacturer = value; _latestValue = value; }
        }
        #endregion

        #region Lens Info

        public bool LensDescription
        {
            get { return _lensDescription; }
            set { _lensDescription = value; _latestValue = value; }
        }

        public bool LensSerialnumber
        {
            get { return _lensSerialnumber; }
            set { _lensSerialnumber = value; _latestValue = value; }
        }
        #endregion

        #region Visible Light Image Info

        public bool ImageTime
        {
            get { return _imageTime; }
            set { _imageTime = value; _latestValue = value; }
        }
        #endregion

        #region File Info
        public bool FileLocation
        {
            get { return _fileLocation; }
            set { _fileLocation = value; _latestValue = value; }
        }

        public bool FileResolution
        {
            get { return _fileResolution; }
            set { _fileResolution = value; _latestValue = value; }
        }

        public bool Severity
        {
            get { return _severity; }
            set { _severity = value; _latestValue = value; }
        }

        public bool GPSInformation
        {
            get { return _gPSInformation; }
            set { _gPSInformation = value; _latestValue = value; }
        }

        public bool CompassInformation
        {
            get { return _compassInformation; }
            set { _compassInformation = value; _latestValue = value; }
        }

        public bool AirTemperatureAdjustment
        {
            get { return _airTemperatureAdjustment; }
            set { _airTemperatureAdjustment = value; _latestValue = value; }
        }

        /// <summary>
        /// The lower-case "a" is part of the name reflection matches, so only list text that yields
        /// "Humidityadjustment" once spaces are removed sets this flag.
        /// </summary>
        public bool Humidityadjustment
        {
            get { return _humidityadjustment; }
            set { _humidityadjustment = value; _latestValue = value; }
        }

        #endregion

        #region Temperature Marker
        public bool Maximum
        {
            get { return _maximum; }
            set { _maximum = value; _latestValue = value; }
        }

        public bool Minimum
        {
            get { return _minimum; }
            set { _minimum = value; _latestValue = value; }
        }
        public bool Average
        {
            get { return _average; }
            set { _average = value; _latestValue = value; }
        }
        public bool Emmisivity1
        {
            get { return _emmisivity1; }
            set { _emmisivity1 = value; _latestValue = value; }
        }
        /// <summary>
        /// Backed by _backgroundTemperature1; reflection sets it only from an entry reading
        /// "Background", because "Background Temperature" becomes BackgroundTemperature, the
        /// basic-information flag.
        /// </summary>
        public bool Background
        {
            get { return _backgroundTemperature1; }
            set { _backgroundTemperature1 = value; _latestValue = value; }
        }
        #endregion

        #region Temperature Area

        /// <summary>
        /// Reflection matches this name as written, so "Standard Deviation" in a list is mapped
        /// to it in SetPropertyValues.
        /// </summary>
        public bool StadDeviation
        {
            get { return _standardDeviation; }
            set { _standardDeviation = value; _latestValue = value; }
        }
        #endregion

        #region Temperature Difference marker

        public bool DeltaT
        {
            get { return _deltaT; }
            set { _deltaT = value; _latestValue = value; }
        }
        #endregion
        #region options

        public bool ShowVisibleLightReferenceImages
        {
            get { return _showVisibleLightReferenceImages; }
            set { _showVisibleLightReferenceImages = value; _latestValue = value; }
        }
        public bool ShowPaletteandTemperatureScale
        {
            get { return _showPaletteandTemperatureScale; }
            set { _showPaletteandTemperatureScale = value; _latestValue = value; }
        }
        #endregion
        #endregion
    }

}
