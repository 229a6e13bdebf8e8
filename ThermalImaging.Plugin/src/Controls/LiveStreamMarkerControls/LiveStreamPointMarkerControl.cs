/*
 * Shows a point marker as a cross with a small drag thumb, placed from the PointMarker's centre
 * pixel once the template is applied. In add mode, one press on the canvas raises MarkerAdded with
 * that point and ends add mode. A modifiable marker is moved by dragging the thumb and commits its
 * centre through Modify on release. A read-only marker instead follows the marker's
 * CenterPixelChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ThermalImaging.Plugin.ViewModels;
using CommonUtils = ZenmeRex.Utils.CommonUtils;

namespace ThermalImaging.Plugin.Controls.LiveStreamMarkerControls
{
    /// <summary>
    /// Custom control for a streaming image that displays a point.
    /// </summary>
    [TemplatePart(Name = "PART_Cross", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
    public class LiveStreamPointMarkerControl : LiveStreamMarkerControl
    {
        private Path _partCross;
        private Thumb _partThumb;

        static LiveStreamPointMarkerControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LiveStreamPointMarkerControl),
                new FrameworkPropertyMetadata(typeof(LiveStreamPointMarkerControl)));
        }

        /// <summary>
        /// Event raised when markers are added.
        /// </summary>
        public static event MarkerAddedEventHandler MarkerAdded;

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
        /// Stops without wiring when either part is missing; otherwise it needs a MarkerViewModel
        /// whose Marker is a PointMarker.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _partCross = GetTemplateChild("PART_Cross") as Path;
            if (_partCross == null)
            {
                return;
            }

            _partThumb = GetTemplateChild("PART_Thumb") as Thumb;
            if (_partThumb == null)
            {
                return;
            }

            var viewModel = GetDataContext();
            var marker = (PointMarker)viewModel.Marker;

            var centerPixel = marker.CenterPixelPoint;

            // The cross is centred on the pixel from its Width and Height, and the thumb's corner
            // goes 2 up and left of it. A centre of (100, 50) puts the thumb at (98, 48).
            Canvas.SetLeft(_partCross, centerPixel.X - _partCross.Width / 2);
            Canvas.SetTop(_partCross, centerPixel.Y - _partCross.Height / 2);
            Canvas.SetLeft(_partThumb, centerPixel.X - 2);
            Canvas.SetTop(_partThumb, centerPixel.Y - 2);

            // Read-only markers subscribe to CenterPixelChanged, so the cross moves whenever the
            // marker reports a new centre.
            if (viewModel.CanModify)
            {
                _partThumb.DragDelta += Thumb_DragDelta;
                _partThumb.DragCompleted += Thumb_DragCompleted;
            }
            else
            {
                marker.CenterPixelChanged += PointMarker_CenterPixelChanged;
            }
            // The selection handler is attached for every marker, modifiable or not.
            AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(PointMarkerControl_OnMouseLeftButtonDown));
        }

        protected static void OnMarkerAdded(object sender, params Point[] points)
        {
            MarkerAdded?.Invoke(sender, points);
        }

        /// <summary>
        /// A single press adds the marker: its unclamped canvas position goes out through
        /// MarkerAdded and add mode ends at once, with no drag or release step.
        /// </summary>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var markerCanvas = (MarkerCanvasControl)sender;

            var center = e.GetPosition(markerCanvas);

            OnMarkerAdded(sender, center);
            EndAddingMarker(markerCanvas);
        }

        // Used when selected
        private void PointMarkerControl_OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (IsSelecting)
            {
                var markerControl = (LiveStreamPointMarkerControl)sender;
                markerControl.IsSelected = true;
            }
        }

        /// <summary>
        /// The update is posted to the cross's dispatcher with BeginInvoke, so the event may come
        /// from another thread. It runs asynchronously and uses the same offsets as
        /// OnApplyTemplate.
        /// </summary>
        private void PointMarker_CenterPixelChanged(object sender, Point pixel)
        {
            _partCross.Dispatcher.BeginInvoke(new Action(() =>
            {
                Canvas.SetLeft(_partCross, pixel.X - _partCross.Width / 2);
                Canvas.SetTop(_partCross, pixel.Y - _partCross.Height / 2);
                Canvas.SetLeft(_partThumb, pixel.X - 2);
                Canvas.SetTop(_partThumb, pixel.Y - 2);
            }));
        }


        /// <summary>
        /// Moves the thumb and the cross to the same top-left corner, clamped so the thumb's centre
        /// stays within 0..ActualWidth-1 and 0..ActualHeight-1. For a 10-wide thumb, x stays
        /// between -5 and ActualWidth-6.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var dragThumb = (Thumb)sender;
            double x = Canvas.GetLeft(dragThumb) + e.HorizontalChange;
            double y = Canvas.GetTop(dragThumb) + e.VerticalChange;
            x = Math.Max(0 - dragThumb.ActualWidth / 2, x);
            x = Math.Min(x, MarkerCanvas.ActualWidth - 1 - dragThumb.ActualWidth / 2);
            y = Math.Max(0 - dragThumb.ActualHeight / 2, y);
            y = Math.Min(y, MarkerCanvas.ActualHeight - 1 - dragThumb.ActualHeight / 2);
            Canvas.SetLeft(_partCross, x);
            Canvas.SetTop(_partCross, y);
            Canvas.SetLeft(dragThumb, x);
            Canvas.SetTop(dragThumb, y);
        }

        /// <summary>
        /// Commits the thumb's centre, its corner plus half its actual size, to Modify as the
        /// single point.
        /// </summary>
        private void Thumb_DragCompleted(object sender, RoutedEventArgs e)
        {
            var dragThumb = (Thumb)sender;
            double x = Canvas.GetLeft(dragThumb) + dragThumb.ActualWidth / 2;
            double y = Canvas.GetTop(dragThumb) + dragThumb.ActualHeight / 2;
            // The thumb is then moved 2 up and left of the center, back to its left 98.
            Canvas.SetLeft(dragThumb, x - 2);
            Canvas.SetTop(dragThumb, y - 2);
            GetDataContext().Modify(new[] {new Point(x, y)});
        }
    }
}
