/*
 * Lets the user draw, select, move and resize an ellipse marker over a marker canvas. Drawing
 * begins with BeginAddingMarker, which hooks the canvas mouse-down; the down, move and up handlers
 * then size a single white overlay ellipse that is shared by every instance. On mouse-up, if the
 * control has no view model, the overlay's corners are raised through the static MarkerAdded
 * event. For an existing marker, the ellipse is positioned from its view model when the template
 * is applied. Its four corner thumbs resize it and dragging its body moves it, and each finished
 * change is written back through the view model's Modify with the top-left and bottom-right thumb
 * positions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Controls.LiveStreamMarkerControls
{
    /// <summary>
    /// Instances are styled from a template and look up these parts by name, so a template must
    /// supply PART_Ellipse and the four corner thumbs for the control to lay itself out and respond
    /// to input.
    /// </summary>
    [TemplatePart(Name = "PART_Elipse", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbTopLeft", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbBottomRight", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbTopRight", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ThumbBottomLeft", Type = typeof(Thumb))]
    public class LiveStreamEllipseMarkerControl : LiveStreamMarkerControl
    {
        #region Private Members
        /// <summary>
        /// For being shape being created in overlay by click-and-drag
        /// </summary>
        private static Ellipse _shapeOverlay = new Ellipse { StrokeThickness = 2 };
        /// <summary>
        /// The visible ellipse, positioned by Canvas.Left and Canvas.Top, so it and the thumbs must
        /// share one Canvas parent.
        /// </summary>
        private Ellipse _partEllipse;
        /// <summary>
        /// The four thumbs always sit on the ellipse's corners, and the resize code reads the
        /// opposite corners back from them as the fixed edges.
        /// </summary>
        private Thumb _partThumbTopLeft;
        private Thumb _partThumbBottomRight;
        private Thumb _partThumbTopRight;
        private Thumb _partThumbBottomLeft;
        /// <summary>
        /// Canvas position of the mouse-down that starts drawing a new marker; the overlay is
        /// normalised against it on every move.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Smallest width and height, in canvas units, that a corner drag may shrink the ellipse
        /// to.
        /// </summary>
        private const double minBounds = 10.0;
        /// <summary>
        /// For case is mouse is capture for moving ellipse inside markercanvascontrol
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Pressed coords
        /// </summary>
        private Point _pointOfClick;
        /// <summary>
        /// The top left corner of ellipse while mouse pressing
        /// </summary>
        private Point _pointTopLeft;
        #endregion

        #region Events
        /// <summary>
        /// Event for creating new marker by mouse
        /// </summary>
        public static event MarkerAddedEventHandler MarkerAdded;
        #endregion

        #region Constructor
        /// <summary>
        /// Points the default style lookup at this type so the themed template for
        /// LiveStreamEllipseMarkerControl is used instead of the base class template.
        /// </summary>
        static LiveStreamEllipseMarkerControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LiveStreamEllipseMarkerControl),
                new FrameworkPropertyMetadata(typeof(LiveStreamEllipseMarkerControl)));
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Puts the canvas into drawing mode. The next left press on it starts a new ellipse, and
        /// EndAddingMarker is called again on release, so each call allows exactly one drawn
        /// marker.
        /// </summary>
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Cross;
            markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
        }
        /// <summary>
        /// Leaves drawing mode. Removing a handler that was never added does nothing, so calling
        /// this twice is harmless.
        /// </summary>
        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Arrow;
            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _partEllipse = GetTemplateChild("PART_Ellipse") as Ellipse;

            // With any part missing, the method returns before positioning anything or attaching
            // handlers, including the selection handler further down.
            if (_partEllipse == null)
                return;

            _partThumbTopLeft = GetTemplateChild("PART_ThumbTopLeft") as Thumb;
            _partThumbBottomRight = GetTemplateChild("PART_ThumbBottomRight") as Thumb;
            _partThumbTopRight = GetTemplateChild("PART_ThumbTopRight") as Thumb;
            _partThumbBottomLeft = GetTemplateChild("PART_ThumbBottomLeft") as Thumb;

            if (_partThumbTopLeft == null ||
                _partThumbBottomRight == null ||
                _partThumbTopRight == null ||
                _partThumbBottomLeft == null)
                return;

            var vm = GetDataContext();
            // The cast throws InvalidCastException if the view model holds a marker of another
            // shape.
            EllipseMarker shape = (EllipseMarker)vm.Marker;
            Canvas.SetLeft(_partEllipse, shape.UpperLeftPixel.X);
            Canvas.SetTop(_partEllipse, shape.UpperLeftPixel.Y);
            // Math.Abs lets the stored corners be in either order for size, e.g. upper-left
            // (40,30) and lower-right (100,70) give a 60 by 40 ellipse, though Left and Top still
            // come from UpperLeftPixel.
            _partEllipse.Width = Math.Abs(shape.LowerRightPixel.X - shape.UpperLeftPixel.X);
            _partEllipse.Height = Math.Abs(shape.LowerRightPixel.Y - shape.UpperLeftPixel.Y);
            Canvas.SetLeft(_partThumbTopLeft, shape.UpperLeftPixel.X);
            Canvas.SetTop(_partThumbTopLeft, shape.UpperLeftPixel.Y);
            // Each thumb takes the X of one corner and the Y of another, so the four thumbs cover
            // every combination of the two stored points.
            Canvas.SetLeft(_partThumbBottomRight, shape.LowerRightPixel.X);
            Canvas.SetTop(_partThumbBottomRight, shape.LowerRightPixel.Y);
            Canvas.SetLeft(_partThumbTopRight, shape.LowerRightPixel.X);
            Canvas.SetTop(_partThumbTopRight, shape.UpperLeftPixel.Y);
            Canvas.SetLeft(_partThumbBottomLeft, shape.UpperLeftPixel.X);
            Canvas.SetTop(_partThumbBottomLeft, shape.LowerRightPixel.Y);

            // Read-only markers keep their thumbs and body inert; they can still be selected.
            if (vm.CanModify)
            {
                _partThumbTopLeft.DragDelta += Thumb_DragDelta;
                _partThumbBottomRight.DragDelta += Thumb_DragDelta;
                _partThumbTopRight.DragDelta += Thumb_DragDelta;
                _partThumbBottomLeft.DragDelta += Thumb_DragDelta;

                _partThumbTopLeft.DragCompleted += Thumb_DragCompleted;
                _partThumbBottomRight.DragCompleted += Thumb_DragCompleted;
                _partThumbTopRight.DragCompleted += Thumb_DragCompleted;
                _partThumbBottomLeft.DragCompleted += Thumb_DragCompleted;

                _partEllipse.MouseLeftButtonDown += PartEllipse_MouseLeftButtonDown;
                _partEllipse.MouseMove += PartEllipse_MouseMove;
                _partEllipse.MouseLeftButtonUp += PartEllipse_MouseLeftButtonUp;
            }

            // AddHandler on the control itself receives presses from any element inside the
            // template, so clicking either the ellipse or a thumb can select the marker.
            AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(EllipseMarkerControl_OnMouseLeftButtonDown));
        }

        /// <summary>
        /// Raises the static event, so one subscriber hears markers drawn by every instance; with
        /// no subscriber the points are dropped.
        /// </summary>
        protected static void OnMarkerAdded(object sender, params Point[] points)
        {
            if (MarkerAdded != null)
            {
                MarkerAdded(sender, points);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Captures the mouse so the move and up events keep arriving when the pointer leaves the
        /// canvas mid-drag.
        /// </summary>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

            // Record the starting point
            markerCanvas.CaptureMouse();
            _startPoint = e.GetPosition(markerCanvas);

            // The overlay is a single static Ellipse, so it is reset to zero size at the press
            // point before being shown again.
            _shapeOverlay.Width = 0;
            _shapeOverlay.Height = 0;
            Canvas.SetLeft(_shapeOverlay, _startPoint.X);
            Canvas.SetTop(_shapeOverlay, _startPoint.Y);
            _shapeOverlay.Visibility = Visibility.Visible;
            _shapeOverlay.Stroke = new SolidColorBrush(System.Windows.Media.Colors.White);
            // The overlay is added here and removed on release; adding it while it is already a
            // child elsewhere would throw, so every press needs a matching release.
            markerCanvas.OverlayCanvas.Children.Add(_shapeOverlay);

            // Move and up are subscribed only for this gesture and removed again in
            // MarkerCanvas_MouseLeftButtonUp.
            markerCanvas.MouseMove += MarkerCanvas_MouseMove;
            markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
        }
        private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            Point pos = e.GetPosition(markerCanvas);
            var vm = GetDataContext();

            // Update the shape
            var x = pos.X < _startPoint.X ? pos.X : _startPoint.X;
            // x and y take the smaller of start and current, so dragging up or left still yields a
            // positive box; e.g. start (100,50) and pointer (60,80) give x 60, y 50, width 40,
            // height 30.
            x = System.Math.Max(x, 0);
            var y = pos.Y < _startPoint.Y ? pos.Y : _startPoint.Y;
            y = System.Math.Max(y, 0);
            var width = pos.X < _startPoint.X ? System.Math.Abs(_startPoint.X - x) : System.Math.Abs(_startPoint.X - pos.X);
            // Width and height are trimmed so the overlay never passes the canvas's right or
            // bottom edge.
            width = System.Math.Min(width, markerCanvas.ActualWidth - x);
            var height = pos.Y < _startPoint.Y ? System.Math.Abs(_startPoint.Y - y) : System.Math.Abs(_startPoint.Y - pos.Y);
            height = System.Math.Min(height, markerCanvas.ActualHeight - y);
            Canvas.SetLeft(_shapeOverlay, x);
            Canvas.SetTop(_shapeOverlay, y);
            _shapeOverlay.Width = width;
            _shapeOverlay.Height = height;

            // When the handler was hooked by selecting an existing modifiable marker, the same
            // move also drags that marker, using the click offset recorded in
            // PartEllipse_MouseLeftButtonDown.
            if (vm != null && vm.CanModify)
            {
                var leftNew = pos.X - (_pointOfClick.X - _pointTopLeft.X);
                var topNew = pos.Y - (_pointOfClick.Y - _pointTopLeft.Y);
                leftNew = System.Math.Max(0, leftNew);
                // Clamps so the whole ellipse stays inside the canvas: Left runs from 0 to canvas
                // width minus ellipse width.
                leftNew = System.Math.Min(markerCanvas.ActualWidth - _partEllipse.ActualWidth, leftNew);
                topNew = System.Math.Max(0, topNew);
                topNew = System.Math.Min(markerCanvas.ActualHeight - _partEllipse.ActualHeight, topNew);
                Canvas.SetLeft(_partEllipse, leftNew);
                Canvas.SetTop(_partEllipse, topNew);
                Canvas.SetLeft(_partThumbTopLeft, leftNew);
                Canvas.SetTop(_partThumbTopLeft, topNew);
                Canvas.SetLeft(_partThumbBottomLeft, leftNew);
                Canvas.SetTop(_partThumbBottomLeft, topNew + _partEllipse.ActualHeight);
                Canvas.SetLeft(_partThumbTopRight, leftNew + _partEllipse.ActualWidth);
                Canvas.SetTop(_partThumbTopRight, topNew);
                Canvas.SetLeft(_partThumbBottomRight, leftNew + _partEllipse.ActualWidth);
                Canvas.SetTop(_partThumbBottomRight, topNew + _partEllipse.ActualHeight);
                // Unlike the body drag, this path reports the new corners to the view model on
                // every move rather than only on release.
                GetDataContext().Modify(new Point(Canvas.GetLeft(_partThumbTopLeft), Canvas.GetTop(_partThumbTopLeft)),
                    new Point(Canvas.GetLeft(_partThumbBottomRight), Canvas.GetTop(_partThumbBottomRight)));
            }
        }
        private void MarkerCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // Releases the capture taken in MarkerCanvas_MouseLeftButtonDown.
            markerCanvas.ReleaseMouseCapture();
            var vm = GetDataContext();

            // Remove the adorner overlay shape and add it to the canvas
            if (vm == null)
            {
                // A control with no view model is acting only as the drawer, so its overlay
                // becomes a new marker: the two points are its top-left and bottom-right corners.
                double x = Canvas.GetLeft(_shapeOverlay);
                double y = Canvas.GetTop(_shapeOverlay);

                var point1 = new Point(x, y);
                var point2 = new Point(x + _shapeOverlay.Width, y + _shapeOverlay.Height);
                _shapeOverlay.Visibility = Visibility.Hidden;
                // Removing the shared overlay lets the next drawing gesture add it again.
                markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);
                OnMarkerAdded(sender, point1, point2);
            }

            // Cleanup
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
            // Unhooking here makes move and up apply only until the button is released.
            markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            // Also removes the mouse-down hook and restores the arrow cursor, ending drawing mode
            // after one marker.
            EndAddingMarker(markerCanvas);
            // From now on, left presses inside this control select it.
            IsSelecting = true;
        }
        /// <summary>
        /// Stores the press point and the ellipse's top-left in canvas coordinates so each move can
        /// keep the same offset between pointer and corner.
        /// </summary>
        private void PartEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            _pointOfClick = e.GetPosition(MarkerCanvas);
            _pointTopLeft = new Point(Canvas.GetLeft(_partEllipse), Canvas.GetTop(_partEllipse));
            // Capture keeps the move events flowing to the ellipse while the pointer runs ahead of
            // it.
            _partEllipse.CaptureMouse();
        }
        private void PartEllipse_MouseMove(object sender, MouseEventArgs e)
        {
            // The button-state check ends a drag whose release happened where the ellipse did not
            // see it.
            if (!_isDragging || e.LeftButton == MouseButtonState.Released)
            {
                return;
            }
            var markerCanvas = MarkerCanvas;
            Point pos = e.GetPosition(markerCanvas);
            // e.g. press at (120,90) with top-left (100,80) gives an offset of (20,10); moving the
            // pointer to (200,150) puts the ellipse at (180,140) before clamping.
            var leftNew = pos.X - (_pointOfClick.X - _pointTopLeft.X);
            var topNew = pos.Y - (_pointOfClick.Y - _pointTopLeft.Y);
            leftNew = System.Math.Max(0, leftNew);
            leftNew = System.Math.Min(markerCanvas.ActualWidth - _partEllipse.ActualWidth, leftNew);
            topNew = System.Math.Max(0, topNew);
            topNew = System.Math.Min(markerCanvas.ActualHeight - _partEllipse.ActualHeight, topNew);
            Canvas.SetLeft(_partEllipse, leftNew);
            Canvas.SetTop(_partEllipse, topNew);
            // Each thumb is rebuilt from the new top-left plus the ellipse's rendered size, so the
            // corners stay on the ellipse.
            Canvas.SetLeft(_partThumbTopLeft, leftNew);
            Canvas.SetTop(_partThumbTopLeft, topNew);
            Canvas.SetLeft(_partThumbBottomLeft, leftNew);
            Canvas.SetTop(_partThumbBottomLeft, topNew + _partEllipse.ActualHeight);
            Canvas.SetLeft(_partThumbTopRight, leftNew + _partEllipse.ActualWidth);
            Canvas.SetTop(_partThumbTopRight, topNew);
            Canvas.SetLeft(_partThumbBottomRight, leftNew + _partEllipse.ActualWidth);
            Canvas.SetTop(_partThumbBottomRight, topNew + _partEllipse.ActualHeight);
        }
        /// <summary>
        /// The view model is only updated here on release, by calling the thumb completion handler
        /// directly with null arguments, which that handler does not read.
        /// </summary>
        private void PartEllipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isDragging = false;
            _partEllipse.ReleaseMouseCapture();
            Thumb_DragCompleted(_partThumbTopLeft, null);
        }

        /// <summary>
        /// Selection depends on IsSelecting, which MarkerCanvas_MouseLeftButtonUp sets after a
        /// drawing gesture.
        /// </summary>
        private void EllipseMarkerControl_OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // To select marker need left mouse button puhed inside this object
            if (IsSelecting)
            {
                // sender is this control because the handler was added on the control itself.
                LiveStreamEllipseMarkerControl ellipse = (LiveStreamEllipseMarkerControl)sender;
                ellipse.IsSelected = true;
                // Selecting a modifiable marker reuses the canvas move and up handlers, so dragging
                // right after selection moves the marker.
                var vm = GetDataContext();
                // Either condition attaches the canvas handlers, so a press followed by a drag
                // runs MarkerCanvas_MouseMove and MarkerCanvas_MouseLeftButtonUp.
                if (vm == null || vm.CanModify)
                {
                    MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                    MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                }
            }
        }
        #endregion
        /// <summary>
        /// Computes the dragged thumb's new position from its current position plus the drag
        /// change, clamped to the canvas. It then resizes the ellipse while the opposite corner
        /// stays fixed, never letting either side fall below minBounds.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = (Thumb)sender;

            var left = Canvas.GetLeft(thumb) + e.HorizontalChange;
            var top = Canvas.GetTop(thumb) + e.VerticalChange;
            left = System.Math.Max(0, left);
            left = System.Math.Min(left, MarkerCanvas.ActualWidth);
            top = System.Math.Max(0, top);
            top = System.Math.Min(top, MarkerCanvas.ActualHeight);
            // Dispatch uses the thumb's Name from the template, so a renamed thumb falls through
            // every case and the drag does nothing.
            switch (thumb.Name)
            {
                case "PART_ThumbTopLeft":
                    var bottom = Canvas.GetTop(_partThumbBottomLeft);
                    var right = Canvas.GetLeft(_partThumbTopRight);
                    // If the new top would come within minBounds of the fixed bottom, it is pinned
                    // there instead; e.g. bottom 200 with top dragged to 195 gives height 10 and
                    // top 190.
                    if ((bottom - top) >= minBounds)
                    {
                        _partEllipse.Height = bottom - top;
                        Canvas.SetTop(thumb, top);
                        // Top-left and top-right drags also move the ellipse's Canvas.Top, because
                        // its top edge is the one changing.
                        Canvas.SetTop(_partEllipse, top);
                        Canvas.SetTop(_partThumbTopRight, top);
                    }
                    else
                    {
                        _partEllipse.Height = minBounds;
                        Canvas.SetTop(thumb, bottom - minBounds);
                        Canvas.SetTop(_partEllipse, bottom - minBounds);
                        Canvas.SetTop(_partThumbTopRight, bottom - minBounds);
                    }

                    // Moving the left edge shifts Canvas.Left of the ellipse and of the
                    // bottom-left thumb, which share that edge.
                    if ((right - left) >= minBounds)
                    {
                        _partEllipse.Width = right - left;
                        Canvas.SetLeft(thumb, left);
                        Canvas.SetLeft(_partEllipse, left);
                        Canvas.SetLeft(_partThumbBottomLeft, left);
                    }
                    else
                    {
                        _partEllipse.Width = minBounds;
                        Canvas.SetLeft(thumb, right - minBounds);
                        Canvas.SetLeft(_partEllipse, right - minBounds);
                        Canvas.SetLeft(_partThumbBottomLeft, right - minBounds);
                    }
                    return;
                case "PART_ThumbBottomRight":
                    // The fixed top edge is read from the top-right thumb and the fixed left edge
                    // from the bottom-left thumb; the ellipse's position stays the same and only
                    // its size changes.
                    var topRight = Canvas.GetTop(_partThumbTopRight);
                    var rightBottom = Canvas.GetLeft(_partThumbBottomLeft);
                    // e.g. fixed top 50 with the thumb dragged to 55 is under minBounds, so the
                    // bottom is pinned at 60.
                    if ((top - topRight) >= minBounds)
                    {
                        _partEllipse.Height = top - topRight;
                        Canvas.SetTop(thumb, top);
                        Canvas.SetTop(_partThumbBottomLeft, top);
                    }
                    else
                    {
                        _partEllipse.Height = minBounds;
                        Canvas.SetTop(thumb, topRight + minBounds);
                        Canvas.SetTop(_partThumbBottomLeft, topRight + minBounds);
                    }
                    if ((left - rightBottom) >= minBounds)
                    {
                        _partEllipse.Width = left - rightBottom;
                        Canvas.SetLeft(thumb, left);
                        Canvas.SetLeft(_partThumbTopRight, left);
                    }
                    else
                    {
                        _partEllipse.Width = minBounds;
                        Canvas.SetLeft(thumb, rightBottom + minBounds);
                        Canvas.SetLeft(_partThumbTopRight, rightBottom + minBounds);
                    }
                    return;

                case "PART_ThumbTopRight":
                    // For the top-right corner, the bottom edge and the left edge stay fixed, so
                    // only the ellipse's Top moves while its Left stays put.
                    bottom = Canvas.GetTop(_partThumbBottomRight);
                    var leftTop = Canvas.GetLeft(_partThumbTopLeft);
                    if ((bottom - top) >= minBounds)
                    {
                        _partEllipse.Height = bottom - top;
                        Canvas.SetTop(thumb, top);
                        Canvas.SetTop(_partThumbTopLeft, top);
                        Canvas.SetTop(_partEllipse, top);
                    }
                    else
                    {
                        _partEllipse.Height = minBounds;
                        Canvas.SetTop(thumb, bottom - minBounds);
                        Canvas.SetTop(_partThumbTopLeft, bottom - minBounds);
                        Canvas.SetTop(_partEllipse, bottom - minBounds);
                    }

                    if ((left - leftTop) >= minBounds)
                    {
                        _partEllipse.Width = left - leftTop;
                        Canvas.SetLeft(thumb, left);
                        Canvas.SetLeft(_partThumbBottomRight, left);
                    }
                    else
                    {
                        _partEllipse.Width = minBounds;
                        Canvas.SetLeft(thumb, leftTop + minBounds);
                        Canvas.SetLeft(_partThumbBottomRight, leftTop + minBounds);
                    }
                    return;

                case "PART_ThumbBottomLeft":
                    // For the bottom-left corner, the top edge and the right edge stay fixed, so
                    // only the ellipse's Left moves.
                    var topLeft = Canvas.GetTop(_partThumbTopLeft);
                    var leftRight = Canvas.GetLeft(_partThumbBottomRight);
                    if ((top - topLeft) >= minBounds)
                    {
                        _partEllipse.Height = top - topLeft;
                        Canvas.SetTop(thumb, top);
                        Canvas.SetTop(_partThumbBottomRight, top);
                    }
                    else
                    {
                        _partEllipse.Height = minBounds;
                        Canvas.SetTop(thumb, topLeft + minBounds);
                        Canvas.SetTop(_partThumbBottomRight, topLeft + minBounds);
                    }
                    if ((leftRight - left) >= minBounds)
                    {
                        _partEllipse.Width = leftRight - left;
                        Canvas.SetLeft(thumb, left);
                        Canvas.SetLeft(_partThumbTopLeft, left);
                        Canvas.SetLeft(_partEllipse, left);
                    }
                    else
                    {
                        _partEllipse.Width = minBounds;
                        Canvas.SetLeft(thumb, leftRight - minBounds);
                        Canvas.SetLeft(_partThumbTopLeft, leftRight - minBounds);
                        Canvas.SetLeft(_partEllipse, leftRight - minBounds);
                    }
                    return;
            }
        }
        /// <summary>
        /// Reports the final box to the view model from the top-left and bottom-right thumbs, which
        /// the resize and move code keeps on the ellipse's corners. GetDataContext must return a
        /// view model here, or the call throws.
        /// </summary>
        private void Thumb_DragCompleted(object sender, RoutedEventArgs e)
        {
            GetDataContext().Modify(new Point(Canvas.GetLeft(_partThumbTopLeft), Canvas.GetTop(_partThumbTopLeft)),
                new Point(Canvas.GetLeft(_partThumbBottomRight), Canvas.GetTop(_partThumbBottomRight)));
        }
    }
}
