// Stand-in for the maker's thermal-image SDK (not served): the image, movie, palette and temperature
// parts the thermal-imaging plug-in (024) reads and sets. They carry the values they were given;
// pictures are drawn from the pictures the image holds, nothing is decoded.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;

namespace Selmetra.Thermography.IRAccess
{
    public enum FILE_TYPE
    {
        UNKNOWN = 0,
        IS2,
        IS3,
        FILE_TYPE_UNKNOWN = UNKNOWN,
        FILETYPE_MOVIE,
        FILE_TYPE_IF_NORMAL,
        FILE_TYPE_IF_FORWARD
    }

    /// <summary>Loads an image file; what it gives back is the object the image loader made of it.</summary>
    public partial class IRFileExObject
    {
        public IRLoadable Load(string fileName, object log, bool importIfRequired)
        {
            return ImageLoader.LoadImage(fileName, log, importIfRequired)?.LoadableObject;
        }
    }

    public partial class IRColorAlarmSettings_StandIn
    {
        public ColorAlarmRangeSelection AlarmRange { get; set; }
    }

    public partial class IRImageRenderingInfo
    {
        public IRPalette Palette { get; set; } = new IRPalette_StandIn();
    }

    /// <summary>An image's rendering settings are its own, so an image is its rendering info.</summary>
    public abstract partial class IRImageBase_StandIn : IRImageRenderingInfo
    {
        public Bitmap GetFusedBitmap(int width, int height, int blendingLevel, bool pipMode, PixelFormat pixelFormat,
            InterpolationMode irInterpolation, InterpolationMode visibleInterpolation)
        {
            return GetFusedBitmap(width, height, blendingLevel, pipMode, 0, null, pixelFormat, irInterpolation, visibleInterpolation, 0f);
        }
    }

    public partial class IRImg_StandIn
    {
        /// <summary>Where the infrared area lies on the infrared bitmap: the sensor's field of view, else the whole bitmap.</summary>
        public Rectangle IRAreaLocationOnIRBitmap => IRSensorFOV.SensorLocation.IsEmpty ? new Rectangle(Point.Empty, IRBitmapSize) : IRSensorFOV.SensorLocation;
    }

    public partial class IRCameraInfo_StandIn
    {
        public Size IRSensorSize { get; set; }
    }

    public partial class IRPalette_StandIn
    {
        /// <summary>The palette bar as a grey ramp from low (black) to high (white), of the given size.</summary>
        public Image GetPaletteBarBitmap(BITMAP_OBJECT_TYPE type, bool vertical, Color background, Color foreground, int width, int height)
        {
            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            using (var g = Graphics.FromImage(bitmap))
            using (var brush = new LinearGradientBrush(new Rectangle(Point.Empty, bitmap.Size), Color.White, Color.Black,
                vertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal))
            {
                g.FillRectangle(brush, new Rectangle(Point.Empty, bitmap.Size));
            }
            return bitmap;
        }
    }

    public partial class IRMarker_StandIn
    {
        public Rectangle LocationOnIRImageBitmap { get; set; }

        public Rectangle GetLocationOnIRImageBitmap()
        {
            return LocationOnIRImageBitmap;
        }
    }

    public partial interface IRMovieObject
    {
        bool ExportIS2(int frameIndex, Bitmap frame, string fileName, bool showProgress);
    }

    public partial interface IImageFrame
    {
        Point ImageLocationWithinAVI { get; }
    }

    public partial class ImageFrame
    {
        public Point ImageLocationWithinAVI { get; set; }
    }

    public partial class Temperature
    {
        public void SetAs(TemperatureUnit unit, double value)
        {
            Celsius = TemperatureMath.ConvertTemperatureUnits(value, unit, TemperatureUnit.Celsius);
        }

        public string ToString(TemperatureUnit unit, TemperatureRange accurateRange, TemperatureRange approximateRange)
        {
            return ToString(unit, accurateRange, approximateRange, true);
        }
    }

    public partial class TemperatureRange
    {
        public TemperatureRange(TemperatureRange other)
            : this(new Temperature(other.Min.Celsius), new Temperature(other.Max.Celsius))
        {
        }

        public TemperatureRange(TemperatureUnit unit, double min, double max)
            : this(new Temperature(unit, min), new Temperature(unit, max))
        {
        }

        /// <summary>Clips this range to the other one.</summary>
        public void Constrain(TemperatureRange other)
        {
            if (other?.Min == null || other.Max == null)
            {
                return;
            }
            Min.Celsius = Math.Min(Math.Max(Min.Celsius, other.Min.Celsius), other.Max.Celsius);
            Max.Celsius = Math.Max(Math.Min(Max.Celsius, other.Max.Celsius), other.Min.Celsius);
        }

        public void SetMinMaxValues(TemperatureUnit unit, double min, double max)
        {
            Min.SetAs(unit, min);
            Max.SetAs(unit, max);
        }
    }

    public partial class SensorTemperaturePoint
    {
        public SensorTemperaturePoint()
        {
        }

        public SensorTemperaturePoint(int x, int y, Temperature temperatureValue, Color pixelColor)
        {
            X = x;
            Y = y;
            TemperatureValue = temperatureValue;
            PixelColor = pixelColor;
        }

        public Color PixelColor { get; set; }
    }

    public partial class ZipFileLoader
    {
        public ZipFileLoader()
        {
        }

        public ZipFileLoader(object log)
        {
        }

        /// <summary>Reads the zipped image file into its dictionary of entries.</summary>
        public Dictionary<string, object> Deserialize(string fileName, object log, bool showProgress)
        {
            using (var archive = ZipFile.OpenRead(fileName))
            {
                return Deserialize(archive, log, showProgress);
            }
        }

        /// <summary>Takes a camera's IRB frame file into an image dictionary holding it as is.</summary>
        public static Dictionary<string, object> ImportIRBFile_static(string irbFileName, ref string destinationFileName)
        {
            return new Dictionary<string, object> { { GetKeyFor("IRB"), File.ReadAllBytes(irbFileName) } };
        }
    }
}

namespace Selmetra.Thermography.IRAccess.OAImageImplementation
{
    public partial class DictionaryBufferHelpers
    {
        /// <summary>Whether the image holds a super-resolution data set for the frame.</summary>
        public static bool SuperResDatasetForSingleFrameExists_Gemini(int frameIndex, Dictionary<string, object> sourceData)
        {
            return GetRecord<object>(sourceData, "SuperResolution") != null;
        }
    }
}

namespace Selmetra.Thermography.IRAccess.Streaming
{
    public partial class GEVDiscoveryInfo
    {
        public string DeviceVersion { get; set; }
    }

    public partial class GEVCamera
    {
        /// <summary>The camera's address on the network.</summary>
        public string Location => Device?.DiscoveryInfo?.DeviceIP;
    }
}
