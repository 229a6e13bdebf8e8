/*
 * Wraps one thermal-image marker for binding and pushes edits to its visibility, color, emissivity
 * and geometry back into that marker. Each edit fires the marker's own change callback (such as
 * OnShapeChanged or OnPolygonPointChanged), and the property setters then raise a property-changed
 * event. The constructor decides once whether the marker may be moved or reshaped: hot point, cold
 * point, center point and center box markers are locked. When a point marker is opened from the
 * edit window, its reference flag is synced with the reference name held by
 * MarkerNotificationHelper. A feature-toggle service resolved at construction gates the
 * reference-marker toggle, and name validation checks a supplied list of view models for
 * duplicates.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;

using Catel.Data;
using Catel.IoC;

using Selmetra.Thermography.SmartView.Components;

using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Utils;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Marker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// Clone comes from MemberwiseClone, so it is a shallow copy: the clone and the original share
    /// the same Marker instance.
    /// </summary>
    public class MarkerViewModel : ThermalImagingPluginViewModelBase, IDisposable, ICloneable
    {
        #region Private Properties
        /// <summary>
        /// Set only in the constructor and never changed afterwards; it is false for exactly the
        /// four marker types that IsDefaultMarker reports.
        /// </summary>
        private bool _canModify;
        /// <summary>
        /// Selection lives only in this view model and is not written to the Marker.
        /// </summary>
        private bool _isSelected;
        private ICommand _emissivityChangeCommand;
        private Visibility _nameValidationVisibility = Visibility.Collapsed;
        private string _temperatureSymbol;
        /// <summary>
        /// Resolved once in the constructor; CheckIfDeltaTToBeToggled calls it on every read of
        /// IsRefernceMarkerToggleEnabled.
        /// </summary>
        private IFeatureToggleService _featureToggleService;
      
        private bool _markerAnnotationTabVisible = true;
        private bool _markerLabelDisplaySelection = true;
        private const string ANNOTATION = "Annotation";
        #endregion Private Properties


        public MarkerViewModel(Marker marker, bool isFromEditMarkerWindow = false)
        {
            _featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();
            Marker = marker;
            // Example: for a HotPointMarker this gives false, so ModifyLocation and Modify make no
            // change to that marker.
            _canModify = !(Marker is HotPointMarker) && !(Marker is CenterPointMarker) && !(Marker is ColdPointMarker) && !(Marker is CenterBoxMarker);
            var pointMarker = Marker as PointMarker;
            // Markers that are not point markers skip the reference-flag sync entirely.
            if (pointMarker == null)
                return;
            if (isFromEditMarkerWindow)
            {
                // A marker is the reference marker exactly when its name equals
                // MarkerNotificationHelper.CurrentRefernceMarkerName.
                if (IsPointMarkerIsRefernceMarker(pointMarker))
                {
                    // The flag is assigned only when it is currently false, so a marker that
                    // already matches is not written.
                    if (!pointMarker.IsReferenceMarker)
                        pointMarker.IsReferenceMarker = true;
                }
                else
                {
                    if (pointMarker.IsReferenceMarker)
                    {
                        // SkipNotifyClient is set first so it is already true when
                        // IsReferenceMarker is cleared; it is not reset here.
                        pointMarker.SkipNotifyClient = true;
                        pointMarker.IsReferenceMarker = false;
                    }
                }
            }
        }

        #region Public Properties
        /// <summary>
        /// Gets the base Marker object.
        /// </summary>
        public Marker Marker { get; private set; }

        /// <summary>
        /// Gets or sets the determines whether the marker is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return Marker.IsVisible;
            }
            set
            {
                // Writing the current value does nothing. Otherwise the order is: model value,
                // then the model callback, then the view notification.
                if (Marker.IsVisible != value)
                {
                    Marker.IsVisible = value;
                    Marker.OnVisibleChanged();
                    RaisePropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the marker color.
        /// </summary>
        public Color Color
        {
            get
            {
                return Marker.Color;
            }
            set
            {
                // Color is a value type, so this compares the channels; an equal color triggers no
                // callback.
                if(Marker.Color != value)
                {
                    Marker.Color = value;
                    Marker.OnColorChanged();
                    RaisePropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the marker is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }


        /// <summary>
        /// checks whether it is a hot point, center point, cold point or center box marker
        /// </summary>
        public bool IsDefaultMarker
        {
            get
            {
                // This tests the same four types as _canModify, so IsDefaultMarker is always the
                // negation of CanModify.
                if ((Marker is HotPointMarker) || (Marker is CenterPointMarker) || (Marker is ColdPointMarker) || (Marker is CenterBoxMarker))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// checks whether the marker is point marker or not
        /// </summary>
        public bool IsPointMarker
        {
            get
            {
                // An is test also matches any type derived from PointMarker.
                if (Marker is PointMarker)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// whether to enable or disable the reference marker toggle
        /// </summary>
        public bool IsRefernceMarkerToggleEnabled
        {
            get
            {
                // True only when the Delta-T check passes, the marker is a PointMarker, and it is
                // neither a hot nor a cold point marker; center point markers are not excluded
                // here.
                return CheckIfDeltaTToBeToggled() ? IsPointMarker && !IsPointMarkerIsHotOrColdMarker() : false;
            }
        }

        /// <summary>
        /// This method will make sure reference marker toggle is displayed only if delta t toggle is turned on. 
        /// Delta t plugin depends on reference marker.
        /// </summary>
        /// <returns></returns>
        public bool CheckIfDeltaTToBeToggled()
        {
            // The service answer is negated: this returns true when IsFeatureToBeToggled reports
            // false for "Delta-T".
            return !_featureToggleService.IsFeatureToBeToggled("Delta-T");
        }

        /// <summary>
        /// checks whether it is a hot point or cold point marker
        /// </summary>
        /// <returns></returns>
        public bool IsPointMarkerIsHotOrColdMarker()
        {
            return (Marker is HotPointMarker || Marker is ColdPointMarker);

        }

        /// <summary>
        /// checks whether the current marker  is refernce marker
        /// </summary>
        /// <param name="pointMarker"></param>
        /// <returns></returns>
        public bool IsPointMarkerIsRefernceMarker(PointMarker pointMarker)
        {
            // A null marker gives false; the names are compared with case-sensitive ordinal
            // equality.
            if (pointMarker != null && MarkerNotificationHelper.CurrentRefernceMarkerName == pointMarker.Name)
                return true;
            return false;
        }



        /// <summary>
        /// Marker Annotations tab visiblility
        /// </summary>
        public bool MarkerAnnotationsTabVisible
        {
            // The setter raises a change event on every assignment, even when the value is
            // unchanged.
            get { return _markerAnnotationTabVisible; }
            set
            {
                _markerAnnotationTabVisible = value;
                RaisePropertyChanged("MarkerAnnotationsTabVisible");
            }
        }

        /// <summary>
        /// Cancel button command.
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Save button command.
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Can the pophot be moved.
        /// </summary>
        public bool CanModify
        {
            // Read-only here, because the value is fixed when the view model is built.
            get { return _canModify; }
        }

        /// <summary>
        /// gets the emissivity command
        /// </summary>
        public ICommand EmissivityChangeCommand
        {
            get
            {
                if (_emissivityChangeCommand == null)
                {
                    // Created lazily on first access, then the same command instance is returned
                    // on every later read.
                    _emissivityChangeCommand = new RelayCommand(param => EmissivityChangeCommandMethod(param));
                }
                return _emissivityChangeCommand;
            }
        }

        /// <summary>
        /// Returns emissivty collection
        /// </summary>
        public IEnumerable<KeyValuePair<string, double>> Materials
        {
            get
            {
                // Each material's text is used as the key, and the number between its first "("
                // and first ")" is the value. Example: "Water (0.96)" gives start 7 and length 11
                // - 7 = 4, so the substring is "0.96". A fresh array is built on every read.
                return Emissivity.Materials.Select(x =>
                {
                    var temp = x.ToString();
                    var start = temp.IndexOf("(", StringComparison.InvariantCultureIgnoreCase) + 1;
                    var length = temp.IndexOf(")", StringComparison.InvariantCultureIgnoreCase) - start;
                    // With no ")" the computed length is negative, and Substring then throws
                    // ArgumentOutOfRangeException.
                    var value = temp.Substring(start, length);
                    var emissivityFactor = double.Parse(value, System.Globalization.CultureInfo.CurrentCulture);
                    return new KeyValuePair<string, double>(temp, emissivityFactor);
                }).ToArray<KeyValuePair<string, double>>();
            }
        }

        /// <summary>
        /// Temperature Symbol for Material Emissivity
        /// </summary>
        public string TemperatureSymbol
        {
            get
            {
                return _temperatureSymbol;
            }
            set
            {
                // The setter raises a change event on every assignment, with no equality check.
                _temperatureSymbol = value;
                RaisePropertyChanged("TemperatureSymbol");
            }
        }

        /// <summary>
        /// Visibility of the Name validation text
        /// </summary>
        public Visibility NameValidationVisibility
        {
            get
            {
                return _nameValidationVisibility;
            }
            set
            {
                // The setter raises a change event on each set; HasValidName drives this value
                // between Visible and Collapsed.
                _nameValidationVisibility = value;
                RaisePropertyChanged("NameValidationVisibility");
            }
        }

        /// <summary>
        /// Name selection in Shape and isotherm display options
        /// </summary>
        public bool MarkerLabelDisplaySelection
        {
            get { return _markerLabelDisplaySelection; }
            set
            {
                // Unlike the other setters, this one raises no change notification, so bindings
                // are not told about writes made from code.
                _markerLabelDisplaySelection = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Method to handle Emissivity value change
        /// </summary>
        /// <param name="selectedValue">selected emissivity value</param>
        public void EmissivityChangeCommandMethod(object selectedValue)
        {
            // A null selection is ignored. The cast unboxes, so the argument must be a boxed
            // double, such as a Value from Materials; anything else throws InvalidCastException.
            if (selectedValue != null)
                Marker.Emissivity = (double)selectedValue;
        }

        /// <summary>
		/// Sets the pophot location.
		/// </summary>
		/// <param name="location">Location of the current pophot.</param>
		public void ModifyLocation(IsiImageLocation location)
        {
            // Locked markers are left untouched. The first matching type wins, and a marker of
            // none of these types is ignored.
            if (CanModify)
            {
                if (Marker is PointMarker)
                {
                    PointMarker getMarker = (PointMarker)Marker;
                    getMarker.Location = location;
                    // The location is assigned before the shape callback so the callback sees the
                    // new location.
                    getMarker.OnShapeChanged();
                }
                else if (Marker is LineMarker)
                {
                    LineMarker getMarker = (LineMarker)Marker;
                    getMarker.Location = location;
                    getMarker.OnShapeChanged();
                }
                else if (Marker is RectangleMarker)
                {
                    RectangleMarker getMarker = (RectangleMarker)Marker;
                    getMarker.Location = location;
                    getMarker.OnShapeChanged();
                }
                else if (Marker is MarqueeMarker)
                {
                    MarqueeMarker getMarker = (MarqueeMarker)Marker;
                    getMarker.Location = location;
                    getMarker.OnShapeChanged();
                }
                else if (Marker is EllipseMarker)
                {
                    EllipseMarker getMarker = (EllipseMarker)Marker;
                    getMarker.Location = location;
                    getMarker.OnShapeChanged();
                }
                else if (Marker is PolygonMarker)
                {
                    PolygonMarker getMarker = (PolygonMarker)Marker;
                    getMarker.Location = location;
                    getMarker.OnShapeChanged();
                }
            }
        }

        /// <summary>
        /// Sets the polygon points.
        /// </summary>
        /// <param name="pointPosition">Position of the modified point.</param>
        /// <param name="point">Modified point coordinates.</param>
        public void ModifyPoint(int pointPosition, System.Drawing.PointF point)
        {
            // The cast throws InvalidCastException for any marker that is not a PolygonMarker, and
            // CanModify is not consulted here.
            var polygonMarker = (PolygonMarker)Marker;
            // Both the position and the point are stored on the marker before
            // OnPolygonPointChanged is called.
            Marker.PointPosition = pointPosition;
            Marker.PointModified = point;
            polygonMarker.OnPolygonPointChanged();
        }

		/// <summary>
		/// Modify Data Model.
		/// </summary>
		/// <param name="points">New screen coordinates.</param>
		public void Modify(params Point[] points)
        {
            // A null array or a locked marker does nothing. A point marker needs at least one
            // point and uses only the first; line, rectangle and ellipse markers need exactly two
            // points (upper-left, then lower-right). Example: a line marker given one point
            // matches no branch and is unchanged.
            if (points != null && CanModify)
            {
                if (Marker is PointMarker && points.Length > 0)
                {
                    var getMarker = (PointMarker)Marker;
                    // Point equality compares the coordinates, so the callback fires only when the
                    // center actually moves.
                    if (getMarker.CenterPixelPoint != points[0])
                    {
                        getMarker.CenterPixelPoint = points[0];
                        getMarker.OnShapeChanged();
                    }
                }
                else if (Marker is LineMarker && points.Length == 2)
                {
                    var getMarker = (LineMarker)Marker;
                    // If either corner differs, both corners are rewritten and a single shape
                    // change is raised.
                    if (getMarker.UpperLeftPixel != points[0] || getMarker.LowerRightPixel != points[1])
                    {
                        getMarker.UpperLeftPixel = points[0];
                        getMarker.LowerRightPixel = points[1];
                        getMarker.OnShapeChanged();
                    }
                }
                else if (Marker is RectangleMarker && points.Length == 2)
                {
                    var getMarker = (RectangleMarker)Marker;
                    if (getMarker.UpperLeftPixel != points[0] || getMarker.LowerRightPixel != points[1])
                    {
                        getMarker.UpperLeftPixel = points[0];
                        getMarker.LowerRightPixel = points[1];
                        getMarker.OnShapeChanged();
                    }
                }
                else if (Marker is EllipseMarker && points.Length == 2)
                {
                    var getMarker = (EllipseMarker)Marker;
                    if (getMarker.UpperLeftPixel != points[0] || getMarker.LowerRightPixel != points[1])
                    {
                        getMarker.UpperLeftPixel = points[0];
                        getMarker.LowerRightPixel = points[1];
                        getMarker.OnShapeChanged();
                    }
                }
                else if (Marker is PolygonMarker && points.Length > 0)
                {
                }
            }
        }

        /// <summary>
        /// To check whether the current name is valid
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Need to catch specific exception based on LINQ call")]
        public bool HasValidName(IList<MarkerViewModel> markers)
        {
            // An empty or whitespace-only name is invalid, and NameValidationVisibility is left as
            // it was.
            if (string.IsNullOrWhiteSpace(Marker.Name))
                return false;

            // This counts list entries whose name equals this name after trimming. Example: with
            // names "A" and "A ", the trimmed "A" matches only the first entry, so the count is 1
            // and the name passes.
            if (markers.ToList().FindAll(m => m.Marker != null && m.Marker.Name.Equals(Marker.Name.Trim())).Count > 1)
            {
                // The duplicate warning is shown only when more than one entry matches.
                NameValidationVisibility = Visibility.Visible;
                return false;
            }
            else
            {
                NameValidationVisibility = Visibility.Collapsed;
                return true;
            }
        }

        public void Dispose()
        {
            // Dispose does nothing; the Marker reference is released only by Clean.
            return;
        }
        #endregion

        #region Public Methods
        /// <summary>
		/// Clean the MarkerObject.
		/// </summary>
		public void Clean()
        {
            // After this, any member that reads Marker throws NullReferenceException, so call it
            // only when the view model is no longer used.
            Marker = null;
        }
        #endregion

        #region Overriden Methods

        public object Clone()
        {

            // If EmissivityChangeCommand was already created, the clone reuses that command, which
            // stays bound to the original instance.
            return MemberwiseClone();
        }
        #endregion
    }
}
