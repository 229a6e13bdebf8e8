/*
 * Draws a point marker as a small cross of two rectangles on a templated canvas, places its name
 * label beside the cross, and lets the user add or drag such markers on a MarkerCanvasControl. The
 * position comes from the PointMarker held by the view model: GetDrawLocation scales its relative
 * location by the marker's parent size. The cross, the template rectangle and the label panel are
 * then all laid out from the shared fields horizontalMarkerX and vertMarkerY. Label placement
 * picks one of four tables by rotation angle and clamps the panel inside the canvas. Adding runs
 * from BeginAddingMarker until EndAddingMarker and raises the static MarkerAdded for each click on
 * a canvas with an image source; dragging runs from a left click on a selected, modifiable marker,
 * through canvas MouseMove, to MouseUp or a double-click.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ThermalImaging.Plugin.ViewModels;

using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ThermalImaging.Plugin.Controls
{
    /// <summary>
    /// The template must supply these four named parts; OnApplyTemplate fetches them by name and
    /// uses _rectangle, _partCanvas and _partStackPanel without null checks.
    /// </summary>
    [TemplatePart(Name = "PART_Rectangle", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_StackPanel", Type = typeof(StackPanel))]
    [TemplatePart(Name = "PART_NAME", Type = typeof(TextBlock))]
    public class PointMarkerControl : MarkerControl
    {
        
        static PointMarkerControl()
        {
            // Points the default style key at this type, so WPF looks up the theme style keyed by
            // PointMarkerControl and applies its template, which provides the parts listed above.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PointMarkerControl), 
                new FrameworkPropertyMetadata(typeof(PointMarkerControl)));
        }

        
        /// <summary>
        /// Template rectangle that is moved to the top-left corner of the cross's 8 by 8 bounding
        /// box each time the cross moves.
        /// </summary>
        private Rectangle _rectangle;
        private Canvas _partCanvas;
        /// <summary>
        /// The two cross bars are created here once per control rather than in the template, and
        /// OnApplyTemplate adds them to the template canvas. Their sizes come from length and
        /// lineThickness.
        /// </summary>
        private Rectangle rectHorizt = new Rectangle();
        private Rectangle rectVert = new Rectangle();
        /// <summary>
        /// Marker position in canvas pixels, truncated to whole numbers by GetDrawLocation. Every
        /// bar position is derived from these two values.
        /// </summary>
        private double _xPlacement;
        private double _yPlacement;
        /// <summary>
        /// Difference between the clicked image point and the marker's relative location at the
        /// start of a drag. MouseMove subtracts it so the marker keeps the same offset from the
        /// cursor instead of jumping to it.
        /// </summary>
        private PointF _dragOffsetPoint;
        /// <summary>
        /// Bar length in pixels. It is an int, so length / 2 is integer division: 8 / 2 = 4, and
        /// the bar offset is x - 4 + 1 = x - 3.
        /// </summary>
        private int length = 8;
        /// <summary>
        /// Bar thickness in pixels. With length 8, the cross is two 8 by 2 bars crossing at a 2 by
        /// 2 square that starts at the marker position.
        /// </summary>
        private int lineThickness = 2;
        private StackPanel _partStackPanel;
        /// <summary>
        /// Left edge of the horizontal bar and top edge of the vertical bar. The label placement
        /// formulas read both, so each path that moves the cross must update them first.
        /// </summary>
        private double horizontalMarkerX;
        private double vertMarkerY;
        private TextBlock _textBlockName;
        /// <summary>
        /// Canvas size used to clamp the label. GetDrawLocation fills it from the marker's
        /// ParentWidth and ParentHeight, and MouseMove does not refresh it.
        /// </summary>
        private double _markerCanvasWidth;
        private double _markerCanvasHeight;
        /// <summary>
        /// Static, so one subscriber receives adds from every PointMarkerControl. It is raised with
        /// the canvas as sender and a zero-size location at the clicked image point.
        /// </summary>
        public static event MarkerAddedEventHandler MarkerAdded;

        /// <summary>
        /// Starts add mode on the given canvas: a cross cursor, and each left click there reports a
        /// new marker through MarkerAdded. EndAddingMarker undoes both steps.
        /// </summary>
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Cross;
            
            // Each call adds one more subscription, so calling this twice without EndAddingMarker
            // makes one click raise MarkerAdded twice.
            markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
        }
        /// <summary>
        /// Removes one subscription made by BeginAddingMarker and restores the arrow cursor.
        /// </summary>
        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            markerCanvas.Cursor = Cursors.Arrow;
            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
        }
        /// <summary>
        /// Builds the visual once the template exists: it reads the parts, computes the pixel
        /// position from the view model, sizes and places both bars and the template rectangle, and
        /// wires the click, resize and double-click handlers. It does not place the label; that
        /// waits for the panel's first height change.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as casts give null when a part is missing or has another type. The code below
            // uses _rectangle, _partCanvas and _partStackPanel directly.
            _rectangle = GetTemplateChild("PART_Rectangle") as Rectangle;
            _partCanvas = GetTemplateChild("PART_Canvas") as Canvas;
            _partStackPanel = GetTemplateChild("PART_StackPanel") as StackPanel;
            _textBlockName = GetTemplateChild("PART_NAME") as TextBlock;
            
            // Must come first: it sets _xPlacement, _yPlacement and the canvas size that every
            // following position uses. It needs a DataContext whose Marker is a PointMarker.
            GetDrawLocation();

            // Example: _xPlacement = 100 gives horizontalMarkerX = 100 - 4 + 1 = 97, so the
            // 8-pixel bar spans 97 to 105 at top 100, while the vertical bar sits at left 100, top
            // 97. The two bars cross at the 2 by 2 square from 100 to 102.
            horizontalMarkerX = _xPlacement - length / 2 + 1;
            double horizontalMarkerY = _yPlacement;
            rectHorizt.Width = length;
            rectHorizt.Height = lineThickness;
            // Both bars fill from the base class's ColorBinding, so they follow the marker colour.
            // A stroke thickness of 0 keeps the drawn size at exactly the width and height set
            // here.
            rectHorizt.SetBinding(Shape.FillProperty, ColorBinding);
            rectHorizt.StrokeThickness = 0;
            Canvas.SetLeft(rectHorizt, horizontalMarkerX);
            Canvas.SetTop(rectHorizt, horizontalMarkerY);


            double verticleMarkerX = _xPlacement;
            vertMarkerY = _yPlacement - length / 2 + 1;
            rectVert.Width = lineThickness;
            rectVert.Height = length;

            rectVert.SetBinding(Shape.FillProperty, ColorBinding);
            rectVert.StrokeThickness = 0;
            Canvas.SetLeft(rectVert, verticleMarkerX);
            Canvas.SetTop(rectVert, vertMarkerY);

            // The template rectangle takes the top-left of the cross's bounding box, (97, 97) in
            // the example above.
            Canvas.SetLeft(_rectangle, horizontalMarkerX);
            Canvas.SetTop(_rectangle, vertMarkerY);
            
            // The bars become children only here. ModifyExistingMarkerLocation and MouseMove only
            // move them and never add them again.
            _partCanvas.Children.Add(rectHorizt);
            _partCanvas.Children.Add(rectVert);

            // Clicks on the marker itself start selection and, when allowed, a drag.
            MouseLeftButtonDown += PointMarkerControl_OnMouseLeftButtonDown;

            // The label panel's ActualWidth and ActualHeight are 0 until layout measures it.
            // Reacting to its size change lets the clamped placement run with real sizes.
            _partStackPanel.SizeChanged += PartStackPanel_SizeChanged;

            // MarkerCanvas comes from the base class. When it is not yet set, no double-click
            // handler is attached, and a double-click will not end a drag.
            if (MarkerCanvas != null)
            {
                MarkerCanvas.MouseDoubleClick += MarkerCanvas_MouseDoubleClick;
            }

        }

       
        /// <summary>
        /// Repositions an existing cross after the marker's location or parent size changed, using
        /// the same arithmetic as OnApplyTemplate. Then it re-places the label from the marker's
        /// alignment and rotation.
        /// </summary>
        public override void ModifyExistingMarkerLocation()
        {
            // Before OnApplyTemplate has run, _rectangle is still null, so a call at that point
            // changes nothing.
            if (rectHorizt != null && rectVert != null && _rectangle != null)
            {
                GetDrawLocation();

                horizontalMarkerX = _xPlacement - length / 2 + 1;
                double horizontalMarkerY = _yPlacement;

                Canvas.SetLeft(rectHorizt, horizontalMarkerX);
                Canvas.SetTop(rectHorizt, horizontalMarkerY);

                double verticleMarkerX = _xPlacement;
                vertMarkerY = _yPlacement - length / 2 + 1;

                Canvas.SetLeft(rectVert, verticleMarkerX);
                Canvas.SetTop(rectVert, vertMarkerY);
                
                Canvas.SetLeft(_rectangle, horizontalMarkerX);
                Canvas.SetTop(_rectangle, vertMarkerY);



                // The label is placed after the bars, because MarkerLabelPlacement reads the fresh
                // horizontalMarkerX and vertMarkerY.
                var viewModel = GetDataContext();
                if (viewModel != null)
                {
                    PointMarker marker = (PointMarker)viewModel.Marker;
                    MarkerLabelPlacement(marker.MarkerLabelAlignment, marker.RotationAngle);
                }
                
            }
        }

        /// <summary>
        /// Public entry for a changed alignment or rotation. It uses the cross position already
        /// stored, so it assumes a location was computed before.
        /// </summary>
        public override void ModifyMarkerLabelPlacement(ContentAlignment labelAlingment, float rotationAngle)
        {
            MarkerLabelPlacement(labelAlingment, rotationAngle);
        }

        /// <summary>
        /// Re-places the label once the panel's measured size is known or changes, for example when
        /// the name text wraps.
        /// </summary>
        private void PartStackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only a height change triggers placement. A width change alone leaves the label where
            // it was, even though the formulas use ActualWidth.
            if (e.HeightChanged == true)
            {
                var viewModel = GetDataContext();
                if (viewModel != null)
                {
                    PointMarker marker = (PointMarker)viewModel.Marker;
                    MarkerLabelPlacement(marker.MarkerLabelAlignment, marker.RotationAngle);
                }
            }
        }

        /// <summary>
        /// Chooses the placement table by rotation angle, then sets Canvas.Left and Canvas.Top of
        /// the label panel. Every formula clamps the panel so it stays inside 0 to
        /// _markerCanvasWidth and 0 to _markerCanvasHeight.
        /// </summary>
        private void MarkerLabelPlacement(ContentAlignment labelAlignment, float rotationAngle)
        {
            // Exact float comparison: only 90, 180 and 270 pick a rotated table. Any other value,
            // such as 45, -90 or 450, uses the unrotated table below.
            if (rotationAngle == 90)
            {
                MarkerLabelPlacementRotationAngle90(labelAlignment);
            }
            else if (rotationAngle == 180)
            {
                MarkerLabelPlacementRotationAngle180(labelAlignment);
            }
            else if (rotationAngle == 270)
            {
                MarkerLabelPlacementRotationAngle270(labelAlignment);
            }
            else
            {
                // An alignment value with no case here leaves the panel where it was.
                switch (labelAlignment)
                {
                    // The centred horizontal formula tests right overflow first, then left
                    // overflow, and otherwise uses horizontalMarkerX - 4. Example: canvas 640
                    // wide, panel 60 wide, horizontalMarkerX 597 gives 657 > 640, so Left = 580.
                    // With horizontalMarkerX 40, 40 - 60 < 0, so Left = 0.
                    case ContentAlignment.BottomCenter:
                        // The left-overflow test uses the full panel width even though the centred
                        // position only shifts left by 4.
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                        break;
                    // The left-aligned formula only clamps at 0. Example: horizontalMarkerX 97
                    // with a panel 60 wide gives 97 - 60 = 37, which is not below 0, so Left = 97
                    // - 30 = 67.
                    case ContentAlignment.BottomLeft:
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                        break;
                    // Example for a right-and-below label: horizontalMarkerX 97 and vertMarkerY 97
                    // give Left 97 + 8 = 105 and Top 97 + 8 = 105. On a canvas 480 high, a panel
                    // 20 high at vertMarkerY 470 gives 490 > 480, so Top = 460.
                    case ContentAlignment.BottomRight:
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                        break;
                    // Uses the same left and top formulas as TopCenter, which puts the panel above
                    // the cross.
                    case ContentAlignment.MiddleCenter:
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                        break;
                    case ContentAlignment.MiddleLeft:
                        // Middle rows put the panel's top at vertMarkerY - 4, which is the cross's
                        // centre line minus half a bar. That top is clamped only at the bottom
                        // edge.
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                        break;
                    case ContentAlignment.MiddleRight:
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                        break;
                    case ContentAlignment.TopCenter:
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                        break;
                    case ContentAlignment.TopLeft:
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                        break;
                    case ContentAlignment.TopRight:
                        Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                        Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                        break;
                }
            }
        }

        /// <summary>
        /// Each case reuses one of the unrotated left and top formulas in a different pairing. For
        /// example, BottomCenter here gets the formulas that MiddleRight gets at angle 0, which
        /// puts the label to the right of the cross.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle90(ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
            }
        }

        /// <summary>
        /// At 180 degrees, BottomCenter gets the formulas that TopCenter gets at angle 0, and
        /// TopCenter gets those of BottomCenter. The label therefore flips to the opposite side of
        /// the cross.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle180(ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
            }
        }

        /// <summary>
        /// At 270 degrees, BottomCenter gets the formulas of MiddleLeft at angle 0, which puts the
        /// label left of the cross at mid-height.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle270(ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.BottomLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.BottomRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - _partStackPanel.ActualWidth / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.MiddleCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.MiddleLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.MiddleRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((horizontalMarkerX - _partStackPanel.ActualWidth) < 0) ? 0 : horizontalMarkerX - rectHorizt.Width / 2);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
                case ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY - rectVert.Height / 2);
                    break;
                case ContentAlignment.TopLeft:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY - _partStackPanel.ActualHeight) < 0) ? 0 : vertMarkerY - _partStackPanel.ActualHeight);
                    break;
                case ContentAlignment.TopRight:
                    Canvas.SetLeft(_partStackPanel, ((horizontalMarkerX + _partStackPanel.ActualWidth) > _markerCanvasWidth) ? _markerCanvasWidth - _partStackPanel.ActualWidth : horizontalMarkerX + rectHorizt.Width);
                    Canvas.SetTop(_partStackPanel, ((vertMarkerY + _partStackPanel.ActualHeight) > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : vertMarkerY + rectVert.Height);
                    break;
            }
        }

        /// <summary>
        /// Add-mode click handler, attached by BeginAddingMarker. It converts the click to image
        /// coordinates and reports it through MarkerAdded. The sender must be a
        /// MarkerCanvasControl, or the cast throws.
        /// </summary>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Allows drag operations to continue even if contol is no longer under mouse.
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // Capture is taken and released within this same handler.
            markerCanvas.CaptureMouse();

            System.Windows.Point mousePos = e.GetPosition(markerCanvas);
            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                // Convert.ToInt32 rounds to nearest with ties to even, so 10.5 becomes 10 and 11.5
                // becomes 12.
                Point mousePt2 = new Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                // The display rectangle passed in is the canvas's Width and Height properties
                // truncated to int, not ActualWidth and ActualHeight.
                PointF convertedPoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePt2,
                    new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));
                
                // Both rectangles get the same zero-size rectangle at the converted point, the
                // form a point location takes here.
                IsiImageLocation imageLocation = new IsiImageLocation(new RectangleF(convertedPoint.X, convertedPoint.Y, 0, 0),
                    new RectangleF(convertedPoint.X, convertedPoint.Y, 0, 0));

                // No marker is added when the canvas has no image source.
                MarkerAdded(sender, imageLocation);
            }

            markerCanvas.ReleaseMouseCapture();            
        }

        /// <summary>
        /// Computes the pixel position from the marker: relative Left and Top times ParentWidth and
        /// ParentHeight. It also stores that parent size as the clamp bounds for the label. A null
        /// view model, or a Marker that is not a PointMarker, makes this throw.
        /// </summary>
        private void GetDrawLocation()
        {
            var viewModel = GetDataContext();
            PointMarker marker = (PointMarker)viewModel.Marker;

            IsiImageLocation imageLocation = marker.Location;

            _markerCanvasHeight = marker.ParentHeight;
            _markerCanvasWidth = marker.ParentWidth;
            // Example: Left 0.2501 with ParentWidth 640 gives 160.064.
            double draw_X = imageLocation.LocationRel.Left * marker.ParentWidth;
            double draw_Y = imageLocation.LocationRel.Top * marker.ParentHeight;


            // The int cast truncates toward zero, so 160.064 becomes 160 and the cross snaps to
            // whole pixels here. MouseMove skips this cast and can place the bars at fractional
            // positions.
            _xPlacement = (int)draw_X;
            _yPlacement = (int)draw_Y;
        }

        /// <summary>
        /// Click on the marker: it takes effect only while the base class's IsSelecting is true.
        /// When the view model allows changes, it records the drag offset and attaches move and up
        /// handlers to MarkerCanvas.
        /// </summary>
        private void PointMarkerControl_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Outside selection mode a click on the marker does nothing.
            if (IsSelecting == true)
            {
                PointMarkerControl pointMarkerControl = (PointMarkerControl)sender;
                pointMarkerControl.IsSelected = true; // This makes the PointMarkerControl visible.

                var viewModel = GetDataContext();
                if (viewModel != null)
                {
                    // Without CanModify the marker is selected but cannot be dragged.
                    if (viewModel.CanModify == true)
                    {
                        Point mousePt2 = new Point(Convert.ToInt32(e.GetPosition(MarkerCanvas).X), Convert.ToInt32(e.GetPosition(MarkerCanvas).Y));
                        PointF convertedPoint = MarkerCanvas.ImageSource.GetImagePointFromMousePoint(mousePt2,
                            new System.Drawing.Rectangle(0, 0, (int)MarkerCanvas.Width, (int)MarkerCanvas.Height));
                        
                        // Both terms are subtracted directly, so the image point from
                        // GetImagePointFromMousePoint is treated as the same unit as LocationRel.
                        // MouseMove relies on this too when it scales LocationRel by pixel size.
                        _dragOffsetPoint = new PointF(convertedPoint.X - viewModel.Marker.Location.LocationRel.X, 
                            convertedPoint.Y - viewModel.Marker.Location.LocationRel.Y);

                        // Each modifiable click adds these handlers. MouseUp and a double-click
                        // remove only the MouseMove one.
                        MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                        MarkerCanvas.MouseUp += MarkerCanvas_MouseUp;
                    }
                }
            }
        }

        /// <summary>
        /// Drag step: moves the marker to the cursor minus the drag offset, pushes the new location
        /// to the view model, then redraws the cross and label from it.
        /// </summary>
        private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // The mouse is captured again on every move.
            markerCanvas.CaptureMouse();

            System.Windows.Point mousePos = e.GetPosition(markerCanvas);
            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                Point mousePt2 = new Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

                // Moves are applied only while the cursor is inside the canvas, kept off the 0
                // edge and off the last 4 pixels. Example: ActualWidth 640 accepts X from 1 to
                // 636, so the bar's centre cannot go past the right edge.
                if ((mousePt2.X <= markerCanvas.ActualWidth - (rectHorizt != null ? rectHorizt.Width / 2 : 0)) && mousePt2.X > 0 &&
                    (mousePt2.Y <= markerCanvas.ActualHeight - (rectVert != null ? rectVert.Height / 2 : 0)) && mousePt2.Y > 0)
                {
                    PointF convertedPoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePt2,
                        new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

                    var viewModel = GetDataContext();
                    IsiImageLocation imageLocation = viewModel.Marker.Location;
                    // The new coordinates are written into the Location object obtained from the
                    // marker, and that object is then handed to ModifyLocation.
                    imageLocation.LocationRel.X = convertedPoint.X - _dragOffsetPoint.X;
                    imageLocation.LocationRel.Y = convertedPoint.Y - _dragOffsetPoint.Y;

                    // The view model is updated before the redraw below, which reads the same
                    // location values.
                    viewModel.ModifyLocation(imageLocation);

                    // The redraw scales by the canvas's ActualWidth and ActualHeight, not by
                    // ParentWidth and ParentHeight as GetDrawLocation does. It also keeps
                    // fractional values: 0.5 × 641 = 320.5, so horizontalMarkerX = 317.5.
                    double x = imageLocation.LocationRel.Left * markerCanvas.ActualWidth;
                    double y = imageLocation.LocationRel.Top * markerCanvas.ActualHeight;

                    // Same bar arithmetic as OnApplyTemplate, kept in sync so that the label
                    // formulas see the dragged position.
                    horizontalMarkerX = x - length / 2 + 1;
                    double horizontalMarkerY = y;

                    Canvas.SetLeft(rectHorizt, horizontalMarkerX);
                    Canvas.SetTop(rectHorizt, horizontalMarkerY);

                    double verticleMarkerX = x;
                    vertMarkerY = y - length / 2 + 1;

                    Canvas.SetLeft(rectVert, verticleMarkerX);
                    Canvas.SetTop(rectVert, vertMarkerY);

                    Canvas.SetLeft(_rectangle, horizontalMarkerX);
                    Canvas.SetTop(_rectangle, vertMarkerY);
                    
                    // The label follows the cross on every accepted move, using the clamp size
                    // stored by GetDrawLocation.
                    if (viewModel != null)
                    {
                        PointMarker marker = (PointMarker)viewModel.Marker;
                        MarkerLabelPlacement(marker.MarkerLabelAlignment, marker.RotationAngle);
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drag: it releases capture and detaches the move handler, so later moves no longer
        /// reposition the marker. The location was already pushed to the view model during
        /// MouseMove.
        /// </summary>
        private void MarkerCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            markerCanvas.ReleaseMouseCapture();
            // The handler is removed from the MarkerCanvas property, while the capture is released
            // on the sender. Both are the canvas the drag began on.
            MarkerCanvas.MouseMove -= MarkerCanvas_MouseMove;

            System.Windows.Point mousePos = e.GetPosition(markerCanvas);
            if (markerCanvas != null && markerCanvas.ImageSource != null)
            {
                Point mousePt2 = new Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
                // Converts the release point the same way as the add-mode click, with the same
                // rounding and the same rectangle from Width and Height.
                PointF convertedPoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePt2,
                    new System.Drawing.Rectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

                IsiImageLocation imageLocation = new IsiImageLocation(new RectangleF(convertedPoint.X, convertedPoint.Y, 0, 0),
                    new RectangleF(convertedPoint.X, convertedPoint.Y, 0, 0));
            }
        }

        /// <summary>
        /// A double-click on the canvas also ends dragging by detaching the move handler. It is
        /// attached in OnApplyTemplate only when MarkerCanvas was already set.
        /// </summary>
        private void MarkerCanvas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
            // Removing a handler that is not attached has no effect, so a double-click outside a
            // drag is harmless.
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
        }

    }
}
