/*
 * Draws, edits and labels a polygon marker laid over an image canvas. Drawing starts with
 * BeginAddingMarker, which hooks the canvas mouse events: each left click appends a normalized
 * image point and a preview vertex. A right-button release or leaving the canvas ends drawing
 * through EndAddingMarker, which raises the static MarkerAdded event when more than two points
 * were collected. For an existing marker, OnApplyTemplate builds the displayed polygon and one
 * draggable square handle per vertex from the view model's PolygonMarker points, scaled to the
 * parent size. Left-button drags then move either the whole marker, through its relative location,
 * or one vertex; MarkerCanvas_MouseMove does the update and MarkerCanvas_MouseLeftButtonUp
 * detaches the handlers, and after each change the label panel is placed around the marker's
 * bounds by alignment and rotation, clamped to the canvas.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.UserControls.Converters;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ThermalImaging.Plugin.Controls
{
    /// <summary>
    /// The template must supply a Canvas named PART_Canvas and a StackPanel named PART_StackPanel;
    /// OnApplyTemplate reads both with as-casts and then uses them without null checks, so a
    /// template lacking either fails there.
    /// </summary>
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_StackPanel", Type = typeof(StackPanel))]
    public class PolygonMarkerControl : MarkerControl
    {
        /// <summary>
        /// True only while a vertex handle is being dragged; MarkerCanvas_MouseMove uses it to
        /// choose between moving one vertex and moving the whole marker, and
        /// MarkerCanvas_MouseLeftButtonUp uses it to decide whether to reattach the control's own
        /// left-button handler.
        /// </summary>
        private bool moveCornerControl = false;
        private Canvas _partCanvas;
        /// <summary>
        /// Polygon shown for an existing marker, in parent-size pixel coordinates; its stroke is
        /// later bound through ColorBinding and its thickness set to 2 in OnApplyTemplate, so the
        /// white stroke and thickness here are only starting values.
        /// </summary>
        private Polygon _partPolygon = new Polygon()
        {
            StrokeThickness = 1,
            Stroke = new SolidColorBrush(Colors.White),
            Fill = new SolidColorBrush(Colors.Transparent),
            StrokeLineJoin = PenLineJoin.Round
        };
        /// <summary>
        /// Preview outline shown on the canvas's OverlayCanvas while a new polygon is being drawn;
        /// its points are absolute canvas coordinates kept alongside the normalized points in
        /// pointFCollection, and they are cleared when drawing ends.
        /// </summary>
        private Polygon _shapeOverlay = new Polygon
        {
            StrokeThickness = 1,
            Stroke = new SolidColorBrush(Colors.White)
        };
        /// <summary>
        /// Distance, in normalized image units, from the marker's relative location to the point
        /// where the drag began; subtracting it from the pointer position during a move keeps the
        /// grabbed spot under the cursor.
        /// </summary>
        private PointF _dragOffsetPoint;
        /// <summary>
        /// Normalized image points of the polygon being drawn, in click order; cleared by
        /// BeginAddingMarker and handed to MarkerAdded subscribers when drawing completes.
        /// </summary>
        private PointFCollection pointFCollection = new PointFCollection();
        /// <summary>
        /// One-based number of the vertex being dragged, parsed from the handle name; every use
        /// subtracts one to index the marker's Points and the displayed polygon.
        /// </summary>
        int pointMoved;
        /// <summary>
        /// Set by a right-button release or by the pointer leaving the canvas;
        /// ClosePolygonMarkerOnSelectButtonClick raises MarkerAdded only while it is true and
        /// clears it afterwards.
        /// </summary>
        private bool _isReadyToComplete = false;
        /// <summary>
        /// The object handed to BeginAddingMarker; the right-button handler casts it to
        /// ToggleButton, so callers must pass a ToggleButton or null.
        /// </summary>
        private object _polygonMarkerSender = null;
        private StackPanel _partStackPanel;
        /// <summary>
        /// Handle of the vertex currently being dragged, repositioned on each move so it follows
        /// its vertex.
        /// </summary>
        private Rectangle _movedRectangle;
        /// <summary>
        /// Parent size cached in OnApplyTemplate; the label placement code clamps the label panel
        /// so its right and bottom edges stay within these bounds.
        /// </summary>
        private double _markerCanvasWidth;
        private double _markerCanvasHeight;

        /// <summary>
        /// Handler shape for MarkerAdded: receives the canvas the polygon was drawn on and the
        /// collected normalized points.
        /// </summary>
        public delegate void PolygonMarkerAddedEventHandler(object sender, PointFCollection location);

        static PolygonMarkerControl()
        {
            // Registers this type as its own default style key, so WPF looks up the theme style,
            // and with it the template holding the required parts, keyed on PolygonMarkerControl
            // rather than on the base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PolygonMarkerControl), new FrameworkPropertyMetadata(typeof(PolygonMarkerControl)));
        }

        /// <summary>
        /// Static, so one subscriber list is shared by every instance; any control finishing a
        /// drawing raises it for all subscribers.
        /// </summary>
        public static event PolygonMarkerAddedEventHandler MarkerAdded;

        /// <summary>
        /// Begin drawing the polygon
        /// </summary>
        /// <param name="markerCanvas"> Image</param>
        /// <param name="sender"></param>
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas, object sender)
        {
            // Only the normalized points are reset here; the overlay's points are cleared by
            // EndAddingMarker when a drawing ends.
            pointFCollection.Clear();

            if (markerCanvas != null)
            {
                // The cross cursor and the three handlers stay in place until EndAddingMarker
                // restores the arrow and detaches them; calling this twice without ending attaches
                // each handler twice, because += adds another subscription each time.
                markerCanvas.Cursor = Cursors.Cross;
                markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
                markerCanvas.MouseRightButtonUp += MarkerCanvas_MouseRightButtonUp;
                markerCanvas.MouseLeave += MarkerCanvas_MouseLeave;
            }

            _polygonMarkerSender = sender;
        }

        /// <summary>
        /// Handle Polygon when image has MouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarkerCanvas_MouseLeave(object sender, RoutedEventArgs e)
        {
            // Leaving the canvas counts as finishing the polygon: the flag is set before
            // EndAddingMarker so a drawing with more than two points is reported through
            // MarkerAdded, while one with fewer points is discarded.
            MarkerCanvasControl markerCanvas = sender as MarkerCanvasControl;
            _isReadyToComplete = true;
            EndAddingMarker(markerCanvas);
            // EndAddingMarker has already detached this handler; removing a handler that is not
            // attached does nothing.
            if (markerCanvas != null)
                markerCanvas.MouseLeave -= MarkerCanvas_MouseLeave;
        }

        /// <summary>
        /// MouseRightButtonUp Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MarkerCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Set first so that the final point added below is followed by completion in
                // ClosePolygonMarkerOnSelectButtonClick.
                _isReadyToComplete = true;
                // The direct cast throws InvalidCastException if the sender is not a
                // MarkerCanvasControl; the catch block logs and rethrows it.
                MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
                markerCanvas.ReleaseMouseCapture();

                if (markerCanvas.ImageSource != null)
                {
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so a
                    // position of 10.5 becomes 10 and 11.5 becomes 12.
                    System.Drawing.Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                    // The returned point is treated as a fraction of the canvas size, since the
                    // next two lines scale it by Width and Height; for example, 0.25 on a 640-wide
                    // canvas gives absoluteX 160.
                    PointF imageLocationPoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(0, 0, (Int32)markerCanvas.Width, (Int32)markerCanvas.Height));
                    double absoluteX = imageLocationPoint.X * markerCanvas.Width;
                    double absoluteY = imageLocationPoint.Y * markerCanvas.Height;

                    // A NaN coordinate means the click could not be mapped onto the image;
                    // returning here also skips EndAddingMarker and the toggle reset, so the
                    // canvas handlers remain attached.
                    if (double.IsNaN(absoluteX) || double.IsNaN(absoluteY))
                    {
                        return;
                    }
                    // The release position becomes the last vertex, stored both normalized and in
                    // canvas pixels.
                    pointFCollection.Add(imageLocationPoint);
                    Point pointAspectRatio = new Point(absoluteX, absoluteY);
                    _shapeOverlay.Points.Add(pointAspectRatio);
                    // The overlay is hidden and detached but its points are kept, because
                    // ClosePolygonMarkerOnSelectButtonClick, reached through EndAddingMarker,
                    // counts them to decide whether to raise MarkerAdded.
                    _shapeOverlay.Visibility = Visibility.Hidden;
                    markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);
                }

                // Unhooks the drawing handlers, raises MarkerAdded when more than two points were
                // collected, then clears the overlay.
                EndAddingMarker(markerCanvas);
                // Setting IsChecked to false and then true makes the ToggleButton raise Checked
                // again even when it was already checked, so its Checked handlers run once more
                // after each finished polygon.
                if (_polygonMarkerSender != null)
                {
                    ((System.Windows.Controls.Primitives.ToggleButton)_polygonMarkerSender).IsChecked = false;
                    ((System.Windows.Controls.Primitives.ToggleButton)_polygonMarkerSender).IsChecked = true;
                }

            }
            catch (Exception ex)
            {
                // Handle exceptions
                ZenmeRexLogger.Logger.LogException("MarkerCanvas_MouseDoubleClick", ex);
                // Rethrowing after logging keeps the exception visible to the caller instead of
                // swallowing it.
                throw;
            }
        }

        /// <summary>
        /// End drawing the polygon
        /// </summary>
        /// <param name="markerCanvas">Image</param>
        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            // A null canvas leaves the handlers and the overlay as they are.
            if (markerCanvas == null) return;
            // Restores the normal cursor and detaches all three drawing handlers, so further
            // clicks no longer add points.
            markerCanvas.Cursor = Cursors.Arrow;
            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
            markerCanvas.MouseLeave -= MarkerCanvas_MouseLeave;
            markerCanvas.MouseRightButtonUp -= MarkerCanvas_MouseRightButtonUp;
            // Must run before the overlay points are cleared below: it decides from their count
            // whether the drawing is a polygon to report, and with the count already at zero it
            // would never raise MarkerAdded.
            ClosePolygonMarkerOnSelectButtonClick(markerCanvas);

            // Clears the preview so the next drawing starts from an empty outline.
            if (_shapeOverlay != null)
            {
                _shapeOverlay.Points?.Clear();
                _shapeOverlay.Visibility = Visibility.Hidden;
                if (markerCanvas.OverlayCanvas != null)
                    markerCanvas.OverlayCanvas.Children?.Remove(_shapeOverlay);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _partCanvas = GetTemplateChild("PART_Canvas") as Canvas;
            _partStackPanel = GetTemplateChild("PART_StackPanel") as StackPanel;

            // Get the ViewModel for DataContext Binding and other markers.
            var vmMarker = GetDataContext();
            // The view model's marker must be a PolygonMarker; the direct cast throws otherwise.
            var markerObj = (PolygonMarker)vmMarker.Marker;

            // These cached values bound the label placement and are read only here.
            _markerCanvasHeight = markerObj.ParentHeight;
            _markerCanvasWidth = markerObj.ParentWidth;

            // Parent size truncated to whole pixels, so 640.9 becomes 640; this is the frame
            // ConvertPointF scales normalized points into.
            var parentRectangle = new System.Drawing.Rectangle(0, 0, (Int32)markerObj.ParentWidth, (Int32)markerObj.ParentHeight);
            // Handles are numbered from 1 and named Rect_1, Rect_2 and so on;
            // Rectangle_MouseLeftButtonDown parses that number back out to find its vertex, so the
            // naming and the point order must stay in step.
            int rectangleNumber = 1;
            // Binds the outline colour through the base class's ColorBinding, replacing the white
            // stroke set in the field initializer.
            _partPolygon.SetBinding(Shape.StrokeProperty, ColorBinding);
            foreach (PointF point in markerObj.Points)
            {
                System.Drawing.Point pt = ConvertPointF(point, parentRectangle);
                _partPolygon.Points.Add(new Point(pt.X, pt.Y));

                Rectangle rect = new Rectangle
                {
                    Name = Convert.ToString("Rect_" + rectangleNumber.ToString()),
                    Height = 7,
                    Width = 7,
                    StrokeThickness = 1,
                    Stroke = new SolidColorBrush(Colors.Black),
                    Fill = new SolidColorBrush(Colors.White)
                };

                // Handle visibility follows both IsSelected and IsVisible on the view model,
                // combined by the converter, so the handles update whenever either property
                // changes.
                MultiBinding multiBinding = new MultiBinding
                {
                    Bindings =
                    {
                        new Binding
                        {
                            Source = vmMarker,
                            Path = new PropertyPath("IsSelected"),
                        },
                        new Binding
                        {
                            Source = vmMarker,
                            Path = new PropertyPath("IsVisible"),
                        }
                    },
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new MultiBoolToVisibilityConverter()
                };
                rect.SetBinding(UIElement.VisibilityProperty, multiBinding);
                // TryFindResource returns null when the key is not found, and the as-cast then
                // leaves the style null instead of throwing.
                rect.Style = rect.TryFindResource("MarkerSelectionRectangleKey") as Style;
                // Pressing a handle starts a single-vertex drag.
                rect.MouseLeftButtonDown += Rectangle_MouseLeftButtonDown;

                // Offsets the 7-pixel square so it sits over the vertex: a vertex at (160, 240)
                // puts the handle's top-left corner at (157, 238).
                Canvas.SetLeft(rect, pt.X - 3);
                Canvas.SetTop(rect, pt.Y - 2);
                // ZIndex 2 keeps the handles above the polygon, which is added after them with the
                // default ZIndex and would otherwise draw on top.
                Panel.SetZIndex(rect, 2);
                _partCanvas.Children.Add(rect);
                rectangleNumber++;
            }
            // The finished polygon is drawn thicker than the 1-pixel preview outline.
            _partPolygon.StrokeThickness = 2;
            _partCanvas.Children.Add(_partPolygon);
            // Editing is wired only for modifiable markers; the early return when MarkerCanvas is
            // null also skips the SizeChanged and double-click hookups below.
            if (vmMarker.CanModify)
            {
                if (MarkerCanvas == null) return;
                // Right-button releases on the canvas then go through the same completion handler
                // that is used while drawing.
                MarkerCanvas.MouseRightButtonUp += MarkerCanvas_MouseRightButtonUp;
                // Pressing on the control starts a whole-polygon drag while the control is in
                // selecting mode.
                this.MouseLeftButtonDown += new MouseButtonEventHandler(PolygonMarkerControl_OnMouseLeftButtonDown);
            }
            // The panel's ActualWidth and ActualHeight are zero until layout runs, so the label is
            // placed again whenever its height changes.
            _partStackPanel.SizeChanged += PartStackPanel_SizeChanged;

            // A double click on the canvas detaches the move handler.
            if (MarkerCanvas != null) MarkerCanvas.MouseDoubleClick += MarkerCanvas_MouseDoubleClick;
        }

        /// <summary>
        /// Close Polygon with SelectButtonClick
        /// </summary>
        public void ClosePolygonMarkerOnSelectButtonClick(MarkerCanvasControl markerCanvas)
        {
           // Releases any mouse capture the canvas holds before the drawing is finished.
           markerCanvas?.ReleaseMouseCapture();

            if (_shapeOverlay != null)
            {
                // A count of zero means no drawing is in progress, so nothing happens.
                if (_shapeOverlay.Points?.Count > 0) // polygon not closed
                {
                    _shapeOverlay.Visibility = Visibility.Hidden;
                    markerCanvas?.OverlayCanvas?.Children?.Remove(_shapeOverlay);
                    // Two points cannot form a polygon, so they are discarded; a single point is
                    // hidden here but neither cleared nor reported.
                    if (_shapeOverlay.Points?.Count == 2)
                    {
                        _shapeOverlay.Points?.Clear();
                    }
                    else if (_shapeOverlay.Points?.Count > 2 && _isReadyToComplete)// is polygon
                    {
                        // Raised with the canvas as sender and the collected normalized points;
                        // the flag is then cleared so the same drawing is not reported twice.
                        MarkerAdded?.Invoke(markerCanvas, pointFCollection);
                        _isReadyToComplete = false;
                    }
                }
            }
        }

        /// <summary>
        /// Modify Polygon label placement 
        /// </summary>
        /// <param name="labelAlingment">Label Alignment</param>
        /// <param name="rotationAngle">Rotation angle </param>
        public override void ModifyMarkerLabelPlacement(ContentAlignment labelAlingment, float rotationAngle)
        {
            // Delegates to the shared placement routine, which reads the marker's bounds from the
            // view model.
            MarkerLabelPlacement(labelAlingment, rotationAngle);
        }

        /// <summary>
        /// When height is changed/modify label background height, then display label based on alignment
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartStackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only height changes trigger placement, which uses the marker's own stored alignment
            // and angle.
            if (e.HeightChanged)
            {
                var vmMarker = GetDataContext();
                if (vmMarker != null)
                {
                    var markerObj = (PolygonMarker)vmMarker.Marker;
                    MarkerLabelPlacement(markerObj.MarkerLabelAlignment, markerObj.RotationAngle);
                }
            }
        }

        /// <summary>
        /// Set polygon label position based on polygon selection points
        /// </summary>
        /// <param name="labelAlignment"></param>        
        private void MarkerLabelPlacement(ContentAlignment labelAlignment, float rotationAngle)
        {
            // Every branch places the label panel from the marker's bounding box: the relative
            // LocationRel edges scaled by the parent size.
            var vmMarker = GetDataContext();
            var markerObj = ((PolygonMarker)vmMarker.Marker);

            IsiImageLocation vmLocation = vmMarker.Marker.Location;

            // Set Label Position
            #region Get left,top, right & bottom of rectangle

            double left = vmLocation.LocationRel.Left * markerObj.ParentWidth;
            // Example: LocationRel Left 0.1 and Right 0.4 on a 640-wide parent give left 64 and
            // right 256.
            double right = vmLocation.LocationRel.Right * markerObj.ParentWidth;
            double top = vmLocation.LocationRel.Top * markerObj.ParentHeight;
            double bottom = vmLocation.LocationRel.Bottom * markerObj.ParentHeight;

            // Width and height are truncated to int and later halved with integer division, so
            // centre positions built from rectangle can differ from (left + right) / 2: left 100
            // and right 201 give width 101, half 50, centre 150 instead of 150.5.
            int width = (int)(right - left);
            int height = (int)(bottom - top);
            var rectangle = new System.Drawing.Rectangle(Convert.ToInt32(left), Convert.ToInt32(top), width, height);
            #endregion

            // Only exact values of 90, 180 and 270 take the rotated layouts; any other angle,
            // including 0 or 45, uses the unrotated switch below.
            if (rotationAngle == 90)
            {
                MarkerLabelPlacementRotationAngle90(labelAlignment, rectangle, left, right, top, bottom);
            }
            else if (rotationAngle == 180)
            {
                MarkerLabelPlacementRotationAngle180(labelAlignment, rectangle, left, right, top, bottom);
            }
            else if (rotationAngle == 270)
            {
                MarkerLabelPlacementRotationAngle270(labelAlignment, rectangle, left, right, top, bottom);
            }
            else
            {
                // Each case sets the panel's left and top edges with clamping: overflow to the
                // right or bottom snaps to the canvas size minus the panel size, and negative
                // positions snap to 0. A value outside the nine cases leaves the panel where it
                // is.
                switch (labelAlignment)
                {
                    case ContentAlignment.BottomCenter:
                        // Centred cases test the bounds' midpoint: with canvas width 640, panel
                        // width 80 and midpoint 600, 600 + 80 exceeds 640, so the panel's left
                        // becomes 560; with midpoint 50, 50 - 80 is negative, so it becomes 0;
                        // otherwise the panel's left edge sits at the midpoint.
                        Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : left + rectangle.Width / 2);
                        // Placed below the bottom edge, and lifted to the canvas height minus the
                        // panel height when it would run off the bottom.
                        Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                        break;
                    case ContentAlignment.BottomLeft:
                        // The panel starts half its width to the left of the bounds' left edge, or
                        // at 0 if a full panel width would not fit on that side.
                        Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                        Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                        break;
                    case ContentAlignment.BottomRight:
                        // Starts at the right edge and is pulled back so its right side meets the
                        // canvas edge when it would overflow: right 600, panel 80 and canvas 640
                        // give 560.
                        Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                        Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                        break;
                    case ContentAlignment.MiddleCenter:
                        // Like BottomCenter, except that in the unclamped case the panel is
                        // centred on the midpoint by subtracting half its width.
                        Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : (left + rectangle.Width / 2) - _partStackPanel.ActualWidth / 2d);
                        // Placed above the top edge, or at 0 when there is not a full panel height
                        // of room above.
                        Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                        break;
                    case ContentAlignment.MiddleLeft:
                        Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth);
                        // Vertically centred on the bounds, but the guard tests top minus the full
                        // panel height, so a shape near the top puts the panel at 0 instead.
                        Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : (top + rectangle.Height / 2) - _partStackPanel.ActualHeight / 2d);
                        break;
                    case ContentAlignment.MiddleRight:
                        Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                        Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : (top + rectangle.Height / 2) - _partStackPanel.ActualHeight / 2d);
                        break;
                    case ContentAlignment.TopCenter:
                        Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : (left + rectangle.Width / 2) - _partStackPanel.ActualWidth / 2d);
                        Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                        break;
                    case ContentAlignment.TopLeft:
                        Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                        Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                        break;
                    case ContentAlignment.TopRight:
                        Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                        Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                        break;
                }
            }
        }

        /// <summary>
        /// Layout used at 90 degrees: each alignment maps to a different side of the bounds than in
        /// the unrotated switch, with the same clamping to the cached canvas size. For example,
        /// BottomCenter goes right of the right edge and vertically centred, while MiddleLeft goes
        /// below the bottom edge.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle90(ContentAlignment labelAlignment, System.Drawing.Rectangle rectangle, double left, double right, double top, double bottom)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    // Vertical centring uses top plus half the integer height minus half the panel
                    // height, but the guard subtracts the full panel height, so the panel falls
                    // back to 0 before the centred value itself would turn negative.
                    Canvas.SetTop(_partStackPanel, top + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : (top + rectangle.Height / 2) - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, top + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : (top + rectangle.Height / 2) - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : left + rectangle.Width / 2);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : (left + rectangle.Width / 2) - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, top + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : (top + rectangle.Height / 2) - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
            }
        }


        /// <summary>
        /// Layout used at 180 degrees: for example, BottomCenter goes above the top edge, centred
        /// horizontally, and TopLeft goes right of the right edge and below the bottom edge.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle180(ContentAlignment labelAlignment, System.Drawing.Rectangle rectangle, double left, double right, double top, double bottom)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : (left + rectangle.Width / 2) - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : left + rectangle.Width / 2);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    // Here the guard matches the value by subtracting half the panel height, so
                    // the panel goes to 0 only when the centred position itself would be negative.
                    Canvas.SetTop(_partStackPanel, top + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2d < 0 ? 0 : top + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, top + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2d < 0 ? 0 : top + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : left + rectangle.Width / 2);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
            }
        }

        /// <summary>
        /// Layout used at 270 degrees: for example, BottomCenter goes left of the left edge and
        /// vertically centred, while TopRight goes right of the right edge and below the bottom
        /// edge.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle270(ContentAlignment labelAlignment, System.Drawing.Rectangle rectangle, double left, double right, double top, double bottom)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth);
                    // Unlike the 90-degree centring, this guard tests only top minus the panel
                    // height.
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, left - _partStackPanel.ActualWidth < 0 ? 0 : left - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : (left + rectangle.Width / 2) - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, (left + right) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (left + right) / 2 - _partStackPanel.ActualWidth < 0 ? 0 : left + rectangle.Width / 2);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2d);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, top - _partStackPanel.ActualHeight < 0 ? 0 : top - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel, right + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : right);
                    Canvas.SetTop(_partStackPanel, bottom + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : bottom);
                    break;
            }
        }



        /// <summary>
        /// MouseLeftButtonDown Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A sender of another type throws here, so the null test below only catches a null
                // sender.
                MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

                if (markerCanvas != null && markerCanvas.ImageSource != null)
                {
                    System.Drawing.Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                    PointF imageLocationPoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(0, 0, (Int32)markerCanvas.Width, (Int32)markerCanvas.Height));
                    double absoluteX = imageLocationPoint.X * markerCanvas.Width;
                    double absoluteY = imageLocationPoint.Y * markerCanvas.Height;

                    if (double.IsNaN(absoluteX) || double.IsNaN(absoluteY))
                    {
                        return;
                    }
                    // Each click appends one vertex, both normalized and in canvas pixels; a click
                    // whose mapping yields NaN adds nothing.
                    pointFCollection.Add(imageLocationPoint);
                    Point pointAspectRatio = new Point(absoluteX, absoluteY);

                    // The overlay is attached to the canvas only at the first point, so it is
                    // added once per drawing; EndAddingMarker removes it and clears its points, so
                    // the next first click adds it again.
                    if (_shapeOverlay.Points.Count == 0)
                    {
                        markerCanvas.OverlayCanvas.Children.Add(_shapeOverlay);
                    }
                    _shapeOverlay.Points.Add(pointAspectRatio);
                    _shapeOverlay.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // Handle exceptions
                ZenmeRexLogger.Logger.LogException("MarkerCanvas_MouseLeftButtonDown", ex);
                throw;
            }
        }

        /// <summary>
        /// Scales a normalized point into parentRect and offsets it by the rectangle's top-left
        /// corner, truncating toward zero: (0.25, 0.5) in a 640 by 480 frame at the origin gives
        /// (160, 240), and 0.3337 of 640 (213.57) gives 213.
        /// </summary>
        private System.Drawing.Point ConvertPointF(System.Drawing.PointF pt, System.Drawing.Rectangle parentRect)
        {
            float x = (pt.X * parentRect.Size.Width) + parentRect.Left;
            float y = (pt.Y * parentRect.Size.Height) + parentRect.Top;
            return new System.Drawing.Point((int)x, (int)y);
        }

        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Read-only markers ignore handle presses.
            if (!GetDataContext().CanModify) return;
            // Detaches the control-level drag handler so this press does not also start a
            // whole-polygon drag; MarkerCanvas_MouseLeftButtonUp reattaches it because
            // moveCornerControl is set below.
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(PolygonMarkerControl_OnMouseLeftButtonDown);
            Rectangle vertex = (Rectangle)sender;
            // Handle names have the form Rect_n, so Rect_3 yields 3 and edits Points index 2; a
            // name without an underscore followed by digits throws.
            pointMoved = Convert.ToInt32(vertex.Name.Split('_')[1]);
            _movedRectangle = (Rectangle)sender;
            moveCornerControl = true;
            var vmMarker = GetDataContext();
            System.Drawing.Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(MarkerCanvas).X), Convert.ToInt32(e.GetPosition(MarkerCanvas).Y));
            PointF pointInImage = MarkerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(0, 0, (Int32)MarkerCanvas.Width, (Int32)MarkerCanvas.Height));
            // Offset from the marker's relative location to the press point, in normalized image
            // units.
            _dragOffsetPoint = new PointF(pointInImage.X - vmMarker.Marker.Location.LocationRel.X, pointInImage.Y - vmMarker.Marker.Location.LocationRel.Y);
            // Move and release are handled on the canvas, so the drag continues across the whole
            // canvas and not only over the small handle.
            MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
        }

        /// <summary>
        /// MouseLeftButtonUp Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarkerCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the capture taken during the drag, so the canvas stops receiving all mouse
            // input.
            MarkerCanvas.ReleaseMouseCapture();
            if (moveCornerControl)
            {
                // Restores the handler removed when a vertex handle was pressed; a whole-polygon
                // drag never removed it, so it is not added again in that case.
                this.MouseLeftButtonDown += new MouseButtonEventHandler(PolygonMarkerControl_OnMouseLeftButtonDown);
            }
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            System.Drawing.Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
            // The canvas's image source must implement IRadiometric; its ranges and the Celsius
            // unit are used to build a MarkerPolygon.
            IRadiometric imsource = markerCanvas.ImageSource as IRadiometric;
            MarkerPolygon tempMarker = new MarkerPolygon(imsource.AccurateRange, imsource.ApproximateRange, imsource.CalculationsRange, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
            // Copies the current points into the temporary marker so its Location reflects the
            // polygon after the drag; that location is then written back to the view model.
            foreach (var item in ((PolygonMarker)GetDataContext().Marker).Points)
            {
                tempMarker.Points.Add(item);
            }
            GetDataContext().ModifyLocation(tempMarker.Location);
            // Detaching both handlers ends the drag; the next press on the control or on a handle
            // attaches them again.
            MarkerCanvas.MouseMove -= MarkerCanvas_MouseMove;
            MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            moveCornerControl = false;
        }

        private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // Capturing the mouse on each move keeps events coming to the canvas even when the
            // pointer leaves it during the drag.
            MarkerCanvas.CaptureMouse();
            // Removing before adding leaves exactly one release handler attached, since one -=
            // removes one subscription and the press handlers have already added one.
            MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {

                System.Drawing.Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                // Positions outside the canvas, including exactly 0 on either axis, are ignored,
                // so they never reach the marker.
                if (mousePoint.X > markerCanvas.ActualWidth || mousePoint.X <= 0 || mousePoint.Y > markerCanvas.ActualHeight || mousePoint.Y <= 0)
                {
                    return;
                }

                PointF pointInImage = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(0, 0, (Int32)markerCanvas.Width, (Int32)markerCanvas.Height));
                var vmMarker = GetDataContext();
                PolygonMarker vmMarkerObj = ((PolygonMarker)vmMarker.Marker);
                if (vmMarker != null)
                {
                    // Moves apply only to the selected marker.
                    if (vmMarker.IsSelected)
                    {
                        if (!moveCornerControl)
                        {
                            IsiImageLocation vmLocation = GetDataContext().Marker.Location;
                            // Subtracting the stored offset keeps the grabbed spot under the
                            // pointer: a marker at X 0.20 grabbed at 0.25 has offset 0.05, so a
                            // pointer at 0.40 puts X at 0.35.
                            vmLocation.LocationRel.X = pointInImage.X - _dragOffsetPoint.X;
                            vmLocation.LocationRel.Y = pointInImage.Y - _dragOffsetPoint.Y;
                            GetDataContext().ModifyLocation(vmLocation);
                            // The displayed polygon and handles are rebuilt from the marker's
                            // points after the location change.
                            RePaintPolygon();
                        }
                        else
                        {
                            // The new vertex position in normalized image units, converted below
                            // into parent pixels for display.
                            PointF pointNew = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(0, 0, (Int32)markerCanvas.Width, (Int32)markerCanvas.Height));
                            System.Drawing.Rectangle parentRect = new System.Drawing.Rectangle(0, 0, (int)vmMarkerObj.ParentWidth, (int)vmMarkerObj.ParentHeight);

                            System.Drawing.Point p = ConvertPointF(pointNew, parentRect);
                            ((PolygonMarker)vmMarker.Marker).Points.ReplaceAt(pointMoved - 1, pointNew);
                            IRadiometric imsource = markerCanvas.ImageSource as IRadiometric;
                            MarkerPolygon tempMarker = new MarkerPolygon(imsource.AccurateRange, imsource.ApproximateRange, imsource.CalculationsRange, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
                            foreach (var item in ((PolygonMarker)vmMarker.Marker).Points)
                            {
                                tempMarker.Points.Add(item);
                            }
                            GetDataContext().ModifyPoint(pointMoved - 1, pointNew);
                            // Replacing the single displayed point by remove and insert leaves the
                            // other vertices and handles untouched, instead of rebuilding
                            // everything as the whole-marker move does.
                            _partPolygon.Points.RemoveAt(pointMoved - 1);
                            _partPolygon.Points.Insert(pointMoved - 1, new Point(p.X, p.Y));
                            if (_movedRectangle != null)
                            {
                                // Uses the same offsets as when the handle was created, so it
                                // stays over its vertex.
                                Canvas.SetLeft(_movedRectangle, p.X - 3);
                                Canvas.SetTop(_movedRectangle, p.Y - 2);
                            }
                        }
                        // The bounds can change with any move, so the label is placed again each
                        // time.
                        MarkerLabelPlacement(vmMarkerObj.MarkerLabelAlignment, vmMarkerObj.RotationAngle);
                    }
                }
            }
        }

        #region private methods

        /// <summary>
        /// Rebuilds the displayed polygon and its handles from the marker's current points; called
        /// after a whole-marker move.
        /// </summary>
        private void RePaintPolygon()
        {
            var vmMarker = GetDataContext();
            var markerObj = (PolygonMarker)vmMarker.Marker;
            var parentRectangle = new System.Drawing.Rectangle(0, 0, (Int32)markerObj.ParentWidth, (Int32)markerObj.ParentHeight);
            _partPolygon.Points.Clear();
            // Copied to an array first because removing children while enumerating the live
            // collection would invalidate the enumeration.
            var rectangles = _partCanvas.Children.Cast<UIElement>().ToArray();
            foreach (var rect in rectangles)
            {
                // Every child except StackPanels is removed, which takes out the old handles and
                // the polygon itself while keeping the label panel.
                if (!(rect is StackPanel))
                {
                    _partCanvas.Children.Remove(rect);
                }
            }

            // Numbering again from 1 keeps the handle names aligned with point indices, as in
            // OnApplyTemplate.
            int rectangleNumber = 1;
            foreach (PointF point in markerObj.Points)
            {
                System.Drawing.Point pt = ConvertPointF(point, parentRectangle);
                _partPolygon.Points.Add(new Point(pt.X, pt.Y));

                Rectangle rect = new Rectangle
                {
                    Name = Convert.ToString("Rect_" + rectangleNumber.ToString()),
                    Height = 7,
                    Width = 7,
                    StrokeThickness = 1,
                    Stroke = new SolidColorBrush(Colors.Black),
                    Fill = new SolidColorBrush(Colors.White)
                };

                MultiBinding multiBinding = new MultiBinding
                {
                    Bindings =
                    {
                        new Binding
                        {
                            Source = vmMarker,
                            Path = new PropertyPath("IsSelected"),
                        },
                        new Binding
                        {
                            Source = vmMarker,
                            Path = new PropertyPath("IsVisible"),
                        }
                    },
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new MultiBoolToVisibilityConverter()
                };
                rect.SetBinding(UIElement.VisibilityProperty, multiBinding);
                rect.Style = rect.TryFindResource("MarkerSelectionRectangleKey") as Style;
                rect.MouseLeftButtonDown += Rectangle_MouseLeftButtonDown;

                Canvas.SetLeft(rect, pt.X - 3);
                Canvas.SetTop(rect, pt.Y - 2);
                Panel.SetZIndex(rect, 2);
                rectangleNumber++;
                _partCanvas.Children.Add(rect);
            }
            // Added after the handles, which carry ZIndex 2 and so stay on top.
            _partCanvas.Children.Add(_partPolygon);
        }

        /// <summary>
        /// Polygon Control MouseLeftButtonDown to Select remaining control after Polygon creation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PolygonMarkerControl_OnMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Acts only while the base control is in selecting mode.
            if (IsSelecting)
            {
                // The handler is attached only to this control's own event, so the sender is this
                // control.
                PolygonMarkerControl polygonMarkerControl = (PolygonMarkerControl)sender;
                polygonMarkerControl.IsSelected = true;
                var vmMarker = GetDataContext();
                System.Drawing.Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(MarkerCanvas).X), Convert.ToInt32(e.GetPosition(MarkerCanvas).Y));

                PointF pointInImage = MarkerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(0, 0, (Int32)MarkerCanvas.Width, (Int32)MarkerCanvas.Height));
                // Records where within the marker the press landed, in normalized image units, so
                // MarkerCanvas_MouseMove can keep that spot under the pointer.
                _dragOffsetPoint = new PointF(pointInImage.X - vmMarker.Marker.Location.LocationRel.X, pointInImage.Y - vmMarker.Marker.Location.LocationRel.Y);
                // Capture keeps move and release events coming to the canvas for the rest of the
                // drag.
                MarkerCanvas.CaptureMouse();
                MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            }
        }
        private void MarkerCanvas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Detaching the move handler stops any drag in progress from following the pointer;
            // the release handler stays attached.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
        }
        #endregion
    }
}
