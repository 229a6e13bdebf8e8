// Stand-in for the maker's thermal-image SDK (not served): the parts that the services' export
// of images and movies (033 ExportMeasurement, ExportVideoMeasurement) and their report data
// (033 ThermalImageDataManager) read. They carry the values they were given; nothing is decoded:
// pictures are the ones the image holds, temperatures the ones it was given.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.SmartView.Components
{
    /// <summary>Which picture of a fused image is exported.</summary>
    public enum FusionImageType
    {
        InfraRed,
        VisibleLight,
        Composite
    }

    public static class RadiometricConstants
    {
        public const int DEFAULT_SINGLE_FRAME_INDEX = 0;
    }

    /// <summary>An image that carries a colour bar.</summary>
    public partial interface ISimplePalette
    {
        Image GetPaletteScaleImage();
    }

    /// <summary>Radiometric data that holds the sensor's pixel temperatures.</summary>
    public partial interface IRSensorBulkData
    {
        double[] GetOriginalSensorPixelTemperatures(int frameIndex, out Size sensorAreaSize);
    }

    public partial interface IImageInfo
    {
        string Manufacturer { get; }
        string FileName { get; }
    }

    public partial interface IFusion
    {
        Image GetInfraredImage();
        int GetVLReferenceImageCount();
    }

    public partial interface IMarkers
    {
        void SetTemperatureUnit(TemperatureUnit unit);
    }

    public partial interface IRadiometricPalette
    {
        Image GetPaletteScaleImage(TemperatureUnit unit, Size size);
    }

    public partial interface ICapabilities
    {
        bool PixelFieldIsExportable { get; }
    }

    public partial interface IRadiometric
    {
        Size RadiometricArea { get; }
        IEnumerable<SensorTemperaturePoint> GetAllSensorTemperatures(int frameIndex, out Size size);
    }

    public partial class IsiImage
    {
        public bool ShowChildImages { get; set; } = true;

        public bool Visible { get; set; } = true;

        public Bitmap GetCompositeBitmap(Size size)
        {
            using (var composite = GetCompositeBitmap())
            {
                return new Bitmap(composite, new Size(Math.Max(1, size.Width), Math.Max(1, size.Height)));
            }
        }
    }

    public partial class MarkerRadiometric
    {
        /// <summary>Writes a header line of the labels, then the marker's name and readings.</summary>
        public void ExportData(char separator, TemperatureUnit unit, TextWriter stream, object frameIndexes, object options, params string[] labels)
        {
            stream.WriteLine(string.Join(separator.ToString(), labels));
            stream.WriteLine(string.Join(separator.ToString(), new[]
            {
                Name, Emissivity?.ToString("N2"), BackgroundTemp?.GetAs(unit).ToString("N1"), AverageTemp?.GetAs(unit).ToString("N1"),
                TempRange?.Min.GetAs(unit).ToString("N1"), TempRange?.Max.GetAs(unit).ToString("N1")
            }));
        }
    }
}

namespace Selmetra.Thermography.SmartView.OpenAccessPlugIn
{
    using Selmetra.Thermography.SmartView.Components;

    public partial class OANemesisImage
    {
        public string Manufacturer { get; set; }

        public bool PixelFieldIsExportable { get; set; }

        public Size RadiometricArea => DisplayableIRSize;

        public int GetVLReferenceImageCount()
        {
            return VisibleLightImages.Count;
        }

        public void SetTemperatureUnit(TemperatureUnit unit)
        {
            foreach (var marker in Markers.OfType<MarkerRadiometric>())
            {
                marker.TemperatureUnit = unit;
            }
        }

        /// <summary>The colour bar: the palette's colours from the top (hot) to the bottom (cold).</summary>
        public Image GetPaletteScaleImage(TemperatureUnit unit, Size size)
        {
            var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (var g = Graphics.FromImage(bitmap))
            using (var brush = new LinearGradientBrush(new Rectangle(Point.Empty, bitmap.Size), Color.White, Color.Black, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, new Rectangle(Point.Empty, bitmap.Size));
            }
            return bitmap;
        }

        /// <summary>The given pixel temperatures of the frame, row by row over the displayable size.</summary>
        public IEnumerable<SensorTemperaturePoint> GetAllSensorTemperatures(int frameIndex, out Size size)
        {
            size = DisplayableIRSize;
            var points = new List<SensorTemperaturePoint>();
            if (frameIndex < FrameTemperatures.Count && size.Width > 0)
            {
                var values = FrameTemperatures[frameIndex];
                for (var i = 0; i < values.Length; i++)
                {
                    points.Add(new SensorTemperaturePoint { X = i % size.Width, Y = i / size.Width, TemperatureValue = new Temperature(values[i]) });
                }
            }
            return points;
        }
    }
}

namespace Selmetra.Thermography.IRAccess
{
    /// <summary>A sensor pixel and its temperature.</summary>
    public partial class SensorTemperaturePoint
    {
        public int X { get; set; }
        public int Y { get; set; }
        public Temperature TemperatureValue { get; set; }
    }

    public partial class Temperature
    {
        public string ToString(TemperatureUnit unit, TemperatureRange accurateRange, TemperatureRange approximateRange, bool withUnit)
        {
            return ToString(unit, accurateRange, approximateRange, withUnit, "N1");
        }
    }

    public enum OverlayFrameChoice
    {
        OVERLAY_ALL_ON,
        OVERLAY_ALL_OFF,
        OVERLAY_TEMPERATURE_ON,
        MarkerOverlay,
        OnlyAnalysisOverlay
    }

    /// <summary>One layer drawn over a movie frame (0 the frame, 1 the markers, 2 the temperature scale).</summary>
    public partial interface IImageFrame
    {
        object OverlayImage { get; }
    }

    public partial class ImageFrame : IImageFrame
    {
        public object OverlayImage { get; set; }
    }

    /// <summary>One frame of a movie's frame map.</summary>
    public partial class FrameMapEntry
    {
        /// <summary>The frame's time from the start of the recording, in milliseconds.</summary>
        public int MSReading { get; set; }

        public int GetMSReading()
        {
            return MSReading;
        }
    }

    /// <summary>A temperature map of part of the sensor, row by row.</summary>
    public partial class TemperatureMap : Selmetra.Thermography.LibSupport.IDisposableDataBlock
    {
        private System.Runtime.InteropServices.GCHandle _pinned;

        public double[] Values { get; set; } = new double[0];
        public int Width { get; set; }
        public int Height { get; set; }

        public int GetBlockSizeBytes() => Values.Length * sizeof(double);
        public int GetElementSizeBytes() => sizeof(double);
        public int GetNumElements() => Values.Length;
        public Selmetra.Thermography.LibSupport.BlockOrganization GetBlockOrganization() => Selmetra.Thermography.LibSupport.BlockOrganization.DATA_BY_RASTER_ROWS;
        public Rectangle GetAssociatedRectangle() => new Rectangle(0, 0, Width, Height);

        /// <summary>The values, pinned until the map is disposed.</summary>
        public IntPtr GetDataPtrDirectCLI()
        {
            if (!_pinned.IsAllocated)
            {
                _pinned = System.Runtime.InteropServices.GCHandle.Alloc(Values, System.Runtime.InteropServices.GCHandleType.Pinned);
            }
            return _pinned.AddrOfPinnedObject();
        }

        public void Dispose()
        {
            if (_pinned.IsAllocated)
            {
                _pinned.Free();
            }
            Values = new double[0];
        }
    }

    /// <summary>The rows of the sensor area a marker covers.</summary>
    public partial class MarkerRaster : IRasterizedIRMarkerIterator
    {
        private int _row;

        public Rectangle IRSensorAreaOverlap { get; set; }

        public int RasterLineCount => Rows.Count;

        public void Reset()
        {
            _row = 0;
        }

        public void Dispose()
        {
        }

        /// <summary>Row number and the pixel columns of that row.</summary>
        public List<KeyValuePair<int, int[]>> Rows { get; } = new List<KeyValuePair<int, int[]>>();

        public int[] GetFirstRasterLine(out int y)
        {
            _row = 0;
            y = Rows.Count > 0 ? Rows[0].Key : 0;
            return Rows.Count > 0 ? Rows[0].Value : new int[0];
        }

        public bool MoveNext()
        {
            return ++_row < Rows.Count;
        }

        public int[] GetNextRasterLine(ref int y)
        {
            if (_row >= Rows.Count)
            {
                return null;
            }
            y = Rows[_row].Key;
            return Rows[_row].Value;
        }
    }

    public partial class IRMarker_StandIn
    {
        public MarkerRaster Raster { get; set; }

        public IRasterizedIRMarkerIterator GetMarkerRaster(int frameIndex)
        {
            return Raster;
        }
    }

    /// <summary>A movie the SDK loaded, read frame by frame.</summary>
    public partial interface IRMovieObject
    {
        DateTime Timestamp { get; }
        MarkersCollection Markers { get; }
        bool PIPMode { get; }
        EmissivityBGTempTransmission EBT { get; }
        IRImageInfo ImageInfo { get; }
        Size GetPIPAreaSize();
        Bitmap GetIRBitmap(int frameIndex, int width, int height, PixelFormat pixelFormat, InterpolationMode interpolationMode);
        Selmetra.Thermography.LibSupport.IDisposableDataBlock GetTempMapOfIRSensor3Ex(int frameIndex, bool tempsInDoubles, bool getPIPScaledData, Rectangle rectOnSensor,
            double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex);
    }

    public partial interface IRImageInfo
    {
        GPSData GPSInfo { get; }
        CompassData CompassInfo { get; }
        AirTemperatureData AirTemperatureInfo { get; }
        RelativeHumidityData RelativeHumidityInfo { get; }
    }

    public partial class GPSInfo
    {
        public List<string> Readings { get; } = new List<string>();

        public string GetGPSReading(int frameIndex) => frameIndex < Readings.Count ? Readings[frameIndex] : null;
    }

    public partial class CompassInfo
    {
        public List<double> Bearings { get; } = new List<double>();

        public double GetCompassBearing(int frameIndex) => frameIndex < Bearings.Count ? Bearings[frameIndex] : 0;
    }

    public partial class AirTemperatureInfo
    {
        public double AirTemperature { get; set; }

        public double GetAirTemperature() => AirTemperature;
    }

    public partial class RelativeHumidityInfo
    {
        public double RelativeHumidity { get; set; }

        public double GetRelativeHumidity() => RelativeHumidity;
    }

    public partial interface IRImageCommonAttributes
    {
        DateTime Timestamp { get; }
    }

    public abstract partial class IRImageBase_StandIn
    {
        public DateTime Timestamp { get; set; }
        public GPSData GPSInfo { get; set; }
        public CompassData CompassInfo { get; set; }
        public AirTemperatureData AirTemperatureInfo { get; set; }
        public RelativeHumidityData RelativeHumidityInfo { get; set; }
    }
}

namespace Selmetra.Thermography.IRAccess.Utilities
{
    public static partial class MatrixUtilities
    {
        /// <summary>A block of doubles (row by row over its rectangle) as [row, column].</summary>
        public static double[,] ConvertTo2DArray_double(Selmetra.Thermography.LibSupport.IDisposableDataBlock block)
        {
            var size = block.GetAssociatedRectangle().Size;
            var values = new double[size.Width * size.Height];
            System.Runtime.InteropServices.Marshal.Copy(block.GetDataPtrDirectCLI(), values, 0, values.Length);
            var result = new double[size.Height, size.Width];
            for (var y = 0; y < size.Height; y++)
            {
                for (var x = 0; x < size.Width; x++)
                {
                    result[y, x] = values[y * size.Width + x];
                }
            }
            return result;
        }
    }
}

namespace Selmetra.Thermography.SmartView.Components
{
    public static partial class ImageLoader
    {
        public static IsiImage LoadImage(string filename)
        {
            return LoadImage(filename, null, false);
        }
    }
}
