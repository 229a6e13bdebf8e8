using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Controls.LiveStreamMarkerControls
{
    /// <summary>
    /// The base class of any custom live stream control.
    /// </summary>
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    public abstract class LiveStreamMarkerControl : Control
    {
        /// <summary>
        /// Identifies the <see cref="IsSelected"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty;

        /// <summary>
        /// Identifies the <see cref="IsDisplayed"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDisplayedProperty;

        /// <summary>
        /// Identifies the <see cref="Color"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColorProperty;

        static LiveStreamMarkerControl()
        {
            // A change to IsSelected runs OnMarkerSelected, which announces the selection.
            IsSelectedProperty = DependencyProperty.Register(
                "IsSelected",
                typeof(bool),
                typeof(LiveStreamMarkerControl),
                new PropertyMetadata(false, OnMarkerSelected));

            IsDisplayedProperty = DependencyProperty.Register(
                "IsDisplayed",
                typeof(bool),
                typeof(LiveStreamMarkerControl),
                new PropertyMetadata(true));

            ColorProperty = DependencyProperty.Register(
                "Color",
                typeof(Color),
                typeof(LiveStreamMarkerControl),
                new PropertyMetadata(Colors.Transparent));

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LiveStreamMarkerControl),
                new FrameworkPropertyMetadata(typeof(LiveStreamMarkerControl)));
        }

        /// <summary>
        /// Gets the view model assiciated with this custom control.
        /// </summary>
        /// <returns>
        /// A <see cref="MarkerViewModel"/> that represents the view model.
        /// </returns>
        protected MarkerViewModel GetDataContext()
        {
            // Returns null when DataContext is not a MarkerViewModel.
            return DataContext as MarkerViewModel;
        }

        private static void OnMarkerSelected(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selectedMarker = d as LiveStreamMarkerControl;
            // Only a change to true is announced; deselecting raises nothing.
            if (selectedMarker != null && selectedMarker.IsSelected)
            {
                // The marker name is passed as the sender, so handlers get the name rather than
                // the control.
                RaiseMarkerSelectedEvent?.Invoke(selectedMarker.GetDataContext().Marker.Name, new EventArgs());
            }
        }

        /// <summary>
        /// Event raised when a marker is selected.
        /// </summary>
        public static event EventHandler RaiseMarkerSelectedEvent;

        /// <summary>
        /// Gets or sets whether this marker is selected.
        /// </summary>
        /// <value>
        /// A <see cref="bool"/> that indicates that this marker is selected.
        /// </value>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether this marker should display.
        /// </summary>
        /// <value>
        /// A <see cref="bool"/> that indicates that this marker should display.
        /// </value>
        public bool IsDisplayed
        {
            get { return (bool)GetValue(IsDisplayedProperty); }
            set { SetValue(IsDisplayedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of a marker.
        /// </summary>
        /// <value>
        /// A <see cref="Color"/> that represents the color of a marker.
        /// </value>
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether it is in select state.
        /// </summary>
        /// <value>
        /// A <see cref="bool"/> that indicates that this marker is in select state.
        /// </value>
        public static bool IsSelecting { get; set; }

        /// <summary>
        /// Gets the parent canvas.
        /// </summary>
        /// <value>
        /// A <see cref="MarkerCanvasControl"/> which is the panrent of marker.
        /// </value>
        public static MarkerCanvasControl MarkerCanvas { get; set; }

        /// <summary>
        /// Represents the method that will handle the marker added event.
        /// </summary>
        public delegate void MarkerAddedEventHandler(object sender, params Point[] points);
    }
}
