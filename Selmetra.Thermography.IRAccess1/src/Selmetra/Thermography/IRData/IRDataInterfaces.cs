/*
 * Declares the root of the data interfaces and how they inherit. IIRRelatedData has no members,
 * and every other interface here derives from it, either directly or through another interface:
 * marker shapes through IIRMarkerSetup, IIRSimpleImageInfo through IIRImageInfoV1 and
 * IIRImageInfoBase, IIRCameraInfo3 through IIRCameraInfo2, and IIRSensorData2 through
 * IIRSensorData. All are partial, so these base lists and members combine with the other
 * declarations of the same names, and many interfaces that are empty here get their members there.
 * The record interfaces expose raw Read and Write field accessors, which the static helpers in
 * IRDataHelpers.cs wrap with validation and colour conversion.
 */
using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRData
{
    /// <summary>What every data segment hands out: the data it holds, read through one of the interfaces below.</summary>
    internal partial interface IIRRelatedData
    {
    }

    internal partial interface ICameraAvailableIRData : IIRRelatedData
    {
        /// <summary>
        /// Effective size, pixel count, and the upper-left and lower-right corners of the usable
        /// area are separate getters.
        /// </summary>
        ushort GetEffectiveWidth();
        ushort GetEffectiveHeight();
        uint GetPixelCount();
        ushort GetUpperLeft_Y();
        ushort GetLowerRight_Y();
        ushort GetLowerRight_X();
        ushort GetUpperLeft_X();
    }

    internal partial interface IIRMarkerSetup : IIRRelatedData
    {
        /// <summary>
        /// The marker kind is returned as a raw Int32, not an enum.
        /// </summary>
        Int32 GetMarkerType();
    }

    internal partial interface IIRImageInfo : IIRRelatedData
    {
        /// <summary>
        /// IIRImageInfo repeats the image-wide members of IIRImageInfoBase but does not derive from
        /// it, so an object typed as one cannot be passed as the other unless its class implements
        /// both.
        /// </summary>
        float GetEmissivity();
        int SetEmissivity(float em);
        float GetBgTempC();
        int SetBgTempC(float temp);
        TemperatureUnit GetDisplayTemperatureUnits();
        int SetDisplayTemperatureUnits(TemperatureUnit tempUnits);
        bool GetShowRadiometricAnnotations();
        void SetShowRadiometricAnnotations(bool showFlag);
    }

    internal partial interface IGladiatorCenterbox : IIRRelatedData
    {
    }

    internal partial interface IConfigDataContainerIRData : IIRRelatedData
    {
    }

    internal partial interface IIRPaletteData : IIRRelatedData
    {
        /// <summary>
        /// Scheme and saturation choice are stored as raw ints; IIRPaletteDataHelpers casts them to
        /// their enums and checks them with Enum.IsDefined before writing.
        /// </summary>
        void WritePaletteSchemeField(int palScheme);
        float ReadPaletteRangeMinTempCField();
        void WritePaletteRangeMinTempCField(float rangeMinTempC);
        float ReadPaletteRangeMaxTempCField();
        void WritePaletteRangeMaxTempCField(float rangeMaxTempC);
        int ReadSaturationColorChoiceField();
        void WriteSaturationColorChoiceField(int saturationColorChoice);
        /// <summary>
        /// The custom saturation colours use 0x00BBGGRR layout; the helpers convert from ARGB or
        /// mask the top byte before writing.
        /// </summary>
        uint ReadCustomMinSaturationColorRGB32Field();
        void WriteCustomMinSaturationColorRGB32Field(uint rgbColorValue);
        uint ReadCustomMaxSaturationColorRGB32Field();
        void WriteCustomMaxSaturationColorRGB32Field(uint rgbColorValue);
        bool ReadUltraContrastModeField();
        void WriteUltraContrastModeField(bool UltraContrastMode);
        bool ReadUltraContrastModeSupported();
        /// <summary>
        /// Returns another IIRRelatedData record rather than a field value.
        /// </summary>
        IRomulusUltracontrastParameters GetUltracontrastParameters();
        uint ReadPaletteSizeField();
        /// <summary>
        /// Two minimum spans are stored; GetMinPaletteRangeSpanC reads the auto one only for the
        /// auto-temperatures auto-span mode.
        /// </summary>
        float ReadMinPaletteSpanCForManualScaleMode();
        float ReadMinPaletteSpanCForAutoScaleMode();
        bool ReadAutoScaleModeField();
        void WriteAutoScaleModeField(bool autoScaleMode);
        int ReadPaletteSchemeField();
    }

    internal partial interface ITempIsothermData : IIRRelatedData
    {
        /// <summary>
        /// GetTempIsothermColor reads this colour with the top byte masked off; writes use BGR
        /// layout.
        /// </summary>
        uint ReadTempIsothermCustomColor();
        void WriteTempIsothermCustomColor(uint colorValueRGB32);
        bool ReadTempIsothermEnabledField();
        void WriteTempIsothermEnabledField(bool enabled);
        float ReadTempIsothermRangeMinTempCField();
        void WriteTempIsothermRangeMinTempCField(float rangeMinTempC);
        float ReadTempIsothermRangeMaxTempCField();
        void WriteTempIsothermRangeMaxTempCField(float rangeMaxTempC);
        /// <summary>
        /// The colour choice is a raw int; the helper casts it to IsothermColorChoice on read and
        /// checks it with Enum.IsDefined on write.
        /// </summary>
        int ReadTempIsothermColorChoiceField();
        void WriteTempIsothermColorChoiceField(int isothermColorChoice);
    }

    internal partial interface ITempAlarmData : IIRRelatedData
    {
        void WriteTempAlarmRangeMinTempCField(float rangeMinTempC);
        bool ReadTempAlarmRangeMaxEnabledField();
        void WriteTempAlarmRangeMaxEnabledField(bool maxRangeEnabled);
        float ReadTempAlarmRangeMaxTempCField();
        void WriteTempAlarmRangeMaxTempCField(float rangeMaxTempC);
        bool ReadIsothermModeField();
        void WriteIsothermModeField(bool isothermModeFlag);
        /// <summary>
        /// This colour uses BGR layout; ITempAlarmDataHelpers masks it on read and converts it from
        /// ARGB on write.
        /// </summary>
        uint ReadIsothermModeColorRGB32();
        void WriteIsothermModeColorRGB32(uint isothermModeColorRGB32);
        bool ReadTempAlarmEnabledField();
        void WriteTempAlarmEnabledField(bool enabled);
        bool ReadTempAlarmRangeInvertedField();
        void WriteTempAlarmRangeInvertedField(bool invertedRange);
        bool ReadTempAlarmRangeMinEnabledField();
        void WriteTempAlarmRangeMinEnabledField(bool minRangeEnabled);
        float ReadTempAlarmRangeMinTempCField();
    }

    internal partial interface IVideoIRFrameData : IIRRelatedData
    {
    }

    internal partial interface IVideoData : IIRRelatedData
    {
    }

    internal partial interface IFWCSData : IIRRelatedData
    {
    }

    internal partial interface IIRTemperatureData : IIRRelatedData
    {
    }

    internal partial interface IIRPointMarkerSetup : IIRMarkerSetup
    {
    }

    internal partial interface IThumbnailImageData : IIRRelatedData
    {
    }

    internal partial interface IIRImageInfoV1 : IIRImageInfoBase
    {
    }

    internal partial interface IVLData : IIRRelatedData
    {
        int ReadVLDataWidthField();
        int ReadVLDataHeightField();
        int ReadPIPModeAreaWidthField();
        int ReadPIPModeAreaHeightField();
        /// <summary>
        /// The pipMode argument selects which of the two stored offset pairs a call reads or
        /// writes, like the parallax accessors of the image-layer interfaces.
        /// </summary>
        int ReadXParallaxOffsetField(bool pipMode);
        int ReadYParallaxOffsetField(bool pipMode);
        void WriteXParallaxOffsetField(bool pipMode, int offset);
        void WriteYParallaxOffsetField(bool pipMode, int offset);
        /// <summary>Bit 0: PIP mode supported, bit 1: PIP mode required, bit 2: full-screen stretch required.</summary>
        int ReadVLDataFlagsField();
        /// <summary>
        /// GetFOV takes the maximum size and the offsets as arguments, so the caller supplies them,
        /// for example from these fields and the parallax readers above.
        /// </summary>
        int ReadMaxFOVRectWidthField();
        int ReadMaxFOVRectHeightField();
        /// <summary>The part of the visible image the infrared image covers, moved by the parallax offsets; 0 or an error code.</summary>
        int GetFOV(bool pipMode, int fovOffsetX, int fovOffsetY, int maxFOVRectWidth, int maxFOVRectHeight, ref Rectangle fovRect);
    }

    internal partial interface IRomulusUltracontrastParameters : IIRRelatedData
    {
    }

    internal partial interface IIRSensorData : IIRRelatedData
    {
    }

    internal partial interface IIRRectMarkerSetup : IIRMarkerSetup
    {
        /// <summary>
        /// GetRectLocation is declared here and SetRectLocation in the other IIRRectMarkerSetup
        /// declaration; together they form the full accessor pair.
        /// </summary>
        System.Drawing.Rectangle GetRectLocation();
    }

    internal partial interface IVideoIRFrameIndexDataInfo : IIRRelatedData
    {
    }

    internal partial interface IStringProperty : IIRRelatedData
    {
        /// <summary>
        /// The name and value setters return an int status, while the getters return the string
        /// directly.
        /// </summary>
        string GetPropertyName();
        int SetPropertyName(string propName);
        string GetPropertyValue();
        int SetPropertyValue(string propValue);
    }

    internal partial interface IPaletteDataContainer : IIRRelatedData
    {
    }

    internal partial interface IIRSimpleImageInfo : IIRImageInfoV1
    {
    }

    internal partial interface IIRSensorData2 : IIRSensorData
    {
    }

    internal partial interface IIRPolygonMarkerSetup : IIRMarkerSetup
    {
    }

    internal partial interface IIRPaletteScaleSetup : IIRRelatedData
    {
    }

    internal partial interface IIRLineMarkerSetup : IIRMarkerSetup
    {
    }

    internal partial interface IIRIsothermScaleSetup : IIRRelatedData
    {
    }

    internal partial interface IIRImageCoefficientsGladiator : IIRRelatedData
    {
    }

    internal partial interface IIRImageCoefficientsFlexCam : IIRRelatedData
    {
    }

    internal partial interface IIREllipseMarkerSetup : IIRMarkerSetup
    {
    }

    internal partial interface IIRColorAlarmScaleSetup : IIRRelatedData
    {
    }

    internal partial interface IIRCameraInfo3 : IIRCameraInfo2
    {
    }

    internal partial interface IIRCameraInfo2 : IIRRelatedData
    {
    }

    internal partial interface IControlImageFlexCam : IIRRelatedData
    {
    }

    internal partial interface IControlImageDataRGB565 : IIRRelatedData
    {
    }

    internal partial interface INemesisCalDataExtension : IIRRelatedData
    {
    }

    internal partial interface IIRImageInfoBase : IIRRelatedData
    {
        /// <summary>
        /// IIRImageInfoV1 and IIRSimpleImageInfo inherit these image-wide emissivity, background
        /// and display settings through this interface.
        /// </summary>
        float GetEmissivity();
        int SetEmissivity(float em);
        float GetBgTempC();
        int SetBgTempC(float bgTempC);
        TemperatureUnit GetDisplayTemperatureUnits();
        int SetDisplayTemperatureUnits(TemperatureUnit tempUnits);
        bool GetShowRadiometricAnnotations();
        void SetShowRadiometricAnnotations(bool show);
    }

    internal partial interface IIRMarkersData : IIRRelatedData
    {
    }

}
