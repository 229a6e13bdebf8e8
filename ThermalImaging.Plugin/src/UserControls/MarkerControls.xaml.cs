/*
 * Code-behind for a WPF toolbar whose toggle buttons switch a shared marker canvas between drawing
 * point, line, rectangle, ellipse, polygon or marquee markers and selecting existing ones.
 * Checking a button unchecks the previously checked one, clears selection on the canvas and starts
 * the matching drawing tool. Unchecking ends that tool and turns selection back on. The static
 * MarkerControl.IsSelecting flag and the static MarkerCanvas fields of MarkerControl and
 * LiveStreamMarkerControl are shared state, set when the MarkerCanvas property changes and cleared
 * on unload. When the canvas's data context is not an IrAnalysisWindowViewModel, live-stream
 * counterparts are also driven for point, line, rectangle and ellipse.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ZenmeRex.Language;
using ThermalImaging.Plugin.Controls;
using ThermalImaging.Plugin.Controls.LiveStreamMarkerControls;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.UserControls
{
    /// <summary>
    /// Interaction logic for MarkerControls.xaml
    /// </summary>
    public partial class MarkerControls
    {
        /// <summary>
        /// Last toggle button passed to a check handler. AddMarkerToList uses it to uncheck the
        /// previous tool, so switching tools leaves only the newly checked button on.
        /// </summary>
        private ToggleButton _markerList;

        /// <summary>
        /// Registered with a null default and MarkerCanvasControlChanged as its change callback, so
        /// assigning a canvas resets the drawing tools and publishes the canvas to the static
        /// marker-control fields.
        /// </summary>
        public static readonly DependencyProperty MarkerCanvasProperty = DependencyProperty.Register(
            "MarkerCanvas",
            typeof(MarkerCanvasControl),
            typeof(MarkerControls),
            new PropertyMetadata(null, MarkerCanvasControlChanged));

        public MarkerCanvasControl MarkerCanvas
        {
            get => (MarkerCanvasControl)GetValue(MarkerCanvasProperty);
            set => SetValue(MarkerCanvasProperty, value);
        }

        /// <summary>
        /// One instance per drawing tool, created with the control and reused for every
        /// Begin/EndAddingMarker call on whichever canvas is current.
        /// </summary>
        private readonly PointMarkerControl _pmc = new();
        private readonly LineMarkerControl _lm = new();
        private readonly RectangleMarkerControl _rm = new();
        private readonly EllipseMarkerControl _em = new();
        private readonly MarqueeMarkerControl _mm = new();
        private readonly PolygonMarkerControl _pm = new();
        /// <summary>
        /// Live-stream tools are started only when the canvas's data context isn't an
        /// IrAnalysisWindowViewModel; there is no live-stream polygon or marquee tool here.
        /// </summary>
        private readonly LiveStreamPointMarkerControl _liveStreamPointMarkerControl = new();
        private readonly LiveStreamRectangleMarkerControl _liveStreamRectangleMarkerControl = new();
        private readonly LiveStreamEllipseMarkerControl _liveStreamEllipseMarkerControl = new();
        private readonly LiveStreamLineMarkerControl _liveStreamLineMarkerControl = new();

        public MarkerControls()
        {
            InitializeComponent();
            // Tooltips are set after InitializeComponent because the named rbDraw buttons are
            // assigned from the XAML during that call.
            SetLanguageContent();
        }

        /// <summary>
        /// Set the language content
        /// </summary>
        private void SetLanguageContent()
        {
            this.rbDrawPoint.ToolTip = LanguageLookup.GetString("TOOLTIP_DRAW_POINT_MARKERS");
            this.rbDrawLine.ToolTip = LanguageLookup.GetString("TOOLTIP_DRAW_LINE_MARKERS");
            this.rbDrawRectangle.ToolTip = LanguageLookup.GetString("TOOLTIP_DRAW_RECTANGLE_MARKERS");
            this.rbDrawEllipse.ToolTip = LanguageLookup.GetString("TOOLTIP_DRAW_ELLIPSE_MARKERS");
            this.rbDrawPolygon.ToolTip = LanguageLookup.GetString("TOOLTIP_DRAW_POLYGON_MARKERS");
        }

        private static void MarkerCanvasControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-canvas new value returns early, so clearing the property leaves the
            // static canvas references and any running tool untouched.
            if (e.NewValue is not MarkerCanvasControl markerCanvasControl) return;
            if (d is not MarkerControls markerControls) return;

            markerControls.MarkerCanvas = markerCanvasControl;

            // Ends every drawing tool on the new canvas and re-enables selection before the
            // live-stream canvas reference is pointed at it.
            markerControls.EndPolygonMarker();
            
            markerControls.SetMarkerCanvasControl();
        }


        private void ListenPointMarker()
        {
            MarkerControl.IsSelecting = false;
            EndSelectingMarkers();

            _pmc.BeginAddingMarker(MarkerCanvas);

            // Live-stream point markers are drawn too unless the canvas belongs to an IR analysis
            // window; live-stream selections are cleared first, mirroring the regular markers
            // above.
            if (MarkerCanvas.DataContext is not IrAnalysisWindowViewModel)
            {
                EndSelectingLiveStreamMarkers();
                _liveStreamPointMarkerControl.BeginAddingMarker(MarkerCanvas);
            }
        }

        private void EndPolygonMarker()
        {
            // IsSelecting is forced false while all tools end, then set true, so the canvas leaves
            // this method in selection mode with no tool adding markers.
            MarkerControl.IsSelecting = false;
            EndAddingMarkers();
            MarkerControl.IsSelecting = true;
            MarkerControl.MarkerCanvas = MarkerCanvas;
        }


        private void ListenLineMarker()
        {
            MarkerControl.IsSelecting = false;
            EndSelectingMarkers();

            _lm.BeginAddingMarker(MarkerCanvas);

            if (MarkerCanvas.DataContext is not IrAnalysisWindowViewModel)
            {
                EndSelectingLiveStreamMarkers();
                _liveStreamLineMarkerControl.BeginAddingMarker(MarkerCanvas);
            }
        }

        private void HandleCheckLineMarker(object sender, RoutedEventArgs e)
        {
            AddMarkerToList(sender);
            ListenLineMarker();
        }

        private void HandleCheckPointMarker(object sender, RoutedEventArgs e)
        {
            AddMarkerToList(sender);
            ListenPointMarker();
        }

        private void HandleCheckRectangleMarker(object sender, RoutedEventArgs e)
        {
            AddMarkerToList(sender);
            ListenRectangleMarker();
        }

        private void HandleCheckEllipseMarker(object sender, RoutedEventArgs e)
        {
            AddMarkerToList(sender);
            ListenEllipseMarker();
        }

        private void HandleCheckPolygonMarker(object sender, RoutedEventArgs e)
        {
            AddMarkerToList(sender);
            ListenPolygonMarker(sender);
        }

        private void HandleCheckMarqueeMarker(object sender, RoutedEventArgs e)
        {
            AddMarkerToList(sender);
            ListenMarqueeMarker();
        }

        private void AddMarkerToList(object sender)
        {
            // Unchecking the previous button raises its Unchecked event, and the name check keeps
            // a re-check of the same button from unchecking itself. Example: with Point checked,
            // checking Line unchecks rbDrawPoint and _markerList becomes rbDrawLine.
            if (_markerList != null && _markerList.Name != (sender as FrameworkElement).Name)
                _markerList.IsChecked = false;
            _markerList = sender as ToggleButton;
        }

        private void HandleUncheckPointMarker(object sender, RoutedEventArgs e)
        {
            // Each uncheck handler ends only its own regular tool and restores selection mode; the
            // live-stream counterpart is not ended here.
            _pmc.EndAddingMarker(MarkerCanvas);
            MarkerControl.IsSelecting = true;
        }

        private void HandleUncheckLineMarker(object sender, RoutedEventArgs e)
        {
            _lm.EndAddingMarker(MarkerCanvas);
            MarkerControl.IsSelecting = true;
        }

        private void HandleUncheckRectangleMarker(object sender, RoutedEventArgs e)
        {
            _rm.EndAddingMarker(MarkerCanvas);
            MarkerControl.IsSelecting = true;
        }

        private void HandleUncheckEllipseMarker(object sender, RoutedEventArgs e)
        {
            _em.EndAddingMarker(MarkerCanvas);
            MarkerControl.IsSelecting = true;
        }

        private void HandleUncheckPolygonMarker(object sender, RoutedEventArgs e)
        {
            _pm.EndAddingMarker(MarkerCanvas);
            MarkerControl.IsSelecting = true;
        }

        private void HandleUncheckMarqueeMarker(object sender, RoutedEventArgs e)
        {
            _mm.EndAddingMarker(MarkerCanvas);
            MarkerControl.IsSelecting = true;
        }

        private void ListenRectangleMarker()
        {
            MarkerControl.IsSelecting = false;
            EndSelectingMarkers();

            _rm.BeginAddingMarker(MarkerCanvas);

            if (MarkerCanvas.DataContext is not IrAnalysisWindowViewModel)
            {
                EndSelectingLiveStreamMarkers();
                _liveStreamRectangleMarkerControl.BeginAddingMarker(MarkerCanvas);
            }
        }

        private void ListenMarqueeMarker()
        {
            MarkerControl.IsSelecting = false;
            EndSelectingMarkers();

            // Subscribed on each start and removed in the handler once a marquee completes, so the
            // marquee acts as a one-shot selection.
            _mm.RaiseMarkerAddedCompletion += MarqueeMarkerRaiseMarkerAddedCompletion;

            _mm.BeginAddingMarker(MarkerCanvas);

            // There is no live-stream marquee, so only live-stream selection is cleared.
            if (MarkerCanvas.DataContext is not IrAnalysisWindowViewModel)
            {
                EndSelectingLiveStreamMarkers();
            }
        }

        private void MarqueeMarkerRaiseMarkerAddedCompletion()
        {
            // Since Marquee Marker is only an on-off selector tool, we want to uncheck it when finished setting the marker
            rbMarqueeMarkers.IsChecked = false;

            _mm.RaiseMarkerAddedCompletion -= MarqueeMarkerRaiseMarkerAddedCompletion;
        }

        private void ListenEllipseMarker()
        {
            MarkerControl.IsSelecting = false;
            EndSelectingMarkers();

            _em.BeginAddingMarker(MarkerCanvas);

            if (MarkerCanvas.DataContext is not IrAnalysisWindowViewModel)
            {
                EndSelectingLiveStreamMarkers();
                _liveStreamEllipseMarkerControl.BeginAddingMarker(MarkerCanvas);
            }
        }

        private void ListenPolygonMarker(object sender)
        {
            MarkerControl.IsSelecting = false;
            EndSelectingMarkers();

            // Unlike the other tools, the polygon tool also receives the toggle button that
            // started it.
            _pm.BeginAddingMarker(MarkerCanvas, sender);

            if (MarkerCanvas.DataContext is not IrAnalysisWindowViewModel)
            {
                EndSelectingLiveStreamMarkers();
            }
        }

        private void EndAddingMarkers()
        {
            _pmc.EndAddingMarker(MarkerCanvas);
            _lm.EndAddingMarker(MarkerCanvas);
            _rm.EndAddingMarker(MarkerCanvas);
            _em.EndAddingMarker(MarkerCanvas);
            _pm.EndAddingMarker(MarkerCanvas);
            _mm.EndAddingMarker(MarkerCanvas);

            // Live-stream tools are ended under the same data-context check that gates starting
            // them.
            if (MarkerCanvas.DataContext is not IrAnalysisWindowViewModel)
            {
                _liveStreamPointMarkerControl.EndAddingMarker(MarkerCanvas);
                _liveStreamRectangleMarkerControl.EndAddingMarker(MarkerCanvas);
                _liveStreamEllipseMarkerControl.EndAddingMarker(MarkerCanvas);
                _liveStreamLineMarkerControl.EndAddingMarker(MarkerCanvas);
            }
        }

        private void EndSelectingMarkers()
        {
            // Deselects regular markers only; live-stream markers sit in a separate list handled
            // by EndSelectingLiveStreamMarkers.
            foreach (var marker in MarkerCanvas.Markers)
            {
                marker.IsSelected = false;
            }
        }

        private void SetMarkerCanvasControl()
        {
            LiveStreamMarkerControl.MarkerCanvas = MarkerCanvas;
        }

        private void EndSelectingLiveStreamMarkers()
        {
            foreach (var marker in MarkerCanvas.LiveStreamMarkers)
            {
                marker.IsSelected = false;
            }
        }

        private void MarkerControls_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Clears both static canvas references when the toolbar unloads; they are set again
            // only when MarkerCanvas next changes to a canvas.
            LiveStreamMarkerControl.MarkerCanvas = null;
            MarkerControl.MarkerCanvas = null;
        }

        private void OnEscape_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Escape ends drawing; the event is not marked handled.
            if (e.Key == Key.Escape)
            {
                EndDrawingAndEnableMarkerSelection();
            }
        }

        private void SelectMarker_Click(object sender, RoutedEventArgs e)
        {
            EndDrawingAndEnableMarkerSelection();
        }

        private void EndDrawingAndEnableMarkerSelection()
        {
            // Each uncheck handler is called directly with null event args, ending every regular
            // tool and leaving IsSelecting true. The draw buttons are then unchecked so the
            // toolbar matches the canvas state.
            HandleUncheckPointMarker(this, null);
            HandleUncheckLineMarker(this, null);
            HandleUncheckRectangleMarker(this, null);
            HandleUncheckEllipseMarker(this, null);
            HandleUncheckPolygonMarker(this, null);
            HandleUncheckMarqueeMarker(this, null);

            rbDrawPoint.IsChecked = false;
            rbDrawLine.IsChecked = false;
            rbDrawRectangle.IsChecked = false;
            rbDrawEllipse.IsChecked = false;
            rbDrawPolygon.IsChecked = false;
        }
    }
}
