/*
 * Wraps an IrImageSourceModel for WPF binding, so almost every property reads or writes the model
 * directly. Setters that change how the thermal image is rendered (palette, saturation, ranges,
 * alarm limits, autoscale, ultra contrast) reassign Source afterwards, so a change notification
 * for the displayed image follows. The Loaded, SizeChanged and TargetUpdated commands receive the
 * image control's size, copy it into the model's Width and Height, apply the stored rotation and
 * rebuild the marker overlay through LoadMarkers. LoadMarkers asks the model to read markers for
 * the current angle and turns each one into a typed MarkerControl bound to a MarkerViewModel. Six
 * model change events are re-raised as this class's own events with the same sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using Catel.Data;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.Utils;
using Catel;
using ZenmeRex.Language;
using ThermalImaging.Plugin.Controls;
using ThermalImaging.Plugin.Model;
using LineMarker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.LineMarker;
using PointMarker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.PointMarker;
using RectangleMarker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.RectangleMarker;
using EllipseMarker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker;


namespace ThermalImaging.Plugin.ViewModels
{
    public class IrImageSourceViewModel : ModelBase
    {
        /// <summary>
        /// Rotation shown by the view through RotationAngle; it is reset from _angle each time the
        /// control loads or its bound target reports a new size.
        /// </summary>
        private float _rotateAngle;
        /// <summary>
        /// Angle given at construction and exposed as ListItemRotationAngle; LoadMarkers passes it
        /// to the model when reading markers, so changing it affects the next marker reload.
        /// </summary>
        private float _angle;
        public List<string> ImageLoadFailedList = new List<string>();

        /// <summary>
        /// Receives the FileName of each image whose SaveImage call threw; this class only appends
        /// to it.
        /// </summary>
        public List<string> SaveFailedFiles;

        public IrImageSourceModel _model = null;
        /// <summary>
        /// Layout space for the image, kept only in this view model and not written to the model,
        /// unlike Width and Height.
        /// </summary>
        private double _availableHeight;
        private double _availableWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="IrImageSourceViewModel"/> class.
        /// </summary>
        /// <param name="model">Image source model</param>
        /// <param name="angle">Rotation angle</param>
        public IrImageSourceViewModel(IrImageSourceModel model, float angle)
        {
            _model = model;
            // The default alarm is only set when a model exists because the TemperatureAlarm
            // setter writes through to _model; with a null model construction still succeeds, but
            // most properties dereference _model and need one.
            if (_model != null)
            {
                TemperatureAlarm =
                    new TemperatureAlarm(LanguageLookup.GetString("NONE"), ColorAlarmMode.None);
            }          
            // MarkerControls must exist before any load command runs, since LoadMarkers clears it
            // and SetMarkersCollection appends to it.
            MarkerControls = new ObservableCollection<MarkerControl>();
            AttachEvents();
            SaveFailedFiles = new List<string>();
            ImageLoadFailedList= new List<string>();
            // SizeChanged and Loaded share one handler that always reloads markers, while
            // TargetUpdated reloads only when the reported size differs from the model's.
            SizeChanged = new RelayCommand(ExecuteControlLoaded);
            Loaded = new RelayCommand(ExecuteControlLoaded);
            TargetUpdated = new RelayCommand(ExecuteTargetUpdated);
            _angle = angle;
        }

        private void AttachEvents()
        {
            // Without a model there is nothing to forward, so this view model's change events are
            // never raised from model changes.
            if (_model == null)
                return;
            _model.RaisePaletteChangedEvent += IrImageSourceViewModel_RaisePaletteChangedEvent;
            _model.RaiseSaturationChangedEvent += IrImageSourceViewModel_RaiseSaturationChangedEvent;
            _model.RaiseLowRangeChangedEvent += IrImageSourceViewModel_RaiseLowRangeChangedEvent;
            _model.RaiseHighRangeChangedEvent += IrImageSourceViewModel_RaiseHighRangeChangedEvent;
            _model.RaiseAutoscaleChangedEvent += IrImageSourceViewModel_RaiseAutoscaleChangedEvent;
            _model.RaiseUltraContrastChangedEvent += IrImageSourceViewModel_RaiseUltraContrastChangedEvent;
        }

        /// <summary>
        /// Expects an object array whose first two items convert to double as width and height, for
        /// example {640, 480}. A null argument skips the resize but still reapplies rotation and
        /// reloads markers, and nothing at all happens until the model has a Source image.
        /// </summary>
        void ExecuteControlLoaded(object imageControlSize)
        {
            if (Source == null)
                return;
            var sizeInfo = (object[])imageControlSize;
            if (sizeInfo != null)
            {
                var imageWidth = Convert.ToDouble(sizeInfo[0]);
                var imageHeight = Convert.ToDouble(sizeInfo[1]);
                Width = imageWidth;
                Height = imageHeight;
                // Width and Height write straight to the model without notifying, so the change is
                // announced here.
                RaisePropertyChanged(nameof(Width));
                RaisePropertyChanged(nameof(Height));
            }
            // Copies the stored angle into RotationAngle, raising its notification, then rebuilds
            // markers using the model's IsDisplayMarker flag as their initial visibility.
            RotationAngle = _angle;
            LoadMarkers(IsDisplayMarker);
        }

        /// <summary>
        /// Deserializes the measurement file at MeasurementDetail.MeasFilePath with a loader rooted
        /// at that file's folder and reports whether the buffer holds a super-resolution dataset
        /// for a single frame; a null buffer gives false. The file is read again on every call, and
        /// both marker canvas alignment getters call this each time they are evaluated.
        /// </summary>
        private bool CheckIfSuperResolutionImage()
        {
            SecureLoader sl = null;
            try
            {
                sl = new SecureLoader(Path.GetDirectoryName(MeasurementDetail.MeasFilePath));
                var imgBuf = sl.SecureDeserialize(MeasurementDetail.MeasFilePath, null, false);
                return imgBuf != null &&
                       DictionaryBufferHelpers.SuperResDatasetForSingleFrameExists_Gemini(-1, imgBuf);
            }
            finally
            {
                sl = null;
            }
        }
        /// <summary>
        /// This and the five handlers below re-raise model events as this class's events with the
        /// original sender and null EventArgs, and do nothing when no one subscribes.
        /// </summary>
        private void IrImageSourceViewModel_RaiseUltraContrastChangedEvent(object sender, EventArgs e)
        {
            if (RaiseUltraContrastChangedEvent != null)
                RaiseUltraContrastChangedEvent(sender, null);
        }

        private void IrImageSourceViewModel_RaiseAutoscaleChangedEvent(object sender, EventArgs e)
        {
            if (RaiseAutoscaleChangedEvent != null)
                RaiseAutoscaleChangedEvent(sender, null);
        }

        private void IrImageSourceViewModel_RaiseHighRangeChangedEvent(object sender, EventArgs e)
        {
            if (RaiseHighRangeChangedEvent != null)
                RaiseHighRangeChangedEvent(sender, null);
        }

        private void IrImageSourceViewModel_RaiseLowRangeChangedEvent(object sender, EventArgs e)
        {
            if (RaiseLowRangeChangedEvent != null)
                RaiseLowRangeChangedEvent(sender, null);
        }

        private void IrImageSourceViewModel_RaiseSaturationChangedEvent(object sender, EventArgs e)
        {
            if (RaiseSaturationChangedEvent != null)
                RaiseSaturationChangedEvent(sender, null);
        }

        private void IrImageSourceViewModel_RaisePaletteChangedEvent(object sender, EventArgs e)
        {
            if (RaisePaletteChangedEvent != null)
                RaisePaletteChangedEvent(sender, null);
        }

        /// <summary>
        /// Null when there is no image or when the image does not implement IIsiImageFile;
        /// SaveImage saves through it.
        /// </summary>
        IIsiImageFile File
        {
            get
            {
                IIsiImageFile file = null;
                if (Image != null)
                {
                    file = Image as IIsiImageFile;
                }
                return file;
            }
        }

        /// <summary>
        /// Sets the spot markers.
        /// </summary>
        void SetMarkersCollection(bool markerVisibility)
        {
            // Select is lazy, so a new MarkerViewModel is created for each model marker only as
            // the loop reaches it.
            var markers = _model.Markers.Select(x => new MarkerViewModel(x, false));

            // Controls are appended, so callers must clear MarkerControls first, as LoadMarkers
            // does, or earlier controls stay alongside the new ones.
            foreach (var mViewModel in markers)
            {
                MarkerControl mControl;

                // The control type follows the marker's runtime type; a marker matching none of
                // these throws NotImplementedException, and controls already added for earlier
                // markers stay in the collection.
                if (mViewModel.Marker is PointMarker)
                {

                    mControl = new PointMarkerControl();
                }
                else if (mViewModel.Marker is LineMarker)
                {
                    mControl = new LineMarkerControl();
                }
                else if (mViewModel.Marker is RectangleMarker)
                {
                    mControl = new RectangleMarkerControl();
                }
                else if (mViewModel.Marker is MarqueeMarker)
                {
                    mControl = new MarqueeMarkerControl();
                }
                else if (mViewModel.Marker is EllipseMarker)
                {
                    mControl = new EllipseMarkerControl();
                }
                else if (mViewModel.Marker is PolygonMarker)
                {
                    mControl = new PolygonMarkerControl();
                }
                else
                {
                    throw new NotImplementedException();
                }
                // Each marker gets the model's current image size, so a reload after a resize
                // places markers against the new size.
                mViewModel.Marker.ParentWidth = _model.Width;
                mViewModel.Marker.ParentHeight = _model.Height;
                mControl.DataContext = mViewModel;
                // Visibility is set on the view model before the two-way binding is created, so
                // the control takes this value when the binding attaches.
                mViewModel.IsVisible = markerVisibility;

                mControl.SetBinding(MarkerControl.ColorProperty,
                    new System.Windows.Data.Binding
                    {
                        Source = mViewModel,
                        Mode = System.Windows.Data.BindingMode.TwoWay,
                        Path = new System.Windows.PropertyPath(nameof(MarkerViewModel.Color))
                    });

                // OneWayToSource: selection made in the control is pushed into the view model, but
                // setting IsSelected on the view model does not reach the control.
                mControl.SetBinding(MarkerControl.IsSelectedProperty,
                    new System.Windows.Data.Binding
                    {
                        Source = mViewModel,
                        Mode = System.Windows.Data.BindingMode.OneWayToSource,
                        Path = new System.Windows.PropertyPath(nameof(MarkerViewModel.IsSelected))
                    });
                mControl.SetBinding(MarkerControl.IsMarkerVisibleProperty,
                   new System.Windows.Data.Binding
                   {
                       Source = mViewModel,
                       Mode = System.Windows.Data.BindingMode.TwoWay,
                       Path = new System.Windows.PropertyPath(nameof(MarkerViewModel.IsVisible))
                   });

                MarkerControls.Add(mControl);
            }
        }


        /// <summary>
        /// Gets or sets the command executed when the image control is loaded.
        /// </summary>
        public ICommand Loaded { get; set; }


        /// <summary>
        /// Gets or sets the command executed when the image control size changes.
        /// </summary>
        public ICommand SizeChanged { get; set; }


        /// <summary>
        /// Gets or sets the command executed when the image binding target is updated.
        /// </summary>
        public ICommand TargetUpdated { get; set; }

        /// <summary>
        /// Gets the Marker Controls.
        /// </summary>
        public ObservableCollection<MarkerControl> MarkerControls { get; set; }

        /// <summary>
        /// Relative coordinates, so any render transform on the marker canvas pivots around its
        /// centre.
        /// </summary>
        public Point MarkerCanvasRenderTransformOrigin { get { return new Point(0.5, 0.5); } }


        /// <summary>
        /// Top when the measurement holds a super-resolution image and picture-in-picture is off,
        /// Center otherwise; each read reopens the measurement file.
        /// </summary>
        public VerticalAlignment MarkerCanvasVerticalAlignment
        {
            get
            {
                if(CheckIfSuperResolutionImage() && !IsPipModeSet)
                    return VerticalAlignment.Top;
                return VerticalAlignment.Center;
            } 
        }


        /// <summary>
        /// Same rule as the vertical alignment: Left for a super-resolution image outside
        /// picture-in-picture mode, Center otherwise.
        /// </summary>
        public HorizontalAlignment MarkerCanvasHorizontalAlignment
        {
            get
            {
                if (CheckIfSuperResolutionImage() && !IsPipModeSet)
                    return HorizontalAlignment.Left;
                return HorizontalAlignment.Center;
            }

        }

        /// <summary>
        /// Reloads only when the reported size differs from the model's stored Width or Height
        /// beyond what CommonUtils.NearlyEqual accepts. With the model at 640x480, a report of
        /// 640x480 does nothing, while 320x240 stores the new size, reapplies rotation and rebuilds
        /// markers. Unlike ExecuteControlLoaded, a null argument does nothing.
        /// </summary>
        private void ExecuteTargetUpdated(object obj)
        {
            if (Source == null)
                return;
            var sizeInfo = (object[])obj;
            if (sizeInfo != null)
            {
                var imageWidth = Convert.ToDouble(sizeInfo[0]);
                var imageHeight = Convert.ToDouble(sizeInfo[1]);

                if (_model != null && (!CommonUtils.NearlyEqual(imageWidth, _model.Width) || !CommonUtils.NearlyEqual(imageHeight, _model.Height)))
                {
                    Width = imageWidth;
                    Height = imageHeight;
                    RaisePropertyChanged(nameof(Width));
                    RaisePropertyChanged(nameof(Height));
                    RotationAngle = _angle;
                    LoadMarkers(IsDisplayMarker);
                }
            }
        }

        #region Properties



        /// <summary>
        /// Source model.
        /// </summary>
        
        public IrImageSourceModel SourceModel => _model;


        /// <summary>
        /// Measurement Detail
        /// </summary>
        public IMeasurementDetail MeasurementDetail => _model.MeasurementDetail;

        /// <summary>
        /// Setting this does not change _angle, so the displayed rotation can differ from the angle
        /// used for marker loading until the next load or resize resets it.
        /// </summary>
        public float RotationAngle
        {

            get { return _rotateAngle; }
            set
            {
                _rotateAngle = value;
                RaisePropertyChanged(nameof(RotationAngle));
            }
        }

        /// <summary>
        /// Writing this changes the angle used by the next LoadMarkers call, but RotationAngle
        /// keeps its value until a load or resize command copies the new angle into it.
        /// </summary>
        public float ListItemRotationAngle
        {
            get { return _angle; }
            set
            {
                _angle = value;
                RaisePropertyChanged(nameof(ListItemRotationAngle));

            }
        }

        public IEnumerable<Saturation> Saturations
        {
            get { return _model.Saturations; }
            protected set { }
        }

        /// <summary>
        /// Written through to the model without notification; the marker canvas alignment getters
        /// read it.
        /// </summary>
        public bool IsPipModeSet
        {
            get { return _model.IsPipModeSet; }
            set { _model.IsPipModeSet = value; }
        }

        /// <summary>
        /// After the model takes the palette, Source is reassigned so the bound image refreshes,
        /// and then the Palette notification is raised.
        /// </summary>
        public ImageSourcePaletteModel Palette
        {
            get { return _model.Palette; }
            set
            {
                _model.Palette = value;
                Source = _model.Source;
                RaisePropertyChanged(nameof(Palette));
            }
        }

        public string SelectedImageName { get; set; }
        public string SelectedImageModifiedDateTime { get; set; }

        /// <summary>
        /// The render-affecting setters funnel through here: assigning the model's own value back
        /// raises the Source notification, so the view fetches the image again.
        /// </summary>
        public ImageSource Source
        {
            get { return _model.Source; }
            set
            {
                _model.Source = value;
                RaisePropertyChanged(nameof(Source));
            }
        }

        public Saturation Saturation
        {
            get { return _model.Saturation; }
            set
            {
                _model.Saturation = value;
                Source = _model.Source;
                RaisePropertyChanged(nameof(Saturation));
            }
        }


        /// <summary>
        /// After autoscale is switched, LowRange and HighRange are reassigned from the model so
        /// their notifications fire. Each of those setters also reassigns Source, so one autoscale
        /// change raises the Source notification three times.
        /// </summary>
        public bool IsAutoScale
        {
            get { return _model.IsAutoScale; }
            set
            {
                _model.IsAutoScale = value;
                RaisePropertyChanged(nameof(IsAutoScale));
                LowRange = _model.LowRange;
                HighRange = _model.HighRange;
                Source = _model.Source;
            }
        }


        /// <summary>
        /// Stores the value, notifies, then refreshes Source; the property is virtual, so a derived
        /// view model can replace this sequence.
        /// </summary>
        public virtual double LowRange
        {
            get { return _model.LowRange; }
            set
            {
                _model.LowRange = value;
                RaisePropertyChanged(nameof(LowRange));
                Source = _model.Source;
            }
        }


        /// <summary>
        /// Unlike the range setters, changing the alarm does not reassign Source.
        /// </summary>
        public TemperatureAlarm TemperatureAlarm
        {
            get { return _model.TemperatureAlarm; }
            set
            {
                _model.TemperatureAlarm = value;
                RaisePropertyChanged(nameof(TemperatureAlarm));
            }
        }

        public double HighRange
        {
            get { return _model.HighRange; }
            set
            {
                _model.HighRange = value;
                RaisePropertyChanged(nameof(HighRange));
                Source = _model.Source;
            }
        }


        public IsiImage Image
        {
            get { return _model.Image; }
            set { }
        }

        /// <summary>
        /// Reassigning Palette to the model's current palette raises Source and Palette
        /// notifications; no UltraContrastEnabled notification is raised here.
        /// </summary>
        public bool UltraContrastEnabled
        {
            get { return _model.UltraContrastEnabled; }
            set
            {
                _model.UltraContrastEnabled = value;
                Palette = _model.Palette;
                Source = _model.Source;
            }
        }

        /// <summary>
        /// Written through to the model without notification; it is read as the initial marker
        /// visibility whenever markers are rebuilt by the load commands.
        /// </summary>
        public bool IsDisplayMarker
        {
            get { return _model.IsDisplayMarker; }
            set { _model.IsDisplayMarker = value; }
        }

        public IEnumerable<ImageSourcePaletteModel> Palettes { get => _model.Palettes; }


        /// <summary>
        /// Gets the temperature alarm range.
        /// </summary>
        public TemperatureAlarmRange TemperatureAlarmRange
        {
            get { return _model.TemperatureAlarmRange; }
        }


        /// <summary>
        /// Gets the symbol of the current selected temperature unit.
        /// </summary>
        public string TempSymbol
        {
            get { return _model.TempSymbol; }
        }


        /// <summary>
        /// Gets or sets Alarm Low Range.
        /// </summary>
        public double AlarmLowRange
        {
            get { return _model.AlarmLowRange; }
            set
            {
                _model.AlarmLowRange = value;
                RaisePropertyChanged(nameof(AlarmLowRange));
                Source = _model.Source;
            }
        }


        /// <summary>
        /// Gets or sets Alarm High Range.
        /// </summary>
        public virtual double AlarmHighRange
        {
            get { return _model.AlarmHighRange; }
            set
            {
                _model.AlarmHighRange = value;
                RaisePropertyChanged(nameof(AlarmHighRange));
                Source = _model.Source;
            }
        }


        /// <summary>
        /// Gets the currently selected temperature unit.
        /// </summary>
        public TEMP_UNIT TempUnit
        {
            get { return _model.TempUnit; }
        }


        /// <summary>
        /// Gets or sets Min Range.
        /// </summary>
        public double MinRange
        {
            get { return _model.MinRange; }
            set
            {
                _model.MinRange = value;
                RaisePropertyChanged(nameof(MinRange));
                Source = _model.Source;
            }
        }


        /// <summary>
        /// Gets or sets Max Range.
        /// </summary>
        public double MaxRange
        {
            get { return _model.MaxRange; }
            set
            {
                _model.MaxRange = value;
                RaisePropertyChanged(nameof(MaxRange));
                Source = _model.Source;
            }
        }


        /// <summary>
        /// Gets the list of values of the temperature alarms.
        /// </summary>
        public IEnumerable<TemperatureAlarm> TemperatureAlarms
        {
            get { return _model.TemperatureAlarms; }
            protected set { }
        }


        

        public IEnumerable<MarkerDataInterval> MarkerDataIntervals
        {
            get{ return _model.MarkerDataIntervals; }
            protected set{}
        }
        public IEnumerable<TemperatureAlarmRange> TemperatureAlarmRanges
        {
            get { return _model.TemperatureAlarmRanges; }
            protected set { }
        }


        /// <summary>
        /// This setter and the pass-through setters just after it raise no notification and do not
        /// refresh Source.
        /// </summary>
        public System.Windows.Media.Color AlarmColor
        {
            get { return _model.AlarmColor; }
            set { _model.AlarmColor = value; }
        }


        public double BlendingLevel
        {
            get { return _model.BlendingLevel; }
            set { _model.BlendingLevel = value; }
        }

        public SeverityType SelectedSeverity
        {
            get { return _model.SelectedSeverity; }
            set { _model.SelectedSeverity = value; }
        }

        public bool MarkersChanged
        {
            get { return _model.MarkersChanged; }
        }

        /// <summary>
        /// Width and Height hold the image control's size in the model and become each marker's
        /// parent size; the setters don't notify, so callers raise the changes.
        /// </summary>
        public double Width
        {
            get { return _model.Width; }
            set { _model.Width = value; }
        }

        public double Height
        {
            get { return _model.Height; }
            set { _model.Height = value; }
        }

        public double AvailableWidth
        {
            get { return _availableWidth; }
            set
            {
                _availableWidth = value;
                RaisePropertyChanged(nameof(AvailableWidth));
            }
        }

        public double AvailableHeight
        {
            get { return _availableHeight; }
            set
            {
                _availableHeight = value;
                RaisePropertyChanged(nameof(AvailableHeight));
            }
        }

        public double AverageTemp { get; }

        public IRImg IrImg
        {
            get { return _model.IrImg; }
            set { _model.IrImg = value; }
        }

        public bool ShouldEnablePip
        {
            get { return _model.ShouldEnablePip; }
            set { }
        }

        public float Angle
        {
            get { return _model.Angle; }
        }

        public IR_CAMERA_FAMILY CameraFamily
        {
            get { return _model.CameraFamily; }
        }

        public bool ShouldEnableBlendLevel
        {
            get { return _model.ShouldEnableBlendLevel; }
            set { _model.ShouldEnableBlendLevel = value; }
        }

        public string MeasurementDetailId
        {
            get { return _model.MeasurementDetailId; }
        }

        public double HighRangeLowerLimit { get; set; }

        public double LowRangeHigherLimit { get; set; }


        /// <summary>
        /// Reads through _model.Image, so it needs a model with a loaded image.
        /// </summary>
        public ImageTypes ImageType => _model.Image.ImageType;

        #endregion

        public event EventHandler RaisePaletteChangedEvent;

        public event EventHandler RaiseSaturationChangedEvent;

        public event EventHandler RaiseHighRangeChangedEvent;

        public event EventHandler RaiseLowRangeChangedEvent;

        public event EventHandler RaiseAutoscaleChangedEvent;

        public event EventHandler RaiseUltraContrastChangedEvent;

        #region AppliedMethods
    
        /// <summary>
        /// Delegates to the model; the two-way Color binding on each control pushes color edits
        /// into its MarkerViewModel.
        /// </summary>
        public void SaveMarkersColors()
        {
            _model.SaveMarkersColors();
        }

        /// <summary>
        /// Order matters: existing controls are dropped first, then the model reloads its markers
        /// from the image using _angle, and only then are new controls built from _model.Markers.
        /// </summary>
        public void LoadMarkers(bool markerVisibility)
        {
            if (_model == null)
                return;
            MarkerControls.Clear();
            _model.GetMarkersFromIsi(_angle);
            SetMarkersCollection(markerVisibility);
        }

        /// <summary>
        /// Saves through the image's IIsiImageFile interface; on failure the file name is recorded
        /// in SaveFailedFiles and the exception is rethrown to the caller.
        /// </summary>
        public void SaveImage()
        {
            try
            {
                File.SaveFile(null, false);
            }
            catch (Exception e)
            {
                SaveFailedFiles.Add(File.FileName);
                throw e;
            }
        }

        /// <summary>
        /// Does nothing if nothing is subscribed to the autoscale event.
        /// </summary>
        public void RaiseAutoscaleChange(object sender, EventArgs e)
        {
            // Unlike the forwarded model event, this raises with a new EventArgs instead of null.
            if (RaiseAutoscaleChangedEvent != null)
                RaiseAutoscaleChangedEvent(sender, new EventArgs());
        }


        #endregion
    }
}
