/*
 * Draws and edits a two-ended line marker on a MarkerCanvasControl. Adding one starts with
 * BeginAddingMarker. A press on the canvas then starts a white overlay line, moves stretch its far
 * end, and the release records the second point, raises MarkerAdded and ends add mode. After
 * templating, the line and its two thumbs are placed from the LineMarker's corner pixels. For a
 * modifiable marker, dragging a thumb moves one end and dragging the line body shifts both,
 * keeping them inside the canvas; a finished drag passes both thumb positions to the view model's
 * Modify.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using CommonUtils = ZenmeRex.Utils.CommonUtils;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Controls.LiveStreamMarkerControls
{
    /// <summary>
    /// Custom control for a streaming image that displays a line.
    /// </summary>
    [TemplatePart(Name = "PART_Line", Type = typeof(Line))]
    [TemplatePart(Name = "PART_Thumb1", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_Thumb2", Type = typeof(Thumb))]
    public class LiveStreamLineMarkerControl : LiveStreamMarkerControl
    {
        /// <summary>
        /// One overlay line is shared by every instance through this static field. It is created
        /// once with stroke 2 and added to the canvas's overlay when an add gesture starts.
        /// </summary>
        private static Line _shapeOverlay;
        private Line _partLine;
        private Thumb _partThumb1;
        private Thumb _partThumb2;
        /// <summary>
        /// Set by a press on the line body and cleared on release; PartLine_MouseMove moves the
        /// line only while this is set and the left button is held.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// These three fields hold the canvas point of the press on the line and both thumb
        /// positions at that moment. Each move adds the pointer's offset to these snapshots rather
        /// than to the previous step, so the line keeps the span it had at the press.
        /// </summary>
        private Point _pointOfClick;
        private Point _pointBegin;
        private Point _pointEnd;
        /// <summary>
        /// Filled during an add gesture, index 0 by the press and index 1 by the release, then
        /// handed to MarkerAdded.
        /// </summary>
        private Point[] _position;

        static LiveStreamLineMarkerControl()
        {
            _shapeOverlay = new Line { StrokeThickness = 2 };

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LiveStreamLineMarkerControl),
                new FrameworkPropertyMetadata(typeof(LiveStreamLineMarkerControl)));
        }

        /// <summary>
        /// Event raised when markers are added.
        /// </summary>
        public static event MarkerAddedEventHandler MarkerAdded;

        /// <summary>
        /// Puts the canvas into add mode with a cross cursor and a press handler that starts
        /// drawing; EndAddingMarker undoes both and is called by the release handler.
        /// </summary>
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Cross;
            markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
        }

        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Arrow;
            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
        }

        /// <summary>
        /// Returns early and leaves the control unwired when PART_Line or either thumb is missing.
        /// Otherwise the data context must be a MarkerViewModel whose Marker is a LineMarker, or
        /// the dereference or cast below throws.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _partLine = GetTemplateChild("PART_Line") as Line;
            if (_partLine == null)
            {
                return;
            }

            _partThumb1 = GetTemplateChild("PART_Thumb1") as Thumb;
            _partThumb2 = GetTemplateChild("PART_Thumb2") as Thumb;
            if (_partThumb1 == null || _partThumb2 == null)
            {
                return;
            }

            var viewModel = GetDataContext();
            var marker = (LineMarker)viewModel.Marker;

            // Line ends and thumbs take the same corner pixels, so thumb 1 sits on (X1,Y1) and
            // thumb 2 on (X2,Y2). The thumbs' canvas positions are the state the later handlers
            // read back.
            _partLine.X1 = marker.UpperLeftPixel.X;
            _partLine.Y1 = marker.UpperLeftPixel.Y;
            _partLine.X2 = marker.LowerRightPixel.X;
            _partLine.Y2 = marker.LowerRightPixel.Y;

            Canvas.SetLeft(_partThumb1, marker.UpperLeftPixel.X);
            Canvas.SetTop(_partThumb1, marker.UpperLeftPixel.Y);
            Canvas.SetLeft(_partThumb2, marker.LowerRightPixel.X);
            Canvas.SetTop(_partThumb2, marker.LowerRightPixel.Y);

            // Every edit handler, including selection, is attached only for modifiable markers.
            if (viewModel.CanModify)
            {
                _partThumb1.DragDelta += Thumb_DragDelta;
                _partThumb2.DragDelta += Thumb_DragDelta;
                _partThumb1.DragCompleted += Thumb_DragCompleted;
                _partThumb2.DragCompleted += Thumb_DragCompleted;
                // Registering through AddHandler with the routed event catches presses anywhere on
                // the control.
                AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(LineMarkerControl_OnMouseLeftButtonDown));
                _partLine.MouseLeftButtonDown += PartLine_MouseLeftButtonDown;
                _partLine.MouseMove += PartLine_MouseMove;
                _partLine.MouseLeftButtonUp += PartLine_MouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Static, so a subscriber hears additions from any instance.
        /// </summary>
        protected static void OnMarkerAdded(object sender, params Point[] points)
        {
            MarkerAdded?.Invoke(sender, points);
        }

        /// <summary>
        /// Captures the mouse so moves and the release still reach the canvas when the pointer
        /// leaves it, then collapses the overlay to a point at the press. The move and release
        /// handlers attached here are detached by the release handler.
        /// </summary>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var markerCanvas = (MarkerCanvasControl)sender;
            markerCanvas.CaptureMouse();

            _position = new Point[2];
            _position[0] = e.GetPosition(markerCanvas);
            _shapeOverlay.X1 = _shapeOverlay.X2 = _position[0].X;
            _shapeOverlay.Y1 = _shapeOverlay.Y2 = _position[0].Y;
            _shapeOverlay.Visibility = Visibility.Visible;
            _shapeOverlay.Stroke = new SolidColorBrush(Colors.White);
            markerCanvas.OverlayCanvas.Children.Add(_shapeOverlay);
            markerCanvas.MouseMove += MarkerCanvas_MouseMove;
            markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
        }

        /// <summary>
        /// Stretches the overlay's far end to the pointer, clamped into 0..ActualWidth-1 and
        /// 0..ActualHeight-1; on a 640-wide canvas, x 700 becomes 639. With a view model present it
        /// also shifts both thumbs by the pointer's offset from _pointOfClick, as
        /// PartLine_MouseMove does, and sends both positions to Modify on every move.
        /// </summary>
        private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            var markerCanvas = (MarkerCanvasControl)sender;
            var p = e.GetPosition(markerCanvas);

            var viewModel = GetDataContext();
            var x = p.X;
            var y = p.Y;
            x = Math.Max(x, 0);
            x = Math.Min(x, markerCanvas.ActualWidth - 1);
            y = Math.Max(y, 0);
            y = Math.Min(y, markerCanvas.ActualHeight - 1);
            _shapeOverlay.X2 = x;
            _shapeOverlay.Y2 = y;

            if (viewModel != null)
            {
                x = p.X;
                y = p.Y;
                x = Math.Max(0, x);
                x = Math.Min(markerCanvas.ActualWidth - 1, x);
                y = Math.Max(0, y);
                y = Math.Min(markerCanvas.ActualHeight - 1, y);
                
                
                // Clamping the pointer before taking the offset limits the shift: a press at x 100
                // with the pointer at -20 gives an offset of -100, not -120.
                x -= _pointOfClick.X;
                y -= _pointOfClick.Y;

                double newX1 = _pointBegin.X + x;
                double newY1 = _pointBegin.Y + y;
                double newX2 = _pointEnd.X + x;
                double newY2 = _pointEnd.Y + y;
                // Each end is clamped on its own, which shortens the line when one end crosses an
                // edge; the pinning passes below restore the span.
                newX1 = Math.Max(newX1, 0);
                newX1 = Math.Min(newX1, markerCanvas.ActualWidth - 1);
                newY1 = Math.Max(newY1, 0);
                newY1 = Math.Min(newY1, markerCanvas.ActualHeight - 1);
                newX2 = Math.Max(newX2, 0);
                newX2 = Math.Min(newX2, markerCanvas.ActualWidth - 1);
                newY2 = Math.Max(newY2, 0);
                newY2 = Math.Min(newY2, markerCanvas.ActualHeight - 1);

                // When the end nearer an edge hits it, the other end is placed from that edge at
                // the original span; with ends at x 10 and 60, X1 pinned at 0 puts X2 at 50.
                if (CommonUtils.NearlyEqual(newX1, 0) && _pointBegin.X <= _pointEnd.X)
                    newX2 = Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY1, 0) && _pointBegin.Y <= _pointEnd.Y)
                    newY2 = Math.Abs(_pointBegin.Y - _pointEnd.Y);
                if (CommonUtils.NearlyEqual(newX1, markerCanvas.ActualWidth - 1) && _pointBegin.X >= _pointEnd.X)
                    newX2 = (markerCanvas.ActualWidth - 1) - Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY1, markerCanvas.ActualHeight - 1) && _pointBegin.Y >= _pointEnd.Y)
                    newY2 = (markerCanvas.ActualHeight - 1) - Math.Abs(_pointBegin.Y - _pointEnd.Y);

                // The second pass pins the first end when the second end is the one nearer the
                // edge, and uses the same span.
                if (CommonUtils.NearlyEqual(newX2, 0) && _pointEnd.X <= _pointBegin.X)
                    newX1 = Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY2, 0) && _pointEnd.Y <= _pointBegin.Y)
                    newY1 = Math.Abs(_pointBegin.Y - _pointEnd.Y);
                if (CommonUtils.NearlyEqual(newX2, markerCanvas.ActualWidth - 1) && _pointEnd.X >= _pointBegin.X)
                    newX1 = (markerCanvas.ActualWidth - 1) - Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY2, markerCanvas.ActualHeight - 1) && _pointEnd.Y >= _pointBegin.Y)
                    newY1 = (markerCanvas.ActualHeight - 1) - Math.Abs(_pointBegin.Y - _pointEnd.Y);

                // The thumbs are placed first. Thumb_DragDelta is then called on each with a zero
                // change, which clamps again and copies the thumb position onto the matching line
                // end.
                Canvas.SetLeft(_partThumb1, newX1);
                Canvas.SetTop(_partThumb1, newY1);
                Canvas.SetLeft(_partThumb2, newX2);
                Canvas.SetTop(_partThumb2, newY2);
                Thumb_DragDelta(_partThumb1, new DragDeltaEventArgs(0, 0));
                Thumb_DragDelta(_partThumb2, new DragDeltaEventArgs(0, 0));
                this.GetDataContext().Modify(new[]
                {
                    new Point(Canvas.GetLeft(_partThumb1), Canvas.GetTop(_partThumb1)),
                    new Point(Canvas.GetLeft(_partThumb2), Canvas.GetTop(_partThumb2))
                });
            }
        }

        /// <summary>
        /// Only when there is no view model does the release record the clamped second point, hide
        /// and remove the overlay and raise MarkerAdded. In every case the move and release
        /// handlers are detached, add mode ends, and the static IsSelecting is set for all marker
        /// controls.
        /// </summary>
        private void MarkerCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var markerCanvas = (MarkerCanvasControl)sender;
            markerCanvas.ReleaseMouseCapture();

            var viewModel = GetDataContext();
            if (viewModel == null)
            {
                Point p = e.GetPosition(markerCanvas);
                var x = p.X;
                var y = p.Y;
                x = Math.Max(x, 0);
                x = Math.Min(x, markerCanvas.ActualWidth - 1);
                y = Math.Max(y, 0);
                y = Math.Min(y, markerCanvas.ActualHeight - 1);
                _position[1] = new Point(x, y);

                _shapeOverlay.Visibility = Visibility.Hidden;
                markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);
                // The sender passed on is the canvas, not this control.
                OnMarkerAdded(sender, _position);
            }
            markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
            EndAddingMarker(markerCanvas);
            IsSelecting = true;
        }

        /// <summary>
        /// Snapshots the press point and both thumb positions for PartLine_MouseMove. It captures
        /// the mouse on the line so the drag continues when the pointer leaves it.
        /// </summary>
        private void PartLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            _pointOfClick = e.GetPosition(MarkerCanvas);
            _pointBegin = new Point(Canvas.GetLeft(_partThumb1), Canvas.GetTop(_partThumb1));
            _pointEnd = new Point(Canvas.GetLeft(_partThumb2), Canvas.GetTop(_partThumb2));
            _partLine.CaptureMouse();
        }

        /// <summary>
        /// Moves the whole line while dragging, using the same offset, clamping and pinning as the
        /// canvas move handler. On a 640-wide canvas with ends at x 500 and 600 and an offset of
        /// +60, X2 clamps to 639 and is pinned, so X1 becomes 639 - 100 = 539. Modify is not called
        /// here; that waits for the release.
        /// </summary>
        private void PartLine_MouseMove(object sender, MouseEventArgs e)
        {
            var markerCanvas = MarkerCanvas;
            if (_isDragging && e.LeftButton == MouseButtonState.Pressed)
            {
                var p = e.GetPosition(markerCanvas);
                var x = p.X;
                var y = p.Y;
                x = Math.Max(0, x);
                x = Math.Min(markerCanvas.ActualWidth -1, x);
                y = Math.Max(0, y);
                y = Math.Min(markerCanvas.ActualHeight -1, y);
                
                x -= _pointOfClick.X;
                y -= _pointOfClick.Y;

                double newX1 = _pointBegin.X + x;
                double newY1 = _pointBegin.Y + y;
                double newX2 = _pointEnd.X + x;
                double newY2 = _pointEnd.Y + y;
                newX1 = Math.Max(newX1, 0);
                newX1 = Math.Min(newX1, markerCanvas.ActualWidth -1);
                newY1 = Math.Max(newY1, 0);
                newY1 = Math.Min(newY1, markerCanvas.ActualHeight -1);
                newX2 = Math.Max(newX2, 0);
                newX2 = Math.Min(newX2, markerCanvas.ActualWidth -1);
                newY2 = Math.Max(newY2, 0);
                newY2 = Math.Min(newY2, markerCanvas.ActualHeight -1);

                if (CommonUtils.NearlyEqual(newX1, 0) && _pointBegin.X <= _pointEnd.X)
                    newX2 = Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY1, 0) && _pointBegin.Y <= _pointEnd.Y)
                    newY2 = Math.Abs(_pointBegin.Y - _pointEnd.Y);
                if (CommonUtils.NearlyEqual(newX1, markerCanvas.ActualWidth - 1) && _pointBegin.X >= _pointEnd.X)
                    newX2 = (markerCanvas.ActualWidth - 1) - Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY1, markerCanvas.ActualHeight - 1) && _pointBegin.Y >= _pointEnd.Y)
                    newY2 = (markerCanvas.ActualHeight - 1) - Math.Abs(_pointBegin.Y - _pointEnd.Y);

                if (CommonUtils.NearlyEqual(newX2, 0) && _pointEnd.X <= _pointBegin.X)
                    newX1 = Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY2, 0) && _pointEnd.Y <= _pointBegin.Y)
                    newY1 = Math.Abs(_pointBegin.Y - _pointEnd.Y);
                if (CommonUtils.NearlyEqual(newX2, markerCanvas.ActualWidth - 1) && _pointEnd.X >= _pointBegin.X)
                    newX1 = (markerCanvas.ActualWidth - 1) - Math.Abs(_pointBegin.X - _pointEnd.X);
                if (CommonUtils.NearlyEqual(newY2, markerCanvas.ActualHeight - 1) && _pointEnd.Y >= _pointBegin.Y)
                    newY1 = (markerCanvas.ActualHeight - 1) - Math.Abs(_pointBegin.Y - _pointEnd.Y);

                Canvas.SetLeft(_partThumb1, newX1);
                Canvas.SetTop(_partThumb1, newY1);
                Canvas.SetLeft(_partThumb2, newX2);
                Canvas.SetTop(_partThumb2, newY2);
                Thumb_DragDelta(_partThumb1, new DragDeltaEventArgs(0, 0));
                Thumb_DragDelta(_partThumb2, new DragDeltaEventArgs(0, 0));
            }
        }

        /// <summary>
        /// Ends the line drag and commits. Thumb_DragCompleted for thumb 1, with null args, sends
        /// both thumb positions to Modify, so one call covers both ends.
        /// </summary>
        private void PartLine_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isDragging = false;
            _partLine.ReleaseMouseCapture();
            Thumb_DragCompleted(_partThumb1, null);
        }
        
        /// <summary>
        /// While IsSelecting is set, a press selects this control, which raises the base selection
        /// event. It also attaches the canvas move and release handlers to the static MarkerCanvas;
        /// that release handler detaches them again.
        /// </summary>
        private void LineMarkerControl_OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (IsSelecting)
            {
                var markerControl = (LiveStreamLineMarkerControl)sender;
                markerControl.IsSelected = true;
                MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Moves one end to the thumb's position plus the drag change, clamped into the canvas. A
        /// thumb named PART_Thumb1 drives the first line end and any other the second. The thumb
        /// also takes the clamped value, so it cannot leave the canvas.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var dragThumb = (Thumb)sender;
            double x = Canvas.GetLeft(dragThumb) + e.HorizontalChange;
            double y = Canvas.GetTop(dragThumb) + e.VerticalChange;
            x = Math.Max(0, x);
            x = Math.Min(x, MarkerCanvas.ActualWidth - 1);
            y = Math.Max(0, y);
            y = Math.Min(y, MarkerCanvas.ActualHeight - 1);
            if (dragThumb.Name == "PART_Thumb1")
            {
                _partLine.X1 = x;
                _partLine.Y1 = y;
            }
            else
            {
                _partLine.X2 = x;
                _partLine.Y2 = y;
            }
            Canvas.SetLeft(dragThumb, x);
            Canvas.SetTop(dragThumb, y);
        }

        /// <summary>
        /// Sends both ends to Modify, thumb 1 first, reading the dragged thumb from the sender and
        /// the other from its canvas position. Both branches yield the same pair.
        /// </summary>
        private void Thumb_DragCompleted(object sender, RoutedEventArgs e)
        {
            var dragThumb = (Thumb)sender;
            double x = Canvas.GetLeft(dragThumb);
            double y = Canvas.GetTop(dragThumb);
            if (dragThumb.Name == "PART_Thumb1")
            {
                GetDataContext().Modify(new[]
                {
                    new Point(x,y), 
                    new Point(Canvas.GetLeft(_partThumb2), Canvas.GetTop(_partThumb2))
                });
            }
            else
            {
                GetDataContext().Modify(new[]
                {
                    new Point(Canvas.GetLeft(_partThumb1), Canvas.GetTop(_partThumb1)),
                    new Point(x, y)
                });
            }
        }
    }
}
