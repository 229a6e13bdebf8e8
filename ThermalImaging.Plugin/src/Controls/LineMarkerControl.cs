namespace ThermalImaging.Plugin.Controls
{
    // SmartView
    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.SmartView.Components;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    // SmartViewWpf
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
    using Rectangle = System.Windows.Shapes.Rectangle;
    using SystemPoint = System.Drawing.Point;
    using SystemRectangle = System.Drawing.Rectangle;
    using ThermalImaging.Plugin.ViewModels;

    // The template has to supply these four named parts; OnApplyTemplate looks them up by these
    // exact strings, and the handle press handler compares the sender's Name with
    // "PART_RectangleTopLeft" to tell the two ends apart.
    [TemplatePart(Name = "PART_RectangleTopLeft", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_RectangleBottomRight", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_StackPanel", Type = typeof(StackPanel))]

    #region **public class LineMarkerControl : MarkerControl**
    public class LineMarkerControl : MarkerControl
    {
        #region **delegates**
        /// <summary>
        /// Raised with the canvas as sender and the new marker's relative location, whose size is
        /// the end point minus the start point and can therefore be negative on either axis.
        /// </summary>
        public delegate void LineMarkerAddedEventHandler(object sender, IsiImageLocation location);
        /// <summary>
        /// Carries no arguments, so subscribers read whatever state they need from the marker
        /// themselves.
        /// </summary>
        public delegate void LineMarkerMovedEventHandler();
        #endregion

        #region **private members declaration**
        /// <summary>
        /// Working copy of a location built on a press, either at the new start point or from the
        /// existing marker when a handle is pressed; it is only created when the image source is
        /// IRadiometric, and while it is null the release raises no MarkerAdded.
        /// </summary>
        private MarkerLine _lineMarkerLocation;
        /// <summary>
        /// White preview line shown on the canvas's OverlayCanvas while a marker without a data
        /// context is being drawn; its X1/Y1 stay at the press point and X2/Y2 follow the mouse.
        /// </summary>
        private Line _shapeOverlay = new Line { Stroke = new SolidColorBrush(System.Windows.Media.Colors.White) };
        /// <summary>
        /// Template canvas that receives the line and the four corner rectangles.
        /// </summary>
        private Canvas _partCanvas;
        /// <summary>
        /// The marker's visible line in canvas pixels; X1/Y1 is the start point and X2/Y2 the end
        /// point, so the line may run in any direction.
        /// </summary>
        private Line _line = new Line();
        /// <summary>
        /// End handles from the template; the start handle is placed 3 pixels up and left of the
        /// start point, the end handle 2 pixels up and left of the end point.
        /// </summary>
        private Rectangle _rectangleTopLeftOfLine, _rectangleBottomRightOfLine;
        /// <summary>
        /// True when the current end drag began on the start handle, so moves rewrite X1/Y1 and the
        /// location's origin; false moves the end point instead. Cleared on button up.
        /// </summary>
        private bool _rect1Selected = false;
        /// <summary>
        /// Separates an end drag, set by a handle press, from a whole-marker drag, which leaves it
        /// false; cleared on button up.
        /// </summary>
        private bool _moveCornerControl = false;
        /// <summary>
        /// Offset in relative image coordinates between the press point and the marker origin, so a
        /// drag keeps the grabbed spot under the cursor: origin (0.2, 0.3) pressed at (0.25, 0.35)
        /// gives (0.05, 0.05), and a later mouse at (0.5, 0.5) puts the origin at (0.45, 0.45).
        /// </summary>
        private PointF _dragOffsetPoint;
        /// <summary>
        /// Label panel from the template, repositioned by the label placement methods.
        /// </summary>
        private StackPanel _partStackPanel;
        /// <summary>
        /// CONST_ZERO serves as the zero width test in corner placement and as the lower bound in
        /// the move bounds test.
        /// </summary>
        private const int CONST_ZERO = 0;
        private const int CONST_ONE = 1;
        private const int CONST_TWO = 2;
        /// <summary>
        /// Cleared on the first whole-marker move.
        /// </summary>
        private bool _movingFirstTime = true;
        /// <summary>
        /// Its Width and Height stand for the line's bounding box size in the label centring
        /// formulas.
        /// </summary>
        private readonly Rectangle _rectangle = new Rectangle();
        /// <summary>
        /// Corner rectangles at the four corners of the line's bounding box, each offset 2 pixels
        /// up and left; the label placement methods read their Canvas.Left and Canvas.Top.
        /// </summary>
        private readonly Rectangle _rectangleTopLeft = new Rectangle();
        private readonly Rectangle _rectangleBottomRight = new Rectangle();
        private readonly Rectangle _rectangleTopRight = new Rectangle();
        private readonly Rectangle _rectangleBottomLeft = new Rectangle();
        /// <summary>
        /// Canvas size copied from the marker's ParentWidth and ParentHeight in GetDrawLocation;
        /// label placement uses it as the right and bottom limit.
        /// </summary>
        private double _markerCanvasWidth;
        private double _markerCanvasHeight;
        #endregion

        #region **public events**

        /// <summary>
        /// Static, so one subscription hears every LineMarkerControl; MarkerAdded fires when a
        /// release finishes a marker without a data context, and MarkerMoved on every mouse move
        /// while a selected marker is dragged.
        /// </summary>
        public static event LineMarkerAddedEventHandler MarkerAdded;
        public static event LineMarkerMovedEventHandler MarkerMoved;

        #endregion

        #region **static LineMarkerControl()**
        /// <summary>
        /// Initializes static members of the <see cref="LineMarkerControl"/> class.
        /// Static initializer to set default Style.
        /// This is necessary since this control is part of the themed generic xaml, and the default style is not available.
        /// Also this control does not have access to the default LookLess to provide an alternate default Style.
        /// </summary>
        static LineMarkerControl()
        {
            // Makes the implicit style keyed by this type apply, so the template with the named
            // parts is loaded for this control.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LineMarkerControl),
                new FrameworkPropertyMetadata(typeof(LineMarkerControl)));
        }
        #endregion

        #region **OpenLineMarker_ApplyTemplate()**
        /// <summary>
        /// Sets the default Style and gets handle to this controls Canvas
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base template setup runs first, before any of this control's parts are fetched.
            base.OnApplyTemplate();

            // The as casts give null for a missing or mistyped part, and both handles, the canvas
            // and the stack panel are used below without checks, so the template must provide all
            // of them.
            _rectangleTopLeftOfLine = this.GetTemplateChild("PART_RectangleTopLeft") as Rectangle;
            _rectangleBottomRightOfLine = this.GetTemplateChild("PART_RectangleBottomRight") as Rectangle;

            _partCanvas = this.GetTemplateChild("PART_Canvas") as Canvas;
            _partStackPanel = this.GetTemplateChild("PART_StackPanel") as StackPanel;

            // **Step - 1: Draw shape\line**
            var drawLocation = this.GetDrawLocation();

            // GetDrawLocation gives a pixel rectangle whose Left/Top is the start point and
            // Right/Bottom the end point; a line running left or up has a negative width or
            // height, so X2 can be less than X1. The call also fills the canvas size fields used
            // later for the label.
            _line.X1 = drawLocation.Left;
            _line.Y1 = drawLocation.Top;
            _line.X2 = drawLocation.Right;
            _line.Y2 = drawLocation.Bottom;

            // The stroke colour comes from the base class's ColorBinding, so recolouring goes
            // through that binding rather than this line.
            _line.StrokeThickness = 2d;
            _line.SetBinding(Shape.StrokeProperty, ColorBinding);

            // The line has to be on the canvas before the handles and corners are placed around
            // it.
            _partCanvas?.Children.Add(_line);

            // The -3 and -2 offsets put the handles over the endpoints: a start at (40, 60) puts
            // the start handle at (37, 57), and an end at (100, 80) puts the end handle at (98,
            // 78).
            Canvas.SetLeft(_rectangleTopLeftOfLine, drawLocation.Left - 3);
            Canvas.SetTop(_rectangleTopLeftOfLine, drawLocation.Top - 3);

            Canvas.SetLeft(_rectangleBottomRightOfLine, drawLocation.Right - 2);
            Canvas.SetTop(_rectangleBottomRightOfLine, drawLocation.Bottom - 2);

            // **Step - 2: Draw the corners**
            this.DefaultMarkerCornersPlacement(drawLocation);

            // Both handles share one handler, which tells them apart by the sender's Name.
            _rectangleTopLeftOfLine.MouseLeftButtonDown += LineMarkerControl_OnMouseLeftButtonDown;
            _rectangleBottomRightOfLine.MouseLeftButtonDown += LineMarkerControl_OnMouseLeftButtonDown;

            // A press anywhere else on the control begins a whole-marker drag; handle presses mark
            // themselves handled, so they do not reach this handler.
            this.MouseLeftButtonDown += LineMarkerLineControl_OnMouseLeftButtonDown;

            // The label formulas use the panel's ActualHeight, known only after layout, so the
            // label is placed again whenever the panel's height changes.
            _partStackPanel.SizeChanged += PartStackPanel_SizeChanged;

            // A double-click on the canvas only detaches the move handler from it.
            if (MarkerCanvas != null)
                MarkerCanvas.MouseDoubleClick += MarkerCanvas_MouseDoubleClick;
        }

        #endregion

        #region **AddMarker()**
        /// <summary>
        /// Begins the Add Marker Process
        /// </summary>
        /// <param name="markerCanvas">
        /// The view model canvas. The class the LineMarker is being added to.
        /// </param>
        public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
        {
            // Must be paired with EndAddingMarker, since each call adds another subscription of
            // the press handler.
            markerCanvas.Cursor = System.Windows.Input.Cursors.Cross;

            markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
        }

        /// <summary>
        /// Stops the Add Marker Process
        /// </summary>
        /// <param name="markerCanvas">
        /// The view model canvas. The class the LineMarker is being added to.
        /// </param>
        public void EndAddingMarker(MarkerCanvasControl markerCanvas)
        {
            // Restores the arrow cursor and detaches the press handler added by BeginAddingMarker,
            // so further clicks no longer start a new line.
            markerCanvas.Cursor = System.Windows.Input.Cursors.Arrow;

            markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
        }

        #endregion

        #region **ModifyMarkerLabelPlacement()**

        /// <summary>
        /// Places the label from the corner rectangles' current positions, so it is only meaningful
        /// once the corners have been placed.
        /// </summary>
        public override void ModifyMarkerLabelPlacement(System.Drawing.ContentAlignment labelAlingment, float rotationAngle)
        {
            this.MarkerLabelPlacement(labelAlingment, rotationAngle);
        }

        #endregion

        #region **DefaultMarkerCornersPlacement()**
        /// <summary>
        /// Draw marker at default default location
        /// </summary>
        /// <param name="adjLocation">The marker Location</param>
        private void DefaultMarkerCornersPlacement(System.Drawing.Rectangle adjLocation)
        {
            // Box around line
            _rectangle.Width = adjLocation.Size.Width == CONST_ZERO ? adjLocation.Size.Width : Math.Abs(adjLocation.Size.Width) - 1;
            // Zero stays zero; any other size becomes its absolute value minus 1, so a width of
            // -50 gives 49 and a height of -30 gives 29. The label centring formulas read these
            // values.
            _rectangle.Height = adjLocation.Size.Height == CONST_ZERO ? adjLocation.Size.Height : Math.Abs(adjLocation.Size.Height) - 1;
            // A transparent fill rather than none.
            _rectangle.Fill = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            _rectangle.StrokeThickness = 1;

            // Min and Max make each corner the visual corner whatever the line's direction: a line
            // from (100, 80) to (40, 20) puts the top-left corner at (38, 18) and the bottom-right
            // at (98, 78).
            Canvas.SetLeft(_rectangleTopLeft, Math.Min(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleTopLeft, Math.Min(adjLocation.Top, adjLocation.Bottom) - 2);
            // Add the rectangle to the canvas
            _partCanvas.Children.Add(_rectangleTopLeft);

            // Bottom-right corner at the larger X and larger Y, less the same 2-pixel offset.
            Canvas.SetLeft(_rectangleBottomRight, Math.Max(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleBottomRight, Math.Max(adjLocation.Top, adjLocation.Bottom) - 2);
            // Add the rectangle to the canvas
            _partCanvas.Children.Add(_rectangleBottomRight);


            // Top-right corner at the larger X and smaller Y.
            Canvas.SetLeft(_rectangleTopRight, Math.Max(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleTopRight, Math.Min(adjLocation.Top, adjLocation.Bottom) - 2);
            // Add the rectangle to the canvas
            _partCanvas.Children.Add(_rectangleTopRight);

            // Bottom-left corner at the smaller X and larger Y. This method adds all four corners
            // to the canvas, so it runs once per template application.
            Canvas.SetLeft(_rectangleBottomLeft, Math.Min(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleBottomLeft, Math.Max(adjLocation.Top, adjLocation.Bottom) - 2);
            // Add the rectangle to the canvas
            _partCanvas.Children.Add(_rectangleBottomLeft);
        }

        #endregion

        #region**PartStackPanel_SizeChanged()**
        /// <summary>
        /// Handles the Size Change of the Canvas
        /// </summary>
        /// <param name="sender">
        /// Stack Panel
        /// </param>
        /// <param name="e">
        /// Event Arguments
        /// </param>
        private void PartStackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only height changes re-place the label; a change of width alone leaves it where it
            // is.
            if (e.HeightChanged)
            {
                // Without a data context there is no alignment or rotation to place by, so nothing
                // happens.
                var marker = this.GetDataContext();

                if (marker != null)
                {
                    // The data context's Marker has to be a LineMarker for this cast.
                    var lineMarker = (LineMarker)marker.Marker;

                    MarkerLabelPlacement(lineMarker.MarkerLabelAlignment, lineMarker.RotationAngle);
                }
            }
        }

        #endregion

        #region**MarkerLabelPlacement()**

        private void MarkerLabelPlacement(System.Drawing.ContentAlignment labelAlignment, float rotationAngle)
        {
            // The angles are compared exactly, so only 90, 180 and 270 have their own tables; 0
            // and any other value, such as 45 or 89.9, use the default table below.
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
                // Each case sets the panel's Left and Top from corner positions, then clamps: a
                // value that would run past the canvas width or height is pulled back so the panel
                // ends at that edge, and a value that would fall below zero becomes 0. All nine
                // alignments are covered.
                switch (labelAlignment)
                {
					// The nested conditional checks the right edge first, then the left, and only
					// then centres on the box: corners at 38 and 98, a 40-wide panel and a
					// 640-wide canvas give 68 + 40 ≤ 640 and 68 - 40 ≥ 0, so Left is 38 + 59/2 -
					// 20 = 47.5. Top is the box's vertical middle, or 0 when that middle is less
					// than the panel height.
					case System.Drawing.ContentAlignment.BottomCenter:
						Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleBottomLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
						Canvas.SetTop(_partStackPanel, (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight < 0.0 ? 0.0 : (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d);
						break;
					// Left sits half a panel width left of the top-left corner, or 0 when the
					// corner is less than a full panel width from the left; Top is the top-left
					// corner's top, pulled up when the panel would pass the canvas bottom.
					case System.Drawing.ContentAlignment.BottomLeft:
						Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2.0);
						Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleTopLeft));
						break;
					// Starts at the bottom-right corner on both axes and is pulled back when it
					// would pass the canvas's right or bottom edge.
					case System.Drawing.ContentAlignment.BottomRight:
						Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
						Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomRight));
						break;
					// Horizontally centred as for BottomCenter but between the top corners; Top
					// puts the panel just above the box's top-left corner, or 0 when the box's
					// vertical middle is less than the panel height.
					case System.Drawing.ContentAlignment.MiddleCenter:
						Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
						Canvas.SetTop(_partStackPanel, (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
						break;
					// Ends at the top-left corner horizontally and is centred vertically on that
					// corner's top.
					case System.Drawing.ContentAlignment.MiddleLeft:
						Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
						Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight / 2.0);
						break;
					// Starts at the bottom-right corner and is centred vertically on that corner's
					// top, clamped to the right edge and to 0.
					case System.Drawing.ContentAlignment.MiddleRight:
						Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
						Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight / 2.0);
						break;
					// Centred horizontally between the top corners, with its bottom at the box's
					// vertical middle.
					case System.Drawing.ContentAlignment.TopCenter:
						Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
						Canvas.SetTop(_partStackPanel, (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight < 0.0 ? 0.0 : (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight);
						break;
					// Half a panel width left of the top-left corner, with its bottom on that
					// corner's top.
					case System.Drawing.ContentAlignment.TopLeft:
						Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2.0);
						Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
						break;
					// Starts at the bottom-right corner's left, with its bottom on that corner's
					// top.
					case System.Drawing.ContentAlignment.TopRight:
						Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
						Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight);
						break;
                }
            }
        }

        /// <summary>
        /// Uses the same clamping patterns as the default table, but each alignment takes a
        /// different corner or edge; MiddleCenter and TopCenter share one formula, set to the left
        /// of the box and centred on its half height.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle90(System.Drawing.ContentAlignment labelAlignment)
        {
			switch (labelAlignment)
			{
				case System.Drawing.ContentAlignment.BottomCenter:
					Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleTopRight));
					// Centred on the box's half height below the top-right corner: top 18, box
					// height 59 and panel height 20 give 18 + 29.5 - 20 = 27.5 ≥ 0, so Top is 47.5
					// - 10 = 37.5.
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopRight) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopRight) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight / 2.0);
					break;
				case System.Drawing.ContentAlignment.BottomLeft:
					// Starts at the bottom-right corner on both axes, clamped to the right and
					// bottom canvas edges.
					Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomRight));
					break;
				case System.Drawing.ContentAlignment.BottomRight:
					// Starts at the top-right corner's left, with the panel's bottom on that
					// corner's top.
					Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleTopRight));
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight);
					break;
				case System.Drawing.ContentAlignment.MiddleCenter:
					Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight / 2.0);
					break;
				case System.Drawing.ContentAlignment.MiddleLeft:
					// Centred horizontally between the bottom corners, with its top at the
					// bottom-left corner's top, pulled up at the canvas bottom.
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleBottomLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomLeft));
					break;
				case System.Drawing.ContentAlignment.MiddleRight:
					// Centred horizontally between the top corners, with its bottom on the
					// top-left corner's top.
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
				case System.Drawing.ContentAlignment.TopCenter:
					Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight / 2.0);
					break;
				case System.Drawing.ContentAlignment.TopLeft:
					// Half a panel width left of the bottom-left corner, with its top on that
					// corner's top.
					Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth / 2.0);
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomLeft));
					break;
				case System.Drawing.ContentAlignment.TopRight:
					Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2.0);
					Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
			}
        }

        /// <summary>
        /// Each alignment here uses the default table's formula for the opposite alignment:
        /// BottomCenter takes the default TopCenter, TopLeft the default BottomRight, MiddleLeft
        /// the default MiddleRight and so on; MiddleCenter and TopCenter both take the default
        /// BottomCenter.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle180(System.Drawing.ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case System.Drawing.ContentAlignment.BottomCenter:
                    // The default TopCenter formula: centred between the top corners, with its
                    // bottom at the box's vertical middle.
                    Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight < 0.0 ? 0.0 : (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomLeft:
                    // The default TopRight formula: starts at the bottom-right corner, with its
                    // bottom on that corner's top.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomRight:
                    // The default TopLeft formula: half a panel width left of the top-left corner,
                    // with its bottom on that corner's top.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2.0);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    // The default BottomCenter formula, shared with TopCenter here: centred
                    // between the bottom corners, with its top at the box's vertical middle.
                    Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleBottomLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight < 0.0 ? 0.0 : (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d);
                    break;
                case System.Drawing.ContentAlignment.MiddleLeft:
                    // The default MiddleRight formula: starts at the bottom-right corner, centred
                    // vertically on its top.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleBottomRight) - _partStackPanel.ActualHeight / 2.0);
                    break;
                case System.Drawing.ContentAlignment.MiddleRight:
                    // The default MiddleLeft formula: ends at the top-left corner, centred
                    // vertically on its top.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight / 2.0);
                    break;
                case System.Drawing.ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleBottomLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d - _partStackPanel.ActualHeight < 0.0 ? 0.0 : (Canvas.GetTop(_rectangleTopLeft) + Canvas.GetTop(_rectangleBottomRight)) / 2d);
                    break;
                case System.Drawing.ContentAlignment.TopLeft:
                    // The default BottomRight formula: starts at the bottom-right corner on both
                    // axes, clamped at the right and bottom edges.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomRight));
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    // The default BottomLeft formula: half a panel width left of the top-left
                    // corner, starting at its top and pulled up at the canvas bottom.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2.0);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleTopLeft));
                    break;
            }
        }

        /// <summary>
        /// Mirrors the 90-degree table: each alignment takes the 90-degree formula for the opposite
        /// alignment, so BottomCenter uses the 90-degree TopCenter and TopRight the 90-degree
        /// BottomLeft; MiddleCenter and TopCenter both take the 90-degree BottomCenter.
        /// </summary>
        private void MarkerLabelPlacementRotationAngle270(System.Drawing.ContentAlignment labelAlignment)
        {
            switch (labelAlignment)
            {
                case System.Drawing.ContentAlignment.BottomCenter:
                    // Left of the box, ending at the top-left corner, and centred vertically on
                    // the box's half height.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight / 2.0);
                    break;
                case System.Drawing.ContentAlignment.BottomLeft:
                    // Half a panel width left of the top-left corner, with its bottom on that
                    // corner's top.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) - _partStackPanel.ActualWidth / 2.0);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case System.Drawing.ContentAlignment.BottomRight:
                    // Half a panel width left of the bottom-left corner, with its top on that
                    // corner's top.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleBottomLeft) - _partStackPanel.ActualWidth / 2.0);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    // Starts at the top-right corner and is centred vertically on the box's half
                    // height, the same formula as TopCenter here.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopRight) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopRight) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight / 2.0);
                    break;
                case System.Drawing.ContentAlignment.MiddleLeft:
                    // Centred between the top corners, with its bottom on the top-left corner's
                    // top.
                    Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleTopLeft) + Canvas.GetLeft(_rectangleTopRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleTopLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopLeft) - _partStackPanel.ActualHeight);
                    break;
                case System.Drawing.ContentAlignment.MiddleRight:
                    // Centred between the bottom corners, with its top on the bottom-left corner's
                    // top, pulled up at the canvas bottom.
                    Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(_rectangleBottomLeft) + Canvas.GetLeft(_rectangleBottomRight)) / 2d - _partStackPanel.ActualWidth < 0.0 ? 0.0 : Canvas.GetLeft(_rectangleBottomLeft) + _rectangle.Width / 2d - _partStackPanel.ActualWidth / 2d);
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomLeft) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomLeft));
                    break;
                case System.Drawing.ContentAlignment.TopCenter:
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopRight) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopRight) + _rectangle.Height / 2.0 - _partStackPanel.ActualHeight / 2.0);
                    break;
                case System.Drawing.ContentAlignment.TopLeft:
                    // Starts at the top-right corner's left, with its bottom on that corner's top.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleTopRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleTopRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight < 0.0 ? 0.0 : Canvas.GetTop(_rectangleTopRight) - _partStackPanel.ActualHeight);
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                    // Starts at the bottom-right corner on both axes, clamped at the right and
                    // bottom edges.
                    Canvas.SetLeft(_partStackPanel, Canvas.GetLeft(_rectangleBottomRight) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : Canvas.GetLeft(_rectangleBottomRight));
                    Canvas.SetTop(_partStackPanel, Canvas.GetTop(_rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(_rectangleBottomRight));
                    break;
            }
        }

        #endregion

        #region **MarkerCanvas_MouseLeftButtonDown()**
        /// <summary>
        /// Handles the Mouse Left Button Down and begins the mouse drag
        /// </summary>
        /// <param name="sender">The class this function is called for</param>
        /// <param name="e">Point of the mouse left button down</param>
        private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the canvas this handler was attached to in BeginAddingMarker.
            var markerCanvas = (MarkerCanvasControl)sender;

            if (markerCanvas == null)
            {
                return;
            }

            // Without an image source the press is ignored: no capture is taken and no move or up
            // handlers are attached.
            if (markerCanvas.ImageSource != null)
            {
                // Convert.ToInt32 rounds half to even, so 10.5 becomes 10 and 11.5 becomes 12.
                var point = new SystemPoint(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

                // The result is used as a fraction of the canvas: it is multiplied back by the
                // canvas Width and Height to get pixels, so 0.25 on a 640-wide canvas gives 160.
                var imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(point, new SystemRectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));
                var xAbs = imagePoint.X * markerCanvas.Width;
                var yAbs = imagePoint.Y * markerCanvas.Height;

                // A NaN product means no usable position. Returning here takes no capture and
                // attaches no move/up handlers.
                if (double.IsNaN(xAbs) || double.IsNaN(yAbs))
                {
                    return;
                }

                // The preview starts as a zero-length line at the press point and is stretched by
                // the move handler.
                _shapeOverlay.X2 = _shapeOverlay.X1 = xAbs;
                _shapeOverlay.Y2 = _shapeOverlay.Y1 = yAbs;
                _shapeOverlay.Visibility = System.Windows.Visibility.Visible;

                // Only a radiometric image yields a working location; its three ranges and Celsius
                // go to MarkerLine, and both rectangles start at the press point with zero size.
                var radiometricImage = markerCanvas.ImageSource as IRadiometric;
                if (radiometricImage != null)
                    _lineMarkerLocation = new MarkerLine(radiometricImage.AccurateRange, radiometricImage.ApproximateRange, radiometricImage.CalculationsRange, TemperatureUnit.Celsius, new RectangleF(imagePoint, new SizeF(0, 0)), new RectangleF(imagePoint, new SizeF(0, 0)));

                // The preview belongs only to a control without a data context, that is one
                // drawing a new marker, and the Contains check stops a second press from adding it
                // twice.
                if (this.GetDataContext() == null)
                {
                    if (!markerCanvas.OverlayCanvas.Children.Contains(_shapeOverlay)) markerCanvas.OverlayCanvas.Children.Add(_shapeOverlay);
                }

                // Capture keeps move and release events coming to the canvas while the pointer is
                // over other elements.
                markerCanvas.CaptureMouse();

                // Removing before adding leaves exactly one subscription of each handler even if a
                // press arrives before the previous release.
                markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
                markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
                markerCanvas.MouseMove += MarkerCanvas_MouseMove;
                markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            }
        }
        #endregion

        #region **MarkerCanvas_MouseMove()**
        /// <summary>
        /// Handles the Mouse Move and animates the New Marker onto the screen.
        /// Also handles the movements of the marker on canvas.
        /// </summary>
        /// <param name="sender">The class this function is called for</param>
        /// <param name="e">Mouse Posotion of the mouse move</param>
        private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // The sender is the canvas the handler was attached to.
            var markerCanvas = (MarkerCanvasControl)sender;

            var point = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

            double posX = point.X;
            var controlWidth = markerCanvas.ActualWidth;


            // Rectangle.Width is NaN until set, and double.Equals treats NaN as equal to NaN, so
            // an unsized or missing handle counts as 0; otherwise half its width becomes the
            // right-hand margin.
            var bottomRightRectangleWidth = _rectangleBottomRightOfLine == null || _rectangleBottomRightOfLine.Width.Equals(double.NaN) ? 0.0d : _rectangleBottomRightOfLine.Width / 2.0d;

            var bottomRightRectangleHeight = _rectangleBottomRightOfLine == null || _rectangleBottomRightOfLine.Height.Equals(double.NaN) ? 0.0d : _rectangleBottomRightOfLine.Height / 2.0d;

            // Moves count only strictly inside the canvas, less half a handle at the right and
            // bottom: with ActualWidth 640 and a 6-wide handle, X must be from 1 to 637. Any other
            // position takes the release branch at the bottom.
            if (!(posX > controlWidth - bottomRightRectangleWidth) && point.X > CONST_ZERO
            && (!(point.Y > markerCanvas.ActualHeight - bottomRightRectangleHeight) && point.Y > CONST_ZERO))
            {
                // The bounds test uses ActualWidth/ActualHeight, while the conversion here uses
                // Width/Height, as the press handler does.
                var imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(point, new SystemRectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));
                var xAbs = imagePoint.X * markerCanvas.Width;
                var yAbs = imagePoint.Y * markerCanvas.Height;

                if (double.IsNaN(xAbs) || double.IsNaN(yAbs))
                {
                    return;
                }

                // With a data context the move edits an existing marker; without one it only
                // stretches the preview line.
                var markerViewModel = this.GetDataContext();

                if (markerViewModel != null)
                {
                    // An unselected marker ignores moves, and MarkerMoved is not raised for it.
                    if (markerViewModel.IsSelected)
                    {
                        // Whole-marker drag: the origin follows the mouse less the press offset
                        // and the size stays as it is.
                        if (!_moveCornerControl)
                        {
                            if (_movingFirstTime)
                            {
                                _movingFirstTime = false;
                            }

                            // This location is edited and handed back through ModifyLocation,
                            // which stores it on the data context.
                            var markerLocationClone = GetDataContext().Marker.Location;
                            markerLocationClone.LocationRel.X = imagePoint.X - _dragOffsetPoint.X;
                            markerLocationClone.LocationRel.Y = imagePoint.Y - _dragOffsetPoint.Y;

                            this.GetDataContext().ModifyLocation(markerLocationClone);

                            // Redraws the line and handles from the stored location; the corners
                            // and label follow after this branch.
                            RePaintLineControl();
                        }
                        else
                        {
                            // End drag: works from the location captured when the handle was
                            // pressed.
                            var markerLocationClone = _lineMarkerLocation.Location;
                            if (_rect1Selected)
                            {
                                // The start point follows the mouse directly in canvas pixels.
                                _line.X1 = xAbs;
                                _line.Y1 = yAbs;

                                Canvas.SetLeft(_rectangleTopLeftOfLine, _line.X1 - 3);
                                Canvas.SetTop(_rectangleTopLeftOfLine, _line.Y1 - 3);

                                // The size is computed before X and Y are overwritten, so the old
                                // origin keeps the far end fixed: X 0.2 with width 0.3 ends at
                                // 0.5, and moving the start to 0.1 gives width 0.3 + 0.2 - 0.1 =
                                // 0.4, which still ends at 0.5.
                                markerLocationClone.LocationRel.Size = new SizeF((markerLocationClone.LocationRel.Width + _lineMarkerLocation.Location.LocationRel.X) - imagePoint.X,
                                                                                 (markerLocationClone.LocationRel.Height + _lineMarkerLocation.Location.LocationRel.Y) - imagePoint.Y);


                                markerLocationClone.LocationRel.X = imagePoint.X;
                                markerLocationClone.LocationRel.Y = imagePoint.Y;


                                // The label goes to the line's midpoint for now;
                                // ReSetMarkerLabelPlacement after this branch places it again by
                                // alignment.
                                Canvas.SetLeft(_partStackPanel, ((_line.X1 + _line.X2) / 2));
                                Canvas.SetTop(_partStackPanel, ((_line.Y1 + _line.Y2) / 2));
							}
                            else
                            {
                                // The end point follows the mouse and the origin stays put.
                                _line.X2 = xAbs;
                                _line.Y2 = yAbs;

                                Canvas.SetLeft(_rectangleBottomRightOfLine, _line.X2 - 2);
                                Canvas.SetTop(_rectangleBottomRightOfLine, _line.Y2 - 2);

                                // The size is the mouse minus the origin: Left 0.2 and a mouse at
                                // 0.6 give width 0.4, and a mouse left of the origin gives a
                                // negative width, which the Min/Max corner placement accepts.
                                markerLocationClone.LocationRel.Size = new SizeF(imagePoint.X - markerLocationClone.LocationRel.Left, imagePoint.Y - markerLocationClone.LocationRel.Top);

                                Canvas.SetLeft(_partStackPanel, ((_line.X1 + _line.X2) / 2));
                                Canvas.SetTop(_partStackPanel, ((_line.Y1 + _line.Y2) / 2));
                            }

                            // Commits the edited location to the data context before the corners
                            // are redrawn from it.
                            markerViewModel.ModifyLocation(markerLocationClone);
                        }
                       
                        // GetDrawLocation reads the updated marker, so the corners and label track
                        // every move.
                        ReSetMarkerLabelPlacement();

                        // Raised on every accepted move of a selected marker, not only when the
                        // drag ends.
                        MarkerMoved?.Invoke();
                    }
                }
                else
                {
                    // The preview's start stays at the press point.
                    _shapeOverlay.X2 = xAbs;
                    _shapeOverlay.Y2 = yAbs;
                }

                
            }

            else
            {
                // Leaving the bounds only releases capture; the handlers stay attached, so moves
                // resume if the pointer comes back before the button is released.
                markerCanvas.ReleaseMouseCapture();
            }
        }
        #endregion

        #region**MarkerCanvas_MouseLeftButtonUp()**
        /// <summary>
        /// Handles the Mouse Left Button Up
        /// </summary>
        /// <param name="sender">The class this function is called for</param>
        /// <param name="e">Mouse Position of mouse left button up</param>
        private void MarkerCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is released before anything else, so it ends even if later steps fail.
            var markerCanvas = (MarkerCanvasControl)sender;

            markerCanvas.ReleaseMouseCapture();

            // The release position is converted without the bounds test used during moves.
            var point = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

            var imagePoint = markerCanvas.ImageSource.GetImagePointFromMousePoint(point, new SystemRectangle(0, 0, (int)markerCanvas.Width, (int)markerCanvas.Height));

            // Null when the image was not radiometric; then no location is finalised and no
            // MarkerAdded is raised.
            if (_lineMarkerLocation != null)
            {
                // Keeps the start, sets the size to the release point minus the start and carries
                // LocationAbs over: a start of (0.2, 0.3) and a release at (0.5, 0.1) give a size
                // of (0.3, -0.2).
                _lineMarkerLocation.Location = new IsiImageLocation(new RectangleF(_lineMarkerLocation.Location.LocationRel.Left, _lineMarkerLocation.Location.LocationRel.Top,
                                                                                 imagePoint.X - _lineMarkerLocation.Location.LocationRel.Left, imagePoint.Y - _lineMarkerLocation.Location.LocationRel.Top), _lineMarkerLocation.Location.LocationAbs);

                var marker = this.GetDataContext();

                // No data context means this release finishes a new marker, so the preview is
                // removed and MarkerAdded carries the canvas and the final location.
                if (marker == null)
                {
                    _shapeOverlay.Visibility = System.Windows.Visibility.Hidden;
                    markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);
                    MarkerAdded?.Invoke(sender, _lineMarkerLocation.Location);
                }

                _rect1Selected = false;
                
            }

            // Also removes the preview when no working location existed, which the block above
            // skips.
            if (this.GetDataContext() == null)
            {
                _shapeOverlay.Visibility = System.Windows.Visibility.Hidden;
                markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);
            }

            // Resetting the flags and detaching both handlers means the next press starts a fresh
            // gesture.
            _rect1Selected = false;

            markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
            _moveCornerControl = false;
        }
        #endregion

        #region**GetDrawLocation()**
        /// <summary>
        /// Gets the Draw Location from the marker location
        /// </summary>
        /// <returns>
        /// Draw location
        /// </returns>
        private SystemRectangle GetDrawLocation()
        {
            // Requires a data context whose Marker is a LineMarker; it is used without null checks
            // here.
            var marker = this.GetDataContext();

            var markerImp = (LineMarker)marker.Marker;

            var markerLoc = markerImp.Location;

            // Stores the marker's parent size as a side effect, for the label clamps.
            _markerCanvasHeight = markerImp.ParentHeight;
            _markerCanvasWidth = markerImp.ParentWidth;
            // Each edge is scaled separately and rounded away from zero, so 0.1 of a 645-pixel
            // width (64.5) becomes 65. Right and Bottom come from the relative Right and Bottom,
            // so a negative relative width gives drawRight < drawLeft and a negative pixel width.
            var drawLeft = (int)Math.Round(markerLoc.LocationRel.Left * (float)markerImp.ParentWidth, MidpointRounding.AwayFromZero);
            var drawTop = (int)Math.Round(markerLoc.LocationRel.Top * (float)markerImp.ParentHeight, MidpointRounding.AwayFromZero);
            var drawRight = (int)Math.Round(markerLoc.LocationRel.Right * (float)markerImp.ParentWidth, MidpointRounding.AwayFromZero);
            var drawBottom = (int)Math.Round(markerLoc.LocationRel.Bottom * (float)markerImp.ParentHeight, MidpointRounding.AwayFromZero);
            var imageRectangle = new SystemRectangle(drawLeft, drawTop, drawRight - drawLeft, drawBottom - drawTop);

            return imageRectangle;
        }

        #endregion

        #region**LineMarkerLineControl_OnMouseLeftButtonDown()**
        /// <summary>
        /// Gets the mouse position on mouse left button
        /// </summary>
        /// <param name="sender">The class this function is called for</param>
        /// <param name="e">Mouse Position of mouse left button down</param>
        private void LineMarkerLineControl_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsSelecting comes from the base class; without it a press on the line does nothing.
            if (IsSelecting)
            {
                // The sender is this control, since the handler is attached to its own
                // MouseLeftButtonDown.
                LineMarkerControl marker = (LineMarkerControl)sender;

                marker.IsSelected = true;

                var markerViewModel = this.GetDataContext();

                // The position is taken relative to the base class's MarkerCanvas, not to this
                // control, so it matches the coordinates the move handler uses.
                var point = new SystemPoint(Convert.ToInt32(e.GetPosition(MarkerCanvas).X), Convert.ToInt32(e.GetPosition(MarkerCanvas).Y));

                var imagePoint = MarkerCanvas.ImageSource.GetImagePointFromMousePoint(point, new SystemRectangle(0, 0, (int)MarkerCanvas.Width, (int)MarkerCanvas.Height));

                // This is the offset the whole-marker drag subtracts on every move.
                _dragOffsetPoint = new PointF(imagePoint.X - markerViewModel.Marker.Location.LocationRel.X,
                                            imagePoint.Y - markerViewModel.Marker.Location.LocationRel.Y);

                // _moveCornerControl stays false on this path, so the move handler treats the drag
                // as a whole-marker move.
                MarkerCanvas.MouseMove -= MarkerCanvas_MouseMove;
                MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
                MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
                MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            }
        }
        #endregion

        #region **RePaintLineControl()**
        /// <summary>
        /// Re-paint the line on event of mouse move
        /// </summary>
        private void RePaintLineControl()
        {
            // Also requires a data context with a LineMarker.
            var marker = this.GetDataContext();

            var markerImp = (LineMarker)marker.Marker;

            var markerLoc = markerImp.Location;

            // Unlike GetDrawLocation, these values are truncated by the int casts rather than
            // rounded: left 64.5 becomes 64, and a right of 191.7 gives a width of (int)127.2 =
            // 127, so Right is 191.
            var drawLeft = markerLoc.LocationRel.Left * (float)markerImp.ParentWidth;
            var drawRight = markerLoc.LocationRel.Right * (float)markerImp.ParentWidth;
            var drawTop = markerLoc.LocationRel.Top * (float)markerImp.ParentHeight;
            var drawBottom = markerLoc.LocationRel.Bottom * (float)markerImp.ParentHeight;
            var drawLeftInt = (int)drawLeft;
            var drawTopInt = (int)drawTop;
            var drawWidthInt = (int)(drawRight - drawLeft);
            var drawHeightInt = (int)(drawBottom - drawTop);
            var imageRectangle = new SystemRectangle(drawLeftInt, drawTopInt, drawWidthInt, drawHeightInt);


            // The line and handles are rebuilt from the stored location rather than from the
            // mouse, using the same -3 and -2 handle offsets as OnApplyTemplate.
            _line.X1 = imageRectangle.Left;
            _line.Y1 = imageRectangle.Top;
            _line.X2 = imageRectangle.Right;
            _line.Y2 = imageRectangle.Bottom;

            Canvas.SetLeft(_rectangleTopLeftOfLine, imageRectangle.Left - 3);
            Canvas.SetTop(_rectangleTopLeftOfLine, imageRectangle.Top - 3);

            Canvas.SetLeft(_rectangleBottomRightOfLine, imageRectangle.Right - 2);
            Canvas.SetTop(_rectangleBottomRightOfLine, imageRectangle.Bottom - 2);
        }
        #endregion

        #region **ReSetMarkerCornersPlacement()**
        /// <summary>
        /// Draw marker at moved location
        /// </summary>
        private void ReSetMarkerLabelPlacement()
        {
            // GetDrawLocation also refreshes the canvas size fields before the label is clamped.
            var adjLocation = this.GetDrawLocation();
            // Box around line
            _rectangle.Width = Math.Abs(adjLocation.Size.Width);
            // Here the box size is the plain absolute value, without the minus 1 used in the
            // initial placement.
            _rectangle.Height = Math.Abs(adjLocation.Size.Height);
            _rectangle.Fill = new SolidColorBrush(System.Windows.Media.Colors.Transparent);

            // The box and all four corners are re-placed with the same Min/Max normalisation as
            // the initial placement, but nothing is added to the canvas.
            Canvas.SetLeft(_rectangle, Math.Min(adjLocation.Left, adjLocation.Right));
            Canvas.SetTop(_rectangle, Math.Min(adjLocation.Top, adjLocation.Bottom));

            Canvas.SetLeft(_rectangleTopLeft, Math.Min(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleTopLeft, Math.Min(adjLocation.Top, adjLocation.Bottom) - 2);

            Canvas.SetLeft(_rectangleBottomRight, Math.Max(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleBottomRight, Math.Max(adjLocation.Top, adjLocation.Bottom) - 2);

            Canvas.SetLeft(_rectangleTopRight, Math.Max(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleTopRight, Math.Min(adjLocation.Top, adjLocation.Bottom) - 2);

            Canvas.SetLeft(_rectangleBottomLeft, Math.Min(adjLocation.Left, adjLocation.Right) - 2);
            Canvas.SetTop(_rectangleBottomLeft, Math.Max(adjLocation.Top, adjLocation.Bottom) - 2);

            // The label is placed last because its formulas read the corner positions set above.
            var marker = this.GetDataContext();

            if (marker != null)
            {
                var lineMarker = (LineMarker)marker.Marker;

                MarkerLabelPlacement(lineMarker.MarkerLabelAlignment, lineMarker.RotationAngle);
            }
        }
        #endregion

        #region **LineMarkerControl_OnMouseLeftButtonDown()**
        /// <summary>
        /// Gets mouse position on inner rectangle mouse left button down. 
        /// Mover-rectangle.
        /// </summary>
        /// <param name="sender">The class this function is called for</param>
        /// <param name="e">Mouse Position of mouse left button down on inner rectangle</param>
        private void LineMarkerControl_OnMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Set before anything else, so the move handler treats this drag as an end drag.
            _moveCornerControl = true;

            // The sender is one of the two end handles that share this handler.
            var rectangle = (Rectangle)sender;
            var marker = this.GetDataContext();
            var markerImp = (LineMarker)marker.Marker;

            // A fresh working location is built from the marker's current location only for a
            // radiometric image.
            var radiometricImage = MarkerCanvas.ImageSource as IRadiometric;

            if (radiometricImage != null)
                _lineMarkerLocation = new MarkerLine(radiometricImage.AccurateRange, radiometricImage.ApproximateRange, radiometricImage.CalculationsRange, TemperatureUnit.Celsius, markerImp.Location.LocationAbs, markerImp.Location.LocationRel);

            // Only the start handle sets this flag; the end handle leaves it false, so the end
            // point moves.
            if (rectangle.Name == "PART_RectangleTopLeft")
            {
                _rect1Selected = true;
            }

            MarkerCanvas.MouseMove -= MarkerCanvas_MouseMove;
            MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
            MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
            MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
            // Marking the press handled stops it bubbling to the control's own press handler, so a
            // handle press does not also start a whole-marker drag.
            e.Handled = true;
        }

       
        #endregion

        /// <summary>
        /// Detaches only the move handler from the canvas; the release handler and the mouse
        /// capture are left as they are.
        /// </summary>
        private void MarkerCanvas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

            markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
        }
        
    }
    #endregion
}
