/*
 * Declares the members that the image layer reads and writes through the data interfaces. Each is
 * a partial interface, and the compiler merges it with the other declarations of the same name,
 * which supply the base interfaces and the remaining members. Methods return plain values,
 * strings, Drawing types, enums or raw pointers. Several setters return a byte, int or float
 * instead of void. Bool parameters marked MarshalAs(UnmanagedType.U1) are marshalled as one byte
 * when the call crosses into native code.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRData
{
    // The members the image layer reads through the data interfaces; the data segments implement them.
    internal partial interface IControlImageDataRGB565
    {
        ushort GetHeight();
        ushort GetWidth();
    }

    internal partial interface IControlImageFlexCam
    {
        byte GetAlphaLevel();
        ushort GetHeight();
        IRLENS_TYPE GetIRLensType();
        bool GetPIPMode();
        ushort GetWidth();
        /// <summary>
        /// The pipMode argument chooses which stored offset pair a call addresses, so reading the
        /// offsets for the current mode needs GetPIPMode first.
        /// </summary>
        short GetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode);
        short GetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode);
        byte SetAlphaLevel(byte alphaLevel);
        void SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode);
        void SetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short xParallax);
        void SetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short yParallax);
    }

    internal partial interface IIRCameraInfo3
    {
        /// <summary>
        /// IIRCameraInfo3 derives from IIRCameraInfo2 and repeats nine of its signatures unchanged;
        /// one public method in an implementing class satisfies both declarations.
        /// </summary>
        long GetCalibrationDateInWindowsFormat();
        uint GetDSPVersion();
        ulong GetEncodedCalibrationDate64();
        ulong GetEncodedSerialNumber64();
        string GetIRLensDescription();
        string GetIRLensModelSerialNumber();
        ushort GetIRSensorHeight();
        ushort GetIRSensorWidth();
        long GetImageTimestampInWindowsFormat();
        ushort GetModelIRSensorHeight();
        ushort GetModelIRSensorWidth();
        string GetModelName();
        uint GetOCAVersion();
        uint GetTIDeviceModelID();
        string GetTIDeviceSerialNumberString();
        ushort GetVLSensorHeight();
        ushort GetVLSensorWidth();
    }

    internal partial interface IIRImageInfoBase
    {
        int GetColdpointPixelIndex();
        int GetHotpointPixelIndex();
    }

    internal partial interface IIRImageInfoV1
    {
        ADDON_IRLENS_TYPE GetAddOnIRLensType();
        byte GetAlphaLevel();
        Rectangle GetCenterBoxRectangle();
        string GetIRLensDescription();
        string GetIRLensSerialNumber();
        IRLENS_TYPE GetIRLensType();
        long GetImageTimestampInWindowsFormat();
        bool GetPIPMode();
        bool GetPIPModeFlag();
        float GetTransmissionCorrectionCoefficient();
        bool IsPIPModeRequired();
        bool IsPIPModeSupported();
        byte SetAlphaLevel(byte alphaLevel);
        void SetCenterBoxAverageTemperature(float value);
        /// <summary>
        /// SetPIPMode returns int here and in IIRSimpleImageInfo, but void in IControlImageFlexCam,
        /// so check which interface a call goes through before using its result.
        /// </summary>
        int SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode);
        void SetShowColdpoint([MarshalAs(UnmanagedType.U1)] bool showCold);
        void SetShowHotpoint([MarshalAs(UnmanagedType.U1)] bool showHot);
        int SetTransmissionCorrectionCoefficient(float transmissionCoeff);
    }

    internal partial interface IIRSensorData
    {
        /// <summary>
        /// The frame data comes back as a raw pointer, so callers need an unsafe context; the
        /// method also takes an int err by reference.
        /// </summary>
        ushort GetIRDataHeight();
        ushort GetIRDataWidth();
        unsafe short* GetIRSensorDataPtrDirect(int frameIndex, ref int err);
    }

    internal partial interface IIRSensorData2
    {
        float GetBgTempC();
        float GetEmissivity();
        /// <summary>
        /// Int16 and UInt16 are the same types as short and ushort, so these repeats of
        /// IIRSensorData's signatures are met by the same implementing methods.
        /// </summary>
        UInt16 GetIRDataHeight();
        UInt16 GetIRDataWidth();
        unsafe Int16* GetIRSensorDataPtrDirect(Int32 frameIndex, ref Int32 err);
        float GetTransmissionCorrectionCoefficient();
        /// <summary>
        /// These setters return float, unlike the int-returning SetEmissivity and SetBgTempC of
        /// IIRImageInfoBase.
        /// </summary>
        float SetBgTempC(float value);
        float SetEmissivity(float value);
        float SetTransmissionCorrectionCoefficient(float value);
    }

    internal partial interface IIRSimpleImageInfo
    {
        /// <summary>
        /// IIRSimpleImageInfo derives from IIRImageInfoV1 and repeats several of its members with
        /// identical signatures; one implementation serves both.
        /// </summary>
        byte GetAlphaLevel();
        ushort GetIRSensorHeight();
        ushort GetIRSensorWidth();
        long GetImageTimestampInWindowsFormat();
        bool GetPIPMode();
        short GetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode);
        short GetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode);
        byte SetAlphaLevel(byte alphaLevel);
        int SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode);
        void SetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short xParallax);
        void SetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short yParallax);
    }

    internal partial interface IIRTemperatureData
    {
        /// <summary>
        /// The energy and temperature conversions take emissivity, background temperature and
        /// transmission coefficient as explicit arguments; Recalculate writes into a separate
        /// destination.
        /// </summary>
        float EnergyFromTempC(int frameIndex, float tempC_Target, float em_Orig, float bgTempC_Orig, float transmissionCoeff_Orig);
        float GetBgTempC();
        float GetEmissivity();
        ushort GetIRDataHeight();
        ushort GetIRDataWidth();
        /// <summary>
        /// Temperature frames are float pointers, where IIRSensorData frames are short pointers.
        /// </summary>
        unsafe float* GetIRSensorDataPtrDirect(int frameIndex, ref int err);
        int GetMovieTimeOffsetInMilliseconds(int frameIndex);
        float GetTransmissionCorrectionCoefficient();
        bool Recalculate(int frameIndex, IIRTemperatureData destination, float emissivity_new, float bgTempC_new, float transmissionFactor_new);
        float SetBgTempC(float value);
        float SetEmissivity(float value);
        float SetTransmissionCorrectionCoefficient(float value);
        float TempCFromEnergy(int frameIndex, float energy_Target, float em, float bgTempC, float transmissionCoeff);
    }

    internal partial interface INemesisCalDataExtension
    {
        uint GetMaxDistinctPaletteColors();
        float GetMinAutoSpanForLinearPaletteMode(IR_PALETTE irPalette);
    }

    internal partial interface IPaletteDataContainer
    {
        /// <summary>
        /// One container hands out both records that IIRPaletteDataHelpers and
        /// ITempAlarmDataHelpers work on.
        /// </summary>
        IIRPaletteData GetPaletteData();
        ITempAlarmData GetTempAlarmData();
    }

    internal partial interface IThumbnailImageData
    {
        /// <summary>
        /// The thumbnail is read and written as a Bitmap here; the other declaration of
        /// IThumbnailImageData adds a raw-pointer setter.
        /// </summary>
        Bitmap GetThumbnailImage();
        int SetThumbnailImage(Bitmap bmp);
    }
}
