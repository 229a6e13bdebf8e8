// Stand-in for the maker's SmartView SDK (not served): the image parts the image models use
// (radiometric ranges and palette, fusion offset, marker list, reference-image labels, dew point).
// Values are those the image was given.
using System.Collections.Generic;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;

namespace Selmetra.Thermography.SmartView.Components
{
    public enum FusionDisplayMode
    {
        Alpha = 0,
        Simple
    }

    public partial interface IFusion
    {
        FusionDisplayMode DisplayMode { get; set; }
        Point ImageOffset { get; set; }
        Point GetImageOffsetDelta(FusionAdjustmentDirection direction);
        void ResetImageOffset();
    }

    public partial interface IMarkers
    {
        bool ShowMarkers { get; set; }
        void AddMarker(Marker marker);
        void RemoveMarker(Marker marker);
    }

    /// <summary>The temperature ranges an image's readings are good for.</summary>
    public partial interface IRadiometric
    {
        TemperatureRange AccurateRange { get; }
        TemperatureRange ApproximateRange { get; }
        TemperatureRange CalculationsRange { get; }
        Temperature GetTemperature(int frameIndex, int x, int y);
    }

    public partial class PaletteColorScheme
    {
        public int key { get; set; }
        public string Name { get; set; }
    }

    public partial interface IRadiometricPalette
    {
        IRPalette Palette { get; }
        TemperatureRange PaletteLimits { get; }
        PaletteColorScheme ColorScheme { get; }
        IDictionary<int, PaletteColorScheme> AllowedColorSchemes { get; }
    }

    public partial interface IReferenceImage
    {
        string Label { get; set; }
        string Description { get; set; }
    }

    public static partial class ImageLoader
    {
        /// <summary>The loaded images by file name.</summary>
        public static Dictionary<string, IsiImage> Cache => _loaded;
    }
}

namespace Selmetra.Thermography.SmartView.OpenAccessPlugIn
{
    public partial class OANemesisImage : IRadiometric, IRadiometricPalette
    {
        private Point _imageOffset;

        public FusionDisplayMode DisplayMode { get; set; }

        public Point ImageOffset
        {
            get => _imageOffset;
            set => _imageOffset = value;
        }

        /// <summary>The offset step of a direction; Autocenter (the only direction 025 names) has none.</summary>
        public Point GetImageOffsetDelta(FusionAdjustmentDirection direction)
        {
            return Point.Empty;
        }

        public void ResetImageOffset()
        {
            _imageOffset = Point.Empty;
        }

        public bool ShowMarkers { get; set; } = true;

        public void AddMarker(Marker marker)
        {
            marker.ParentImage = this;
            Markers.Add(marker);
            ChildImages.Add(marker);
        }

        public void RemoveMarker(Marker marker)
        {
            Markers.Remove(marker);
            ChildImages.Remove(marker);
        }

        public TemperatureRange AccurateRange { get; set; }
        public TemperatureRange ApproximateRange { get; set; }
        public TemperatureRange CalculationsRange { get; set; }

        /// <summary>The temperature of pixel (x, y) of the frame, from FrameTemperatures (rows of
        /// DisplayableIRSize.Width pixels); null outside the data.</summary>
        public Temperature GetTemperature(int frameIndex, int x, int y)
        {
            int width = DisplayableIRSize.Width;
            if (frameIndex < 0 || frameIndex >= FrameTemperatures.Count || x < 0 || y < 0 || x >= width)
            {
                return null;
            }
            double[] pixels = FrameTemperatures[frameIndex];
            int index = y * width + x;
            return index < pixels.Length ? new Temperature(pixels[index]) : null;
        }

        public IRPalette IrPalette { get; set; } = new IRPalette_StandIn();
        IRPalette IRadiometricPalette.Palette => IrPalette;
        string IRadiometricPalette.Name => IrPalette.Settings.PaletteScheme.ToString();
        public TemperatureRange PaletteLimits { get; set; }
        public PaletteColorScheme ColorScheme { get; set; } = new PaletteColorScheme();
        public IDictionary<int, PaletteColorScheme> AllowedColorSchemes { get; } = new Dictionary<int, PaletteColorScheme>();

        /// <summary>The infrared image the file was loaded as, when it is a still image.</summary>
        public IRImg IrImage => LoadableObject as IRImg;

        /// <summary>The markers of the loaded image or movie.</summary>
        public MarkersCollection GetMarkersCollection() => LoadableObject as MarkersCollection;

        /// <summary>Refreshes the marker's readings for the frame: a stand-in marker keeps the readings it was given.</summary>
        public void GetMarkerStats(MarkerRadiometric marker, int frameIndex)
        {
        }

        /// <summary>Relative humidity as a fraction (0..1).</summary>
        public double GetRelativeHumidity() => (RelativeHumidity ?? 0.0) / 100.0;

        public void SetRelativeHumidity(double fraction)
        {
            RelativeHumidity = fraction * 100.0;
        }

        public void SetAirTemperature(double value)
        {
            AirTemperature = value;
        }
    }
}
