/*
 * Shows one rectangular marker over a thermal image as a templated WPF control and drives three
 * mouse interactions on its MarkerCanvasControl: drawing a new rectangle, moving an existing one,
 * and resizing one through its four corner handles. GetDrawLocation scales the marker model's
 * relative rectangle by its ParentWidth and ParentHeight and caches those two sizes;
 * OnApplyTemplate and PaintMarker lay out the outline, handles and label panel from its result.
 * Each interaction attaches MouseMove and MouseLeftButtonUp handlers to the canvas on button
 * press. MarkerCanvas_MouseLeftButtonUp detaches every move handler, writes the final rectangle
 * and, for a freshly drawn marker with no view model, raises the static MarkerAdded event.
 * Painting and editing need OnApplyTemplate to have run and a MarkerViewModel holding a
 * RectangleMarker as data context.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Binding = System.Windows.Data.Binding;
using Cursors = System.Windows.Input.Cursors;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using ThermalImaging.Plugin.ViewModels;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ThermalImaging.Plugin.Controls
{
    /// <summary>
    /// Represents a UserControl which allows editing radiometric shapes marker.
    /// </summary>
    [TemplatePart(Name = "PART_RectangleTopLeft", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_RectangleBottomRight", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_RectangleTopRight", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_RectangleBottomLeft", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_StackPanel", Type = typeof(StackPanel))]
    public class RectangleMarkerControl : MarkerControl
    {
        #region Events

        /// <summary>
        /// Signature of the notification sent when a newly drawn rectangle is finished; the
        /// location carries the rectangle built from the press point and the release point.
        /// </summary>
        public delegate void RectangleMarkerAddedEventHandler(object sender, IsiImageLocation location);

        /// <summary>
        /// Static, so one subscription hears completions from every RectangleMarkerControl
        /// instance; sender is the MarkerCanvasControl on which the button was released, not the
        /// control itself.
        /// </summary>
        public static event RectangleMarkerAddedEventHandler MarkerAdded;

        #endregion Events

        /// <summary>
        /// Rectangle marker name used for the visual shape of the MarkerTool.
        /// </summary>
        private readonly Rectangle _shapeOverlay = new Rectangle
        {
            Stroke = new SolidColorBrush(Colors.White),
            StrokeThickness = 1,
        };

        /// <summary>
        /// The visible outline of an existing marker, created per instance and added to the
        /// template canvas in OnApplyTemplate; PaintMarker resizes and moves it as the model
        /// changes.
        /// </summary>
        private Rectangle rectangle = new Rectangle();
        /// <summary>
        /// Marker model under construction: created on each canvas press in drawing mode and on
        /// each corner-handle press, then given its final rectangle by the button-up handler.
        /// </summary>
        private MarkerRectangle _rectangleMarker;

        /// <summary>
        /// Template parts fetched in OnApplyTemplate; every layout method dereferences them without
        /// a null check, so the control template must supply all four handles, the canvas and the
        /// stack panel.
        /// </summary>
        private Canvas _partCanvas;
        private Rectangle rectangleTopLeft;
        private Rectangle rectangleBottomRight;
        private Rectangle rectangleTopRight;
        private Rectangle rectangleBottomLeft;
        private StackPanel _partStackPanel;
        /// <summary>
        /// Cached from the model's ParentWidth and ParentHeight on every GetDrawLocation call; used
        /// as the right and bottom limits when clamping the label panel and when bounding corner
        /// drags.
        /// </summary>
        private double _markerCanvasWidth;
        private double _markerCanvasHeight;

        /// <summary>
        /// Mouse start Point on the visual.
        /// </summary>
        private Point _startPoint;

        /// <summary>
        /// Runs once per type before any instance exists.
        /// </summary>
        static RectangleMarkerControl()
        {
          // Makes WPF look up the default style, and so the template with the PART_ names, by this
          // type rather than by the base MarkerControl type.
          DefaultStyleKeyProperty.OverrideMetadata(typeof(RectangleMarkerControl), new FrameworkPropertyMetadata(typeof(RectangleMarkerControl)));
        }

        /// <summary>
        /// Starts a scenario allowing user to draw a new rectanle marker on a <see cref="MarkerCanvasControl"/>.
        /// </summary>
        /// <param name="markerCanvas">MarkerCanvas control instance.</param>
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
        {
            // Arms drawing mode: the next left press on the canvas starts a new rectangle. Each
            // call adds one more subscription, so pair each call with one EndAddingMarker.
            markerCanvas.Cursor = Cursors.Cross;
            markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
        }

        /// <summary>
        /// Ends a scenario allowing user to draw a new rectanle marker.
        /// </summary>
        /// <param name="markerCanvas">MarkerCanvas control instance.</param>
        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            // Disarms drawing mode; a drag already in progress keeps its move and release handlers
            // until the button is released.
            markerCanvas.Cursor = Cursors.Arrow;
            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
        }

        /// <summary>
        /// Cleared on the first move of an existing marker; nothing else in this control reads it.
        /// </summary>
        private bool _movingFirstTime = true;
        /// <summary>
        /// True from a press on a corner handle until button release; while set, the general move
        /// handler leaves the marker's position alone so a resize is not also treated as a move.
        /// </summary>
        private bool _movingCornerRectangle = false;

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call must come first so the template is applied and GetTemplateChild can
            // find the named parts.
            base.OnApplyTemplate();
            _partCanvas = GetTemplateChild("PART_Canvas") as Canvas;
            this.rectangleTopLeft = GetTemplateChild("PART_RectangleTopLeft") as Rectangle;
            this.rectangleBottomRight = GetTemplateChild("PART_RectangleBottomRight") as Rectangle;
            this.rectangleTopRight = GetTemplateChild("PART_RectangleTopRight") as Rectangle;
            this.rectangleBottomLeft = GetTemplateChild("PART_RectangleBottomLeft") as Rectangle;
            _partStackPanel = GetTemplateChild("PART_StackPanel") as StackPanel;

            // The data context is required here: GetDrawLocation and the CanModify check both
            // dereference it, and GetDrawLocation casts its Marker to RectangleMarker.
            MarkerViewModel markerViewModel = GetDataContext();
            // Pixel rectangle on the parent; its width or height can be negative when the relative
            // rectangle was drawn up or to the left, which is why Min, Max and Abs are used below.
            System.Drawing.Rectangle rect = GetDrawLocation();

            // Outline size is the absolute extent less one pixel, with zero kept as zero so it
            // cannot become -1. Example: a width of 160 or -160 gives 159, a width of 0 gives 0.
            rectangle.Width = rect.Size.Width == 0 ? (rect.Size.Width) : (Math.Abs(rect.Size.Width) - 1);
            rectangle.Height = rect.Size.Height == 0 ? (rect.Size.Height) : (Math.Abs(rect.Size.Height) - 1);
            // A transparent brush, unlike no fill, makes the interior hit-testable, so a press
            // anywhere inside the rectangle reaches this control and can start a move.
            rectangle.Fill = new SolidColorBrush(Colors.Transparent);
            // Stroke colour follows the base class's ColorBinding, so colour changes on the view
            // model repaint the outline without code here.
            rectangle.SetBinding(Shape.StrokeProperty, ColorBinding);
            rectangle.StrokeThickness = 2;
            // Placing at the smaller of each pair of edges puts the outline's top-left at the true
            // top-left whatever the sign of the size.
            Canvas.SetLeft(rectangle, Math.Min(rect.Left, rect.Right));
            Canvas.SetTop(rectangle, Math.Min(rect.Top, rect.Bottom));
            _partCanvas.Children.Add(this.rectangle);

            // Each handle sits 2 pixels left of and above the corner it stands for; PaintMarker
            // repeats the same offsets, and the label placement methods read these positions back.
            Canvas.SetLeft(this.rectangleTopLeft, Math.Min(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleTopLeft, Math.Min(rect.Top, rect.Bottom) - 2);
            Canvas.SetLeft(this.rectangleBottomRight, Math.Max(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleBottomRight, Math.Max(rect.Top, rect.Bottom) - 2);

            Canvas.SetLeft(this.rectangleTopRight, Math.Max(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleTopRight, Math.Min(rect.Top, rect.Bottom) - 2);

            Canvas.SetLeft(this.rectangleBottomLeft, Math.Min(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleBottomLeft, Math.Max(rect.Top, rect.Bottom) - 2);
            
            // Resize handles only react when the view model allows modification; moving the whole
            // marker is wired regardless, gated later by IsSelecting.
            if (markerViewModel.CanModify)
            {
                this.rectangleTopLeft.MouseLeftButtonDown += this.RectangleMarkerControl_OnMouseLeftButtonDown;
                this.rectangleBottomRight.MouseLeftButtonDown += this.RectangleMarkerControl_OnMouseLeftButtonDown;
                this.rectangleTopRight.MouseLeftButtonDown += this.RectangleMarkerControl_OnMouseLeftButtonDown;
                this.rectangleBottomLeft.MouseLeftButtonDown += this.RectangleMarkerControl_OnMouseLeftButtonDown;
            }

            // Press on the control body starts a move; corner presses mark themselves handled so
            // they do not also land here.
            MouseLeftButtonDown += ParentRectangle_MouseLeftButtonDown;
            // Label placement uses the panel's ActualWidth and ActualHeight, which are 0 until
            // layout measures the panel, so placement is redone whenever its height changes.
            _partStackPanel.SizeChanged += PartStackPanel_SizeChanged;
            // MarkerCanvas may be null when the template is applied, in which case double-click
            // never ends a move for this control.
            if (MarkerCanvas != null) MarkerCanvas.MouseDoubleClick += this.MarkerCanvas_MouseDoubleClick;
        }

        /// <summary>
        /// Public entry for re-placing the label after the alignment or rotation changes; it reads
        /// the current handle positions, so the handles must already be laid out.
        /// </summary>
        public override void ModifyMarkerLabelPlacement(System.Drawing.ContentAlignment labelAlingment, float rotationAngle)
        {
             MarkerLabelPlacement(labelAlingment, rotationAngle);
        }

        /// <summary>
        /// Modifies location of Marker label by canvas height property changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartStackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Width-only changes are ignored; a label whose text widens without changing height
            // keeps its old position.
            if (e.HeightChanged)
            {
                MarkerViewModel markerViewModel = GetDataContext();
                if (markerViewModel != null)
                {
                    // The marker is cast without a check, so the view model must hold a
                    // RectangleMarker.
                    RectangleMarker rectangleMarker = (RectangleMarker)markerViewModel.Marker;
                    MarkerLabelPlacement(rectangleMarker.MarkerLabelAlignment, rectangleMarker.RotationAngle);
                }
            }
        }

        /// <summary>
        /// Picks a layout by rotation, compared exactly: only 90, 180 and 270 take a rotated table,
        /// and any other value, such as 0, 45 or -90, takes the unrotated layout below. Each case
        /// sets the panel's Left and Top from the corner handles, clamped to 0 and to the cached
        /// parent size.
        /// </summary>
        private void MarkerLabelPlacement(ContentAlignment labelAlignment, float rotationAngle)
        {
            if (rotationAngle == 90) { MarkerLabelPlacementRotationAngle90(labelAlignment); }
            else if (rotationAngle == 180) { MarkerLabelPlacementRotationAngle180(labelAlignment); }
            else if (rotationAngle == 270) { MarkerLabelPlacementRotationAngle270(labelAlignment); }
            else
            {
                // Each Left expression nests conditionals right to left: if the panel would
                // overflow the right edge it is pulled back to width minus panel width; otherwise,
                // if it would cross 0, it is set to 0; otherwise the preferred position is used.
                switch (labelAlignment)
                        {
                            case ContentAlignment.BottomCenter:
                                // Centred under the bottom edge. Example: bottom handles at 30 and
                                // 190, panel 40 wide, parent 320 wide: midpoint 110, 110+40 is
                                // within 320 and 110-40 is not below 0, so Left is 30+159/2-20,
                                // that is 89.5; Top is the bottom handle's top unless the panel
                                // would pass the parent's bottom.
                                Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2 + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                                break;
                            case ContentAlignment.BottomLeft:
                                // Example: bottom-left handle at 30 and a 40-wide panel give 30-40
                                // below 0, so Left is 0; a handle at 100 gives 100-20, that is 80.
                                Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                                break;
                            case ContentAlignment.BottomRight:
                                // Starts at the bottom-right handle; a 40-wide panel with the
                                // handle at 300 on a 320-wide parent overflows, so Left becomes
                                // 280.
                                Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleBottomRight));
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomRight));
                                break;
                            case ContentAlignment.MiddleCenter:
                                Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                                // MiddleCenter is laid out like TopCenter, above the top edge
                                // rather than inside the rectangle; Top becomes 0 when the panel
                                // is taller than the space above.
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                                break;
                            case ContentAlignment.MiddleLeft:
                                Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth);
                                // Panel fully left of the top-left handle and centred on the
                                // outline's height; the test against 0 uses the space above the
                                // top handle, not the centred value.
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                                break;
                            case ContentAlignment.MiddleRight:
                                Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                                break;

                            case ContentAlignment.TopCenter:
                                Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                                break;
                            case ContentAlignment.TopLeft:
                                Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                                break;
                            case ContentAlignment.TopRight:
                                Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                                Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight);
                                break;
                }     
            }        
        }

        /// <summary>
        /// Quarter-turn layout: corner alignments move one corner round, so TopLeft uses the
        /// bottom-left position, TopRight the top-left, BottomRight the top-right and BottomLeft
        /// the bottom-right; edge alignments move likewise, for example BottomCenter to the right
        /// side and MiddleLeft under the bottom edge.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle90(ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    // Right of the rectangle, vertically centred on the outline; Top falls to 0
                    // when centre minus the full panel height is negative.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomRight));
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                    break;
                case ContentAlignment.TopRight:    
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                }
        }

        /// <summary>
        /// Half-turn layout: each corner alignment uses the opposite corner (TopLeft at
        /// bottom-right, BottomLeft at top-right), BottomCenter sits above the top edge, TopCenter
        /// and MiddleCenter below the bottom edge, and MiddleLeft and MiddleRight swap sides.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle180(ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    // Same centred-above placement the unrotated TopCenter uses, with the same
                    // overflow and zero clamps.
                    Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                    // Here the zero test uses the centred value itself, so Top is clamped only
                    // when the centred panel would start above the parent.
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2 < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2 < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;

                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                    break;
                case ContentAlignment.TopLeft:
                    // Same as the unrotated BottomRight: starts at the bottom-right handle, pulled
                    // back when it would overflow the parent's right or bottom edge.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomRight));
                    break;
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                    break;
             }
        }

        /// <summary>
        /// Three-quarter-turn layout, the reverse of the 90-degree one: TopLeft uses the top-right
        /// position, TopRight the bottom-right, BottomRight the bottom-left and BottomLeft the
        /// top-left; BottomCenter goes to the left side and TopCenter and MiddleCenter to the right
        /// side.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle270(ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    // Fully left of the rectangle and vertically centred; 0 when there is no room
                    // to the left.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleTopLeft) + Canvas.GetLeft(this.rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(this.rectangleBottomLeft) + Canvas.GetLeft(this.rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(this.rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomLeft));
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight < 0 ? 0 : Canvas.GetTop(this.rectangleTopRight) - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.TopRight:
                    // Same clamps as the unrotated BottomRight, reached here by TopRight.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(this.rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(this.rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(this.rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(this.rectangleBottomRight));
                    break;
            }
        }
        
        /// <summary>
        /// Mouse down event for starting the drawing process.
        /// </summary>
        /// <param name="sender">Sender, in this case MarkerCanvas.</param>
        /// <param name="e">Mouse event args.</param>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capture is taken only once a valid start point exists and the release handler is
            // attached. Button-up releases it.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // The cast throws for any sender that is not a MarkerCanvasControl. A canvas with no
            // image leaves the press ignored, so no drag starts.
            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                // The pointer position is rounded to whole canvas pixels before conversion; the
                // same two steps are repeated in every mouse handler below.
                System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                // The result is used as a fraction of the canvas size: it is multiplied by Width
                // and Height below, and stored directly in the relative rectangle.
                PointF imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));
                // The image source must implement IRadiometric, since its ranges are read on the
                // next line without a check.
                IRadiometric m = markerCanvas.ImageSource as IRadiometric;
                // Starts a zero-size marker at the press point; the button-up handler later gives
                // it a width and height from the release point.
                _rectangleMarker = new MarkerRectangle(m.AccurateRange, m.ApproximateRange, m.CalculationsRange, TemperatureUnit.Celsius, new RectangleF(imagePoint, new SizeF(0, 0)), new RectangleF(imagePoint, new SizeF(0, 0)));              
                // Example: an image point of (0.25, 0.5) on a 320 by 240 canvas gives a start at
                // (80, 120) in canvas pixels.
                double left = imagePoint.X * markerCanvas.Width;
                double top = imagePoint.Y * markerCanvas.Height;

                // If no point is selected, nothing else has to be done.
                if (double.IsNaN(left) || double.IsNaN(top))
                {
                    return;
                }

                // Remembered so each move can build the rubber-band rectangle between this point
                // and the pointer.
                _startPoint = new Point(left, top);
                _shapeOverlay.Width = 0;
                _shapeOverlay.Height = 0;
                Canvas.SetLeft(_shapeOverlay, left);
                Canvas.SetTop(_shapeOverlay, top);
                // The rubber-band overlay is shown only when this control has no view model, that
                // is, while drawing a brand-new marker; moves of existing markers skip it.
                if (GetDataContext() == null)
                {
                    // A UIElement can have only one visual parent, so adding the overlay again
                    // while it is still present would throw.
                    if (!markerCanvas.OverlayCanvas.Children.Contains(_shapeOverlay))
                        markerCanvas.OverlayCanvas.Children.Add(_shapeOverlay);
                }
                
                // Move and release handlers are attached only after a valid start point is set, so
                // the NaN return above leaves no drag running.
                markerCanvas.MouseMove += MarkerCanvas_MouseMove;
                markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                markerCanvas.CaptureMouse();
            }
        }

        /// <summary>
        /// User is drawing the rectanle while pressing left mouse key.
        /// </summary>
        /// <param name="sender">Sender, in this case MarkerCanvas.</param>
        /// <param name="e">Mouse event args.</param>
        private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs both for drawing a new rectangle and for moving an existing marker; the data
            // context decides which branch does the work.
            var markerCanvas = (MarkerCanvasControl)sender;

            // No work when the canvas has no image, since the image-point conversion needs it.
            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                // A pointer at or beyond the edges, less half the box size on the right and
                // bottom, skips the update. Capture is kept while the button is down, so the
                // release still reaches the canvas. The NaN checks treat an unset box size as 0.
                if (pos.X > markerCanvas.ActualWidth - (!this.rectangle.Width.Equals(Double.NaN) ? this.rectangle.Width / 2 : 0) || pos.X <= 0
                    || pos.Y > markerCanvas.ActualHeight - (!this.rectangle.Height.Equals(Double.NaN) ? this.rectangle.Height / 2 : 0) || pos.Y <= 0)
                {
                    if (e.LeftButton != MouseButtonState.Pressed)
                        markerCanvas.ReleaseMouseCapture();
                }
                else
                {
                    // Converted only inside the bounds, so the image point is never computed for a
                    // pointer off the canvas.
                    PointF imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

                    // Converted back to canvas pixels so the overlay uses the same units as the
                    // start point.
                    double left = imagePoint.X * markerCanvas.Width;
                    double top = imagePoint.Y * markerCanvas.Height;

                    // If no point is selected, nothing else has to be done.
                    if (double.IsNaN(left) || double.IsNaN(top))
                    {
                        return;
                    }

                    // Normalises the rectangle so it stays valid when dragging up or left.
                    // Example: start (100, 50), pointer (60, 80) gives position (60, 50) and size
                    // 40 by 30.
                    double xloc = Math.Min(left, _startPoint.X);
                    double yloc = Math.Min(top, _startPoint.Y);
                    double w = Math.Max(left, _startPoint.X) - xloc;
                    double h = Math.Max(top, _startPoint.Y) - yloc;

                    _shapeOverlay.Width = w;
                    _shapeOverlay.Height = h;

                    Canvas.SetLeft(_shapeOverlay, xloc);
                    Canvas.SetTop(_shapeOverlay, yloc);
                    
                    // With a view model present this is a move of an existing marker; the overlay
                    // updates above do not matter here, since the overlay is only on screen for
                    // new markers.
                    var m = GetDataContext();
                    if (m != null)
                    {
                        // Skipped while a corner handle is being dragged, because the corner move
                        // handlers own the location then.
                        if (this._movingCornerRectangle == false)
                        {
                            if (this._movingFirstTime)
                            {
                                this._movingFirstTime = false;
                            }

                            // The marker's location is changed in place and then handed back
                            // through ModifyLocation.
                            var temp = m.Marker.Location;

                            // Keeps the grab point under the pointer. Example: offset (0.05, 0.02)
                            // and pointer at (0.40, 0.30) put the marker's relative origin at
                            // (0.35, 0.28).
                            temp.LocationRel.X = imagePoint.X - this._dragOffsetPoint.X;
                            temp.LocationRel.Y = imagePoint.Y - this._dragOffsetPoint.Y;
                            
                            // Updates the view model first, so PaintMarker, which reads the
                            // location back through GetDrawLocation, draws the new position.
                            m.ModifyLocation(temp);
                            
                            // Redraws outline, handles and label from the updated model.
                            this.PaintMarker();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// End process of drawing the rectanle.
        /// </summary>
        /// <param name="sender">Sender, in this case MarkerCanvas.</param>
        /// <param name="e">Mouse event args.</param>
        private void MarkerCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shared end of drawing, moving and resizing; it runs for whichever of those attached
            // it.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // Releasing first returns normal mouse routing even if the code below throws.
            markerCanvas.ReleaseMouseCapture();
            MarkerViewModel markerViewModel = GetDataContext();
            System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
            // The image point of the release becomes the far corner of the rectangle.
            PointF imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));
            
            // Null only when no press in drawing mode or on a corner handle has happened yet, for
            // example when ending the first plain move.
            if (_rectangleMarker != null)
            {
                // Width and height are release minus start, so they are negative when released
                // above or left of the start. Example: start (0.2, 0.3), release (0.5, 0.6) gives
                // size 0.3 by 0.3; release at (0.1, 0.6) gives width -0.1. LocationAbs is carried
                // over unchanged.
                _rectangleMarker.Location = new IsiImageLocation(new RectangleF(_rectangleMarker.Location.LocationRel.Left,
                        _rectangleMarker.Location.LocationRel.Top, imagePoint.X - _rectangleMarker.Location.LocationRel.Left, imagePoint.Y - _rectangleMarker.Location.LocationRel.Top), _rectangleMarker.Location.LocationAbs);

                // Only a new marker, one with no view model, is announced and has its overlay
                // removed; resize and move ends raise nothing.
                if (markerViewModel == null)
                {
                    // Raised with the finished relative rectangle; nothing is raised when there
                    // are no subscribers.
                    MarkerAdded?.Invoke(sender, _rectangleMarker.Location);
                    markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);
                }
            }
            
            // Detaches every move handler any interaction might have added. Each -= removes one
            // subscription, and removing one that is not attached does nothing.
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
            markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleTopLeft;
            markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleTopRight;
            markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleBottomLeft;
            markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleBottomRight;
            markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            // Lets the general move handler move the marker again on the next drag.
            this._movingCornerRectangle = false;
        }

        /// <summary>
        /// Gets drawing rectangle for the shape against the image pixel resolution.
        /// </summary>
        /// <returns>Pixel rectangle used for drawing actual Marker based on underlying image size.</returns>
        private System.Drawing.Rectangle GetDrawLocation()
        {
            // Requires a MarkerViewModel whose Marker is a RectangleMarker; both are dereferenced
            // and cast without checks.
            MarkerViewModel markerViewModel = GetDataContext();
            RectangleMarker rectangleMarker = (RectangleMarker)markerViewModel.Marker;
            var mrkrLocationRel = rectangleMarker.Location;
            // Side effect relied on elsewhere: these cached sizes bound label placement and corner
            // drags, so they are current only after this method has run.
            _markerCanvasHeight = rectangleMarker.ParentHeight;
            _markerCanvasWidth = rectangleMarker.ParentWidth;           
            // Each relative edge is scaled by the parent size and rounded half away from zero.
            // Example: Left 0.1, Top 0.2, Right 0.6, Bottom 0.7 on a 320 by 240 parent give 32,
            // 48, 192 and 168.
            int left = (int)Math.Round((mrkrLocationRel.LocationRel.Left * rectangleMarker.ParentWidth), MidpointRounding.AwayFromZero);
            int top = (int)Math.Round((mrkrLocationRel.LocationRel.Top * rectangleMarker.ParentHeight), MidpointRounding.AwayFromZero);
            int right = (int)Math.Round((mrkrLocationRel.LocationRel.Right * rectangleMarker.ParentWidth), MidpointRounding.AwayFromZero);
            int bottom = (int)Math.Round((mrkrLocationRel.LocationRel.Bottom * rectangleMarker.ParentHeight), MidpointRounding.AwayFromZero);

            // The example above becomes a rectangle at (32, 48) sized 160 by 120; a relative
            // rectangle with negative size yields a negative width or height here.
            return new System.Drawing.Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Offset between the grab point and the marker's relative origin, set on press and
        /// subtracted on every move so the marker does not jump to the pointer.
        /// </summary>
        private PointF _dragOffsetPoint;

        /// <summary>
        /// Starts moving the whole marker, but only while the base class reports selection mode.
        /// </summary>
        private void ParentRectangle_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Outside selection mode a press on the body does nothing here.
            if (IsSelecting)
            {
                RectangleMarkerControl movingRectangle = (RectangleMarkerControl)sender;
                // The sender is this control, since the handler is attached to its own
                // MouseLeftButtonDown.
                movingRectangle.IsSelected = true;
                MarkerViewModel markerViewModel = GetDataContext();
                // Uses the base class's MarkerCanvas, which must be set; unlike drawing mode the
                // sender here is not the canvas.
                System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(MarkerCanvas).X), Convert.ToInt32(e.GetPosition(MarkerCanvas).Y));
                PointF imagePoint = MarkerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)MarkerCanvas.Width, (int)MarkerCanvas.Height));
                // Example: marker origin (0.30, 0.20) and press at (0.35, 0.25) give an offset of
                // (0.05, 0.05); a later pointer at (0.50, 0.40) moves the origin to (0.45, 0.35).
                this._dragOffsetPoint = new PointF(imagePoint.X - markerViewModel.Marker.Location.LocationRel.X, imagePoint.Y - markerViewModel.Marker.Location.LocationRel.Y);
                // No mouse capture is taken for a move, so events reach the canvas only while the
                // pointer is over it.
                MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            }
        }

        #region Rectangle ModifyEdit

        /// <summary>
        /// Starts a resize from whichever of the four handles was pressed; the handle is identified
        /// by its template name.
        /// </summary>
        private void RectangleMarkerControl_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Set before any move arrives so the general move handler, if also attached, does not
            // move the marker.
            this._movingCornerRectangle = true;
            // Resizes finish through the same release handler as drawing and moving, which clears
            // the flag and detaches the corner handlers.
            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            Rectangle rectangle = (Rectangle)sender;
            MarkerViewModel markerViewModel = GetDataContext();
            RectangleMarker rectangleMarker = (RectangleMarker)markerViewModel.Marker;
            IRadiometric m = MarkerCanvas.ImageSource as IRadiometric;
            // Seeds the working marker from the current rectangle so the release handler has a
            // start corner; the model's absolute and relative rectangles are passed in that order.
            _rectangleMarker = new MarkerRectangle(m.AccurateRange, m.ApproximateRange, m.CalculationsRange, TemperatureUnit.Celsius, rectangleMarker.Location.LocationAbs, rectangleMarker.Location.LocationRel);
            // Only the four PART_ names are matched; a handle named otherwise starts no resize but
            // still sets the flag and the release handler.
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
            // Marks the press handled so it does not also reach this control's own press handler,
            // which would start a move at the same time.
            e.Handled = true;
        }

        /// <summary>
        /// User is drawing the rectanle while pressing left mouse key.
        /// </summary>
        /// <param name="sender">Sender, in this case MarkerCanvas.</param>
        /// <param name="e">Mouse event args.</param>
        private void MarkerCanvas_MouseMoveRectangleTopLeft(object sender, MouseEventArgs e)
        {
            // Drags the top-left corner: the bottom-right corner stays fixed while the origin
            // follows the pointer.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                // Bounds use the cached parent size less half the handle's size; at or beyond them
                // the update is skipped for this move.
                if (pos.X > _markerCanvasWidth - this.rectangleTopLeft.Width / 2 || pos.X <= 0
                    || pos.Y > _markerCanvasHeight - this.rectangleTopLeft.Height / 2 || pos.Y <= 0)
                {
                    // The pointer at or past an edge releases any capture; the resize handlers
                    // stay attached until button release.
                    markerCanvas.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

                    var m = GetDataContext();
                    if (m != null)
                    {
                        // Only a selected marker is resized; for an unselected one moves are
                        // ignored until release.
                        if (m.IsSelected)
                        {
                            RectangleMarker rectangleMarker = (RectangleMarker)m.Marker;
                            IsiImageLocation temp = rectangleMarker.Location;
                            // Size must be computed before X and Y change, since it uses the old
                            // origin. Example: X 0.2, width 0.3, pointer X 0.1 gives width 0.4, so
                            // the right edge stays at 0.5.
                            temp.LocationRel.Size = new SizeF(temp.LocationRel.Width + temp.LocationRel.X - imagePoint.X, temp.LocationRel.Height + temp.LocationRel.Y - imagePoint.Y);
                            // Now the origin moves to the pointer; with the size above, the
                            // opposite corner is unchanged.
                            temp.LocationRel.X = imagePoint.X;
                            temp.LocationRel.Y = imagePoint.Y;
                            m.ModifyLocation(temp);
                            PaintMarker();
                            // The release handler is attached again on each update, in addition
                            // to the one attached on press.
                            markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// User is drawing the rectanle while pressing left mouse key.
        /// </summary>
        /// <param name="sender">Sender, in this case MarkerCanvas.</param>
        /// <param name="e">Mouse event args.</param>
        private void MarkerCanvas_MouseMoveRectangleTopRight(object sender, MouseEventArgs e)
        {
            // Drags the top-right corner: the left and bottom edges stay fixed.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                if (pos.X > _markerCanvasWidth - this.rectangleTopRight.Width / 2 || pos.X <= 0
                    || pos.Y > _markerCanvasHeight - this.rectangleTopRight.Height / 2 || pos.Y <= 0)
                {
                    markerCanvas.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

                    var m = GetDataContext();
                    if (m != null)
                    {
                        if (m.IsSelected)
                        {
                            RectangleMarker rectangleMarker = (RectangleMarker)m.Marker;
                            IsiImageLocation temp = rectangleMarker.Location;
                            // Width runs from the fixed left edge to the pointer; height grows by
                            // however far the top moved up, computed before Y changes. Example: Y
                            // 0.2, height 0.3, pointer Y 0.1 gives height 0.4.
                            temp.LocationRel.Size = new SizeF(imagePoint.X - temp.LocationRel.Left, temp.LocationRel.Height + temp.LocationRel.Y - imagePoint.Y);
                            temp.LocationRel.Y = imagePoint.Y;
                            m.ModifyLocation(temp);
                            PaintMarker();
                            markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// User is drawing the rectanle while pressing left mouse key.
        /// </summary>
        /// <param name="sender">Sender, in this case MarkerCanvas.</param>
        /// <param name="e">Mouse event args.</param>
        private void MarkerCanvas_MouseMoveRectangleBottomLeft(object sender, MouseEventArgs e)
        {
            // Drags the bottom-left corner: the right and top edges stay fixed.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                if (pos.X > _markerCanvasWidth - this.rectangleBottomLeft.Width / 2 || pos.X <= 0
                    || pos.Y > _markerCanvasHeight - this.rectangleBottomLeft.Height / 2 || pos.Y <= 0)
                {
                    markerCanvas.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

                    var m = GetDataContext();
                    if (m != null)
                    {
                        if (m.IsSelected)
                        {
                            RectangleMarker rectangleMarker = (RectangleMarker)m.Marker;
                            IsiImageLocation temp = rectangleMarker.Location;
                            // Width is computed from the old X before X moves; height runs from
                            // the fixed top edge to the pointer.
                            temp.LocationRel.Size = new SizeF(temp.LocationRel.Width + temp.LocationRel.X - imagePoint.X, imagePoint.Y - temp.LocationRel.Top);
                            temp.LocationRel.X = imagePoint.X;
                            m.ModifyLocation(temp);
                            PaintMarker();
                            markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// User is drawing the rectanle while pressing left mouse key.
        /// </summary>
        /// <param name="sender">Sender, in this case MarkerCanvas.</param>
        /// <param name="e">Mouse event args.</param>
        private void MarkerCanvas_MouseMoveRectangleBottomRight(object sender, MouseEventArgs e)
        {
            // Drags the bottom-right corner: the origin stays and only the size changes.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                System.Drawing.Point pos = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                if (pos.X > _markerCanvasWidth - this.rectangleBottomRight.Width / 2 || pos.X <= 0
                    || pos.Y > _markerCanvasHeight - this.rectangleBottomRight.Height / 2 || pos.Y <= 0)
                {
                    markerCanvas.ReleaseMouseCapture();
                }
                else
                {
                    PointF imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(pos, new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

                    var m = GetDataContext();
                    if (m != null)
                    {
                        if (m.IsSelected)
                        {
                            RectangleMarker rectangleMarker = (RectangleMarker)m.Marker;
                            IsiImageLocation temp = rectangleMarker.Location;
                            // Size from the fixed top-left corner to the pointer; moving left of
                            // or above the origin makes it negative, which GetDrawLocation and
                            // PaintMarker allow for.
                            temp.LocationRel.Size = new SizeF(imagePoint.X - temp.LocationRel.Left, imagePoint.Y - temp.LocationRel.Top);
                            m.ModifyLocation(temp);
                            PaintMarker();
                            markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Painting marker while resizing by drag the corner buttons.
        /// </summary>
        private void PaintMarker()
        {
            // Reads the model's current location, so the view model must be updated before this
            // call.
            System.Drawing.Rectangle rect = GetDrawLocation();

            // Unlike OnApplyTemplate, no pixel is subtracted here, so after the first repaint the
            // outline is one pixel wider and taller.
            this.rectangle.Width = Math.Abs(rect.Size.Width);
            this.rectangle.Height = Math.Abs(rect.Size.Height);
            this.rectangle.Fill = new SolidColorBrush(Colors.Transparent);
            
            Canvas.SetLeft(this.rectangle, Math.Min(rect.Left, rect.Right));
            Canvas.SetTop(this.rectangle, Math.Min(rect.Top, rect.Bottom));

            // Same 2-pixel handle offsets as OnApplyTemplate, keeping handles and label placement
            // consistent.
            Canvas.SetLeft(this.rectangleTopLeft, Math.Min(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleTopLeft, Math.Min(rect.Top, rect.Bottom) - 2);
            Canvas.SetLeft(this.rectangleBottomRight, Math.Max(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleBottomRight, Math.Max(rect.Top, rect.Bottom) - 2);
            Canvas.SetLeft(this.rectangleTopRight, Math.Max(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleTopRight, Math.Min(rect.Top, rect.Bottom) - 2);
            Canvas.SetLeft(this.rectangleBottomLeft, Math.Min(rect.Left, rect.Right) - 2);
            Canvas.SetTop(this.rectangleBottomLeft, Math.Max(rect.Top, rect.Bottom) - 2);
            // Default label spot right of the outline, top-aligned; replaced below when a view
            // model supplies an alignment and rotation.
            Canvas.SetLeft(_partStackPanel, Math.Min(rect.Left, rect.Right) + rectangle.Width + 2);
            Canvas.SetTop(_partStackPanel, Math.Min(rect.Top, rect.Bottom));

            // Placement reads the handle positions set just above, so it must come after them.
            MarkerViewModel markerViewModel = GetDataContext();
            if (markerViewModel != null)
            {
                var model = (RectangleMarker)markerViewModel.Marker;
                MarkerLabelPlacement(model.MarkerLabelAlignment, model.RotationAngle);
            }
        }

        /// <summary>
        /// Ends a move on double-click by detaching the general move handler; resize handlers and
        /// the release handler are left to button release.
        /// </summary>
        private void MarkerCanvas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var markerCanvas = (MarkerCanvasControl)sender;           
            // Only the general move handler is removed here.
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
        }
    }
}
