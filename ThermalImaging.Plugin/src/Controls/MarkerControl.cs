/*
 * Serves as the abstract base for markers placed on the marker canvas, holding their selection,
 * color and visibility state as dependency properties. When IsSelected becomes true, its change
 * callback raises the static RaiseMarkerSelectedEvent, with the view model marker's name as
 * sender. IsSelecting, MarkerCanvas and the event are static, so all markers share them.
 * Subclasses supply the label placement and may move an existing marker's location.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.UserControls.Converters;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using ThermalImaging.Plugin.ViewModels;
using Binding = System.Windows.Data.Binding;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace ThermalImaging.Plugin.Controls
{
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    public abstract class MarkerControl : Control
    {
        #region Properties

        public delegate void MarkerAddedEventHandler(object sender, IsiImageLocation location);

        /// <summary>
        /// Raised with the marker's name string as sender rather than the control, so handlers
        /// identify markers by name.
        /// </summary>
        public static event EventHandler RaiseMarkerSelectedEvent;

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(
                "IsSelected",
                typeof(bool),
                typeof(MarkerControl),
                new PropertyMetadata(false, new PropertyChangedCallback(OnMarkerSelected)));

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(
                "Color",
                typeof(Color),
                typeof(MarkerControl),
                new PropertyMetadata(Colors.Transparent));

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public static bool IsSelecting { get; set; } = false;

        public static MarkerCanvasControl MarkerCanvas { get; set; }

        public static readonly DependencyProperty IsMarkerVisibleProperty =
            DependencyProperty.Register(
                "IsMarkerVisible",
                typeof(bool),
                typeof(MarkerControl),
                new PropertyMetadata(false));

        public bool IsMarkerVisible
        {
            get { return (bool)GetValue(IsMarkerVisibleProperty); }
            set { SetValue(IsMarkerVisibleProperty, value); }
        }

        /// <summary>
        /// Each read builds a new two-way binding to the Color of the view model's Marker,
        /// converted to a brush. It requires a MarkerViewModel DataContext, because GetDataContext
        /// returns null otherwise and reading Marker then throws.
        /// </summary>
        public Binding ColorBinding
        {
            get
            {
                return new Binding
                {
                    Source = GetDataContext().Marker,
                    Path = new System.Windows.PropertyPath("Color"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new ColorToBrushConverter()
                };
            }
        }

        #endregion Properties

        #region Constructors

        static MarkerControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MarkerControl),
                new FrameworkPropertyMetadata(typeof(MarkerControl)));
        }

        #endregion Constructors

        #region Methods

        public abstract void ModifyMarkerLabelPlacement(
            System.Drawing.ContentAlignment labelAlingment, float rotationAngle);

        public virtual void ModifyExistingMarkerLocation() { }

        protected MarkerViewModel GetDataContext()
        {
            // Returns null when the DataContext is absent or is not a MarkerViewModel.
            return this.DataContext as MarkerViewModel;
        }

        /// <summary>
        /// Fires only when a marker becomes selected; deselection raises nothing. It also requires
        /// a MarkerViewModel DataContext whose Marker is set.
        /// </summary>
        private static void OnMarkerSelected(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var currentMarker = d as MarkerControl;

            if (currentMarker != null &&
                currentMarker.IsSelected)
                RaiseMarkerSelectedEvent?.Invoke(currentMarker.GetDataContext().Marker.Name, new EventArgs());
        }

        #endregion Methods
    }
}
