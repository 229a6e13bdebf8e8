using System.Drawing;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRData
{
    // The members the image and movie objects read through the data interfaces.
    internal partial interface IIRCameraInfo2
    {
        long GetCalibrationDateInWindowsFormat();
        uint GetDSPVersion();
        ulong GetEncodedCalibrationDate64();
        ulong GetEncodedSerialNumber64();
        string GetIRLensDescription();
        string GetIRLensModelSerialNumber();
        long GetImageTimestampInWindowsFormat();
        string GetModelName();
        uint GetOCAVersion();
    }

    internal partial interface IIRImageInfo
    {
        IIRPaletteData GetPaletteData();
        ITempIsothermData GetIsothermData();
        IIRRectMarkerSetup GetCenterBox();
        IIRPointMarkerSetup GetCenterPoint();
        IIRPointMarkerSetup GetHotPoint();
        IIRPointMarkerSetup GetColdPoint();
        int GetPointMarkersCount();
        IIRMarkerSetup GetPointMarker(int markerIdx, ref int err);
        IIRMarkerSetup CreatePointMarker(string markerName, ref int err);
        int DeletePointMarker(int markerIdx);
        int GetRectMarkersCount();
        IIRMarkerSetup GetRectMarker(int markerIdx, ref int err);
        IIRMarkerSetup CreateRectMarker(string markerName, ref int err);
        int DeleteRectMarker(int markerIdx);
        int GetLineMarkersCount();
        IIRMarkerSetup GetLineMarker(int markerIdx, ref int err);
        IIRMarkerSetup CreateLineMarker(string markerName, ref int err);
        int DeleteLineMarker(int markerIdx);
        int GetEllipseMarkersCount();
        IIRMarkerSetup GetEllipseMarker(int markerIdx, ref int err);
        IIRMarkerSetup CreateEllipseMarker(string markerName, ref int err);
        int DeleteEllipseMarker(int markerIdx);
        int GetPolygonMarkersCount();
        IIRMarkerSetup GetPolygonMarker(int markerIdx, ref int err);
        IIRMarkerSetup CreatePolygonMarker(string markerName, ref int err);
        int DeletePolygonMarker(int markerIdx);
        int DeleteAllMarkers(int markerTypeSelector);
        int DeleteMarker(IIRMarkerSetup marker);
    }

    /// <summary>The fixed header of the upgraded-features block: flags, isotherm colour and transmission coefficient at fixed offsets.</summary>
    internal partial interface IUpgradedFeaturesData
    {
        unsafe void* GetDataHeader();
    }

    /// <summary>A movie's visible-light video: its size, picture-in-picture area and encoded frames.</summary>
    internal partial interface IVideoData
    {
        ushort ReadDataWidthField();
        ushort ReadDataHeightField();
        Size GetPIPAreaSize(Size irSensorSize);
        float GetVLAreaSizeToIRAreaSizeRatioInPIPMode();
        bool IsPIPModeSupported();
        bool IsPIPModeRequired();
        uint ReadEncodedVideoFrameMapFlags();
        byte[] GetMovieBlob(ref Size nativeMovieDimensions);
    }

    /// <summary>Which video frame belongs to which infrared frame.</summary>
    internal partial interface IVideoIRFrameData
    {
        FrameMapEntry[] GetFrameMap([MarshalAs(UnmanagedType.U1)] bool hasIndexedFrameMapFlags);
    }

    internal partial interface ICalibratedMeasurementPoint
    {
        float GetValue(TemperatureUnit units);
        bool Recalculate(ICalibratedMeasurementPointBackup backup, float emissivity, float bgTempC);
    }

    internal partial interface ICalibratedMeasurementPointBackup
    {
        void InitializeNew(IS2Loader loader, float emissivity, float bgTempC);
    }
}

namespace Selmetra.Thermography.IRData
{
    internal partial interface IIRImageInfoV1
    {
        System.Drawing.Point GetCenterpoint(int irSensorSize);
    }
}

namespace Selmetra.Thermography.IRData
{
    /// <summary>
    /// The readings of wireless meters stored with an image: the meters (devices) and the
    /// measurement records, each with its frame, device and time offset.
    /// </summary>
    internal partial interface IFWCSData
    {
        int GetDeviceCount();
        int GetDeviceNumber(int index);
        string GetDeviceInfo(int index);
        string GetDeviceUserString(int index);
        int GetDeviceDisplaySaveMode(int index);
        int GetRecordCount();
        /// <summary>The records of one frame as meter data of their own.</summary>
        IFWCSData SelectReadings(int frameNumber, bool select);
        int GetRecordFrameIndex(int index);
        int GetRecordDeviceNumber(int index);
        long GetRecordOffset_ms(int index);
        string GetRecordMeasurement(int index);
    }
}

namespace Selmetra.Thermography.IRData
{
    /// <summary>A marker's items, handed out to the library's callers.</summary>
    internal partial interface IConfigDataContainerIRData : Selmetra.Thermography.IRAccess.IConfigDataContainer
    {
    }
}
