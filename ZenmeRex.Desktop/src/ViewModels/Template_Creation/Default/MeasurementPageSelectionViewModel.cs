/*
 * Backs the measurement page options, which are section toggles such as notes, photo notes, image
 * info and marker info, plus per-field detail toggles. Two shared flags carry the most recent
 * toggle to the commands. Section setters write _AddRemoveValue, which AddRemoveRequested uses to
 * add or remove an item in ISampleDataService and set its flag. Detail setters write _latestValue,
 * which the status commands pass to UpdateSource. After a detail change,
 * CheckIfAllChildrenAreUnChecked turns a parent section off and removes it when the service
 * reports no attachments left. The constructor copies section flags from the service and ticks
 * detail properties by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using System.Reflection;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class MeasurementPageSelectionViewModel : DynamicRenderControlViewModel
    {
        #region private fields
        private ISampleDataService _sampleData;
        private bool _hasAnnotations;
        /// <summary>
        /// Value last written by any detail setter, and also by ShowPaletteAndTemperatureScale. The
        /// status commands hand it to UpdateSource, so the matching setter must run before the
        /// command fires.
        /// </summary>
        private bool _latestValue;
        /// <summary>
        /// Value last written by a section setter such as HasNotes or ShowMarkerInfo.
        /// AddOrRemoveItem adds when it is true and removes when it is false, so it always reflects
        /// whichever section toggle ran most recently.
        /// </summary>
        private bool _AddRemoveValue;
        private bool _hasMeasurementTiles;
        private bool _hasNotes;
        private bool _PhotoNotes;
        private bool _showVisibleLightReferenceImages;
        private bool _showImageInfo;
        private bool _showMarkerInfo;
        //Have Pallate
        private bool _showPaletteandTemperatureScale;
        private bool _backgroundTemperature;
        private bool _emmissivity;
        private bool _transmission;
        private bool _cameraModel;
        private bool _imageRange;
        private bool _calibrationRange;
        private bool _averageTemperature;
        private bool _iRSensorSize;
        private bool _cameraSerialNumber;
        private bool _imageTime;
        private bool _lensDescription;
        private bool _oCAVersion;
        private bool _dSPVersion;
        private bool _cameraManufacturer;
        private bool _fileLocation;
        private bool _fileResolution;
        private bool _severity;
        private bool _gPSInformation;
        private bool _compassInformation;
        private bool _airTemperatureAdjustment;
        private bool _humidityadjustment;
        private bool _maximum;
        private bool _minimum;
        private bool _average;
        private bool _emmisivity1;
        private bool _backgroundTemperature1;
        private bool _standardDeviation;
        private bool _deltaT;
        private bool _lensSerialnumber;
        #endregion private fields

        /// <summary>
        /// Handles a detail toggle by passing the category and _latestValue to UpdateSource. The
        /// category string UpdateSource returns, not the parameter, picks the parent check. Null,
        /// non-string or empty parameters are ignored.
        /// </summary>
        public void OnCommandExecuteRequested(object param)
        {
            string category = param as string;
            if (!string.IsNullOrEmpty(category))
            {
                string cate = _sampleData.UpdateSource(category, _latestValue);
                CheckIfAllChildrenAreUnChecked(cate);
            }
        }

        /// <summary>
        /// Collapses a parent section whose children are all cleared. Only "ImageInfo" and
        /// "MarkerInfo" are handled; any other category falls through the switch with no effect.
        /// </summary>
        private void CheckIfAllChildrenAreUnChecked(string category)
        {
            if (!string.IsNullOrEmpty(category))
            {
                switch (category)
                {
                    case "ImageInfo":
                        IEnumerable<string> items = _sampleData.GetAttachment(category);
                        // A null or empty attachment list means every child is unchecked. Setting
                        // ShowImageInfo to false first also sets _AddRemoveValue to false,
                        // provided the value actually changes, so AddRemoveRequested below removes
                        // the section instead of adding it.
                        if ((items == null) || items.Count() == 0)
                        {
                            ShowImageInfo = false;
                            AddRemoveRequested(category);
                            // The service status is reset for the list, and every matching detail
                            // property is then set back to true through reflection. Those setters
                            // also leave _latestValue true.
                            _sampleData.ResetImageInfoStatus(category, TemplateConstants.IMAGE_INFO_LIST);
                            SetPropertyValues(TemplateConstants.IMAGE_INFO_LIST, false);
                        }
                        break;
                    case "MarkerInfo":
                        IEnumerable<string> markerItems = _sampleData.GetAttachment(category);
                        if ((markerItems == null) || markerItems.Count() == 0)
                        {
                            ShowMarkerInfo = false;
                            AddRemoveRequested(category);
                            _sampleData.ResetImageInfoStatus(category, TemplateConstants.MARKER_INFO_LIST);
                            // Same reset for markers. The true argument maps "Emissivity" to the
                            // marker-specific Emmisivity1 property, so the image-info Emissivity
                            // property is left untouched.
                            SetPropertyValues(TemplateConstants.MARKER_INFO_LIST, true);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sets to true each public property whose name equals a list item with its spaces removed,
        /// looked up by reflection on the runtime type. For example, "Camera Model" becomes
        /// "CameraModel". Items with no matching property are skipped, and a null or empty list
        /// does nothing.
        /// </summary>
        private void SetPropertyValues(IEnumerable<string> list, bool isMarker = false)
        {
            if (list != null && list.Count() > 0)
            {
                foreach (string item in list)
                {
                    string imageInfo = item.Replace(" ", "");
                    // Markers have their own emissivity checkbox, bound to Emmisivity1, so the
                    // marker list's "Emissivity" is redirected there rather than to the image-info
                    // Emissivity property.
                    if (isMarker && imageInfo.Equals("Emissivity"))
                    {
                        imageInfo = "Emmisivity1";
                    }

                    // GetProperty matches the name case-sensitively among public properties, so an
                    // item whose space-stripped name differs in case from the property name is
                    // skipped.
                    PropertyInfo property = this.GetType().GetProperty(imageInfo);
                    if (property != null)
                    {
                        // Assigning through the property setter rather than the field means the
                        // setter's side effects run too: _latestValue becomes true and, where the
                        // setter raises it, PropertyChanged fires.
                        property.SetValue(this, true, null);
                    }
                }
            }
        }

       
        /// <summary>
        /// Marker detail toggles take the same path as OnCommandExecuteRequested; the returned
        /// category decides whether the marker parent is collapsed.
        /// </summary>
        public void OnMarkerCommandExecuteRequested(object param)
        {
            string category = param as string;
            if (!string.IsNullOrEmpty(category))
            {
                string cate = _sampleData.UpdateSource(category, _latestValue);
                CheckIfAllChildrenAreUnChecked(cate);
            }
        }

        /// <summary>
        /// The id is the category string itself. It is added to the service when the last section
        /// toggle was on and removed otherwise.
        /// </summary>
        public void AddOrRemoveItem(string id)
        {
            if (_AddRemoveValue)
            {
                _sampleData.AddItem(id);
            }
            else
            {
                _sampleData.RemoveItem(id);
            }
        }

        /// <summary>
        /// Applies a section toggle. Each known category is added or removed by name, and the
        /// matching service flag is set to the same _AddRemoveValue. Unknown categories and null or
        /// empty parameters do nothing. For example, with HasNotes just set to false, "Notes" is
        /// removed and SetNote(false) is called.
        /// </summary>
        public void AddRemoveRequested(object param)
        {
            string category = param as string;
            if (string.IsNullOrEmpty(category))
            {
                return;
            }
            switch (category)
            {
                case "Visible Light Image":
                    AddOrRemoveItem(category);
                    _sampleData.SetVisibleLightImageStatus(_AddRemoveValue);
                    break;
                case "Photo Notes Image":
                    AddOrRemoveItem(category);
                    _sampleData.SetPhotoNote(_AddRemoveValue);
                    break;
                case "Notes":
                    AddOrRemoveItem(category);
                    _sampleData.SetNote(_AddRemoveValue);
                    break;
                case "Measurement Titles":
                    AddOrRemoveItem(category);
                    _sampleData.SetMeasurementTitle(_AddRemoveValue);
                    break;
                case "MarkerInfo":
                    AddOrRemoveItem(category);
                    _sampleData.SetMarkerInfo(_AddRemoveValue);
                    break;
                case "ImageInfo":
                    AddOrRemoveItem(category);
                    _sampleData.SetInfoStatus(_AddRemoveValue);
                    break;
                case "Annotations":
                    AddOrRemoveItem(category);
                    _sampleData.SetAnnotations(_AddRemoveValue);
                    break;
            }
        }

        /// <summary>
        /// Copies section flags from the service into the section properties. Each setter
        /// overwrites _AddRemoveValue, so the value left there afterwards is ShowMarkerInfo's,
        /// because it is set last. ShowPaletteAndTemperatureScale sets _latestValue instead.
        /// </summary>
        private void SetOtherProperties()
        {
            ShowImageInfo = _sampleData.IsImageInfoAdded;
            ShowVisibleLightReferenceImages = _sampleData.IsVisibleImageAdded;
            HasPhotoNotes = _sampleData.IsPhotoNoteAdded;
            HasNotes = _sampleData.IsNoteAdded;
            HasAnnotations = _sampleData.IsAnnotationsAdded;
            HasMeasurementTiles = _sampleData.MeasurementTitleAdded;
            ShowPaletteAndTemperatureScale = _sampleData.IsPallateAdded;
            ShowMarkerInfo = _sampleData.IsMakerInfoAdded;
        }

        #region Constructor
        /// <summary>
        /// Order matters here: the service must be resolved before SetOtherProperties and the
        /// attachment lookups read it. Section flags are copied first, then the stored image info
        /// and marker info attachments tick their detail properties. The marker pass redirects
        /// Emissivity to Emmisivity1.
        /// </summary>
        public MeasurementPageSelectionViewModel(string id, string title) : base(id, title,null)
        {
            _sampleData = CatelServiceLocator.ResolveType<ISampleDataService>();
            StatusChangedCommand = new RelayCommand(OnCommandExecuteRequested);
            MarkerStatusChangedCommand = new RelayCommand(OnMarkerCommandExecuteRequested);
            AddRemoveCommand = new RelayCommand(AddRemoveRequested);
            SetOtherProperties();
            IEnumerable<string> imageInfoList = _sampleData.GetAttachment("ImageInfo");
            SetPropertyValues(imageInfoList);
            imageInfoList = _sampleData.GetAttachment("MarkerInfo");
            SetPropertyValues(imageInfoList, true);
        }
        #endregion
        #region public properties

        public ICommand StatusChangedCommand { get; set; }
        public ICommand MarkerStatusChangedCommand { get; set; }
        public ICommand AddRemoveCommand { get; set; }

        /// <summary>
        /// Section setters like this one store the value and copy it to _AddRemoveValue, which
        /// AddRemoveCommand reads to choose between add and remove. They raise no PropertyChanged.
        /// </summary>
        public bool HasMeasurementTiles
        {
            get { return _hasMeasurementTiles; }
            set { _hasMeasurementTiles = value; _AddRemoveValue = value; }
        }
        public bool HasNotes
        {
            get { return _hasNotes; }
            set { _hasNotes = value; _AddRemoveValue = value; }
        }

        public bool HasPhotoNotes
        {
            get { return _PhotoNotes; }
            set { _PhotoNotes = value; _AddRemoveValue = value; }
        }

        public bool ShowVisibleLightReferenceImages
        {
            get { return _showVisibleLightReferenceImages; }
            set { _showVisibleLightReferenceImages = value; _AddRemoveValue = value; }
        }

        /// <summary>
        /// Unlike the other section setters, this one ignores an unchanged value, so
        /// _AddRemoveValue is updated and PropertyChanged raised only on an actual change.
        /// </summary>
        public bool ShowImageInfo
        {
            get { return _showImageInfo; }
            set
            {
                if (_showImageInfo != value)
                {
                    _showImageInfo = value; _AddRemoveValue = value;
                    RaisePropertyChanged("ShowImageInfo");
                }
            }
        }

        /// <summary>
        /// Assigns the value, updates _AddRemoveValue and raises PropertyChanged on every set,
        /// whether or not the value changed.
        /// </summary>
        public bool ShowMarkerInfo
        {
            get { return _showMarkerInfo; }
            set { _showMarkerInfo = value; _AddRemoveValue = value;
                RaisePropertyChanged("ShowMarkerInfo");
            }
        }

        /// <summary>
        /// Detail setters like this one store the checkbox value and copy it to _latestValue. The
        /// next StatusChangedCommand or MarkerStatusChangedCommand then passes that value to
        /// UpdateSource.
        /// </summary>
        public bool BackgroundTemperature
        {
            get
            {
                return _backgroundTemperature;
            }
            set
            {
                _backgroundTemperature = value;
                _latestValue = value;
                RaisePropertyChanged("BackgroundTemperature");
            }
        }

        public bool Emissivity
        {
            get
            {
                return _emmissivity;
            }
            set
            {
                _emmissivity = value;
                _latestValue = value;
                RaisePropertyChanged("Emissivity");
            }
        }

        public bool Transmission
        {
            get
            {
                return _transmission;
            }
            set
            {
                _transmission = value;
                _latestValue = value;
                RaisePropertyChanged("Transmission");
            }
        }

        public bool DeltaT
        {
            get
            {
                return _deltaT;
            }
            set
            {
                _deltaT = value;
                _latestValue = value;
                RaisePropertyChanged("DeltaT");
            }
        }
        public bool AverageTemperature
        {
            get
            {
                return _averageTemperature;
            }
            set
            {
                _averageTemperature = value;
                _latestValue = value;
                RaisePropertyChanged("AverageTemperature");
            }
        }
        public bool CalibrationRange
        {
            get
            {
                return _calibrationRange;
            }
            set
            {
                _calibrationRange = value;
                _latestValue = value;
                RaisePropertyChanged("CalibrationRange");
            }
        }
        /// <summary>
        /// From here through Humidityadjustment the setters raise no PropertyChanged. Only the
        /// field and _latestValue change, so a value assigned in code, for example by
        /// SetPropertyValues, is not pushed to a bound view.
        /// </summary>
        public bool ImageRange
        {
            get
            {
                return _imageRange;
            }
            set
            {
                _imageRange = value;
                _latestValue = value;
            }
        }
        public bool CameraModel
        {
            get
            {
                return _cameraModel;
            }
            set
            {
                _cameraModel = value;
                _latestValue = value;
            }
        }

        public bool IRSensorSize
        {
            get
            {
                return _iRSensorSize;
            }
            set
            {
                _iRSensorSize = value;
                _latestValue = value;
            }
        }
        public bool CameraSerialNumber
        {
            get
            {
                return _cameraSerialNumber;
            }
            set
            {
                _cameraSerialNumber = value;
                _latestValue = value;
            }
        }
        public bool DSPVersion
        {
            get
            {
                return _dSPVersion;
            }
            set
            {
                _dSPVersion = value;
                _latestValue = value;
            }
        }
        public bool OCAVersion
        {
            get
            {
                return _oCAVersion;
            }
            set
            {
                _oCAVersion = value;
                _latestValue = value;
            }
        }
        public bool CameraManufacturer
        {
            get
            {
                return _cameraManufacturer;
            }
            set
            {
                _cameraManufacturer = value;
                _latestValue = value;
            }
        }
        public bool LensDescription
        {
            get
            {
                return _lensDescription;
            }
            set
            {
                _lensDescription = value;
                _latestValue = value;
            }
        }
        public bool LensSerialnumber
        {
            get
            {
                return _lensSerialnumber;
            }
            set
            {
                _lensSerialnumber = value;
                _latestValue = value;
            }
        }
        public bool ImageTime
        {
            get
            {
                return _imageTime;
            }
            set
            {
                _imageTime = value;
                _latestValue = value;
            }
        }

        public bool FileLocation
        {
            get
            {
                return _fileLocation;
            }
            set
            {
                _fileLocation = value;
                _latestValue = value;
            }
        }
        public bool FileResolution
        {
            get
            {
                return _fileResolution;
            }
            set
            {
                _fileResolution = value;
                _latestValue = value;
            }
        }
        public bool Severity
        {
            get
            {
                return _severity;
            }
            set
            {
                _severity = value;
                _latestValue = value;
            }
        }
        public bool GPSInformation
        {
            get
            {
                return _gPSInformation;
            }
            set
            {
                _gPSInformation = value;
                _latestValue = value;
            }
        }
        public bool CompassInformation
        {
            get
            {
                return _compassInformation;
            }
            set
            {
                _compassInformation = value;
                _latestValue = value;
            }
        }
        public bool AirTemperatureAdjustment
        {
            get
            {
                return _airTemperatureAdjustment;
            }
            set
            {
                _airTemperatureAdjustment = value;
                _latestValue = value;
            }
        }
        public bool Humidityadjustment
        {
            get
            {
                return _humidityadjustment;
            }
            set
            {
                _humidityadjustment = value;
                _latestValue = value;
            }
        }
        /// <summary>
        /// Maximum, Minimum, Average, Emmisivity1, Background and StadDeviation follow the same
        /// pattern and raise PropertyChanged under their own names.
        /// </summary>
        public bool Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value;
                _latestValue = value;
                RaisePropertyChanged("Maximum");
            }
        }
        public bool Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                _minimum = value;
                _latestValue = value;
                RaisePropertyChanged("Minimum");
            }
        }
        public bool Average
        {
            get
            {
                return _average;
            }
            set
            {
                _average = value;
                _latestValue = value;
                RaisePropertyChanged("Average");
            }
        }
        /// <summary>
        /// Kept apart from Emissivity so the marker list and the image-info list each hold their
        /// own emissivity choice.
        /// </summary>
        public bool Emmisivity1
        {
            get
            {
                return _emmisivity1;
            }
            set
            {
                _emmisivity1 = value;
                _latestValue = value;
                RaisePropertyChanged("Emmisivity1");
            }
        }
        /// <summary>
        /// Reads and writes _backgroundTemperature1, not _backgroundTemperature, so it is
        /// independent of BackgroundTemperature.
        /// </summary>
        public bool Background
        {
            get
            {
                return _backgroundTemperature1;
            }
            set
            {
                _backgroundTemperature1 = value;
                _latestValue = value;
                RaisePropertyChanged("Background");
            }
        }
        public bool StadDeviation
        {
            get
            {
                return _standardDeviation;
            }
            set
            {
                _standardDeviation = value;
                _latestValue = value;
                RaisePropertyChanged("StadDeviation");
            }
        }

        /// <summary>
        /// Copied from IsPallateAdded in SetOtherProperties. Its setter writes _latestValue rather
        /// than _AddRemoveValue, so AddRemoveRequested is not affected by it.
        /// </summary>
        public bool ShowPaletteAndTemperatureScale
        {
            get { return _showPaletteandTemperatureScale; }
            set { _showPaletteandTemperatureScale = value; _latestValue = value; }
        }

        public bool HasAnnotations
        {
            get { return _hasAnnotations; }
            set { _hasAnnotations = value; _AddRemoveValue = value; }
        }
        #endregion
    }
}
