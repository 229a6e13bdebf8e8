// Stand-in for the maker's SmartView SDK (not served): the image-part contracts an open image
// offers (info, fusion, histogram, markers, annotations, audio, capabilities, file, reference
// images). The values are those the image was given; no file is decoded.
using System;
using System.Collections.Generic;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial class IsiImage
    {
        public ImageTypes ImageType { get; set; }

        public int MovieFrameIndex { get; set; }

        /// <summary>The IRAccess object the image was loaded from, when there is one.</summary>
        public IRLoadable LoadableObject { get; set; }

        /// <summary>An image's colour alarm setting.</summary>
        public partial class TemperatureAlarm
        {
            public ColorAlarmMode AlarmMode { get; set; }
            public ColorAlarmRangeSelection AlarmRange { get; set; }
        }
    }

    public static partial class ImageLoader
    {
        public static void UnloadImage(IsiImage image)
        {
            UnloadImage(image.FileName);
        }
    }

    public partial interface IImageInfo
    {
        string Comments { get; set; }
        string Model { get; }
        DateTime ImageTime { get; }
        string Severity { get; }
        string CameraSerialNum { get; }
        string LensDescription { get; }
        string LensSerialNum { get; }
        Version DspVersion { get; }
        Version OcaVersion { get; }
        double? Emissivity { get; }
        double? Transmission { get; }
        Size DisplayableIRSize { get; }
        Temperature AverageTemp { get; }
        string GetAssetTagString(int index);
        string GetFormattedCalRange(TemperatureUnit unit);
        string GetFormattedTempRange(TemperatureUnit unit);
        string GetFormattedBackgroundTemp(TemperatureUnit unit);
        double GetAirTemperature();
        bool GetDistanceMeasurementValid(int frameIndex);
        string GetDistanceMeasurementInMillimetersString(int frameIndex, MeasurementUnitSystem? units);
        string GetRelativeHumidityString();
        bool GetGPSReadingValid(int frameIndex);
        string GetGPSReading(int frameIndex);
        string GetGPSReadingString(int frameIndex);
        bool GetCompassReadingValid(int frameIndex);
        double GetCompassBearing(int frameIndex);
        string GetCompassBearingString(int frameIndex);
    }

    public partial interface IFusion
    {
        bool SupportsFusion { get; }
    }

    public enum BinCountMode
    {
        AUTO,
        MANUAL
    }

    public enum XAxisRangeMode
    {
        AUTO,
        CAL,
        DISPLAY,
        IMAGE
    }

    public partial interface IRadiometricPalette
    {
        string Name { get; }
    }

    public partial interface IHistogram
    {
        IRadiometricPalette Palette { get; }
        BinCountMode BinCountMode { get; set; }
        int BinCount { get; set; }
        XAxisRangeMode XAxisRangeMode { get; set; }
        TemperatureRange CalRange { get; }
        TemperatureRange DisplayRange { get; }
        TemperatureRange TempRange { get; }
        TemperatureRange XAxisRange { get; set; }
        double[] GetValues(int frameIndex, TemperatureUnit unit);
    }

    public partial interface IMarkers
    {
        List<Marker> Markers { get; }
        Marker DeltaTRefMarker { get; set; }
    }

    public partial class Annotations
    {
        public List<string> TextAnnotations { get; } = new List<string>();
    }

    public partial interface IAnnotationsContainer
    {
        Annotations Annotations { get; }
    }

    public partial interface IAudioAnnotationContainer
    {
        int DurationMs { get; }
        string DefaultAudioAnnotationExportFileName { get; }
    }

    public partial interface ICapabilities
    {
        bool AreAudioAnnotationsSupported { get; }
    }

    public partial interface IIsiImageFile
    {
        string FileName { get; }
        void SaveFile(IDebuggingLogger log, bool showProgressBar);
    }

    public partial interface IReferenceImage
    {
        Image Image { get; }
    }

    public partial interface IReferenceImagesContainer
    {
        List<IReferenceImage> InfraredReferenceImages { get; }
        List<IReferenceImage> VisibleReferenceImages { get; }
        void AddIR(IReferenceImage referenceImage);
        void AddVisible(IReferenceImage referenceImage);
        void RemoveIR(IReferenceImage referenceImage);
        void RemoveVisible(IReferenceImage referenceImage);
    }

}
