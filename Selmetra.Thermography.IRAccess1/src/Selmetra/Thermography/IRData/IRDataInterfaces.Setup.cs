/*
 * Adds the setup members that the marker and scale objects call: the marker properties shared by
 * every shape, the location accessors of each shape, and the palette, isotherm and colour-alarm
 * scale controls. The scale members take the same arguments as the static helpers in
 * IRDataHelpers.cs, except for the record, which is the implementing object itself.
 */
using System.Drawing;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRData
{
    // The setup members the image, movie, marker and palette objects call, as the segments and
    // scale proxies that hand these interfaces out implement them.
    internal partial interface IIRMarkerSetup
    {
        /// <summary>
        /// Emissivity and background temperature are set per marker here, in addition to the
        /// image-wide values of IIRImageInfoBase.
        /// </summary>
        bool IsInitialized();
        IConfigDataContainerIRData GetConfigData();
        float GetEmissivity();
        int SetEmissivity(float em);
        float GetBgTempC();
        int SetBgTempC(float bgTempC);
        bool GetVisible();
        void SetVisible(bool visible);
        string GetLabel();
        int SetLabel(string label);
    }

    internal partial interface IIRPointMarkerSetup
    {
        Point GetPointLocation();
        void SetPointLocation(Point pt);
    }

    internal partial interface IIRRectMarkerSetup
    {
        void SetRectLocation(Rectangle rc);
    }

    internal partial interface IIREllipseMarkerSetup
    {
        Rectangle GetEllipseLocation();
        void SetEllipseLocation(Rectangle rc);
    }

    internal partial interface IIRLineMarkerSetup
    {
        Point GetStartLocation();
        void SetStartLocation(Point start);
        Point GetEndLocation();
        void SetEndLocation(Point end);
    }

    internal partial interface IIRPolygonMarkerSetup
    {
        /// <summary>
        /// GetPointList takes a clone flag; SetPointList takes the point count apart from the
        /// array, plus a sensorLocation flag.
        /// </summary>
        Point[] GetPointList(bool clone);
        int SetPointList(Point[] points, ushort numPoints, bool sensorLocation);
    }

    internal partial interface IIRPaletteScaleSetup
    {
        IIRPaletteData GetIRPaletteData();
        /// <summary>
        /// SetAutoScaleMode returns void, while the scheme and range setters return int, as the
        /// matching IIRPaletteDataHelpers methods do.
        /// </summary>
        void SetAutoScaleMode(bool autoScaleModeFlag);
        IR_PALETTE GetPaletteScheme();
        int SetPaletteScheme(IR_PALETTE scheme);
        float GetScaleMin();
        int SetScaleMin(float scaleMin);
        float GetScaleMax();
        int SetScaleMax(float scaleMax);
        PaletteSaturationColorChoice GetSaturationColorChoice();
        uint GetMinSaturationColor(bool argbFormat);
        uint GetMaxSaturationColor(bool argbFormat);
        uint GetStdMinSaturationColor(bool argbFormat);
        uint GetStdMaxSaturationColor(bool argbFormat);
        /// <summary>
        /// The parameters match IIRPaletteDataHelpers.SetSaturationColors one for one, minus the
        /// record.
        /// </summary>
        int SetSaturationColors(PaletteSaturationColorChoice pscc, uint minSatColor, uint maxSatColor, bool setMin, bool setMax, bool argbFormat);
    }

    internal partial interface IIRIsothermScaleSetup
    {
        bool IsEnabled();
        void Enable(bool enable);
        float GetScaleMin();
        int SetScaleMin(float scaleMin);
        float GetScaleMax();
        int SetScaleMax(float scaleMax);
        IsothermColorChoice GetColorChoice();
        uint GetColor(bool argbFormat);
        /// <summary>
        /// The parameters match ITempIsothermDataHelpers.SetTempIsothermColorChoice, minus the
        /// record.
        /// </summary>
        int SetColorChoice(IsothermColorChoice icc, uint colorValue, bool argbFormat);
    }

    internal partial interface IIRColorAlarmScaleSetup
    {
        bool IsEnabled();
        void Enable(bool enable);
        bool GetInsideRange();
        void SetInsideRange(bool insideRange);
        bool IsScaleMinEnabled();
        void EnableScaleMin(bool enable);
        float GetScaleMin();
        int SetScaleMin(float scaleMin);
        bool IsScaleMaxEnabled();
        void EnableScaleMax(bool enable);
        float GetScaleMax();
        int SetScaleMax(float scaleMax);
        bool IsIsothermModeEnabled();
        void EnableIsothermMode(bool isothermModeFlag);
        /// <summary>
        /// The getter takes a format flag, but the setter takes ARGB only; ITempAlarmDataHelpers
        /// has the same pair.
        /// </summary>
        uint GetIsothermModeColor(bool argbColorRequired);
        void SetIsothermModeColor(uint argbColor);
    }

    internal partial interface IIRImageInfoV1
    {
        bool GetShowHotpoint();
        bool GetShowColdpoint();
    }

    internal partial interface IThumbnailImageData
    {
        int GetThumbnailImageWidth();
        int GetThumbnailImageHeight();
        /// <summary>
        /// Takes the thumbnail as a raw pointer with stride and total byte size, so it needs an
        /// unsafe context.
        /// </summary>
        unsafe int SetThumbnailImageBlobPtr(void* thumbnailBlobPtr, uint stride, uint blobSizeBytes);
    }
}
