/*
 * Lets the user draw, move and resize an oval marker on a thermal image, and places the oval's
 * text label next to it. In design mode a press on the marker canvas begins a white outline that
 * follows the pointer, and the release raises the static MarkerAdded event with the new relative
 * location. For a marker that is bound to a view model, a press on the body drags the whole oval
 * and a press on one of four corner handles resizes it. Each change is written back through
 * ModifyLocation and then redrawn by PaintMarker. The statics ShapeOverlay, _ellipseMarker and
 * _startPoint are shared by every instance, and canvas event handlers are attached on a press and
 * detached on the release.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.IRAccess;
using ThermalImaging.Plugin.ViewModels;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ThermalImaging.Plugin.Controls
{
    /// <summary>
    /// The six PART_ names are looked up in OnApplyTemplate. The four handle names are also matched
    /// as plain strings in EllipseMarkerControl_OnMouseLeftButtonDown, so renaming a part in the
    /// template means changing both places.
    /// </summary>
    [TemplatePart(Name = "PART_RectangleTopLeft", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_RectangleBottomRight", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_RectangleTopRight", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_RectangleBottomLeft", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_StackPanel", Type = typeof(StackPanel))]
    public class EllipseMarkerControl : MarkerControl
    {
        #region Fields

        /// <summary>
        /// Canvas from the template that holds _ellipse. It is added through a null-conditional
        /// call, so a template without this part simply shows no oval instead of failing.
        /// </summary>
        private Canvas _partCanvas;
        /// <summary>
        /// One outline for the whole type, created in the static constructor. A WPF element can
        /// have only one visual parent, so the code checks Contains before adding it to an overlay
        /// canvas.
        /// </summary>
        private static readonly Ellipse ShapeOverlay;
        /// <summary>
        /// Marker being drawn or resized. It is static, so the latest press on any instance
        /// replaces it. It stays null when the image is not radiometric, which is how the release
        /// handler knows to raise no event.
        /// </summary>
        private static MarkerEllipse _ellipseMarker;
        /// <summary>
        /// Press point in canvas pixels. It is kept fixed as one corner of the outline while the
        /// pointer supplies the opposite corner.
        /// </summary>
        private static Point _startPoint;

        /// <summary>
        /// Corner handles. Their Canvas.Left and Canvas.Top values are set from the marker
        /// rectangle and are then read back as anchor coordinates by every label placement case.
        /// </summary>
        private Rectangle _rectangleTopLeft;
        private Rectangle _rectangleBottomRight;
        private Rectangle _rectangleTopRight;
        private Rectangle _rectangleBottomLeft;

        /// <summary>
        /// Relative image distance from the marker's origin to the point where the body was
        /// pressed. Subtracting it on each move keeps the grabbed spot under the pointer.
        /// </summary>
        private PointF _dragOffsetPoint;
        /// <summary>
        /// Set while a corner handle is being dragged. It stops MarkerCanvas_MouseMove from also
        /// moving the whole marker, and it is cleared on release.
        /// </summary>
        private bool _movingCornerRectangle;

        private const int ConstZero = 0;
        private const int ConstOne = 1;
        private const int ConstTwo = 2;

        private StackPanel _partStackPanel;
        /// <summary>
        /// Parent size in pixels, taken from the marker in GetDrawLocation. These values are the
        /// clamp bounds for the label and the limits for corner dragging, and they stay 0 until
        /// GetDrawLocation has run.
        /// </summary>
        private double _markerCanvasWidth;
        private double _markerCanvasHeight;

        /// <summary>
        /// Per-instance oval drawn on _partCanvas. Its Width and Height are NaN until
        /// OnApplyTemplate sets them, and MarkerCanvas_MouseMove tests for that case.
        /// </summary>
        private readonly Ellipse _ellipse = new Ellipse();
        private bool _movingFirstTime = true;
        #endregion

        #region Constructor
        static EllipseMarkerControl()
        {
            // The outline has no Fill, so only its 1-pixel white stroke is visible and the inside
            // lets clicks through to the image.
            ShapeOverlay = new Ellipse
            {
                Stroke = new SolidColorBrush(Colors.White),
                StrokeThickness = 1
            };
            // Makes WPF apply the theme style keyed by this type, which supplies the template that
            // holds the PART_ elements.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EllipseMarkerControl),
                new FrameworkPropertyMetadata(typeof(EllipseMarkerControl)));
        }
        #endregion

        #region Methods

        /// <summary>
        /// The event is static, so a subscriber hears about markers finished on any instance. It is
        /// raised only from MarkerCanvas_MouseLeftButtonUp, when the control has no view model and
        /// a radiometric marker was built.
        /// </summary>
        public static event EllipseMarkerAddedEventHandler MarkerAdded;
        public delegate void EllipseMarkerAddedEventHandler(object sender, IsiImageLocation location);

        // Adding marker in design mode.
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
        {
            // A null canvas is ignored. Each call adds one press subscription, which
            // EndAddingMarker removes again, so the two should be called in pairs on the same
            // canvas.
            if (markerCanvas == null)
                return;

            markerCanvas.Cursor = Cursors.Cross;
            markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
        }

        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            if (markerCanvas == null)
                return;

            // Restores the normal cursor and stops new draws. A draw already under way still
            // finishes, because its move and release handlers are detached only by the release
            // handler.
            markerCanvas.Cursor = Cursors.Arrow;
            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The parts are fetched with as, so a missing or wrongly typed part gives null rather
            // than throwing.
            _partCanvas = GetTemplateChild("PART_Canvas") as Canvas;
            _rectangleTopLeft = GetTemplateChild("PART_RectangleTopLeft") as Rectangle;
            _rectangleBottomRight = GetTemplateChild("PART_RectangleBottomRight") as Rectangle;
            _rectangleTopRight = GetTemplateChild("PART_RectangleTopRight") as Rectangle;
            _rectangleBottomLeft = GetTemplateChild("PART_RectangleBottomLeft") as Rectangle;
            _partStackPanel = GetTemplateChild("PART_StackPanel") as StackPanel;
            // The view model is used here without a test, for CanModify and inside
            // GetDrawLocation, which casts its Marker to EllipseMarker. This path therefore
            // expects a bound ellipse marker.
            var markerViewModel = GetDataContext();

            // Besides returning the pixel rectangle, GetDrawLocation stores the parent width and
            // height. Every label placement below needs those values.
            System.Drawing.Rectangle _rect = GetDrawLocation();

            // A nonzero size is made positive and shrunk by one pixel, so a width of 64 or -64
            // both become 63. A zero size stays 0, so it cannot become -1.
            _ellipse.Width = (_rect.Size.Width == ConstZero ? _rect.Size.Width : Math.Abs(_rect.Size.Width) - 1);
            _ellipse.Height = (_rect.Size.Height == ConstZero ? _rect.Size.Height : Math.Abs(_rect.Size.Height) - 1);
            _ellipse.Fill = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _ellipse.SetBinding(Shape.StrokeProperty, ColorBinding);
            _ellipse.StrokeThickness = 2;
            // Using Min and Max means a rectangle with a negative size still gives a valid box.
            // For Rectangle(160,240,-64,96), Left is 160 and Right is 96, so the oval starts at x
            // 96.
            Canvas.SetLeft(_ellipse, Math.Min(_rect.Left, _rect.Right));
            Canvas.SetTop(_ellipse, Math.Min(_rect.Top, _rect.Bottom));
            _partCanvas?.Children.Add(_ellipse);
            // Each handle sits 2 pixels up and to the left of its corner of the box. The label
            // code reads these shifted positions, so the handles must be placed before any label
            // placement runs.
            Canvas.SetLeft(_rectangleTopLeft, Math.Min(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleTopLeft, Math.Min(_rect.Top, _rect.Bottom) - 2);
            Canvas.SetLeft(_rectangleBottomRight, Math.Max(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleBottomRight, Math.Max(_rect.Top, _rect.Bottom) - 2);
            Canvas.SetLeft(_rectangleTopRight, Math.Max(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleTopRight, Math.Min(_rect.Top, _rect.Bottom) - 2);
            Canvas.SetLeft(_rectangleBottomLeft, Math.Min(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleBottomLeft, Math.Max(_rect.Top, _rect.Bottom) - 2);

            // Without CanModify the handles get no press handler, so the marker cannot be resized.
            // It can still be selected and dragged through the body handler attached below.
            if (markerViewModel.CanModify)
            {
                _rectangleTopLeft.MouseLeftButtonDown += EllipseMarkerControl_OnMouseLeftButtonDown;
                _rectangleBottomRight.MouseLeftButtonDown += EllipseMarkerControl_OnMouseLeftButtonDown;
                _rectangleTopRight.MouseLeftButtonDown += EllipseMarkerControl_OnMouseLeftButtonDown;
                _rectangleBottomLeft.MouseLeftButtonDown += EllipseMarkerControl_OnMouseLeftButtonDown;
            }

            // A press on the oval's body goes to ParentEllipse_MouseLeftButtonDown, which starts a
            // whole-marker drag while selection is active.
            MouseLeftButtonDown += ParentEllipse_MouseLeftButtonDown;
            // ActualWidth and ActualHeight of the label are 0 until layout has measured it, so
            // placement is done again when its height changes.
            _partStackPanel.SizeChanged += PartStackPanel_SizeChanged;
            // Ends a whole-marker drag on double click. There is no subscription when MarkerCanvas
            // is still null at template time.
            if (MarkerCanvas != null) MarkerCanvas.MouseDoubleClick += MarkerCanvas_MouseDoubleClick;
        }

        public override void ModifyMarkerLabelPlacement(ContentAlignment labelAlingment, float rotationAngle)
        {
            // Public entry used to re-place the label when the alignment or rotation changes. It
            // uses the handle positions and the bounds stored by the last GetDrawLocation.
            MarkerLabelPlacement(labelAlingment, rotationAngle);
        }

        private void PartStackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A change in width alone does not trigger placement again. Only a change in height
            // re-runs it with the marker's stored alignment and rotation.
            if (e.HeightChanged)
            {
                var markerViewModel = GetDataContext();
                if (markerViewModel != null)
                {
                    // The cast requires the bound marker to be an EllipseMarker. Any other marker
                    // type throws here.
                    var position = (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)
                                   markerViewModel.Marker;

                    MarkerLabelPlacement(position.MarkerLabelAlignment, position.RotationAngle);
                }
            }
        }

        private void MarkerLabelPlacement(ContentAlignment labelAlignment, float rotationAngle)
        {
            // Rotation is matched exactly against 90, 180 and 270. Any other value, such as 0, 45
            // or 360, uses the unrotated table under default.
            switch (rotationAngle)
            {
                case 90f:
                    // Rotate 90 degrees
                    MarkerLabelPlacementRotationAngle90(labelAlignment);
                    break;
                case 180f:
                    MarkerLabelPlacementRotationAngle180(labelAlignment);
                    break;
                case 270f:
                    MarkerLabelPlacementRotationAngle270(labelAlignment);
                    break;
                // Unrotated table. Horizontal positions are kept between 0 and the canvas width
                // minus the label width, and vertical positions between 0 and the canvas height
                // minus the label height, each by its own ternary.
                default:
                    switch (labelAlignment)
                    {
                        // Centered under the oval. For example, handles at x 98 and 198 (oval at
                        // 100, width 100), a label 40 wide and a canvas 640 wide: the midpoint 148
                        // plus 40 is below 640, and 148 minus 40 is not negative. So Left = 98 +
                        // 50 - 20 = 128.
                        case ContentAlignment.BottomCenter:
                            Canvas.SetLeft(_partStackPanel,
                                (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 +
                                _partStackPanel.ActualWidth > _markerCanvasWidth
                                    ? _markerCanvasWidth - _partStackPanel.ActualWidth
                                    : (((Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) /
                                        2 - _partStackPanel.ActualWidth < 0)
                                        ? 0
                                        : Canvas.GetLeft(_rectangleBottomLeft) + _ellipse.Width / 2 -
                                          _partStackPanel.ActualWidth / 2));


                            // The label top is aligned with the bottom handles' top. It is pushed
                            // up to the canvas height minus the label height when it would
                            // overflow the bottom edge.
                            Canvas.SetTop(_partStackPanel,
                                Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                                    ? _markerCanvasHeight - _partStackPanel.ActualHeight
                                    : Canvas.GetTop(_rectangleBottomLeft));
                            break;
                        // The label is centered horizontally on the bottom-left handle. It drops
                        // to 0 when the handle is less than a full label width from the left edge.
                        case ContentAlignment.BottomLeft:
                            Canvas.SetLeft(_partStackPanel,
                                (Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0
                                    ? 0
                                    : Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);


                            Canvas.SetTop(_partStackPanel,
                                Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                                    ? _markerCanvasHeight - _partStackPanel.ActualHeight
                                    : Canvas.GetTop(_rectangleBottomLeft));
                            break;
                        // The label's left edge starts at the bottom-right handle. It is pulled
                        // back so the label ends at the canvas's right edge.
                        case ContentAlignment.BottomRight:
                            Canvas.SetLeft(_partStackPanel,
                                Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                                    ? _markerCanvasWidth - _partStackPanel.ActualWidth
                                    : Canvas.GetLeft(_rectangleBottomRight));
                            Canvas.SetTop(_partStackPanel,
                                Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight
                                    ? _markerCanvasHeight - _partStackPanel.ActualHeight
                                    : Canvas.GetTop(_rectangleBottomRight));
                            break;
                        // In the unrotated table MiddleCenter uses the same formulas as TopCenter,
                        // so the label sits centered above the oval, not over its middle.
                        case ContentAlignment.MiddleCenter:
                            Canvas.SetLeft(_partStackPanel,
                                (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 +
                                _partStackPanel.ActualWidth > _markerCanvasWidth
                                    ? _markerCanvasWidth - _partStackPanel.ActualWidth
                                    : (((Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 -
                                        _partStackPanel.ActualWidth < 0)
                                        ? 0
                                        : Canvas.GetLeft(_rectangleTopLeft) + _ellipse.Width / 2 -
                                          _partStackPanel.ActualWidth / 2));

                            // Above the top handles by the full label height. The label is held at
                            // 0 when it would go past the top edge.
                            Canvas.SetTop(_partStackPanel,
                                (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                                    ? 0
                                    : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                            break;
                        // Left of the oval. The label's right edge touches the top-left handle,
                        // and its center is at the oval's vertical middle. The label falls to top
                        // 0 when the handle is closer to the top edge than the label height.
                        case ContentAlignment.MiddleLeft:
                            Canvas.SetLeft(_partStackPanel,
                                (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                                    ? 0
                                    : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);

                            Canvas.SetTop(_partStackPanel,
                                (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                                    ? 0
                                    : (Canvas.GetTop(_rectangleTopLeft) + _ellipse.Height / 2 -
                                       _partStackPanel.ActualHeight / 2));
                            break;
                        // Right of the oval, starting at the top-right handle. It is vertically
                        // centered on the oval, with the same fallback to top 0 as MiddleLeft.
                        case ContentAlignment.MiddleRight:
                            Canvas.SetLeft(_partStackPanel,
                                Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                                    ? _markerCanvasWidth - _partStackPanel.ActualWidth
                                    : Canvas.GetLeft(_rectangleTopRight));

                            Canvas.SetTop(_partStackPanel,
                                (Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight) < 0
                                    ? 0
                                    : (Canvas.GetTop(_rectangleTopRight) + _ellipse.Height / 2 -
                                       _partStackPanel.ActualHeight / 2));
                            break;
                        // Centered above the oval. The Left formula is the same as for
                        // MiddleCenter, and the label sits one label height above the top handles.
                        case ContentAlignment.TopCenter:
                            Canvas.SetLeft(_partStackPanel,
                                (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 +
                                _partStackPanel.ActualWidth > _markerCanvasWidth
                                    ? _markerCanvasWidth - _partStackPanel.ActualWidth
                                    : (((Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 -
                                        _partStackPanel.ActualWidth < 0)
                                        ? 0
                                        : Canvas.GetLeft(_rectangleTopLeft) + _ellipse.Width / 2 -
                                          _partStackPanel.ActualWidth / 2));
                            Canvas.SetTop(_partStackPanel,
                                (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                                    ? 0
                                    : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                            break;
                        // Above the top-left corner, centered horizontally on the handle. It falls
                        // back to 0 on either axis near the top or left edge.
                        case ContentAlignment.TopLeft:
                            Canvas.SetLeft(_partStackPanel,
                                (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                                    ? 0
                                    : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                            Canvas.SetTop(_partStackPanel,
                                (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                                    ? 0
                                    : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                            break;
                        // Above the top-right corner. The left edge is at the handle and is
                        // clamped to the right edge of the canvas.
                        case ContentAlignment.TopRight:
                            Canvas.SetLeft(_partStackPanel,
                                Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                                    ? _markerCanvasWidth - _partStackPanel.ActualWidth
                                    : Canvas.GetLeft(_rectangleTopRight));
                            Canvas.SetTop(_partStackPanel,
                                (Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight) < 0
                                    ? 0
                                    : Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight);
                            break;
                    }
                    break;
            }
        }

        private void MarkerLabelPlacementRotationAngle90(ContentAlignment labelAlignment)
        {
            // For 90 degrees each alignment uses a different anchor than in the unrotated table.
            // For example, BottomCenter sits on the right side at mid height and TopLeft sits
            // under the bottom-left corner. The clamping rules are the same as in the default
            // table.
            switch (labelAlignment)
            {
                // Right of the oval: the left edge is at the top-right handle, centered on the
                // oval's vertical middle. The label falls to 0 only when the full label height
                // would cross the top edge.
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleTopRight));


                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopRight) + (_ellipse.Height / 2) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopRight) + (_ellipse.Height / 2) -
                              _partStackPanel.ActualHeight / 2);
                    break;
                // Uses the bottom-right corner position that the unrotated table uses for
                // BottomRight.
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomRight));
                    break;
                // Above the top-right corner, the same position the unrotated table uses for
                // TopRight.
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight);
                    break;
                // Left of the oval at mid height, the same placement that the unrotated table
                // gives MiddleLeft.
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) + _ellipse.Height / 2 - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                // Centered below the oval, the same placement that the unrotated table gives
                // BottomCenter.
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 +
                        _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : (((Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 -
                                _partStackPanel.ActualWidth < 0)
                                ? 0
                                : Canvas.GetLeft(_rectangleBottomLeft) + _ellipse.Width / 2 -
                                  _partStackPanel.ActualWidth / 2));


                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                // Centered above the oval, the same placement that the unrotated table gives
                // TopCenter.
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 +
                        _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : (((Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 -
                                _partStackPanel.ActualWidth < 0)
                                ? 0
                                : Canvas.GetLeft(_rectangleTopLeft) + _ellipse.Width / 2 -
                                  _partStackPanel.ActualWidth / 2));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                // The same left-side, mid-height placement as MiddleCenter in this table.
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleTopLeft) - (_partStackPanel.ActualWidth));

                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) + (_ellipse.Height / 2) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) + (_ellipse.Height / 2) -
                              (_partStackPanel.ActualHeight / 2));
                    break;
                // Below the bottom-left corner, centered on that handle.
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleBottomLeft) - (_partStackPanel.ActualWidth / 2));

                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                // Above the top-left corner, the same placement that the unrotated table gives
                // TopLeft.
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
            }
        }

        private void MarkerLabelPlacementRotationAngle180(ContentAlignment labelAlignment)
        {
            // For 180 degrees most alignments move to the opposite side or corner. Top and bottom
            // swap, and left and right swap, while MiddleCenter sits centered below the oval.
            switch (labelAlignment)
            {
                // Centered above the oval.
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 +
                        _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : (((Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 -
                                _partStackPanel.ActualWidth < 0)
                                ? 0
                                : Canvas.GetLeft(_rectangleTopLeft) + _ellipse.Width / 2 -
                                  _partStackPanel.ActualWidth / 2));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                // Above the top-right corner.
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight);
                    break;
                // Above the top-left corner, centered on its handle.
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                // Centered below the oval, the same placement as TopCenter in this table.
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 +
                        _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : (((Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 -
                                _partStackPanel.ActualWidth < 0)
                                ? 0
                                : Canvas.GetLeft(_rectangleBottomLeft) + _ellipse.Width / 2 -
                                  _partStackPanel.ActualWidth / 2));

                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                // Right of the oval at mid height. Unlike the 90-degree and 270-degree tables, the
                // fallback test here uses half the label height, so the label is kept until its
                // centered top would go below 0.
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopRight) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2) <
                        0
                            ? 0
                            : Canvas.GetTop(_rectangleTopRight) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                // Left of the oval at mid height, with the same half-height test as MiddleLeft
                // above.
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                // Centered below the oval.
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 +
                        _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : (((Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 -
                                _partStackPanel.ActualWidth < 0)
                                ? 0
                                : Canvas.GetLeft(_rectangleBottomLeft) + _ellipse.Width / 2 -
                                  _partStackPanel.ActualWidth / 2));
                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                // Below and to the right of the bottom-right corner.
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomRight));
                    break;
                // Below the bottom-left corner, centered on its handle.
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomLeft));
                    break;
            }
        }

        private void MarkerLabelPlacementRotationAngle270(ContentAlignment labelAlignment)
        {
            // For 270 degrees each alignment again uses a different anchor than in the unrotated
            // table. For example, BottomCenter sits on the left side at mid height and TopRight
            // sits at the bottom-right corner.
            switch (labelAlignment)
            {
                // Left of the oval at mid height.
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) + _ellipse.Height / 2 - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                // Above the top-left corner, centered on its handle.
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                // Below the bottom-left corner, centered on its handle.
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0
                            ? 0
                            : Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                // Right of the oval at mid height, the same placement as TopCenter in this table.
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopRight) + _ellipse.Height / 2 - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopRight) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                // Centered above the oval.
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 +
                        _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : (((Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2 -
                                _partStackPanel.ActualWidth < 0)
                                ? 0
                                : Canvas.GetLeft(_rectangleTopLeft) + _ellipse.Width / 2 -
                                  _partStackPanel.ActualWidth / 2));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                // Centered below the oval.
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel,
                        (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 +
                        _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : (((Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2 -
                                _partStackPanel.ActualWidth < 0)
                                ? 0
                                : Canvas.GetLeft(_rectangleBottomLeft) + _ellipse.Width / 2 -
                                  _partStackPanel.ActualWidth / 2));
                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopRight) + _ellipse.Height / 2 - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopRight) + _ellipse.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                // Above the top-right corner.
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel,
                        (Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight) < 0
                            ? 0
                            : Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight);
                    break;
                // At the bottom-right corner, clamped to the right and bottom edges.
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel,
                        Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth
                            ? _markerCanvasWidth - _partStackPanel.ActualWidth
                            : Canvas.GetLeft(_rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel,
                        Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight
                            ? _markerCanvasHeight - _partStackPanel.ActualHeight
                            : Canvas.GetTop(_rectangleBottomRight));
                    break;
            }
        }

        /// <summary>
        /// Starts drawing a new oval. Once a valid start point exists the canvas captures the
        /// mouse, so moves and the release still arrive when the pointer leaves it.
        /// </summary>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;
            if (canvasControl == null) return;

            if (canvasControl.ImageSource != null)
            {
                // The pointer position is rounded to whole pixels before conversion. The returned
                // image point is treated as a fraction of the canvas: it is stored in relative
                // locations and multiplied by Width and Height to get canvas pixels.
                var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(canvasControl).X),
                    Convert.ToInt32(e.GetPosition(canvasControl).Y));
                PointF imagePoint = canvasControl.ImageSource.GetImagePointFromMousePoint(origin,
                    new System.Drawing.Rectangle(0, 0, (int)canvasControl.Width, (int)canvasControl.Height));

                // The new marker starts as a zero-size rectangle at the press point. It is created
                // only for radiometric images, and for any other source _ellipseMarker is cleared.
                if (canvasControl.ImageSource is IRadiometric)
                    _ellipseMarker = new MarkerEllipse(
                        ((IRadiometric)canvasControl.ImageSource).AccurateRange,
                        ((IRadiometric)canvasControl.ImageSource).ApproximateRange,
                        ((IRadiometric)canvasControl.ImageSource).CalculationsRange,
                        TemperatureUnit.Celcius, new RectangleF(imagePoint, new SizeF(0, 0)),
                        new RectangleF(imagePoint, new SizeF(0, 0)));
                else
                    _ellipseMarker = null;

                // Cast to UI elements' size so there should be no difference.
                double imagePointX = imagePoint.X * canvasControl.Width;
                // In WPF, Width stays NaN until it is set, so an unsized canvas also makes these
                // products NaN and ends the press at the check below. _ellipseMarker has already
                // been replaced by then.
                double imagePointY = imagePoint.Y * canvasControl.Height;

                // In this moment image can be also null if the plugin is right activated and image has been initialized.
                if (double.IsNaN(imagePointX) || double.IsNaN(imagePointY))
                {
                    return;
                }

                // The start point is stored only after the NaN check, so an invalid press leaves
                // the previous start point unchanged.
                _startPoint = new Point(imagePointX, imagePointY);

                // The outline is reset to zero size so a previous draw does not flash before the
                // first move.
                ShapeOverlay.Width = 0;
                ShapeOverlay.Height = 0;

                // The outline is shown only when this control has no view model, which is design
                // mode. With a view model the overlay is still sized and positioned but not added.
                if (GetDataContext() == null)
                {
                    if (!canvasControl.OverlayCanvas.Children.Contains(ShapeOverlay))
                        canvasControl.OverlayCanvas.Children.Add(ShapeOverlay);
                }

                Canvas.SetLeft(ShapeOverlay, imagePointX);
                Canvas.SetTop(ShapeOverlay, imagePointY);

                canvasControl.CaptureMouse();

                // Move and release handlers are attached only after a valid start point exists.
                // They are detached again in MarkerCanvas_MouseLeftButtonUp, and before attaching
                // in case a release outside the canvas left them attached.
                canvasControl.MouseMove -= MarkerCanvas_MouseMove;
                canvasControl.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
                canvasControl.MouseMove += MarkerCanvas_MouseMove;
                canvasControl.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Handles two kinds of drag with one method: the design-mode outline and, when a view
        /// model exists, moving the whole marker by the grab offset.
        /// </summary>
        private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;

            if (canvasControl?.ImageSource != null)
            {
                var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(canvasControl).X),
                    Convert.ToInt32(e.GetPosition(canvasControl).Y));
                var origin2 = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(_ellipse).X),
                    Convert.ToInt32(e.GetPosition(_ellipse).Y));

                // Near an edge the capture is released but the handlers stay attached. The margin
                // is half the oval's size: with ActualWidth 640 and an oval 100 wide, x above 590
                // releases. Double.Equals treats NaN as equal to NaN, so an oval that has not been
                // sized yet gives a margin of 0.
                if (origin.X > canvasControl.ActualWidth -
                    (!_ellipse.Width.Equals(Double.NaN) ? (_ellipse.Width / 2) : 0) ||
                    origin.X <= 0 ||
                    origin.Y > canvasControl.ActualHeight -
                    (!_ellipse.Height.Equals(Double.NaN) ? (_ellipse.Height / 2) : 0) ||
                    origin.Y <= 0)
                {
                    canvasControl.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = canvasControl.ImageSource.GetImagePointFromMousePoint(origin,
                        new System.Drawing.Rectangle(0, 0, (int)canvasControl.Width, (int)canvasControl.Height));

                    // Cast to UI elements' size so there should be no difference.
                    double imagePointX = imagePoint.X * canvasControl.Width;
                    double imagePointY = imagePoint.Y * canvasControl.Height;

                    // In this moment image can be also null if the plugin is right activated and image has been initialized.
                    if (double.IsNaN(imagePointX) || double.IsNaN(imagePointY))
                    {
                        return;
                    }

                    // Min and Max make the outline correct whichever way the pointer goes. For
                    // start (200,150) and pointer (120,180), the result is x 120, y 150, width 80
                    // and height 30.
                    double x = Math.Min(imagePointX, _startPoint.X);
                    double y = Math.Min(imagePointY, _startPoint.Y);
                    double width = Math.Max(imagePointX, _startPoint.X) - x;
                    double height = Math.Max(imagePointY, _startPoint.Y) - y;

                    ShapeOverlay.Width = width;
                    ShapeOverlay.Height = height;
                    Canvas.SetLeft(ShapeOverlay, x);
                    Canvas.SetTop(ShapeOverlay, y);

                    MarkerViewModel markerViewModel = GetDataContext();

                    if (markerViewModel != null)
                    {
                        // During a corner drag this handler does nothing to the marker. The corner
                        // handler does the resize instead.
                        if (!_movingCornerRectangle)
                        {
                            if (_movingFirstTime)
                            {
                                _movingFirstTime = false;
                            }

                            var position = markerViewModel.Marker.Location;

                            // The new origin is the pointer minus the grab offset. With X 0.40
                            // pressed at 0.45, the offset is 0.05, so moving to 0.60 gives X 0.55.
                            position.LocationRel.X = imagePoint.X - _dragOffsetPoint.X;
                            position.LocationRel.Y = imagePoint.Y - _dragOffsetPoint.Y;
                            markerViewModel.ModifyLocation(position);
                            // Redraws from the location just written, which also re-places the
                            // label.
                            PaintMarker();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes both a design-mode draw and a move or resize. It detaches every drag handler
        /// this class attaches and clears the corner flag.
        /// </summary>
        private void MarkerCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;
            if (canvasControl == null) return;

            canvasControl.ReleaseMouseCapture();

            var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(canvasControl).X),
                Convert.ToInt32(e.GetPosition(canvasControl).Y));

            PointF imagePoint = canvasControl.ImageSource.GetImagePointFromMousePoint(origin,
                new System.Drawing.Rectangle(0, 0, (int)canvasControl.Width, (int)canvasControl.Height));

            if (_ellipseMarker != null)
            {
                // The rectangle runs from the press point to the release point, with LocationAbs
                // kept. Pressing at (0.2,0.3) and releasing at (0.5,0.6) gives size 0.3 by 0.3.
                // Releasing up or to the left gives a negative size, which the drawing code turns
                // into a normal box with Abs, Min and Max.
                _ellipseMarker.Location = new IsiImageLocation(
                    new RectangleF(_ellipseMarker.Location.LocationRel.Left, _ellipseMarker.Location.LocationRel.Top,
                        imagePoint.X - _ellipseMarker.Location.LocationRel.Left,
                        imagePoint.Y - _ellipseMarker.Location.LocationRel.Top),
                    _ellipseMarker.Location.LocationAbs);

                MarkerViewModel markerViewModel = GetDataContext();

                // while adding new marker in design mode, need to send event to apply it for all images.
                if (markerViewModel == null)
                {
                    // The sender is the canvas. The event receives only the relative and absolute
                    // location, not the MarkerEllipse itself.
                    MarkerAdded?.Invoke(sender, _ellipseMarker.Location);
                    canvasControl.OverlayCanvas.Children.Remove(ShapeOverlay);
                }
            }
            else if (GetDataContext() == null)
            {
                // No marker is made on a non-radiometric image, but the outline still goes.
                canvasControl.OverlayCanvas.Children.Remove(ShapeOverlay);
            }

            // Unsubscribing from events.
            canvasControl.MouseMove -= MarkerCanvas_MouseMove;
            // The corner handlers are removed together, since only one of them was attached for
            // the drag now ending.
            canvasControl.MouseMove -= MarkerCanvas_MouseMoveRectangleTopLeft;
            canvasControl.MouseMove -= MarkerCanvas_MouseMoveRectangleTopRight;
            canvasControl.MouseMove -= MarkerCanvas_MouseMoveRectangleBottomLeft;
            canvasControl.MouseMove -= MarkerCanvas_MouseMoveRectangleBottomRight;
            canvasControl.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;

            // Cleared last so a later body drag can move the marker again.
            _movingCornerRectangle = false;
        }

        /// <summary>
        /// Converts the bound marker's relative rectangle to whole canvas pixels. For example, rel
        /// (0.25,0.5,0.1,0.2) on a 640 by 480 parent gives left 160, right 224, top 240 and bottom
        /// 336, so the result is Rectangle(160,240,64,96).
        /// </summary>
        private System.Drawing.Rectangle GetDrawLocation()
        {
            var ellipseViewModel = GetDataContext();

            ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker ellipseMarker =
                (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)ellipseViewModel.Marker;

            var imageLocation = ellipseMarker.Location;

            // These stored sizes are the only source of the clamp bounds used by label placement
            // and corner dragging.
            _markerCanvasHeight = ellipseMarker.ParentHeight;
            _markerCanvasWidth = ellipseMarker.ParentWidth;

            var left = imageLocation.LocationRel.Left * (float)ellipseMarker.ParentWidth;
            var right = imageLocation.LocationRel.Right * (float)ellipseMarker.ParentWidth;
            var top = imageLocation.LocationRel.Top * (float)ellipseMarker.ParentHeight;
            var bottom = imageLocation.LocationRel.Bottom * (float)ellipseMarker.ParentHeight;
            // The int casts truncate toward zero, so fractional pixels are dropped. The width and
            // height become negative when the relative size is negative.
            var widthPixels = (int)left;
            var heightPixels = (int)top;
            var widthPixels2 = (int)(right - left);
            var heightPixels2 = (int)(bottom - top);

            return new System.Drawing.Rectangle(widthPixels, heightPixels, widthPixels2, heightPixels2);
        }

        private void ParentEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Presses are ignored unless selection mode is on. When it is on, the press marks this
            // control selected and records the grab offset before the move handlers are attached.
            if (IsSelecting)
            {
                EllipseMarkerControl ellipseControl = (EllipseMarkerControl)(sender);
                ellipseControl.IsSelected = true;

                MarkerViewModel markerViewModel = GetDataContext();
                var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(MarkerCanvas).X),
                    Convert.ToInt32(e.GetPosition(MarkerCanvas).Y));
                PointF imagePoint = MarkerCanvas.ImageSource.GetImagePointFromMousePoint(origin,
                    new System.Drawing.Rectangle(0, 0, (int)MarkerCanvas.Width, (int)MarkerCanvas.Height));

                // The offset is measured from LocationRel.X and Y, so MarkerCanvas_MouseMove can
                // subtract it to keep the grab point fixed.
                _dragOffsetPoint = new PointF(imagePoint.X - markerViewModel.Marker.Location.LocationRel.X,
                    imagePoint.Y - markerViewModel.Marker.Location.LocationRel.Y);

                // No capture is taken here, so moves are received only while the pointer is over
                // MarkerCanvas.
                MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            }
        }

        private void EllipseMarkerControl_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Set first so that a move reaching MarkerCanvas_MouseMove does not also move the
            // whole marker.
            _movingCornerRectangle = true;
            Rectangle rectangle = (Rectangle)sender;

            var ellipseViewModel = GetDataContext();
            ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker ellipseMarker =
                (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)ellipseViewModel.Marker;

            // _ellipseMarker gets a copy of the current location for radiometric images. For other
            // images it keeps its previous value.
            if (MarkerCanvas.ImageSource is IRadiometric)
                _ellipseMarker = new MarkerEllipse(
                    ((IRadiometric)MarkerCanvas.ImageSource).AccurateRange,
                    ((IRadiometric)MarkerCanvas.ImageSource).ApproximateRange,
                    ((IRadiometric)MarkerCanvas.ImageSource).CalculationsRange,
                    TemperatureUnit.Celcius, ellipseMarker.Location.LocationAbs, ellipseMarker.Location.LocationRel);

            // Only the four part names are matched. A rectangle with any other name attaches no
            // move handler, but the release handler is still set up.
            switch (rectangle.Name)
            {
                case "PART_RectangleTopLeft":
                    MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleTopLeft;
                    break;
                case "PART_RectangleTopRight":
                    MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleTopRight;
                    break;
                case "PART_RectangleBottomLeft":
                    MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleBottomLeft;
                    break;
                case "PART_RectangleBottomRight":
                    MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleBottomRight;
                    break;
            }
            // The handler is removed before it is added so a single handle press leaves one
            // subscription.
            MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;

            // Marking the press handled keeps it from reaching the control's body handler, so a
            // whole-marker drag does not start as well.
            e.Handled = true;
        }

        /// <summary>
        /// Moves the top-left corner while the bottom-right corner stays fixed. Nothing happens
        /// unless the view model is selected.
        /// </summary>
        private void MarkerCanvas_MouseMoveRectangleTopLeft(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;
            if (canvasControl != null && canvasControl.ImageSource != null)
            {
                var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(canvasControl).X),
                    Convert.ToInt32(e.GetPosition(canvasControl).Y));
                // The bounds come from the stored parent size minus half the handle's size. A
                // pointer outside them releases capture and changes nothing.
                if (origin.X > _markerCanvasWidth - _rectangleTopLeft.Width / 2 || origin.X <= 0 ||
                    origin.Y > _markerCanvasHeight - _rectangleTopLeft.Height / 2 || origin.Y <= 0)
                {
                    canvasControl.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = canvasControl.ImageSource.GetImagePointFromMousePoint(origin,
                        new System.Drawing.Rectangle(0, 0, (int)canvasControl.Width, (int)canvasControl.Height));

                    MarkerViewModel markerViewModel = GetDataContext();


                    if (markerViewModel != null)
                    {
                        if (markerViewModel.IsSelected)
                        {
                            var markerEllipse =
                                (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)markerViewModel
                                    .Marker;
                            var position = markerEllipse.Location;

                            // The size must be computed from the old X and Y before they are
                            // overwritten. For X 0.2 and width 0.3 (right edge 0.5), dragging to
                            // 0.25 gives width 0.25, and the right edge stays at 0.5.
                            position.LocationRel.Size = new SizeF(
                                position.LocationRel.Width + position.LocationRel.X - imagePoint.X,
                                position.LocationRel.Height + position.LocationRel.Y - imagePoint.Y);
                            position.LocationRel.X = imagePoint.X;
                            position.LocationRel.Y = imagePoint.Y;
                            markerViewModel.ModifyLocation(position);
                            PaintMarker();

                            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the top-right corner. The width follows the pointer from the fixed left edge, and
        /// the height keeps the bottom edge fixed.
        /// </summary>
        private void MarkerCanvas_MouseMoveRectangleTopRight(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;
            if (canvasControl != null && canvasControl.ImageSource != null)
            {
                var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(canvasControl).X),
                    Convert.ToInt32(e.GetPosition(canvasControl).Y));
                if (origin.X > _markerCanvasWidth - _rectangleTopRight.Width / 2 || origin.X <= 0 ||
                    origin.Y > _markerCanvasHeight - _rectangleTopRight.Height / 2 || origin.Y <= 0)
                {
                    canvasControl.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = canvasControl.ImageSource.GetImagePointFromMousePoint(origin,
                        new System.Drawing.Rectangle(0, 0, (int)canvasControl.Width, (int)canvasControl.Height));

                    MarkerViewModel markerViewModel = GetDataContext();

                    if (markerViewModel != null)
                    {
                        if (markerViewModel.IsSelected)
                        {
                            ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker markerEllipse =
                                (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)markerViewModel
                                    .Marker;
                            var position = markerEllipse.Location;
                            // The size is computed before Y changes. X is not written, so the left
                            // edge stays where it was.
                            position.LocationRel.Size = new SizeF(imagePoint.X - position.LocationRel.Left,
                                position.LocationRel.Height + position.LocationRel.Y - imagePoint.Y);
                            position.LocationRel.Y = imagePoint.Y;
                            markerViewModel.ModifyLocation(position);
                            PaintMarker();
                            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the bottom-left corner. The width keeps the right edge fixed, and the height
        /// follows the pointer from the fixed top edge.
        /// </summary>
        private void MarkerCanvas_MouseMoveRectangleBottomLeft(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;
            if (canvasControl != null && canvasControl.ImageSource != null)
            {
                var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(canvasControl).X),
                    Convert.ToInt32(e.GetPosition(canvasControl).Y));
                if (origin.X > _markerCanvasWidth - _rectangleBottomLeft.Width / 2 || origin.X <= 0 ||
                    origin.Y > _markerCanvasHeight - _rectangleBottomLeft.Height / 2 || origin.Y <= 0)
                {
                    canvasControl.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = canvasControl.ImageSource.GetImagePointFromMousePoint(origin,
                        new System.Drawing.Rectangle(0, 0, (int)canvasControl.Width, (int)canvasControl.Height));

                    MarkerViewModel markerViewModel = GetDataContext();

                    if (markerViewModel != null)
                    {
                        if (markerViewModel.IsSelected)
                        {
                            ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker markerEllipse =
                                (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)markerViewModel
                                    .Marker;
                            var position = markerEllipse.Location;
                            // The width uses the old X before X is overwritten. Y is not written,
                            // so the top edge stays fixed.
                            position.LocationRel.Size = new SizeF(
                                position.LocationRel.Width + position.LocationRel.X - imagePoint.X,
                                imagePoint.Y - position.LocationRel.Top);
                            position.LocationRel.X = imagePoint.X;
                            markerViewModel.ModifyLocation(position);
                            PaintMarker();
                            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the bottom-right corner. The origin stays fixed and the pointer sets the opposite
        /// corner.
        /// </summary>
        private void MarkerCanvas_MouseMoveRectangleBottomRight(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;
            if (canvasControl != null && canvasControl.ImageSource != null)
            {
                var origin = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(canvasControl).X),
                    Convert.ToInt32(e.GetPosition(canvasControl).Y));
                if (origin.X > _markerCanvasWidth - _rectangleBottomRight.Width / 2 || origin.X <= 0 ||
                    origin.Y > _markerCanvasHeight - _rectangleBottomRight.Height / 2 || origin.Y <= 0)
                {
                    canvasControl.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = canvasControl.ImageSource.GetImagePointFromMousePoint(origin,
                        new System.Drawing.Rectangle(0, 0, (int)canvasControl.Width, (int)canvasControl.Height));

                    MarkerViewModel markerViewModel = GetDataContext();

                    if (markerViewModel != null)
                    {
                        if (markerViewModel.IsSelected)
                        {
                            ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker markerEllipse =
                                (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)markerViewModel
                                    .Marker;
                            var position = markerEllipse.Location;
                            // Dragging past the left or top edge gives a negative size, which
                            // PaintMarker draws as a normal box using Abs, Min and Max.
                            position.LocationRel.Size = new SizeF(imagePoint.X - position.LocationRel.Left,
                                imagePoint.Y - position.LocationRel.Top);
                            markerViewModel.ModifyLocation(position);
                            PaintMarker();
                            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the oval, the handles and then the label from the current model location. The
        /// label comes last because its placement reads the handle positions set here.
        /// </summary>
        private void PaintMarker()
        {
            var _rect = GetDrawLocation();
            // Unlike OnApplyTemplate, the oval takes the full absolute pixel size without
            // subtracting 1.
            _ellipse.Width = Math.Abs(_rect.Size.Width);
            _ellipse.Height = Math.Abs(_rect.Size.Height);
            _ellipse.Fill = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            Canvas.SetLeft(_ellipse, Math.Min(_rect.Left, _rect.Right));
            Canvas.SetTop(_ellipse, Math.Min(_rect.Top, _rect.Bottom));
            Canvas.SetLeft(_rectangleTopLeft, Math.Min(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleTopLeft, Math.Min(_rect.Top, _rect.Bottom) - 2);
            Canvas.SetLeft(_rectangleBottomRight, Math.Max(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleBottomRight, Math.Max(_rect.Top, _rect.Bottom) - 2);
            Canvas.SetLeft(_rectangleTopRight, Math.Max(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleTopRight, Math.Min(_rect.Top, _rect.Bottom) - 2);
            Canvas.SetLeft(_rectangleBottomLeft, Math.Min(_rect.Left, _rect.Right) - 2);
            Canvas.SetTop(_rectangleBottomLeft, Math.Max(_rect.Top, _rect.Bottom) - 2);

            var markerViewModel = GetDataContext();

            if (markerViewModel != null)
            {
                ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker position =
                    (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.EllipseMarker)markerViewModel.Marker;

                MarkerLabelPlacement(position.MarkerLabelAlignment, position.RotationAngle);
            }
        }

        /// <summary>
        /// A double click removes only the whole-marker move handler. The release handler stays
        /// attached until the button is released.
        /// </summary>
        private void MarkerCanvas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl canvasControl = (MarkerCanvasControl)sender;
            canvasControl.MouseMove -= MarkerCanvas_MouseMove;
        }
        #endregion
    }
}
