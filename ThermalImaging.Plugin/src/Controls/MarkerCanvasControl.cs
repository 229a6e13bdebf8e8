/*
 * Shows a popup with the temperature under the mouse pointer while it moves over a templated
 * canvas laid over an IR image. OnApplyTemplate takes the PART_Canvas, PART_Popup and
 * PART_TextBlock template parts and hooks the mouse handlers. Unloaded detaches the handlers and
 * drops the popup and parent references, and Loaded restores them. On each mouse move the pointer
 * position is mapped to a fractional image point and scaled to a pixel of the main image. The
 * radiometric temperature at that pixel is then formatted in the unit chosen in the settings. When
 * the view model reports a rotation other than 0 or 360, the measurement file is loaded again and
 * rotated to 0 before sampling.
 */
using Catel.IoC;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Zoombox;
using ThermalImaging.Plugin.Controls.LiveStreamMarkerControls;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Controls
{
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    public class MarkerCanvasControl : Control
    {
        #region Properties

        /// <summary>
        /// Set only by OnApplyTemplate; Loaded treats null as "template not applied yet" and skips
        /// its wiring.
        /// </summary>
        private Canvas _partCanvas;
        public Canvas OverlayCanvas => _partCanvas;

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register(
                "ImageSource",
                typeof(IsiImage),
                typeof(MarkerCanvasControl),
                null);

        public IsiImage ImageSource
        {
            get => (IsiImage)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// The default collection in this metadata is one instance, shared by every control that
        /// never assigns Markers.
        /// </summary>
        public static readonly DependencyProperty MarkersProperty =
            DependencyProperty.Register(
                "Markers",
                typeof(ObservableCollection<MarkerControl>),
                typeof(MarkerCanvasControl),
                new PropertyMetadata(new ObservableCollection<MarkerControl>()));

        public ObservableCollection<MarkerControl> Markers
        {
            get => (ObservableCollection<MarkerControl>)GetValue(MarkersProperty);
            set => SetValue(MarkersProperty, value);
        }

        public static readonly DependencyProperty LiveStreamMarkersProperty =
            DependencyProperty.Register(
                "LiveStreamMarkers",
                typeof(ObservableCollection<LiveStreamMarkerControl>),
                typeof(MarkerCanvasControl),
                new PropertyMetadata(new ObservableCollection<LiveStreamMarkerControl>()));

        /// <summary>
        /// Resolved once in the constructor and read by CalculateTemperature to pick the display
        /// unit.
        /// </summary>
        private readonly ISettingsManager _settingsManager;
        private Popup _popUp;
        private Window _parentWindow;
        private Zoombox _parentControl;
        private TextBlock _partTextBlock;

        public ObservableCollection<LiveStreamMarkerControl> LiveStreamMarkers
        {
            get => (ObservableCollection<LiveStreamMarkerControl>)GetValue(LiveStreamMarkersProperty);
            set => SetValue(LiveStreamMarkersProperty, value);
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerCanvasControl" /> class.
        /// </summary>
        public MarkerCanvasControl()
        {
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            // Gives each instance its own collection instead of the single shared default from the
            // metadata; Unloaded clears this collection.
            SetCurrentValue(LiveStreamMarkersProperty, new ObservableCollection<LiveStreamMarkerControl>());

            // Loaded and Unloaded pair up to detach and re-attach the canvas handlers as the
            // control leaves and re-enters the visual tree.
            this.Loaded += MarkerCanvasControl_Loaded;
            this.Unloaded += MarkerCanvasControl_Unloaded;
        }

        static MarkerCanvasControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MarkerCanvasControl),
                new FrameworkPropertyMetadata(typeof(MarkerCanvasControl)));

            // We don't want to have 'autopop' tooltips (yeah, wording)
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
                new FrameworkPropertyMetadata(Int32.MaxValue));
        }
        #endregion Constructors
        /// <summary>
        /// Rounded control-space position of the last move that produced a readout; a move to the
        /// same position is skipped, and because it starts at (0,0) a first move exactly at the
        /// origin shows nothing.
        /// </summary>
        System.Drawing.Point _lastMousePoint = new System.Drawing.Point(0, 0);
        #region Methods


        private void _partCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Hides the popup when the pointer is outside the enclosing Zoombox's bounds, for
                // example over a part of the canvas that has been zoomed out of view.
                if (ImageSource == null || e == null || !IsValidRange(e))
                {
                    _popUp.IsOpen = false;
                    return;
                }
                IsiImage img = null;
                // An angle of 0 and an angle of 360 both mean unrotated, so either one takes the
                // else branch and samples the displayed ImageSource directly.
                if (this.DataContext is IrAnalysisWindowViewModel vm && vm.RotationAngle != 0 && vm.RotationAngle != 360)
                {
                    IIsiImageWrapper wrapper = IsiImageWrapper.Instance;
                    var detail = (this.DataContext as IrAnalysisWindowViewModel).MeasurementDetail;
                    var defaultStorageLocation = detail.MeasFilePath;
                    // The measurement is loaded from its file path into the wrapper's single
                    // instance and rotated to 0, so the mouse mapping and the pixel lookup both
                    // work on the unrotated image.
                    wrapper.LoadImage(defaultStorageLocation);
                    img = wrapper.IsiImage;
                    img.RotateImageTo(0);

                    System.Drawing.Point mousePt = new System.Drawing.Point(
                        Convert.ToInt32(e.GetPosition(this).X),
                        Convert.ToInt32(e.GetPosition(this).Y));
                    // Returns a fraction of the image along each axis, relative to a rectangle of
                    // the control's Width by Height; it is scaled to pixels below.
                    System.Drawing.PointF imageTp = img.GetImagePointFromMousePoint(mousePt, new System.Drawing.Rectangle(
                        0,
                        0,
                        (int)Width,
                        (int)Height));
                    img.Dirty = false;
                    // The readout updates only while no mouse button is held, so dragging leaves
                    // the popup showing the last value.
                    var mouseStates = new[] { e.LeftButton, e.MiddleButton, e.RightButton, e.XButton1, e.XButton2 };
                    if (mouseStates != null && mouseStates.All(s => s == MouseButtonState.Released) &&
                            (mousePt.X != _lastMousePoint.X || mousePt.Y != _lastMousePoint.Y))
                    {
                        _lastMousePoint.X = mousePt.X;
                        _lastMousePoint.Y = mousePt.Y;
                        //calculate Temperature
                        IRadiometric radiometry = img as IRadiometric;
                        // The fraction times the pixel size is truncated, so a point at (0.25,
                        // 0.5) on a 640x480 image reads pixel (160, 240).
                        System.Drawing.Point p = new System.Drawing.Point(
                            (int)(imageTp.X * img.MainImage.Width),
                            (int)(imageTp.Y * img.MainImage.Height));
                        if (radiometry != null)
                        {
                            var temp = radiometry.GetTemperature(0, p.X, p.Y);
                            // No temperature at this pixel hides the popup, and _lastMousePoint
                            // stays updated, so the same position is not retried.
                            if (temp == null)
                            {
                                _popUp.IsOpen = false;
                                return;
                            }

                            var templblText = CalculateTemperature(temp, radiometry);
                            if (sender != null)
                            {
                                // The offset is measured relative to the canvas that raised the
                                // event, which places the popup 10 units right of and below the
                                // pointer.
                                var temppt = e.GetPosition(sender as IInputElement);
                                _partTextBlock.Text = templblText;
                                _popUp.HorizontalOffset = temppt.X + 10;
                                _popUp.VerticalOffset = temppt.Y + 10;
                                _popUp.IsOpen = true;
                            }
                        }
                    }
                }
                else
                {
                    // Same steps as the rotated branch, but on the bound ImageSource without
                    // loading it again.
                    System.Drawing.Point mousePt = new System.Drawing.Point(
                        Convert.ToInt32(e.GetPosition(this).X),
                        Convert.ToInt32(e.GetPosition(this).Y));
                    System.Drawing.PointF imageTp = ImageSource.GetImagePointFromMousePoint(mousePt, new System.Drawing.Rectangle(
                            0,
                            0,
                            (int)Width,
                            (int)Height));
                    var mouseStates = new[] { e.LeftButton, e.MiddleButton, e.RightButton, e.XButton1, e.XButton2 };
                    if (mouseStates != null && mouseStates.All(s => s == MouseButtonState.Released) &&
                            (mousePt.X != _lastMousePoint.X || mousePt.Y != _lastMousePoint.Y))
                    {
                        _lastMousePoint.X = mousePt.X;
                        _lastMousePoint.Y = mousePt.Y;
                        //calculate Temperature
                        IRadiometric radiometry = ImageSource as IRadiometric;
                        System.Drawing.Point p = new System.Drawing.Point(
                            (int)(imageTp.X * ImageSource.MainImage.Width),
                            (int)(imageTp.Y * ImageSource.MainImage.Height));
                        if (radiometry != null)
                        {
                            var temp = radiometry.GetTemperature(0, p.X, p.Y);
                            if (temp == null)
                            {
                                _popUp.IsOpen = false;
                                return;
                            }

                            var templblText = CalculateTemperature(temp, radiometry);
                            if (sender != null)
                            {
                                var temppt = e.GetPosition(sender as IInputElement);
                                _partTextBlock.Text = templblText;
                                _popUp.HorizontalOffset = temppt.X + 10;
                                _popUp.VerticalOffset = temppt.Y + 10;
                                _popUp.IsOpen = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so it still reaches the caller.
                ZenmeRexLogger.Logger.LogException("_partCanvas_MouseMove", ex);
                throw;
            }
        }

        /// <summary>
        /// Restores handlers and template references after the control was unloaded.
        /// </summary>
        private void MarkerCanvasControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If Loaded fires before the template is applied, OnApplyTemplate does the wiring
            // later instead.
            if (_partCanvas == null)
                return;
            // Removing the handlers before adding them keeps them from being attached twice when
            // OnApplyTemplate has already attached them.
            _partCanvas.MouseMove -= _partCanvas_MouseMove;
            _partCanvas.MouseLeave -= _partCanvas_MouseLeave;
            _partCanvas.MouseMove += _partCanvas_MouseMove;
            _partCanvas.MouseLeave += _partCanvas_MouseLeave;
            // These parts are fetched again because Unloaded set them to null.
            _popUp = GetTemplateChild("PART_Popup") as Popup;
            _partTextBlock = GetTemplateChild("PART_TextBlock") as TextBlock;
            _parentWindow = FindParent<Window>(this);
            _parentControl = FindParent<Zoombox>(this);
        }

        /// <summary>
        /// Detaches handlers and drops template references; they are restored when the control is
        /// loaded again.
        /// </summary>
        private void MarkerCanvasControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_partCanvas != null)
            {
                _partCanvas.MouseMove -= _partCanvas_MouseMove;
                _partCanvas.MouseLeave -= _partCanvas_MouseLeave;
            }

            _popUp = null;
            _parentWindow = null;
            _parentControl = null;
            _partTextBlock = null;
            // Unloading discards the live-stream markers; they are not restored on Loaded.
            LiveStreamMarkers?.Clear();
        }

        /// <summary>
        /// Returns true when either ancestor is unknown. Otherwise it takes the Zoombox's top-left
        /// corner in window coordinates and checks, edges included, that the pointer lies inside
        /// the Zoombox. For a Zoombox at (100,50) that is 400x300, a pointer at (500,200) is valid
        /// and one at (501,200) is not.
        /// </summary>
        private bool IsValidRange(MouseEventArgs e)
        {
            if (_parentControl == null || _parentWindow == null)
                return true;

            var relativePoint = _parentControl.TransformToAncestor(_parentWindow)
                                                .Transform(new Point(0, 0));
            var pointCoordinate = e.GetPosition(_parentWindow);
            return pointCoordinate.X >= relativePoint.X && pointCoordinate.X <= relativePoint.X + _parentControl.ActualWidth &&
                            pointCoordinate.Y >= relativePoint.Y && pointCoordinate.Y <= relativePoint.Y + _parentControl.ActualHeight;
        }

        /// <summary>
        /// Any setting other than Fahrenheit or Kelvin is shown in Celsius. If either range of the
        /// radiometry is null, it returns an empty string, and the caller then opens the popup with
        /// no text.
        /// </summary>
        private string CalculateTemperature(Temperature temp, IRadiometric radiometry)
        {
            TemperatureUnit unit = TemperatureUnit.C;
            string text = string.Empty;
            if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Celsius)
            {
                unit = TemperatureUnit.C;
            }
            else if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Fahrenheit)
            {
                unit = TemperatureUnit.F;
            }
            else if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Kelvin)
            {
                unit = TemperatureUnit.K;
            }
            if (radiometry.AccurateRange != null &&
                    radiometry.ApproximateRange != null)
            {
                text = temp.ToString(unit, radiometry.AccurateRange, radiometry.ApproximateRange);
            }
            return text;
        }

        private void _partCanvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the canvas always hides the popup, whatever state the last move left it in.
            _popUp.IsOpen = false;
        }

        /// <summary>
        /// Walks up the visual tree recursively, starting from the parent, so the child itself is
        /// never returned. It yields the nearest ancestor of type T, or null at the root.
        /// </summary>
        private static T FindParent<T>(DependencyObject child)
               where T : DependencyObject
        {
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(child);
            if (parent == null)
                return null;
            T typedParent = parent as T;
            if (typedParent != null)
            {
                return typedParent;
            }
            else
                return FindParent<T>(parent);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must provide a Canvas named PART_Canvas, because the handler wiring
            // below dereferences it without a check.
            _partCanvas = GetTemplateChild("PART_Canvas") as Canvas;
            _popUp = GetTemplateChild("PART_Popup") as Popup;
            _partTextBlock = GetTemplateChild("PART_TextBlock") as TextBlock;
            _partCanvas.MouseMove += _partCanvas_MouseMove;
            _partCanvas.MouseLeave += _partCanvas_MouseLeave;
            // The ancestors are looked up here so that IsValidRange can bound the readout to the
            // Zoombox's area.
            _parentWindow = FindParent<Window>(this);
            _parentControl = FindParent<Zoombox>(this);
        }
        #endregion
    }
}
