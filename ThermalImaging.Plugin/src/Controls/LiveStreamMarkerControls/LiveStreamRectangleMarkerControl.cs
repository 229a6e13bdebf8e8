/*
 * Draws, moves, resizes and displays a rectangular marker on a marker canvas. BeginAddingMarker
 * hooks the canvas press; the press, move and release handlers then draw a white overlay that
 * follows the mouse, and on release, when the control has no view model, raise the shared static
 * MarkerAdded event with the top-left and bottom-right points. Once templated, the control places
 * a rectangle and four corner thumbs from the marker's upper-left and lower-right pixels. When the
 * view model allows changes, dragging the body or a thumb updates the layout and pushes the corner
 * points back through Modify; otherwise the marker's BoundsChanged event redraws it. The thumbs'
 * canvas positions are the shared state that the drag, move and completion handlers read and
 * write.
 */
using ThermalImaging.Plugin.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ThermalImaging.Plugin.Controls;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using RectangleMarker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.RectangleMarker;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using System.Windows.Media;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ThermalImaging.Plugin.Controls.LiveStreamMarkerControls
{
    [TemplatePart(Name = "PART_Rectangle", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbTopLeft", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbBottomRight", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbTopRight", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbBottomLeft", Type = typeof(Thumb))]
    public class LiveStreamRectangleMarkerControl : LiveStreamMarkerControl
    {
        /// <summary>
        /// Static, so every instance raises to the same subscribers; OnMarkerAdded passes the
        /// sender canvas and the two corner points.
        /// </summary>
        public static event MarkerAddedEventHandler MarkerAdded;
        static LiveStreamRectangleMarkerControl()
        {
            // Makes the control look up its default style by its own type rather than the base
            // type's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LiveStreamRectangleMarkerControl), new FrameworkPropertyMetadata(typeof(LiveStreamRectangleMarkerControl)));
        }
        /// <summary>
        /// Arms the canvas for drawing a new marker; the press handler then hooks move and release,
        /// and the release handler calls EndAddingMarker, so one press-drag-release adds at most
        /// one marker.
        /// </summary>
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Cross;

            // Mouse Events
            markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
        }

        /// <summary>
        /// Undoes BeginAddingMarker; removing a delegate that was never added leaves the event
        /// unchanged, so an extra call is harmless.
        /// </summary>
        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Arrow;

            // Mouse Events
            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no rectangle part the method stops here, leaving the control
            // unpositioned and without handlers.
            this._partRectangle = GetTemplateChild("PART_Rectangle") as Rectangle;
            if (this._partRectangle == null)
                return;

            this._partThumbTopLeft = GetTemplateChild("PART_ThumbTopLeft") as Thumb;
            this._partThumbBottomRight = GetTemplateChild("PART_ThumbBottomRight") as Thumb;
            this._partThumbTopRight = GetTemplateChild("PART_ThumbTopRight") as Thumb;
            this._partThumbBottomLeft = GetTemplateChild("PART_ThumbBottomLeft") as Thumb;
            // All four thumbs are required, because the drag and move code writes to each of them
            // without null checks.
            if (this._partThumbTopLeft == null || this._partThumbBottomRight == null || this._partThumbTopRight == null || this._partThumbBottomLeft == null)
                return;


            // Set visual properties
            MarkerViewModel vm = GetDataContext();
            // A null view model or a marker of another type makes this throw.
            RectangleMarker marker = (RectangleMarker)vm.Marker;
            Canvas.SetLeft(_partRectangle, marker.UpperLeftPixel.X);
            Canvas.SetTop(_partRectangle, marker.UpperLeftPixel.Y);
            // Width and height are absolute corner differences, e.g. corners (10,20) and (110,70)
            // give 100 by 50.
            _partRectangle.Width = Math.Abs(marker.LowerRightPixel.X - marker.UpperLeftPixel.X);
            _partRectangle.Height = Math.Abs(marker.LowerRightPixel.Y - marker.UpperLeftPixel.Y);

            Canvas.SetLeft(_partThumbTopLeft, marker.UpperLeftPixel.X);
            Canvas.SetTop(_partThumbTopLeft, marker.UpperLeftPixel.Y);
            Canvas.SetLeft(_partThumbBottomRight, marker.LowerRightPixel.X);
            Canvas.SetTop(_partThumbBottomRight, marker.LowerRightPixel.Y);

            // The other two corners mix coordinates: top-right takes the lower-right X with the
            // upper-left Y, bottom-left the reverse.
            Canvas.SetLeft(_partThumbTopRight, marker.LowerRightPixel.X);
            Canvas.SetTop(_partThumbTopRight, marker.UpperLeftPixel.Y);
            Canvas.SetLeft(_partThumbBottomLeft, marker.UpperLeftPixel.X);
            Canvas.SetTop(_partThumbBottomLeft, marker.LowerRightPixel.Y);

            // Editable markers get drag and move handlers; read-only ones instead follow bounds
            // pushed from the model.
            if (vm.CanModify)
            {
                // Thumb events
                _partThumbTopLeft.DragDelta += Thumb_DragDelta;
                _partThumbBottomRight.DragDelta += Thumb_DragDelta;
                _partThumbTopRight.DragDelta += Thumb_DragDelta;
                _partThumbBottomLeft.DragDelta += Thumb_DragDelta;
                // DragCompleted writes the result to the view model once per drag, while DragDelta
                // only changes layout.
                _partThumbTopLeft.DragCompleted += Thumb_DragCompleted;
                _partThumbBottomRight.DragCompleted += Thumb_DragCompleted;
                _partThumbTopRight.DragCompleted += Thumb_DragCompleted;
                _partThumbBottomLeft.DragCompleted += Thumb_DragCompleted;

                // Rectangle move events
                _partRectangle.MouseLeftButtonDown += PartRectangle_MouseLeftButtonDown;
                _partRectangle.MouseMove += PartRectangle_MouseMove;
                _partRectangle.MouseLeftButtonUp += PartRectangle_MouseLeftButtonUp;
            }
            else
            {
                // Readonly
                marker.BoundsChanged += RectangleMarker_BoundsChanged;
            }

            // Lets a press on the control select it; see
            // RectangleMarkerControl_OnMouseLeftButtonDown.
            this.AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(RectangleMarkerControl_OnMouseLeftButtonDown));
        }

        /// <summary>
        /// Set while the body is pressed; PartRectangle_MouseMove ignores moves while it is false.
        /// </summary>
        bool _isDragging;
        /// <summary>
        /// Press position on MarkerCanvas and the rectangle's top-left at that moment; their
        /// difference is the grab offset kept while moving.
        /// </summary>
        Point _pointOfClick;
        Point _pointTopLeft;

        private Rectangle _partRectangle;
        private Thumb _partThumbTopLeft;
        private Thumb _partThumbBottomRight;
        private Thumb _partThumbTopRight;
        private Thumb _partThumbBottomLeft;

        /// <summary>
        /// Canvas point where drawing began; the overlay spans from here to the current mouse
        /// position.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// One overlay instance reused for every drawing gesture; it is added to the overlay canvas
        /// on press and removed on release.
        /// </summary>
        private Rectangle _shapeOverlay = new Rectangle { StrokeThickness = 2 };

        protected static void OnMarkerAdded(object sender, params Point[] points)
        {
            // With no subscribers the call is skipped rather than throwing.
            if (MarkerAdded != null)
            {
                MarkerAdded.Invoke(sender, points);
            }
        }

        #region Tool events
        private void MarkerCanvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // Capture keeps move and release events coming to the canvas if the pointer leaves it,
            // so the release handler still runs.
            markerCanvas.CaptureMouse();

            // Get X,Y start position and set userControl initial position
            Point position = e.GetPosition(markerCanvas);
            _startPoint = position;
            // The overlay starts as a zero-size box at the press point and grows in
            // MarkerCanvas_MouseMove.
            _shapeOverlay.Width = 0;
            _shapeOverlay.Height = 0;
            Canvas.SetLeft(_shapeOverlay, position.X);
            Canvas.SetTop(_shapeOverlay, position.Y);
            _shapeOverlay.Visibility = Visibility.Visible;
            _shapeOverlay.Stroke = new SolidColorBrush(Colors.White);
            markerCanvas.OverlayCanvas.Children.Add(_shapeOverlay);

            // Connect mouse event handlers while selecting
            markerCanvas.MouseMove += MarkerCanvas_MouseMove;
            markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
        }

        private void MarkerCanvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            Point position = e.GetPosition(markerCanvas);
            MarkerViewModel vm = GetDataContext();

            // Handle GrowingRectangle
            double startWipX = position.X < _startPoint.X ? position.X : _startPoint.X;
            // The left edge is the smaller X of start and mouse, clamped at 0, so dragging up or
            // left works without leaving the canvas; top is found the same way.
            startWipX = Math.Max(startWipX, 0);

            double startWipY = position.Y < _startPoint.Y ? position.Y : _startPoint.Y;
            startWipY = Math.Max(startWipY, 0);

            // Width runs from the start to the clamped left edge when dragging left, else to the
            // mouse. E.g. start (100,50), mouse (40,80): left 40, top 50, width 60, height 30;
            // mouse X -20 clamps left to 0 and width to 100.
            double width = position.X < _startPoint.X ? Math.Abs(_startPoint.X - startWipX) : Math.Abs(_startPoint.X - position.X);
            // Capped so the right edge stays within the canvas's actual width; height below is
            // capped the same way.
            width = Math.Min(width, markerCanvas.ActualWidth - startWipX);

            double height = position.Y < _startPoint.Y ? Math.Abs(_startPoint.Y - startWipY) : Math.Abs(_startPoint.Y - position.Y);
            height = Math.Min(height, markerCanvas.ActualHeight - startWipY);

            Canvas.SetLeft(_shapeOverlay, startWipX);
            Canvas.SetTop(_shapeOverlay, startWipY);
            _shapeOverlay.Width = width;
            _shapeOverlay.Height = height;

            // Handle editing individual marker
            if (vm != null)
            {
                // Adjust Position
                double left = position.X - (_pointOfClick.X - _pointTopLeft.X);
                // With a view model, the existing rectangle also follows the pointer using the
                // grab offset; clamping and thumb placement match PartRectangle_MouseMove, and the
                // view model is updated on every move rather than only on release.
                double top = position.Y - (_pointOfClick.Y - _pointTopLeft.Y);

                left = Math.Max(0, left);
                left = Math.Min(markerCanvas.ActualWidth - _partRectangle.ActualWidth, left);
                top = Math.Max(0, top);
                top = Math.Min(markerCanvas.ActualHeight - _partRectangle.ActualHeight, top);

                // Move Rectangle and thumbs
                Canvas.SetLeft(_partRectangle, left);
                Canvas.SetTop(_partRectangle, top);
                Canvas.SetLeft(_partThumbTopLeft, left);
                Canvas.SetTop(_partThumbTopLeft, top);
                Canvas.SetLeft(_partThumbBottomLeft, left);
                Canvas.SetTop(_partThumbBottomLeft, top + _partRectangle.ActualHeight);
                Canvas.SetLeft(_partThumbTopRight, left + _partRectangle.ActualWidth);
                Canvas.SetTop(_partThumbTopRight, top);
                Canvas.SetLeft(_partThumbBottomRight, left + _partRectangle.ActualWidth);
                Canvas.SetTop(_partThumbBottomRight, top + _partRectangle.ActualHeight);

                // Update mode VM
                GetDataContext().Modify(new Point[] { new Point(Canvas.GetLeft(_partThumbTopLeft), Canvas.GetTop(_partThumbTopLeft)), 
                                                      new Point(Canvas.GetLeft(_partThumbBottomRight), Canvas.GetTop(_partThumbBottomRight)) });
            }
        }

        private void MarkerCanvas_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //Get MarkerCanvas and relase Mouse
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            markerCanvas.ReleaseMouseCapture();

            // Only add a marker when no existing marker is being edited
            MarkerViewModel vm = GetDataContext();
            // Only a gesture without a view model creates a marker; a body move started by the
            // selection handler ends here without raising MarkerAdded.
            if (vm == null)
            {
                // Corners come from the overlay's final layout, so they already include the
                // clamping done in MarkerCanvas_MouseMove.
                double left = Canvas.GetLeft(_shapeOverlay);
                double top = Canvas.GetTop(_shapeOverlay);
                Point tl = new Point(left, top);
                Point br = new Point(left + _shapeOverlay.Width, top + _shapeOverlay.Height);

                // Make border invisible until save is completed and "filled" region (not selection) is returned to be displayed.
                _shapeOverlay.Visibility = Visibility.Hidden;
                // Removed so the next press can add the same instance again, since an element can
                // have only one parent panel.
                markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);

                // Add marker
                OnMarkerAdded(sender, new Point[] { tl, br });
            }

            

            // Remove handlers for selecting
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
            markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            // EndAddingMarker also drops the press hook from BeginAddingMarker, so drawing another
            // marker needs another BeginAddingMarker call.
            this.EndAddingMarker(markerCanvas);
            // Enables selection by press in RectangleMarkerControl_OnMouseLeftButtonDown.
            IsSelecting = true;
        }
        #endregion

        #region Rectangle Events
        private void PartRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            // PartRectangle_MouseMove keeps the difference between this press point and the stored
            // top-left constant.
            _pointOfClick = e.GetPosition(MarkerCanvas);
            _pointTopLeft = new Point(Canvas.GetLeft(_partRectangle), Canvas.GetTop(_partRectangle));
            // Capture keeps moves reaching the rectangle when the pointer outruns it.
            _partRectangle.CaptureMouse();
        }

        private void PartRectangle_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // If not draging or button is Up, then return
            if (!_isDragging || e.LeftButton == MouseButtonState.Released)
                return;

            // Get Canvas
            MarkerCanvasControl markerCanvas = MarkerCanvas;
            Point position = e.GetPosition(markerCanvas);

            // Adjust Position
            double left = position.X - (_pointOfClick.X - _pointTopLeft.X);
            // E.g. top-left (20,30) grabbed at (50,40), mouse at (100,100): offset (30,10), so
            // left 70, top 90.
            double top = position.Y - (_pointOfClick.Y - _pointTopLeft.Y);

            // The clamps keep the whole rectangle on the canvas; on a 200-wide canvas with a
            // 150-wide rectangle, left is capped at 50.
            left = Math.Max(0, left);
            left = Math.Min(markerCanvas.ActualWidth - _partRectangle.ActualWidth, left);
            top = Math.Max(0, top);
            top = Math.Min(markerCanvas.ActualHeight - _partRectangle.ActualHeight, top);

            // Move Rectangle and thumbs
            Canvas.SetLeft(_partRectangle, left);
            Canvas.SetTop(_partRectangle, top);
            // Thumbs move with the body, since Thumb_DragDelta and Thumb_DragCompleted read corner
            // positions from them.
            Canvas.SetLeft(_partThumbTopLeft, left);
            Canvas.SetTop(_partThumbTopLeft, top);
            Canvas.SetLeft(_partThumbBottomLeft, left);
            Canvas.SetTop(_partThumbBottomLeft, top + _partRectangle.ActualHeight);
            Canvas.SetLeft(_partThumbTopRight, left + _partRectangle.ActualWidth);
            Canvas.SetTop(_partThumbTopRight, top);
            Canvas.SetLeft(_partThumbBottomRight, left + _partRectangle.ActualWidth);
            Canvas.SetTop(_partThumbBottomRight, top + _partRectangle.ActualHeight);
        }

        private void PartRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isDragging = false;
            // After release, Thumb_DragCompleted sends the moved corners to the view model once;
            // its event arguments are unused, so null is passed.
            _partRectangle.ReleaseMouseCapture();

            // Update marker
            Thumb_DragCompleted(this._partThumbTopLeft, null);
        }

        private void RectangleMarkerControl_OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // IsSelecting is set by MarkerCanvas_MouseLeftButtonUp; while it is true, a press
            // selects this control.
            if (IsSelecting)
            {
                LiveStreamRectangleMarkerControl control = (LiveStreamRectangleMarkerControl)sender;
                control.IsSelected = true;

                if (GetDataContext().CanModify)
                {
                    // Reuses the drawing handlers: with a view model present,
                    // MarkerCanvas_MouseMove moves this rectangle and the release unhooks both
                    // without adding a marker.
                    MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                    MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                }
            }
        }
        #endregion

        #region Marker Events
        /// <summary>
        /// BeginInvoke queues the layout work on the rectangle's dispatcher, so it runs
        /// asynchronously on that thread whichever thread raised the event.
        /// </summary>
        private void RectangleMarker_BoundsChanged(object sender, Point markerPixelIndexUL, Point markerPixelIndexLR)
        {
            // LiveStream or Preview update
            _partRectangle.Dispatcher.BeginInvoke(new Action(() => {
                Canvas.SetLeft(this._partRectangle, markerPixelIndexUL.X);
                Canvas.SetTop(this._partRectangle, markerPixelIndexUL.Y);
                this._partRectangle.Width = Math.Abs(markerPixelIndexLR.X - markerPixelIndexUL.X);
                this._partRectangle.Height = Math.Abs(markerPixelIndexLR.Y - markerPixelIndexUL.Y);

                // Thumbs
                Canvas.SetLeft(_partThumbTopLeft, markerPixelIndexUL.X);
                Canvas.SetTop(_partThumbTopLeft, markerPixelIndexUL.Y);
                Canvas.SetLeft(_partThumbBottomRight, markerPixelIndexLR.X);
                Canvas.SetTop(_partThumbBottomRight, markerPixelIndexLR.Y);
                // Top-right X is rebuilt as upper-left X plus the new width and bottom-left X as
                // lower-right X minus it; with ordered corners these equal LR.X and UL.X.
                Canvas.SetLeft(_partThumbTopRight, markerPixelIndexUL.X + this._partRectangle.Width);
                Canvas.SetTop(_partThumbTopRight, markerPixelIndexUL.Y);
                Canvas.SetLeft(_partThumbBottomLeft, markerPixelIndexLR.X - this._partRectangle.Width);
                Canvas.SetTop(_partThumbBottomLeft, markerPixelIndexLR.Y);
            }));
        }
        #endregion

        #region PART_Thumb Events
        /// <summary>
        /// Smallest width and height, in canvas units, that a thumb drag can leave the rectangle
        /// with.
        /// </summary>
        private const double minBounds = 10;
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = (Thumb)sender;
            // The canvas's actual size is the far limit for any thumb.
            Point markerCanvasEdge = new Point(MarkerCanvas.ActualWidth, MarkerCanvas.ActualHeight);

            // Constrain to Canvas
            double canvasLeft = Canvas.GetLeft(thumb) + e.HorizontalChange;
            double canvasTop = Canvas.GetTop(thumb) + e.VerticalChange;
            // The proposed thumb position is clamped to 0 through the canvas size on each axis
            // before use.
            canvasLeft = Math.Max(0, canvasLeft);
            canvasLeft = Math.Min(canvasLeft, markerCanvasEdge.X);
            canvasTop = Math.Max(0, canvasTop);
            canvasTop = Math.Min(canvasTop, markerCanvasEdge.Y);

            double deltaV = e.VerticalChange;
            double deltaH = e.HorizontalChange;
            double height = 0;
            double width = 0;

            // The case is chosen by the thumb's Name, so template parts must keep these exact
            // names; any other name changes nothing.
            switch (thumb.Name)
            {
                case "PART_ThumbTopLeft":
                    // Opposite edges are read from thumbs that stay put during this drag. E.g.
                    // bottom 200, right 300, top dragged to 195: height 5 is under 10, so height
                    // becomes 10 and top 190.
                    double startHeight = Canvas.GetTop(_partThumbBottomLeft); // Bottom is point where height starts
                    double startWidth = Canvas.GetLeft(_partThumbTopRight); // Right is point where width starts
                    height = startHeight - canvasTop;
                    width = startWidth - canvasLeft;
                    // Adjust Height
                    if (height >= minBounds)
                    {
                        // Thumbs sharing the moved edge follow it so the four corners stay a
                        // rectangle.
                        _partRectangle.Height = height;
                        Canvas.SetTop(thumb, canvasTop);
                        Canvas.SetTop(_partRectangle, canvasTop);
                        Canvas.SetTop(_partThumbTopRight, canvasTop);
                    }
                    else
                    {
                        // Too small: the edge is pinned minBounds from the fixed edge instead of
                        // following the mouse.
                        _partRectangle.Height = minBounds;
                        Canvas.SetTop(thumb, startHeight - minBounds);
                        Canvas.SetTop(_partRectangle, startHeight - minBounds);
                        Canvas.SetTop(_partThumbTopRight, startHeight - minBounds);
                    }

                    // Adjust Width
                    if (width >= minBounds)
                    {
                        _partRectangle.Width = width;
                        Canvas.SetLeft(thumb, canvasLeft);
                        Canvas.SetLeft(_partRectangle, canvasLeft);
                        Canvas.SetLeft(_partThumbBottomLeft, canvasLeft);
                    }
                    else
                    {
                        _partRectangle.Width = minBounds;
                        Canvas.SetLeft(thumb, startWidth - minBounds);
                        Canvas.SetLeft(_partRectangle, startWidth - minBounds);
                        Canvas.SetLeft(_partThumbBottomLeft, startWidth - minBounds);
                    }
                    break;
                case "PART_ThumbBottomRight":
                    // Bottom-right drags leave the rectangle's Canvas.Left/Top untouched, so only
                    // its size and the neighbouring thumbs change.
                    double topRightTop = Canvas.GetTop(_partThumbTopRight); // height end is bottomright height
                    double topRightLeft = Canvas.GetLeft(_partThumbBottomLeft); // End of width is left edge
                    height = canvasTop - topRightTop;
                    width = canvasLeft - topRightLeft;

                    // Adjust Height
                    if (height >= minBounds)
                    {
                        _partRectangle.Height = height;
                        Canvas.SetTop(thumb, canvasTop); // Allow up to canvas edge pixel width
                        Canvas.SetTop(_partThumbBottomLeft, canvasTop);
                    }
                    else
                    {
                        _partRectangle.Height = minBounds;
                        Canvas.SetTop(thumb, topRightTop + minBounds);
                        Canvas.SetTop(_partThumbBottomLeft, topRightTop + minBounds);
                    }

                    // Adjust Width
                    if (width >= minBounds)
                    {
                        _partRectangle.Width = width;
                        Canvas.SetLeft(thumb, canvasLeft); // Allow up to canvas edge pixel width
                        Canvas.SetLeft(_partThumbTopRight, canvasLeft);
                    }
                    else
                    {
                        _partRectangle.Width = minBounds;
                        Canvas.SetLeft(thumb, topRightLeft + minBounds);
                        Canvas.SetLeft(_partThumbTopRight, topRightLeft + minBounds);
                    }
                    break;
                case "PART_ThumbTopRight":
                    // Top-right moves the top and right edges; bottom and left are read from the
                    // bottom-right and top-left thumbs.
                    double botLeftBot = Canvas.GetTop(_partThumbBottomRight);
                    double botLeftLeft = Canvas.GetLeft(_partThumbTopLeft);
                    height = botLeftBot - canvasTop;
                    width = canvasLeft - botLeftLeft;

                    // Adjust Height
                    if (height >= minBounds)
                    {
                        _partRectangle.Height = height;
                        Canvas.SetTop(thumb, canvasTop);
                        Canvas.SetTop(_partThumbTopLeft, canvasTop);
                        Canvas.SetTop(_partRectangle, canvasTop);
                    }
                    else
                    {
                        _partRectangle.Height = minBounds;
                        Canvas.SetTop(thumb, botLeftBot - minBounds);
                        Canvas.SetTop(_partThumbTopLeft, botLeftBot - minBounds);
                        Canvas.SetTop(_partRectangle, botLeftBot - minBounds);
                    }

                    // Adjust Width
                    if (width >= minBounds)
                    {
                        _partRectangle.Width = width;
                        Canvas.SetLeft(thumb, canvasLeft);
                        Canvas.SetLeft(_partThumbBottomRight, canvasLeft);
                    }
                    else
                    {
                        _partRectangle.Width = minBounds;
                        Canvas.SetLeft(thumb, botLeftLeft + minBounds);
                        Canvas.SetLeft(_partThumbBottomRight, botLeftLeft + minBounds);
                    }
                    break;
                case "PART_ThumbBottomLeft":
                    // Bottom-left moves the bottom and left edges; top and right come from the
                    // top-left and bottom-right thumbs.
                    double topRightBot = Canvas.GetTop(_partThumbTopLeft);
                    double topRightRight = Canvas.GetLeft(_partThumbBottomRight);
                    height = canvasTop - topRightBot;
                    width = topRightRight - canvasLeft;

                    // Adjust Height
                    if (height >= minBounds)
                    {
                        _partRectangle.Height = height;
                        Canvas.SetTop(thumb, canvasTop);
                        Canvas.SetTop(_partThumbBottomRight, canvasTop);
                    }
                    else
                    {
                        _partRectangle.Height = minBounds;
                        Canvas.SetTop(thumb, topRightBot + minBounds);
                        Canvas.SetTop(_partThumbBottomRight, topRightBot + minBounds);
                    }

                    // Adjust Width
                    if (width >= minBounds)
                    {
                        _partRectangle.Width = width;
                        Canvas.SetLeft(thumb, canvasLeft);
                        Canvas.SetLeft(_partThumbTopLeft, canvasLeft);
                        Canvas.SetLeft(_partRectangle, canvasLeft);
                    }
                    else
                    {
                        _partRectangle.Width = minBounds;
                        Canvas.SetLeft(thumb, topRightRight - minBounds);
                        Canvas.SetLeft(_partThumbTopLeft, topRightRight - minBounds);
                        Canvas.SetLeft(_partRectangle, topRightRight - minBounds);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends the top-left and bottom-right thumb positions to Modify as the marker's corners;
        /// it runs at the end of thumb drags and body moves.
        /// </summary>
        private void Thumb_DragCompleted(object sender, RoutedEventArgs e)
        {
            GetDataContext().Modify(new Point[] { new Point(Canvas.GetLeft(_partThumbTopLeft), Canvas.GetTop(_partThumbTopLeft)),
                                                  new Point(Canvas.GetLeft(_partThumbBottomRight), Canvas.GetTop(_partThumbBottomRight))});
        }

        #endregion

    }
}
