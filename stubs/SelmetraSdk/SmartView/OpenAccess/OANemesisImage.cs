// Stand-in for the maker's SmartView SDK (not served): an open image with its parts. Every value
// is the one it was given (nothing is decoded from a file); readings are formatted from them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.Interfaces.CameraTypes;

namespace Selmetra.Thermography.SmartView.OpenAccessPlugIn
{
    public partial class OANemesisImage : IImageInfo, IFusion, IHistogram, IMarkers, IAnnotationsContainer,
        IAudioAnnotationContainer, ICapabilities, IIsiImageFile, IReferenceImagesContainer, CameraType_Interface
    {
        public string Comments { get; set; }
        public string Model { get; set; }
        public DateTime ImageTime { get; set; }
        public string Severity { get; set; }
        public string CameraSerialNum { get; set; }
        public string LensDescription { get; set; }
        public string LensSerialNum { get; set; }
        public Version DspVersion { get; set; }
        public Version OcaVersion { get; set; }
        public double? Emissivity { get; set; }
        public double? Transmission { get; set; }
        public Size DisplayableIRSize { get; set; }
        public Temperature AverageTemp { get; set; }
        public Temperature BackgroundTemp { get; set; }
        /// <summary>Air temperature in Celsius.</summary>
        public double AirTemperature { get; set; }
        public double Dewpoint { get; set; }
        public double? DistanceMillimeters { get; set; }
        public double? RelativeHumidity { get; set; }
        public string GpsReading { get; set; }
        public double? CompassBearing { get; set; }
        public List<string> AssetTags { get; } = new List<string>();
        public IsiImage.TemperatureAlarm ColorAlarm { get; set; }
        public bool SupportsFusion { get; set; }
        public bool AreAudioAnnotationsSupported { get; set; }
        public int DurationMs { get; set; }
        public CameraType_enum CameraType { get; set; }

        public IRadiometricPalette Palette { get; set; }
        public BinCountMode BinCountMode { get; set; }
        public int BinCount { get; set; }
        public XAxisRangeMode XAxisRangeMode { get; set; }
        public TemperatureRange CalRange { get; set; }
        public TemperatureRange DisplayRange { get; set; }
        public TemperatureRange TempRange { get; set; }
        public TemperatureRange XAxisRange { get; set; }
        /// <summary>The pixel temperatures (Celsius) of each frame.</summary>
        public List<double[]> FrameTemperatures { get; } = new List<double[]>();

        public List<Marker> Markers { get; } = new List<Marker>();
        public Marker DeltaTRefMarker { get; set; }
        public Annotations Annotations { get; } = new Annotations();
        public List<IReferenceImage> InfraredReferenceImages { get; } = new List<IReferenceImage>();
        public List<IReferenceImage> VisibleReferenceImages { get; } = new List<IReferenceImage>();

        private static string Symbol(TemperatureUnit unit)
        {
            return unit == TemperatureUnit.Fahrenheit ? "°F" : unit == TemperatureUnit.Kelvin ? "K" : "°C";
        }

        public string GetAssetTagString(int index)
        {
            return index < AssetTags.Count ? AssetTags[index] : null;
        }

        public string GetFormattedCalRange(TemperatureUnit unit) => CalRange?.Format(unit);

        public string GetFormattedTempRange(TemperatureUnit unit) => TempRange?.Format(unit);

        public string GetFormattedBackgroundTemp(TemperatureUnit unit)
        {
            return BackgroundTemp.GetAs(unit).ToString("N1") + " " + Symbol(unit);
        }

        public double GetAirTemperature() => AirTemperature;

        public double GetDewpoint() => Dewpoint;

        public bool GetDistanceMeasurementValid(int frameIndex) => DistanceMillimeters.HasValue;

        /// <summary>Millimetres in the metric system, inches in the imperial one.</summary>
        public string GetDistanceMeasurementInMillimetersString(int frameIndex, MeasurementUnitSystem? units)
        {
            return units == MeasurementUnitSystem.Imperial
                ? (DistanceMillimeters.Value / 25.4).ToString("N1") + " in"
                : DistanceMillimeters.Value.ToString("N0") + " mm";
        }

        /// <summary>Throws when the image holds no humidity reading.</summary>
        public string GetRelativeHumidityString() => RelativeHumidity.Value.ToString("N0") + " %";

        public bool GetGPSReadingValid(int frameIndex) => GpsReading != null;

        public string GetGPSReading(int frameIndex) => GpsReading;

        public string GetGPSReadingString(int frameIndex) => GpsReading ?? string.Empty;

        public bool GetCompassReadingValid(int frameIndex) => CompassBearing.HasValue;

        public double GetCompassBearing(int frameIndex) => CompassBearing ?? 0.0;

        public string GetCompassBearingString(int frameIndex) => GetCompassBearing(frameIndex).ToString("N0") + "°";

        public double[] GetValues(int frameIndex, TemperatureUnit unit)
        {
            return FrameTemperatures[frameIndex].Select(c => TemperatureMath.ConvertTemperatureUnits(c, TemperatureUnit.Celsius, unit)).ToArray();
        }

        public string DefaultAudioAnnotationExportFileName => Path.GetFileNameWithoutExtension(FileName) + ".wav";

        /// <summary>No image file is written by this stand-in; the request is logged.</summary>
        public void SaveFile(IDebuggingLogger log, bool showProgressBar)
        {
            log?.Log("SaveFile " + FileName);
        }

        public void AddIR(IReferenceImage referenceImage) => InfraredReferenceImages.Add(referenceImage);

        public void AddVisible(IReferenceImage referenceImage) => VisibleReferenceImages.Add(referenceImage);

        public void RemoveIR(IReferenceImage referenceImage) => InfraredReferenceImages.Remove(referenceImage);

        public void RemoveVisible(IReferenceImage referenceImage) => VisibleReferenceImages.Remove(referenceImage);
    }
}

namespace Selmetra.Thermography.SmartView.Interfaces.CameraTypes
{
    public enum CameraType_enum
    {
        CAMERA_TYPE_UNKNOWN = 0,
        CAMERA_TYPE_TI279_FC,
        ePKM2400Micro
    }

    public partial interface CameraType_Interface
    {
        CameraType_enum CameraType { get; }
    }
}
