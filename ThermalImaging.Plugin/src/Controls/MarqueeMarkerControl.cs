/*
 * Draws a rectangular marquee marker over a thermal image canvas and lets the user create, move
 * and resize it with the mouse. To create one, BeginAddingMarker hooks the canvas's left-button
 * press. The press stores a start point in static fields, each move stretches a shared dashed
 * overlay, and the release builds a relative location, raises the static MarkerAdded event and
 * unhooks every handler. For a marker bound to a view model, OnApplyTemplate lays out the outline,
 * four corner handles and a label panel from the marker's relative location. Body drags move the
 * marker through a drag offset, and corner drags resize it while the opposite edges stay fixed.
 * Each change goes through ModifyLocation and then PaintMarker, which redraws the shapes and
 * places the label by alignment and by a rotation of 0, 90, 180 or 270.
 */
namespace ThermalImaging.Plugin.Controls
{
	using ZenmeRex.Logger;
	using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
	using Selmetra.Thermography.IRAccess;
	using Selmetra.Thermography.SmartView.Components;
	using global::ThermalImaging.Plugin.ViewModels;
	using System;
	using System.Drawing;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using Point = System.Drawing.Point;
	using Rectangle = System.Windows.Shapes.Rectangle;

	/// <summary>
	/// The four corner handles are looked up by these names in OnApplyTemplate, and the corner
	/// mouse-down handler matches the same strings to choose which resize handler to attach, so
	/// renaming a part in the template breaks both places.
	/// </summary>
	[TemplatePart(Name = "PART_RectangleTopLeft", Type = typeof(Rectangle))]
	[TemplatePart(Name = "PART_RectangleBottomRight", Type = typeof(Rectangle))]
	[TemplatePart(Name = "PART_RectangleTopRight", Type = typeof(Rectangle))]
	[TemplatePart(Name = "PART_RectangleBottomLeft", Type = typeof(Rectangle))]
	[TemplatePart(Name = "PART_StackPanel", Type = typeof(StackPanel))]
	public class MarqueeMarkerControl : MarkerControl
	{
		#region member variables

		/// <summary>
		/// The dashed rubber-band rectangle shown while a new marker is being dragged out. It is
		/// static, so every instance shares one overlay and only one creation drag can be on screen
		/// at a time.
		/// </summary>
		private static Rectangle _shapeOverlay;
		/// <summary>
		/// Static working rectangle for the current gesture. The canvas mouse-down sets it for a
		/// new marker, a corner mouse-down sets it from the existing location, and
		/// MarkerCanvas_MouseLeftButtonUp reads it to build the final location.
		/// </summary>
		private static MarkerRectangle _rectangleMarker;
		/// <summary>
		/// Press position of a creation drag, in canvas pixels rather than relative units, used as
		/// the fixed corner of the overlay on every move.
		/// </summary>
		private static System.Windows.Point _startPoint;
		private Canvas _partCanvas;
		private Rectangle rectangleTopLeft;
		private Rectangle rectangleBottomRight;
		private Rectangle rectangleTopRight;
		private Rectangle rectangleBottomLeft;
		/// <summary>
		/// Difference, in relative image units, between the click point and the marker's relative X
		/// and Y, kept so that a body drag moves the marker without making it jump under the
		/// cursor.
		/// </summary>
		private PointF _dragOffsetPoint;
		private const int CONST_ZERO = 0;
		private const int CONST_ONE = 1;
		private const int CONST_TWO = 2;
		/// <summary>
		/// True while a corner handle is being dragged, so that the whole-marker move path in
		/// MarkerCanvas_MouseMove stays idle; it is reset on mouse-up.
		/// </summary>
		private bool _movingCornerRectangle = false;
		/// <summary>
		/// The visible marker outline. OnApplyTemplate adds it to the template canvas and
		/// PaintMarker resizes and repositions it; until a size is assigned its Width and Height
		/// are NaN, which the bounds test in MarkerCanvas_MouseMove allows for.
		/// </summary>
		private Rectangle rectangle = new Rectangle { StrokeDashArray = { 2 } };
		private StackPanel _partStackPanel;
		private bool _movingFirstTime = true;
		/// <summary>
		/// Pixel size of the drawing area, used to clamp the label panel and to bound mouse moves.
		/// GetDrawLocation fills it from the marker's parent size; an instance with no data context
		/// fills it from the canvas on mouse-down.
		/// </summary>
		private double _markerCanvasWidth;
		private double _markerCanvasHeight;

		#endregion member variables

		#region defining events

		public delegate void MarqueeMarkerAddedEventHandler(object sender, IsiImageLocation location);

		/// <summary>
		/// Static, so a subscriber hears about a finished creation drag from any instance. It is
		/// raised only by an instance with no data context, and it carries the canvas as sender
		/// along with the relative location of the new rectangle.
		/// </summary>
		public static event MarqueeMarkerAddedEventHandler MarkerAdded;

		public delegate void MarqueeMarkerAddedCompletion();

		/// <summary>
		/// Raised at the end of every left-button release handled here, whether the gesture
		/// created, moved or resized a marker.
		/// </summary>
		public event MarqueeMarkerAddedCompletion RaiseMarkerAddedCompletion;

		#endregion defining events

		#region methods

		static MarqueeMarkerControl()
		{
			// Built once for the whole type and reused by every creation drag;
			// MarkerCanvas_MouseLeftButtonDown resets its size to zero before each use.
			_shapeOverlay = new Rectangle
			{
				StrokeThickness = 1,
				Stroke = new SolidColorBrush(Colors.White),
				StrokeDashArray = { 2 }
			};
			// Makes WPF look up this control's default style by its own type, which is where a
			// template supplying the PART_ elements would come from.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MarqueeMarkerControl), new FrameworkPropertyMetadata(typeof(MarqueeMarkerControl)));
		}

		/// <summary>
		/// BeginAddingMarker
		/// </summary>
		/// <param name="markerCanvas"></param>
		public void BeginAddingMarker(MarkerCanvasControl markerCanvas)
		{
			// Only arms creation: the press handler attached here does the work, and
			// EndAddingMarker, which the release handler calls, detaches it again.
			markerCanvas.Cursor = Cursors.Cross;
			markerCanvas.MouseLeftButtonDown += MarkerCanvas_MouseLeftButtonDown;
		}

		/// <summary>
		/// EndAddingMarker
		/// </summary>
		/// <param name="markerCanvas"></param>
		public void EndAddingMarker(MarkerCanvasControl markerCanvas)
		{
			markerCanvas.Cursor = Cursors.Arrow;
			markerCanvas.MouseLeftButtonDown -= MarkerCanvas_MouseLeftButtonDown;
		}

		/// <summary>
		/// OnApplyTemplate
		/// </summary>
		public override void OnApplyTemplate()
		{
			// The template children fetched below exist only after the base call. Everything after
			// this expects a data context whose Marker is a MarqueeMarker, because GetDrawLocation
			// casts it without a null test.
			base.OnApplyTemplate();

			// PART_Canvas is read here too, although the attributes above do not list it; the
			// outline is added to it a few lines down.
			_partCanvas = GetTemplateChild("PART_Canvas") as Canvas;
			rectangleTopLeft = GetTemplateChild("PART_RectangleTopLeft") as Rectangle;
			rectangleBottomRight = GetTemplateChild("PART_RectangleBottomRight") as Rectangle;
			rectangleTopRight = GetTemplateChild("PART_RectangleTopRight") as Rectangle;
			rectangleBottomLeft = GetTemplateChild("PART_RectangleBottomLeft") as Rectangle;
			_partStackPanel = GetTemplateChild("PART_StackPanel") as StackPanel;

			var markerViewModel = GetDataContext();
			// Also caches the parent width and height into _markerCanvasWidth and
			// _markerCanvasHeight, which the label clamping reads later.
			var drawLocation = GetDrawLocation();

			// A zero width stays zero; any other width is made positive and reduced by one pixel.
			// For example, a draw width of -50 gives 49. PaintMarker uses the plain absolute value
			// instead.
			rectangle.Width = drawLocation.Size.Width == CONST_ZERO ? drawLocation.Size.Width : Math.Abs(drawLocation.Size.Width) - 1;
			rectangle.Height = drawLocation.Size.Height == CONST_ZERO ? drawLocation.Size.Height : Math.Abs(drawLocation.Size.Height) - 1;
			rectangle.Fill = new SolidColorBrush(Colors.Transparent);
			rectangle.SetBinding(Shape.StrokeProperty, ColorBinding);
			rectangle.StrokeThickness = 2;

			// Taking the smaller of each pair of edges places the outline correctly even when the
			// stored size is negative. For example, Left 200 with width -50 gives Right 150, so
			// the outline starts at 150.
			Canvas.SetLeft(rectangle, Math.Min(drawLocation.Left, drawLocation.Right));
			Canvas.SetTop(rectangle, Math.Min(drawLocation.Top, drawLocation.Bottom));
			_partCanvas.Children.Add(rectangle);

			// Each handle is placed 2 pixels above and to the left of its corner. PaintMarker
			// repeats the same offsets, and the label placement reads these handle positions back.
			Canvas.SetLeft(rectangleTopLeft, Math.Min(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleTopLeft, Math.Min(drawLocation.Top, drawLocation.Bottom) - 2);

			Canvas.SetLeft(rectangleBottomRight, Math.Max(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleBottomRight, Math.Max(drawLocation.Top, drawLocation.Bottom) - 2);

			Canvas.SetLeft(rectangleTopRight, Math.Max(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleTopRight, Math.Min(drawLocation.Top, drawLocation.Bottom) - 2);

			Canvas.SetLeft(rectangleBottomLeft, Math.Min(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleBottomLeft, Math.Max(drawLocation.Top, drawLocation.Bottom) - 2);

			// Initial label position: 2 pixels to the right of the outline and level with its top.
			// MarkerLabelPlacement overwrites it once the panel's height changes or the marker is
			// repainted.
			Canvas.SetLeft(_partStackPanel, Math.Min(drawLocation.Left, drawLocation.Right) + rectangle.Width + 2);
			Canvas.SetTop(_partStackPanel, Math.Min(drawLocation.Top, drawLocation.Bottom));

            // Corner resizing is offered only when the view model allows changes; the
            // whole-control press handler below is attached regardless.
            if (markerViewModel.CanModify)
			{
				rectangleTopLeft.MouseLeftButtonDown += MarqueeMarkerControl_OnMouseLeftButtonDown;
				rectangleBottomRight.MouseLeftButtonDown += MarqueeMarkerControl_OnMouseLeftButtonDown;
				rectangleTopRight.MouseLeftButtonDown += MarqueeMarkerControl_OnMouseLeftButtonDown;
				rectangleBottomLeft.MouseLeftButtonDown += MarqueeMarkerControl_OnMouseLeftButtonDown;
			}

			// Pressing anywhere on the control starts a move. A press on a corner handle does not
			// reach this handler because the corner handler marks the event handled.
			MouseLeftButtonDown += ParentRectangle_MouseLeftButtonDown;
			// The label position depends on the panel's ActualHeight, which is known only after
			// layout, so placement is recomputed when the size arrives.
			_partStackPanel.SizeChanged += PartStackPanel_SizeChanged;

			if (MarkerCanvas != null)
			{
				// A double-click on the shared canvas stops the current body drag from following
				// the mouse.
				MarkerCanvas.MouseDoubleClick += MarkerCanvas_MouseDoubleClick;
			}
		}

		/// <summary>
		/// MarkerCanvas_MouseDoubleClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only the body-move handler is detached; the release handler and any corner handler
			// stay attached until the next release.
			MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
			markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
		}

		/// <summary>
		/// ModifyMarkerLabelPlacement
		/// </summary>
		/// <param name="labelAlingment"></param>
		/// <param name="rotationAngle"></param>
		public override void ModifyMarkerLabelPlacement(System.Drawing.ContentAlignment labelAlingment, float rotationAngle)
		{
			// Public entry point for other code to re-place the label; it applies the alignment
			// and angle given here without reading them from the marker.
			MarkerLabelPlacement(labelAlingment, rotationAngle);
		}

		/// <summary>
		/// PartStackPanel_SizeChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PartStackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Only height changes trigger a new placement, so a change in width alone leaves the
			// label where it is. The alignment and angle are read from the bound marker, and
			// nothing happens without a view model.
			if (e.HeightChanged)
			{
				var _markerViewModel = GetDataContext(); 
                if (_markerViewModel != null)
                {
					var marqueeMarker = (MarqueeMarker)_markerViewModel.Marker;
					MarkerLabelPlacement(marqueeMarker.MarkerLabelAlignment, marqueeMarker.RotationAngle);
				}
			}
		}

		/// <summary>
		/// Method to align the text icon based on its parameter and also the marker angle of rotation.
		/// </summary>
		/// <param name="labelAlignment"></param>
		/// <param name="rotationAngle"></param>
		private void MarkerLabelPlacement(ContentAlignment labelAlignment, float rotationAngle)
		{
			
				// The float angle is compared for exact equality, so any value other than 90, 180
				// or 270 (for example 0, 45 or 360) uses the unrotated layout in the else branch.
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
					// Every case reads the corner-handle positions set by OnApplyTemplate or
					// PaintMarker and clamps the panel inside 0 to the cached canvas size. Worked
					// example for BottomCenter: bottom handles at 98 and 198, outline width 100,
					// panel width 40 and canvas width 640. The midpoint is 148; 148 + 40 is not
					// over 640 and 148 - 40 is not below 0, so Left = 98 + 50 - 20 = 128.
					switch (labelAlignment)
					{
						case ContentAlignment.BottomCenter:
							Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
							// Placed at the bottom handle's top, unless the panel would run past
							// the canvas bottom; in that case it is pinned so that its lower edge
							// meets the canvas edge.
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : (Canvas.GetTop(rectangleBottomLeft)));
							break;
						case ContentAlignment.BottomLeft:
							Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : (Canvas.GetTop(rectangleBottomLeft)));
							break;
						case ContentAlignment.BottomRight:
							Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleBottomRight)));
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomRight) + _partStackPanel.ActualHeight > _markerCanvasHeight) ? _markerCanvasHeight - _partStackPanel.ActualHeight : (Canvas.GetTop(rectangleBottomRight)));
							break;
						case ContentAlignment.MiddleCenter:
							// MiddleCenter uses the same layout as TopCenter: centred horizontally
							// and placed above the top edge.
							Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
							break;
						case ContentAlignment.MiddleLeft:
							Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth);
							// The tests against zero use the top handle, but the value set centres
							// the panel vertically on the outline.
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
							break;
						case ContentAlignment.MiddleRight:
							Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
							break;
						case ContentAlignment.TopCenter:
							Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
							break;
						case ContentAlignment.TopLeft:
							Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
							break;
						case ContentAlignment.TopRight:
							Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
							Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight);
							break;
					}

				}		
		}

		/// <summary>
		/// Method to align the text icon when the angle of rotation is 90
		/// </summary>
		/// <param name="labelAlignment"></param>
		private void MarkerLabelPlacementRotationAngle90(ContentAlignment labelAlignment)
		{
			// Each alignment here reuses a layout from the unrotated set or a side-centred one.
			// BottomCenter goes to the right side at mid-height, BottomLeft to the bottom-right
			// corner, BottomRight to the top-right, MiddleCenter and TopCenter to the left side at
			// mid-height, MiddleLeft below the centre, MiddleRight above the centre, TopLeft to
			// the bottom-left and TopRight to the top-left.
			switch (labelAlignment)
			{
				case ContentAlignment.BottomCenter:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
					// The zero test subtracts the full panel height, but the value set subtracts
					// half of it. This centres the panel on the outline's vertical midpoint next
					// to the right edge.
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.BottomLeft:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleBottomRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomRight) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : (Canvas.GetTop(rectangleBottomRight)));
					break;
				case ContentAlignment.BottomRight:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight < 0) ? 0 : Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.MiddleCenter:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.MiddleLeft:
					Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomLeft));
					break;
				case ContentAlignment.MiddleRight:
					Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.TopCenter:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.TopLeft:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomLeft));
					break;
				case ContentAlignment.TopRight:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
			}
		}

		/// <summary>
		/// Method to align the text icon when the angle of rotation is 180
		/// </summary>
		/// <param name="labelAlignment"></param>
		private void MarkerLabelPlacementRotationAngle180(ContentAlignment labelAlignment)
		{
			// Here each alignment takes the layout of the opposite position: Bottom and Top swap,
			// Left and Right swap, so BottomLeft uses the unrotated TopRight layout. MiddleCenter
			// is the one case that goes below the outline, where the unrotated layout puts it
			// above.
			switch (labelAlignment)
			{
				case ContentAlignment.BottomCenter:
					Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.BottomLeft:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.BottomRight:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.MiddleCenter:
					Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomLeft));
					break;
				case ContentAlignment.MiddleLeft:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
					// Here the zero test and the value set use the same half-height expression, so
					// the panel is pinned at 0 only when centring would push it above the canvas.
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.MiddleRight:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.TopCenter:
					Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomLeft));
					break;
				case ContentAlignment.TopLeft:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleBottomRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomRight) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomRight));
					break;
				case ContentAlignment.TopRight:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomLeft));
					break;
			}
		}

		/// <summary>
		/// Method to align the text icon when the angle of rotation is 270.
		/// </summary>
		/// <param name="labelAlignment"></param>
		private void MarkerLabelPlacementRotationAngle270(ContentAlignment labelAlignment)
		{
			// BottomCenter and MiddleCenter do not share a side here: BottomCenter goes to the
			// left side at mid-height, and MiddleCenter and TopCenter go to the right side at
			// mid-height. MiddleLeft goes above the centre and MiddleRight below it. The four
			// corners shift by one corner each: BottomLeft to top-left, BottomRight to
			// bottom-left, TopLeft to top-right and TopRight to bottom-right.
			switch (labelAlignment)
			{
				case ContentAlignment.BottomCenter:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.BottomLeft:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.BottomRight:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth) < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomLeft));
					break;
				case ContentAlignment.MiddleCenter:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.MiddleLeft:
					Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleTopLeft) + Canvas.GetLeft(rectangleTopRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleTopLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopLeft) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.MiddleRight:
					Canvas.SetLeft(_partStackPanel, ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) + _partStackPanel.ActualWidth > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : ((Canvas.GetLeft(rectangleBottomLeft) + Canvas.GetLeft(rectangleBottomRight)) / 2) - _partStackPanel.ActualWidth < 0 ? 0 : Canvas.GetLeft(rectangleBottomLeft) + rectangle.Width / 2 - _partStackPanel.ActualWidth / 2);
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomLeft) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : Canvas.GetTop(rectangleBottomLeft));
					break;
				case ContentAlignment.TopCenter:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) + rectangle.Height / 2 - _partStackPanel.ActualHeight / 2);
					break;
				case ContentAlignment.TopLeft:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleTopRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleTopRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight) < 0 ? 0 : Canvas.GetTop(rectangleTopRight) - _partStackPanel.ActualHeight);
					break;
				case ContentAlignment.TopRight:
					Canvas.SetLeft(_partStackPanel, (Canvas.GetLeft(rectangleBottomRight) + _partStackPanel.ActualWidth) > _markerCanvasWidth ? _markerCanvasWidth - _partStackPanel.ActualWidth : (Canvas.GetLeft(rectangleBottomRight)));
					Canvas.SetTop(_partStackPanel, (Canvas.GetTop(rectangleBottomRight) + _partStackPanel.ActualHeight) > _markerCanvasHeight ? _markerCanvasHeight - _partStackPanel.ActualHeight : (Canvas.GetTop(rectangleBottomRight)));
					break;
			}
		}



		/// <summary>
		/// MarkerCanvas_MouseLeftButtonDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Starts a creation drag. Any exception is logged under this method's name and
			// rethrown with its original stack.
			try
			{
				MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
				// The mouse is captured only once an image is there and the handlers are attached.
				if (markerCanvas != null && markerCanvas.ImageSource != null)
				{
					// Convert.ToInt32 rounds halves to the even integer, so 10.5 becomes 10 and
					// 11.5 becomes 12.
					Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
					// The result is multiplied by the canvas size below, so it is used as a
					// fraction of the canvas rather than as pixels.
					PointF point = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)markerCanvas.Width, (int)markerCanvas.Height));
					// The image must implement IRadiometric, because its ranges are read on the
					// next line; otherwise that line throws, and the catch logs and rethrows.
					IRadiometric radiometricImage = markerCanvas.ImageSource as IRadiometric;

					// Both rectangles start with zero size at the press point; the release handler
					// later gives them a width and height measured from this corner.
					_rectangleMarker = new MarkerRectangle(radiometricImage.AccurateRange, radiometricImage.ApproximateRange, radiometricImage.CalculationsRange, TemperatureUnit.Celsius_unit, new RectangleF(point, new SizeF(0, 0)), new RectangleF(point, new SizeF(0, 0)));
					// Converts the fractional point back to canvas pixels; for example 0.25 on a
					// 640-pixel-wide canvas gives 160.
					var x = (point.X) * markerCanvas.Width;
					var y = (point.Y) * markerCanvas.Height;
					_startPoint = new System.Windows.Point(x, y);

					// The shared overlay may still hold the last drag's size, so it is reset to
					// zero before it is placed at the press point.
					_shapeOverlay.Width = 0;
					_shapeOverlay.Height = 0;

					Canvas.SetLeft(_shapeOverlay, x);
					Canvas.SetTop(_shapeOverlay, y);

					var markerViewModel = GetDataContext();

					// Only an instance with no data context, the one used for adding markers,
					// takes its bounds from this canvas and shows the overlay. The Contains check
					// stops the shared overlay from being added a second time.
					if (markerViewModel == null)
					{
						_markerCanvasWidth = markerCanvas.Width;
						_markerCanvasHeight = markerCanvas.Height;
						if (!markerCanvas.OverlayCanvas.Children.Contains(_shapeOverlay))
							markerCanvas.OverlayCanvas.Children.Add(_shapeOverlay);
					}

					// Removed first, in case a release outside the canvas left them attached.
					markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
					// Removing before adding keeps exactly one subscription of each handler,
					// however many presses occur.
					markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
					markerCanvas.MouseMove += MarkerCanvas_MouseMove;
					markerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
					// Capturing the mouse keeps move and release events coming to the canvas even
					// when the pointer leaves it.
					markerCanvas.CaptureMouse();
				}
			}
			catch (Exception ex)
			{
				ZenmeRexLogger.Logger.LogException("MarkerCanvas_MouseLeftButtonDown", ex);
				throw;
			}
		}

		/// <summary>
		/// MarkerCanvas_MouseMove
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseMove(object sender, MouseEventArgs e)
		{
			// Handles both a creation drag (it stretches the overlay) and, for a bound instance, a
			// whole-marker drag (it moves the marker); a failure is logged and rethrown.
			try
			{
				MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

				if (markerCanvas != null && markerCanvas.ImageSource != null)
				{
					Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

					// Leaves the drag when X is at or below 0, or beyond the canvas width minus
					// half the outline width, and likewise for Y with the height. Equals is used
					// because it treats NaN as equal to NaN, where == would be false. So while the
					// outline has no size, the limit is the full canvas size; with a 640-pixel
					// canvas and a 100-pixel outline, the limit is 590.
					if (!((!(mousePoint.X > (_markerCanvasWidth - (!rectangle.Width.Equals(Double.NaN) ? rectangle.Width / 2 : 0)))) && mousePoint.X > 0) ||
						(mousePoint.Y > (_markerCanvasHeight - (!rectangle.Height.Equals(Double.NaN) ? rectangle.Height / 2 : 0)) || !(mousePoint.Y > 0)))
					{
						// Only the capture is released; the move handlers stay attached, so the
						// drag resumes if the pointer comes back inside the limits.
						markerCanvas.ReleaseMouseCapture();
						return;
					}

					PointF point = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)markerCanvas.Width, (int)markerCanvas.Height));

					double x = point.X * markerCanvas.Width;
					double y = point.Y * markerCanvas.Height;
					// Normalises the overlay so that it grows in any direction from the press. For
					// example, start (200,150) and pointer (120,180) give Left 120, Top 150, width
					// 80 and height 30.
					var newx = Math.Min(x, _startPoint.X);
					var newy = Math.Min(y, _startPoint.Y);
					var width = Math.Max(x, _startPoint.X) - newx;
					var height = Math.Max(y, _startPoint.Y) - newy;

					_shapeOverlay.Width = width;
					_shapeOverlay.Height = height;

					Canvas.SetLeft(_shapeOverlay, newx);
					Canvas.SetTop(_shapeOverlay, newy);

					var markerViewModel = GetDataContext();
					if (markerViewModel != null)
					{
						// Skipped during a corner drag, so that resizing does not also move the
						// whole marker.
						if (!_movingCornerRectangle)
						{
							if (_movingFirstTime)
							{
								_movingFirstTime = false;
							}

							var location = markerViewModel.Marker.Location;

							// Subtracting the saved offset keeps the grab point under the cursor.
							// For example, marker X 0.30 clicked at 0.35 gives an offset of 0.05,
							// so a pointer at 0.50 puts X at 0.45.
							location.LocationRel.X = point.X - _dragOffsetPoint.X;
							location.LocationRel.Y = point.Y - _dragOffsetPoint.Y;

							// The location is stored through the view model first, because
							// PaintMarker reads it back from the marker to redraw.
							markerViewModel.ModifyLocation(location);
							PaintMarker();
						}
					}
				}
			}
			catch (Exception ex)
			{
				ZenmeRexLogger.Logger.LogException("MarkerCanvas_MouseMove", ex);
				throw;
			}
		}

		/// <summary>
		/// MarkerCanvas_MouseLeftButtonUp
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Ends every gesture: creation, body move and corner resize. A failure is logged and
			// rethrown.
			try
			{
				MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;
				markerCanvas.ReleaseMouseCapture();
				Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));
				PointF point = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)markerCanvas.Width, (int)markerCanvas.Height));

				// The final width and height are the release point minus the press point and are
				// not normalised, so releasing above or to the left of the start gives negative
				// values. The drawing code handles these with Min, Max and Abs.
				if (_rectangleMarker != null)
				{
					//Draw final rectangle
					_rectangleMarker.Location = new IsiImageLocation(new RectangleF(_rectangleMarker.Location.LocationRel.Left, _rectangleMarker.Location.LocationRel.Top, point.X - _rectangleMarker.Location.LocationRel.Left, point.Y - _rectangleMarker.Location.LocationRel.Top), _rectangleMarker.Location.LocationAbs);

					//Create new marker
					var _markerViewModel = GetDataContext();
					// Only the adding instance announces a new marker and removes the shared
					// overlay; for a bound marker the location was already applied during the
					// moves.
					if (_markerViewModel == null)
					{
						MarkerAdded?.Invoke(sender, _rectangleMarker.Location);
						markerCanvas.OverlayCanvas.Children.Remove(_shapeOverlay);
					}
				}

				// All five move handlers are detached whichever one was in use; removing a handler
				// that was never attached has no effect.
				markerCanvas.MouseMove -= MarkerCanvas_MouseMove;
				markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleTopLeft;
				markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleTopRight;
				markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleBottomLeft;
				markerCanvas.MouseMove -= MarkerCanvas_MouseMoveRectangleBottomRight;
				markerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
				// Clearing the flag lets a later body drag move the marker again.
				_movingCornerRectangle = false;
				// Also detaches the creation press handler and restores the arrow cursor, so one
				// creation session ends after a single rectangle.
				EndAddingMarker(markerCanvas);
				// Sets the static flag back to true, which the body press handler requires before
				// it starts a move.
				MarkerControl.IsSelecting = true;
				RaiseMarkerAddedCompletion?.Invoke();
			}
			catch (Exception ex)
			{
				ZenmeRexLogger.Logger.LogException("MarkerCanvas_MouseLeftButtonUp", ex);
				throw;
			}
		}

		/// <summary>
		/// GetDrawLocation
		/// </summary>
		/// <returns></returns>
		private System.Drawing.Rectangle GetDrawLocation()
		{
			// Converts the marker's relative location into a pixel rectangle and caches the parent
			// size as a side effect for clamping and bounds checks.
			var markerViewModel = GetDataContext();
			var marqueeMarker = (MarqueeMarker)markerViewModel.Marker;
			var markerLocation = marqueeMarker.Location;
			_markerCanvasHeight = marqueeMarker.ParentHeight;
			_markerCanvasWidth = marqueeMarker.ParentWidth;

			// Halves round away from zero, so 12.5 becomes 13, where the default rounding would
			// give 12. For example, Left 0.25 with ParentWidth 640 gives x1 = 160, and Right 0.5
			// gives x2 = 320.
			int x1 = (int)Math.Round(markerLocation.LocationRel.Left * (float)marqueeMarker.ParentWidth, MidpointRounding.AwayFromZero);
			int y1 = (int)Math.Round(markerLocation.LocationRel.Top * (float)marqueeMarker.ParentHeight, MidpointRounding.AwayFromZero);
			int x2 = (int)Math.Round(markerLocation.LocationRel.Right * (float)marqueeMarker.ParentWidth, MidpointRounding.AwayFromZero);
			int y2 = (int)Math.Round(markerLocation.LocationRel.Bottom * (float)marqueeMarker.ParentHeight, MidpointRounding.AwayFromZero);

			// Width and height are taken from the rounded edges, so they can be negative when the
			// relative size is negative; callers use Min, Max and Abs.
			return new System.Drawing.Rectangle(x1, y1, x2 - x1, y2 - y1);
		}

		/// <summary>
		/// ParentRectangle_MouseLeftButtonDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ParentRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Body drags start only while the static IsSelecting flag is true; the release handler
			// sets it back to true after each gesture.
			if (MarkerControl.IsSelecting)
			{
				MarqueeMarkerControl parentRectangle = (MarqueeMarkerControl)sender;
				parentRectangle.IsSelected = true;

				var markerViewModel = GetDataContext();
				Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(MarkerControl.MarkerCanvas).X), Convert.ToInt32(e.GetPosition(MarkerControl.MarkerCanvas).Y));
				PointF point = MarkerControl.MarkerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)MarkerControl.MarkerCanvas.Width, (int)MarkerControl.MarkerCanvas.Height));

				// Offset between the click and the marker's relative origin, both in relative
				// units; MarkerCanvas_MouseMove subtracts it on every move.
				_dragOffsetPoint = new System.Drawing.PointF(point.X - markerViewModel.Marker.Location.LocationRel.X, point.Y - markerViewModel.Marker.Location.LocationRel.Y);

				// Attached to the shared MarkerControl.MarkerCanvas and not to this control, so
				// moves are still received when the pointer leaves the marker.
				MarkerControl.MarkerCanvas.MouseMove += MarkerCanvas_MouseMove;
				MarkerControl.MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
			}
		}

		/// <summary>
		/// MarqueeMarkerControl_OnMouseLeftButtonDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarqueeMarkerControl_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Setting this first stops MarkerCanvas_MouseMove from moving the whole marker if it
			// is also attached.
			_movingCornerRectangle = true;
			Rectangle parentRectangle = (Rectangle)sender;

			var markerViewModel = GetDataContext();
			var marqueeMarker = (MarqueeMarker)markerViewModel.Marker;
			IRadiometric radiometricImage = MarkerControl.MarkerCanvas.ImageSource as IRadiometric;

			// Built from the current absolute and relative location, so the release handler has a
			// rectangle to finish even though no creation drag took place.
			_rectangleMarker = new MarkerRectangle(radiometricImage.AccurateRange, radiometricImage.ApproximateRange, radiometricImage.CalculationsRange, TemperatureUnit.Celsius_unit, marqueeMarker.Location.LocationAbs, marqueeMarker.Location.LocationRel);

			// The resize handler is chosen by the handle's template name; any other name attaches
			// only the release handler.
			switch (parentRectangle.Name)
			{
				case "PART_RectangleTopLeft":
					MarkerControl.MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleTopLeft;
					break;

				case "PART_RectangleTopRight":
					MarkerControl.MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleTopRight;
					break;

				case "PART_RectangleBottomLeft":
					MarkerControl.MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleBottomLeft;
					break;

				case "PART_RectangleBottomRight":
					MarkerControl.MarkerCanvas.MouseMove += MarkerCanvas_MouseMoveRectangleBottomRight;
					break;
			}
			MarkerControl.MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;

			// Marking the event handled stops it from bubbling to this control's body press
			// handler, so a corner press does not also start a move.
			e.Handled = true;
		}

		/// <summary>
		/// MarkerCanvas_MouseMoveRectangleTopLeft
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseMoveRectangleTopLeft(object sender, MouseEventArgs e)
		{
			MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

			if (markerCanvas != null && markerCanvas.ImageSource != null)
			{
				Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

				// Same bounds test as the body move, with half the handle's size as margin:
				// outside it the capture is released and the move is ignored.
				if (!(!(mousePoint.X > (_markerCanvasWidth - rectangleTopLeft.Width / 2)) && mousePoint.X > 0) ||
					(mousePoint.Y > (_markerCanvasHeight - rectangleTopLeft.Height / 2) || !(mousePoint.Y > 0)))
				{
					markerCanvas.ReleaseMouseCapture();

					return;
				}

				PointF point = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)markerCanvas.Width, (int)markerCanvas.Height));

				var markerViewModel = GetDataContext();
				if (markerViewModel != null)
				{
					// Resizing applies only while the view model reports the marker as selected.
					if (markerViewModel.IsSelected)
					{
						var marqueeMarker = (MarqueeMarker)markerViewModel.Marker;
						var location = marqueeMarker.Location;

						// The bottom-right corner is kept fixed: the new width is the old width
						// plus the old X minus the new X. For example, X 0.2 with width 0.3 (right
						// edge 0.5) dragged to 0.1 gives width 0.4, and the right edge stays at
						// 0.5. Height follows the same rule with Y.
						location.LocationRel.Size = new SizeF(location.LocationRel.Width + location.LocationRel.X - point.X, location.LocationRel.Height + location.LocationRel.Y - point.Y);
						location.LocationRel.X = point.X;
						location.LocationRel.Y = point.Y;

						markerViewModel.ModifyLocation(location);
						PaintMarker();
						// The mouse-up handler is removed before it is added, so it stays attached
						// only once however many moves occur.
						MarkerControl.MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
						MarkerControl.MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
					}
				}
			}
		}

		/// <summary>
		/// MarkerCanvas_MouseMoveRectangleTopRight
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseMoveRectangleTopRight(object sender, MouseEventArgs e)
		{
			MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

			if (markerCanvas != null && markerCanvas.ImageSource != null)
			{
				Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

				if (!(!(mousePoint.X > (_markerCanvasWidth - rectangleTopRight.Width / 2)) && mousePoint.X > 0) ||
					(mousePoint.Y > (_markerCanvasHeight - rectangleTopRight.Height / 2) || !(mousePoint.Y > 0)))
				{
					markerCanvas.ReleaseMouseCapture();

					return;
				}

				PointF point = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)markerCanvas.Width, (int)markerCanvas.Height));

				var markerViewModel = GetDataContext();
				if (markerViewModel != null)
				{
					if (markerViewModel.IsSelected)
					{
						var marqueeMarker = (MarqueeMarker)markerViewModel.Marker;
						var location = marqueeMarker.Location;

						// Keeps the left and bottom edges fixed: the width runs from the left edge
						// to the pointer, and the height is adjusted so the bottom stays put while
						// Y follows the pointer.
						location.LocationRel.Size = new SizeF(point.X - location.LocationRel.Left, location.LocationRel.Height + location.LocationRel.Y - point.Y);
						location.LocationRel.Y = point.Y;

						markerViewModel.ModifyLocation(location);
						PaintMarker();
						MarkerControl.MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
						MarkerControl.MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
					}
				}
			}
		}
		/// <summary>
		/// MarkerCanvas_MouseMoveRectangleBottomLeft
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseMoveRectangleBottomLeft(object sender, MouseEventArgs e)
		{
			MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

			if (markerCanvas != null && markerCanvas.ImageSource != null)
			{
				Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

				if (!(!(mousePoint.X > (_markerCanvasWidth - rectangleBottomLeft.Width / 2)) && mousePoint.X > 0) ||
					(mousePoint.Y > (_markerCanvasHeight - rectangleBottomLeft.Height / 2) || !(mousePoint.Y > 0)))
				{
					markerCanvas.ReleaseMouseCapture();

					return;
				}

				PointF point = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)markerCanvas.Width, (int)markerCanvas.Height));

				var markerViewModel = GetDataContext();
				if (markerViewModel != null)
				{
					if (markerViewModel.IsSelected)
					{
						var marqueeMarker = (MarqueeMarker)markerViewModel.Marker;
						var location = marqueeMarker.Location;

						// Keeps the right and top edges fixed: X follows the pointer while the
						// width absorbs the change, and the height runs from the top edge to the
						// pointer.
						location.LocationRel.Size = new SizeF(location.LocationRel.Width + location.LocationRel.X - point.X, point.Y - location.LocationRel.Top);
						location.LocationRel.X = point.X;

						markerViewModel.ModifyLocation(location);
						PaintMarker();
						MarkerControl.MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
						MarkerControl.MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
					}
				}
			}
		}

		/// <summary>
		/// MarkerCanvas_MouseMoveRectangleBottomRight
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MarkerCanvas_MouseMoveRectangleBottomRight(object sender, MouseEventArgs e)
		{
			MarkerCanvasControl markerCanvas = (MarkerCanvasControl)sender;

			if (markerCanvas != null && markerCanvas.ImageSource != null)
			{
				Point mousePoint = new System.Drawing.Point(Convert.ToInt32(e.GetPosition(markerCanvas).X), Convert.ToInt32(e.GetPosition(markerCanvas).Y));

				if (!(!(mousePoint.X > (_markerCanvasWidth - rectangleBottomRight.Width / 2)) && mousePoint.X > 0) ||
					(mousePoint.Y > (_markerCanvasHeight - rectangleBottomRight.Height / 2) || !(mousePoint.Y > 0)))
				{
					markerCanvas.ReleaseMouseCapture();

					return;
				}

				PointF point = markerCanvas.ImageSource.GetImagePointFromMousePoint(mousePoint, new System.Drawing.Rectangle(CONST_ZERO, CONST_ZERO, (int)markerCanvas.Width, (int)markerCanvas.Height));

				var markerViewModel = GetDataContext();
				if (markerViewModel != null)
				{
					if (markerViewModel.IsSelected)
					{
						var marqueeMarker = (MarqueeMarker)markerViewModel.Marker;
						var location = marqueeMarker.Location;

						// Only the size changes, so the top-left corner stays fixed. Dragging past
						// it gives a negative width or height, which GetDrawLocation and
						// PaintMarker draw through Min, Max and Abs.
						location.LocationRel.Size = new SizeF(point.X - location.LocationRel.Left, point.Y - location.LocationRel.Top);
						markerViewModel.ModifyLocation(location);
						PaintMarker();
						MarkerControl.MarkerCanvas.MouseLeftButtonUp -= MarkerCanvas_MouseLeftButtonUp;
						MarkerControl.MarkerCanvas.MouseLeftButtonUp += MarkerCanvas_MouseLeftButtonUp;
					}
				}
			}
		}

		/// <summary>
		/// PaintMarker
		/// </summary>
		private void PaintMarker()
		{
			// Re-reads the location the view model was just given and moves the outline, then the
			// handles, then the label, in that order.
			var drawLocation = GetDrawLocation();

			// Uses the plain absolute size here, while OnApplyTemplate subtracts one pixel from a
			// non-zero size.
			rectangle.Width = Math.Abs(drawLocation.Size.Width);
			rectangle.Height = Math.Abs(drawLocation.Size.Height);
			rectangle.Fill = new SolidColorBrush(Colors.Transparent);

			Canvas.SetLeft(rectangle, Math.Min(drawLocation.Left, drawLocation.Right));
			Canvas.SetTop(rectangle, Math.Min(drawLocation.Top, drawLocation.Bottom));

			// The handles must be placed before MarkerLabelPlacement runs, because it reads their
			// positions back with Canvas.GetLeft and Canvas.GetTop.
			Canvas.SetLeft(rectangleBottomRight, Math.Max(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleBottomRight, Math.Max(drawLocation.Top, drawLocation.Bottom) - 2);

			Canvas.SetLeft(rectangleTopLeft, Math.Min(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleTopLeft, Math.Min(drawLocation.Top, drawLocation.Bottom) - 2);

			Canvas.SetLeft(rectangleTopRight, Math.Max(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleTopRight, Math.Min(drawLocation.Top, drawLocation.Bottom) - 2);

			Canvas.SetLeft(rectangleBottomLeft, Math.Min(drawLocation.Left, drawLocation.Right) - 2);
			Canvas.SetTop(rectangleBottomLeft, Math.Max(drawLocation.Top, drawLocation.Bottom) - 2);

			var markerViewModel = GetDataContext();
			if (markerViewModel != null)
			{
				var marqueeMarker = (MarqueeMarker)markerViewModel.Marker;
				
				// Uses the alignment and rotation stored on the bound marker; without a view model
				// the label keeps its last position.
				MarkerLabelPlacement(marqueeMarker.MarkerLabelAlignment, marqueeMarker.RotationAngle);
			}
		}

		#endregion methods
	}
}
