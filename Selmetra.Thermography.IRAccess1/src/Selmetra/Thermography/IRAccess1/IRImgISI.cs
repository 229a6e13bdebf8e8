/*
 * Wraps one IR image object (_imageObj) behind the public image interfaces. Most members forward a
 * call to it, convert units or bitmap types, and call GC.KeepAlive so the wrapper stays reachable
 * until that call returns. Markers live in two places: five standard IRMarkerImpl fields and the
 * _userDefinedMarkers list. Each wraps a marker setup held by the image, so creating or deleting a
 * marker must update both the image and the list. View settings (PIP mode, blending level, zoom,
 * rotation, bitmap size) change through Change* methods that record property names in a
 * PropertyChangesCollector. Public setters bracket those calls with StartAccumulatingChanges and
 * StopAccumulatingChanges, so listeners get one batch per change, or nothing if it throws. Bits of
 * the owning IR file's open flags decide interactive mode and the marker coordinate limits, and
 * Dispose releases the file, the control image and the image object.
 */
namespace Selmetra.Thermography.IRAccess1
{
  using Selmetra.Thermography.IRAccess;
  using Selmetra.Thermography.IRData;
  using Selmetra.Thermography.IS2;
  using Selmetra.Thermography.IRImage;
  using Selmetra.Thermography.LibSupport;
  using Selmetra.Thermography.LibSupport1;
  using Selmetra.Thermography.AudioLib;
  using SmartHandles;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Resources;
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;

  [DefaultProperty("IRBitmap")]
  internal abstract partial class IRImgISI : PrivatePropertiesContainer, IRAccess.IRImg5, INotifyPropertyChanged, IPropertyChangeWatcher
  {
    /// <summary>
    /// The U1 attribute makes the bool cross interop boundaries as a single byte. These three
    /// static checks forward to IRImageBase, so this wrapper and the image object accept exactly
    /// the same pixel formats and interpolation modes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSupportedPixelFormat(PixelFormat pixelFormat)
    {
      return Selmetra.Thermography.IRImage.IRImageBase.IsSupportedPixelFormat(pixelFormat);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSupportedIRInterpolationMode(InterpolationMode mode)
    {
      return Selmetra.Thermography.IRImage.IRImageBase.IsSupportedIRInterpolationMode(mode);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSupportedVLInterpolationMode(InterpolationMode mode)
    {
      return Selmetra.Thermography.IRImage.IRImageBase.IsSupportedVLInterpolationMode(mode);
    }

    /// <summary>
    /// Eight GDI+ interpolation modes accepted for the IR part of generated bitmaps.
    /// InterpolationMode.Invalid is not among them.
    /// </summary>
    internal static readonly InterpolationMode[] SupportedIRPortionInterpolationModes = new InterpolationMode[8]
    {
      InterpolationMode.Bicubic,
      InterpolationMode.Bilinear,
      InterpolationMode.Default,
      InterpolationMode.High,
      InterpolationMode.HighQualityBicubic,
      InterpolationMode.HighQualityBilinear,
      InterpolationMode.Low,
      InterpolationMode.NearestNeighbor
    };
    /// <summary>
    /// Holds the same array instance as the IR list, not a copy. Writing an element of either array
    /// changes what both fields report.
    /// </summary>
    internal static readonly InterpolationMode[] SupportedVLPortionInterpolationModes = SupportedIRPortionInterpolationModes;
    /// <summary>
    /// Pixel formats offered for generated bitmaps: 32-bit RGB with and without alpha, 24-bit RGB
    /// and 16-bit 565 RGB. Indexed and grayscale formats are not listed.
    /// </summary>
    internal static readonly PixelFormat[] SupportedBitmapFormats = new PixelFormat[4]
    {
      PixelFormat.Format32bppRgb,
      PixelFormat.Format32bppArgb,
      PixelFormat.Format24bppRgb,
      PixelFormat.Format16bppRgb565
    };
    /// <summary>
    /// The image object that nearly every member forwards to. ReleaseResources disposes it, and
    /// members such as MarkersVisible, CompassInfo and MeterData null-check it while most others do
    /// not.
    /// </summary>
    protected Selmetra.Thermography.IRImage.IRImageBase _imageObj;
    /// <summary>
    /// Override for PIP mode. Null means the image's stored mode applies. ChangePIPMode and
    /// GetEffectivePIPMode write it, and the PIPMode getter prefers it over imageBase.GetPIPMode()
    /// whenever it has a value.
    /// </summary>
    protected bool? _pipModeSetting;
    /// <summary>
    /// Override for the blending level, kept separate from the level stored in the image. After
    /// ChangeBlendingLevel it is either null or a value clamped to 0..255, and the BlendingLevel
    /// getter prefers it when set.
    /// </summary>
    protected int? _blendingLevelSetting;
    /// <summary>
    /// Combined PropertyChanged delegate. The add accessor accepts handlers only in interactive
    /// mode, and StartAccumulatingChanges creates no collector while this is null, so without
    /// subscribers no change names are recorded.
    /// </summary>
    protected PropertyChangedEventHandler _handlers;
    /// <summary>
    /// Non-null only between StartAccumulatingChanges and StopAccumulatingChanges, and only when
    /// the image is interactive and has handlers. Every Notify* helper checks it and records
    /// nothing while it is null.
    /// </summary>
    protected PropertyChangesCollector _accumulatedChanges;
    protected IRFile_Base _irFile;
    /// <summary>
    /// Shared settings read by every bitmap overload that takes no explicit format or
    /// interpolation. HandlePropertyChange turns its property notifications into Change* calls on
    /// this image.
    /// </summary>
    protected IRBitmapGenerationSettings _bmpGenerationSettings;
    protected readonly ControlImageHandle _controlImage;
    /// <summary>
    /// Releases the held resources in a fixed order: the IR file is disposed, the control image
    /// handle is reset to empty, and then the image object is disposed. Each field is null-checked
    /// first, but the fields keep their references afterwards.
    /// </summary>
    private void ReleaseResources()
    {
      IRFile_Base irFileBase = _irFile;
      if (irFileBase != null)
        irFileBase.Dispose();
      _controlImage.reset(null);
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      if (imageBase != null)
        ((IDisposable) imageBase).Dispose();
      // GC.KeepAlive(this), here and in most members below, keeps this object reachable up to this
      // point, so it cannot be collected while work on its fields is still running.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Created on first read of CameraInfo and reused after that.
    /// </summary>
    protected IRCameraInfo _cameraInfo;
    /// <summary>
    /// Image information that CheckImageLevelRadiometryData_FlexCam validates; that method throws
    /// IRAccessLibException while this is still null.
    /// </summary>
    protected IIRImageInfo _iiFlexCam;
    /// <summary>
    /// Field-of-view proxies for the IR and visible sensors, each built lazily by its property from
    /// the image's FOV control and then cached.
    /// </summary>
    protected ISensorFOV _irSensorFOV;
    protected ISensorFOV _vlSensorFOV;
    protected IRPaletteObject _palette;
    /// <summary>
    /// Standard markers built by InitMarkers_FlexCam. GetStdMarker and GetMarkerByIndex return them
    /// directly (null before initialization), and InvalidateTempMarkersStatistics null-checks each
    /// one.
    /// </summary>
    protected IRMarkerImpl _centerPoint;
    protected IRMarkerImpl _centerBox;
    protected IRMarkerImpl _hotPoint;
    protected IRMarkerImpl _coldPoint;
    protected IRMarkerImpl _fullIRSensorBox;
    /// <summary>
    /// User-defined markers as IRMarkerImpl objects. InitMarkers_FlexCam fills the list grouped by
    /// type (points, rectangles, ellipses, lines, polygons), and the Create* methods append, so
    /// list positions follow load and creation order, not type.
    /// </summary>
    protected ArrayList _userDefinedMarkers;
    /// <summary>
    /// Annotations block built on the first read of Annotations and cached here.
    /// </summary>
    protected IRAnnotationsBlockObject _annotationsBlock;
    protected string _comments;
    /// <summary>
    /// Meter readings wrapper built on the first read of MeterData, and only when the image has
    /// meter data.
    /// </summary>
    protected ISelmetraWirelessMeterData _meterData;
    /// <summary>
    /// Stored only in this field. The ImageSharpeningMode accessors never pass it to the image
    /// object, and IsImageSharpeningModeSupported reports false.
    /// </summary>
    protected IMAGE_SHARPENING_MODE _imageSharpeningMode;
    /// <summary>
    /// These four views (emissivity settings, markers, calibration info, image info) all return
    /// this object itself, which implements each interface, so no separate object is ever created.
    /// </summary>
    public virtual EmissivityBGTempTransmission EmissivityTempSettings
    {
      get
      {
        return this;
      }
    }

    public virtual MarkersCollection Markers
    {
      get
      {
        return this;
      }
    }

    public virtual CalibrationInfo CalInfo
    {
      get
      {
        return this;
      }
    }

    public virtual IRImageInfo ImageInfo
    {
      get
      {
        return this;
      }
    }

    /// <summary>
    /// Builds a new fused bitmap on each read. It passes the object type from
    /// _bmpGenerationSettings, -1 for both dimensions, and the current BlendingLevel, which is 255
    /// when the image has no blending support. The BITMAP_OBJECT_TYPE overload of GetFusedBitmap
    /// then adds PIP mode, pixel format and both interpolation modes.
    /// </summary>
    public virtual object IRBitmap
    {
      get
      {
        BITMAP_OBJECT_TYPE objectType = _bmpGenerationSettings.BitmapObjectType;
        return GetFusedBitmap(objectType, -1, -1, BlendingLevel);
      }
    }

    /// <summary>
    /// Same result as IRBitmap, so each read generates and converts a fresh bitmap.
    /// </summary>
    public virtual object StillImage
    {
      get
      {
        return IRBitmap;
      }
    }

    /// <summary>
    /// A single still image has no multiframe image, movie object or movie, so these members return
    /// null.
    /// </summary>
    public virtual object MultiframeImage
    {
      get
      {
        return null;
      }
    }

    public virtual object MovieObject
    {
      get
      {
        return null;
      }
    }

    public virtual IRFile_Base File
    {
      get
      {
        return _irFile;
      }
    }

    /// <summary>
    /// Lazily creates the camera information wrapper around this image and caches it in
    /// _cameraInfo.
    /// </summary>
    public virtual IRCameraInfo CameraInfo
    {
      get
      {
        if (_cameraInfo == null)
          _cameraInfo = new IRCameraInfoImpl(this);
        return _cameraInfo;
      }
    }

    public virtual IRMovie Movie
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Creates the palette wrapper on first use and caches it in _palette. Later reads return the
    /// same instance.
    /// </summary>
    public virtual IRPalette Palette
    {
      get
      {
        IRPaletteObject palette = _palette;
        if (palette != null)
          return palette;
        IRPaletteObject newPalette = new IRPaletteObject(this);
        _palette = newPalette;
        return newPalette;
      }
    }

    /// <summary>
    /// The capture time comes from the image as a tick count and is tagged as UTC. No local-time
    /// conversion is done here.
    /// </summary>
    public virtual DateTime Timestamp
    {
      get
      {
        DateTime dateTime = new DateTime(_imageObj.GetCaptureDateTimeInWindowsFormat(), DateTimeKind.Utc);
        GC.KeepAlive(this);
        return dateTime;
      }
    }

    public virtual IRAccess.ImageTypes ImageType
    {
      get
      {
        return IRAccess.ImageTypes.IRACCESS_IR_IMAGE;
      }
    }

    /// <summary>
    /// Always reads false, and setting it throws NotSupportedException.
    /// IsSupportedIRCameraBehaviorMode also reports false, so callers can check before they try.
    /// </summary>
    public virtual bool IRCameraBehaviorMode
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return false;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// The display and background range getters read a Celsius value from the image, passing -1 as
    /// the argument, and convert it in place to the requested unit with TempHelpers.ConvertTemp.
    /// </summary>
    public virtual double GetDisplayRangeMinTemp(TemperatureUnit desiredTempUnits)
    {
      double minDisplayTempC = _imageObj.GetMinDisplayTempC(-1);
      Selmetra.Thermography.IRImage.TempHelpers.ConvertTemp(ref minDisplayTempC, TemperatureUnit.Celsius, desiredTempUnits);
      GC.KeepAlive(this);
      return minDisplayTempC;
    }

    public virtual double GetDisplayRangeMaxTemp(TemperatureUnit desiredTempUnits)
    {
      double maxDisplayTempC = _imageObj.GetMaxDisplayTempC(-1);
      Selmetra.Thermography.IRImage.TempHelpers.ConvertTemp(ref maxDisplayTempC, TemperatureUnit.Celsius, desiredTempUnits);
      GC.KeepAlive(this);
      return maxDisplayTempC;
    }

    public virtual double GetBackgroundTemp_Min(TemperatureUnit desiredTempUnits)
    {
      double miN_TempC = _imageObj.GetBackgroundTemp_MinTempC(-1);
      Selmetra.Thermography.IRImage.TempHelpers.ConvertTemp(ref miN_TempC, TemperatureUnit.Celsius, desiredTempUnits);
      GC.KeepAlive(this);
      return miN_TempC;
    }

    public virtual double GetBackgroundTemp_Max(TemperatureUnit desiredTempUnits)
    {
      double maX_TempC = _imageObj.GetBackgroundTemp_MaxTempC(-1);
      Selmetra.Thermography.IRImage.TempHelpers.ConvertTemp(ref maX_TempC, TemperatureUnit.Celsius, desiredTempUnits);
      GC.KeepAlive(this);
      return maX_TempC;
    }

    /// <summary>
    /// The calibration limits pass the requested unit straight to the image, which returns the
    /// value already in that unit, instead of converting through TempHelpers.
    /// </summary>
    public virtual double GetCalibrationRangeMinTemp(TemperatureUnit desiredTempUnits)
    {
      double minCalibratedTemp = _imageObj.GetMinCalibratedTemp(-1, desiredTempUnits);
      GC.KeepAlive(this);
      return minCalibratedTemp;
    }

    public virtual double GetCalibrationRangeMaxTemp(TemperatureUnit desiredTempUnits)
    {
      double maxCalibratedTemp = _imageObj.GetMaxCalibratedTemp(-1, desiredTempUnits);
      GC.KeepAlive(this);
      return maxCalibratedTemp;
    }

    /// <summary>
    /// Reads and writes the image's default temperature unit. GetAutoscaleTemperatureRange falls
    /// back to this unit when it is given one it does not handle.
    /// </summary>
    public virtual TemperatureUnit TempUnits
    {
      get
      {
        TemperatureUnit defaultTempUnits = _imageObj.GetDefaultTempUnits();
        GC.KeepAlive(this);
        return defaultTempUnits;
      }
      set
      {
        _imageObj.SetDefaultTempUnits(value);
        GC.KeepAlive(this);
      }
    }

    public virtual int MinSupportedZoomFactor
    {
      get
      {
        int supportedIntegralZoomFactor = _imageObj.GetMinSupportedIntegralZoomFactor();
        GC.KeepAlive(this);
        return supportedIntegralZoomFactor;
      }
    }

    public virtual int MaxSupportedZoomFactor
    {
      get
      {
        int supportedIntegralZoomFactor = _imageObj.GetMaxSupportedIntegralZoomFactor();
        GC.KeepAlive(this);
        return supportedIntegralZoomFactor;
      }
    }

    public virtual int ZoomFactor
    {
      get
      {
        int zoomFactor = 0;
        int currentZoomFactor;
        // When the image reports no current integral zoom factor (the call returns false), the
        // getter returns 0 rather than the out value.
        if (_imageObj.GetCurrentIntegralZoomFactor(true, ref zoomFactor))
        {
          currentZoomFactor = zoomFactor;
        }
        else
        {
          currentZoomFactor = 0;
        }
        GC.KeepAlive(this);
        return currentZoomFactor;
      }
      // Every public view setter uses this bracket: start collecting, apply the change, then fire
      // all collected names together. If the change throws, the collector is dropped without
      // firing and the exception is rethrown, so listeners never see a half-applied change.
      set
      {
        StartAccumulatingChanges();
        try
        {
          ChangeIntegralZoomFactor(value);
        }
        catch (Exception)
        {
          StopAccumulatingChanges(false);
          throw;
        }
        StopAccumulatingChanges(true);
      }
    }

    public virtual float RotationAngle
    {
      get
      {
        return GetCurrentRotationAngle();
      }
      set
      {
        // Same bracket as ZoomFactor. ChangeRotationAngle marks the bitmap size as changed
        // whenever the image accepts the new angle.
        StartAccumulatingChanges();
        try
        {
          ChangeRotationAngle(value);
        }
        catch (Exception)
        {
          StopAccumulatingChanges(false);
          throw;
        }
        StopAccumulatingChanges(true);
      }
    }

    /// <summary>
    /// Asked of the image on every read. The control-image bitmap overloads check it first and
    /// return null when it is false.
    /// </summary>
    public virtual bool HasEmbeddedControlImage
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool controlImage = _imageObj.ContainsEmbeddedControlImage();
        GC.KeepAlive(this);
        return controlImage;
      }
    }

    /// <summary>
    /// Still images here never carry a control movie, so this is always false.
    /// </summary>
    public virtual bool HasEmbeddedControlMovie
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return false;
      }
    }

    /// <summary>
    /// Always null, and the setter discards its value.
    /// </summary>
    public virtual Bitmap ThumbnailSourceControlImage
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    /// <summary>
    /// When the image cannot do PIP, the answer is false whatever the override says. Otherwise the
    /// override in _pipModeSetting wins over the image's stored mode. For example, an override of
    /// false with a stored true gives false.
    /// </summary>
    public virtual bool PIPMode
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool pipMode;
        Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
        if (!imageBase.IsPIPModeSupported())
        {
          GC.KeepAlive(this);
          return false;
        }
        if (_pipModeSetting.HasValue)
          pipMode = (bool) _pipModeSetting;
        else
          pipMode = imageBase.GetPIPMode();
        GC.KeepAlive(this);
        return pipMode;
      }
      // Client calls pass true for both throwOnInvalidPIP and clientCall. So asking for PIP on an
      // image without PIP support throws NotSupportedException, and an accepted change is also
      // written to the file.
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        StartAccumulatingChanges();
        try
        {
          ChangePIPMode(true, value, true);
        }
        catch (Exception)
        {
          StopAccumulatingChanges(false);
          throw;
        }
        StopAccumulatingChanges(true);
      }
    }

    /// <summary>
    /// Reads -1, and the setter discards its value.
    /// </summary>
    public virtual int DeltaTRefPoint
    {
      get
      {
        return -1;
      }
      set
      {
      }
    }

    /// <summary>
    /// Without blending support the level reads as 255 (byte.MaxValue). Otherwise the override in
    /// _blendingLevelSetting wins over the image's own level, in the same way as PIPMode.
    /// </summary>
    public virtual int BlendingLevel
    {
      get
      {
        Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
        int blendingLevel;
        if (!imageBase.IsBlendingLevelAdjustmentSupported())
        {
          GC.KeepAlive(this);
          blendingLevel = byte.MaxValue;
        }
        else
        {
          if (_blendingLevelSetting.HasValue)
          {
            blendingLevel = (int) _blendingLevelSetting;
          }
          else
          {
            blendingLevel = imageBase.GetBlendingLevel();
          }
          GC.KeepAlive(this);
        }
        return blendingLevel;
      }
      // Values out of range are clamped inside ChangeBlendingLevel, not rejected: 300 becomes 255
      // and -4 becomes 0.
      set
      {
        StartAccumulatingChanges();
        try
        {
          ChangeBlendingLevel(true, value, true);
        }
        catch (Exception)
        {
          StopAccumulatingChanges(false);
          throw;
        }
        StopAccumulatingChanges(true);
      }
    }

    /// <summary>
    /// Forwards to the image's IR bitmap size. ChangeIRBitmapSize, zoom and rotation changes report
    /// updates to it through NotifyIRBitmapSizeChange.
    /// </summary>
    public virtual Size IRBitmapSize
    {
      get
      {
        Size irBitmapSize = _imageObj.GetIRBitmapSize();
        GC.KeepAlive(this);
        return irBitmapSize;
      }
    }

    /// <summary>
    /// Returns the same IR bitmap size as IRBitmapSize.
    /// </summary>
    public virtual Size FSModeFOVWindowSize
    {
      get
      {
        Size irBitmapSize = _imageObj.GetIRBitmapSize();
        GC.KeepAlive(this);
        return irBitmapSize;
      }
    }

    /// <summary>
    /// The IR area rectangle on the bitmap. NotifyPIPAreaLocationChange announces changes to it
    /// under this property's name.
    /// </summary>
    public virtual Rectangle IRAreaLocationOnIRBitmap
    {
      get
      {
        return GetIRAreaRect();
      }
    }

    public virtual double GetEmissivity()
    {
      double emissivity = _imageObj.GetEmissivity();
      GC.KeepAlive(this);
      return emissivity;
    }

    /// <summary>
    /// Reads the old value first, then sets the new value narrowed to float. The image returns the
    /// value it now holds, and marker temperature statistics are invalidated only when that differs
    /// from the old value, so setting the same emissivity again keeps cached statistics.
    /// </summary>
    public virtual double SetEmissivity(double newEmissivity)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      double oldEmissivity = imageBase.GetEmissivity();
      double emissivity = imageBase.SetEmissivity((float) newEmissivity);
      if (emissivity != oldEmissivity)
        InvalidateTempMarkersStatistics();
      return emissivity;
    }

    public virtual double GetBackgroundTemp(TemperatureUnit desiredTempUnits)
    {
      double backgroundTemp = _imageObj.GetBackgroundTemp(desiredTempUnits);
      GC.KeepAlive(this);
      return backgroundTemp;
    }

    /// <summary>
    /// Same pattern as SetEmissivity, with both readings taken in the caller's unit. A background
    /// of 20 set again as 20 in that unit leaves marker statistics untouched.
    /// </summary>
    public virtual double SetBackgroundTemp(double newBg, TemperatureUnit newBgTempUnits)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      double oldBackgroundTemp = imageBase.GetBackgroundTemp(newBgTempUnits);
      double backgroundTemp = imageBase.SetBackgroundTemp((float) newBg, newBgTempUnits);
      if (oldBackgroundTemp != backgroundTemp)
        InvalidateTempMarkersStatistics();
      return backgroundTemp;
    }

    /// <summary>
    /// Passes false as the first image argument and float.NaN as the rotation. A null bitmap from
    /// the image becomes an ApplicationException with an empty message, so callers never get null
    /// from this overload.
    /// </summary>
    public virtual Bitmap GetIRBitmap(int requiredWidth, int requiredHeight, PixelFormat requiredPixelFormat, InterpolationMode requiredInterpolation)
    {
      Bitmap bitmap = _imageObj.GetIRBitmap(false, requiredWidth, requiredHeight, requiredPixelFormat, requiredInterpolation, float.NaN);
      if (bitmap == null)
        throw new ApplicationException("");
      GC.KeepAlive(this);
      return bitmap;
    }

    /// <summary>
    /// Takes the pixel format and IR interpolation mode from the shared generation settings. It
    /// then hands the bitmap by ref to BmpConverter together with the requested type and the
    /// configured default type, and returns the converter's object rather than the Bitmap.
    /// </summary>
    public virtual object GetIRBitmap(BITMAP_OBJECT_TYPE bmpType, int requiredWidth, int requiredHeight)
    {
      Bitmap bitmap = null;
      IRBitmapGenerationSettings irInterpolationSettings = _bmpGenerationSettings;
      IRBitmapGenerationSettings formatSettings = _bmpGenerationSettings;
      bitmap = GetIRBitmap(requiredWidth, requiredHeight, formatSettings.BitmapFormat, irInterpolationSettings.IRPortionInterpolationMode);
      object convertedBitmap = BmpConverter.ConvertBitmap2SpecifiedType(ref bitmap, bmpType, _bmpGenerationSettings.BitmapObjectType);
      GC.KeepAlive(this);
      return convertedBitmap;
    }

    /// <summary>
    /// Returns null when the image has no embedded control image. When one exists but the image
    /// still returns no bitmap, it throws ApplicationException instead.
    /// </summary>
    public virtual Bitmap GetControlImageBitmap(int frameIndex, int requiredWidth, int requiredHeight, PixelFormat requiredPixelFormat, InterpolationMode requiredInterpolation)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      if (!imageBase.ContainsEmbeddedControlImage())
      {
        GC.KeepAlive(this);
        return null;
      }
      Bitmap controlImageBitmap = imageBase.GetControlImageBitmap(requiredWidth, requiredHeight, requiredPixelFormat, requiredInterpolation);
      if (controlImageBitmap == null)
        throw new ApplicationException("");
      GC.KeepAlive(this);
      return controlImageBitmap;
    }

    public virtual Bitmap GetControlImageBitmap(int requiredWidth, int requiredHeight, PixelFormat requiredPixelFormat, InterpolationMode requiredInterpolation)
    {
      return GetControlImageBitmap(0, requiredWidth, requiredHeight, requiredPixelFormat, requiredInterpolation);
    }

    /// <summary>
    /// Same steps as the object overload of GetIRBitmap, but with the VL interpolation mode.
    /// Because HasEmbeddedControlImage is checked first, a missing control image gives null rather
    /// than an exception.
    /// </summary>
    public virtual object GetControlImageBitmap(int frameIndex, BITMAP_OBJECT_TYPE bmpType, int requiredWidth, int requiredHeight)
    {
      Bitmap bitmap = null;
      if (!HasEmbeddedControlImage)
        return null;
      IRBitmapGenerationSettings vlInterpolationSettings = _bmpGenerationSettings;
      IRBitmapGenerationSettings formatSettings = _bmpGenerationSettings;
      bitmap = GetControlImageBitmap(frameIndex, requiredWidth, requiredHeight, formatSettings.BitmapFormat, vlInterpolationSettings.VLPortionInterpolationMode);
      if (bitmap == null)
      {
        GC.KeepAlive(this);
        return null;
      }
      object convertedBitmap = BmpConverter.ConvertBitmap2SpecifiedType(ref bitmap, bmpType, _bmpGenerationSettings.BitmapObjectType);
      GC.KeepAlive(this);
      return convertedBitmap;
    }

    public virtual object GetControlImageBitmap(BITMAP_OBJECT_TYPE bmpType, int requiredWidth, int requiredHeight)
    {
      return GetControlImageBitmap(0, bmpType, requiredWidth, requiredHeight);
    }

    /// <summary>
    /// Runs the same steps with the same settings as the frame-indexed object overload of
    /// GetControlImageBitmap, so both give the same result for the same arguments.
    /// </summary>
    public virtual object GetOriginalControlImageBitmap(int frameIndex, BITMAP_OBJECT_TYPE bmpType, int requiredWidth, int requiredHeight)
    {
      Bitmap bitmap = null;
      if (!HasEmbeddedControlImage)
        return null;
      IRBitmapGenerationSettings vlInterpolationSettings = _bmpGenerationSettings;
      IRBitmapGenerationSettings formatSettings = _bmpGenerationSettings;
      bitmap = GetControlImageBitmap(frameIndex, requiredWidth, requiredHeight, formatSettings.BitmapFormat, vlInterpolationSettings.VLPortionInterpolationMode);
      if (bitmap == null)
      {
        GC.KeepAlive(this);
        return null;
      }
      object convertedBitmap = BmpConverter.ConvertBitmap2SpecifiedType(ref bitmap, bmpType, _bmpGenerationSettings.BitmapObjectType);
      GC.KeepAlive(this);
      return convertedBitmap;
    }

    public virtual object GetOriginalControlImageBitmap(BITMAP_OBJECT_TYPE bmpType, int requiredWidth, int requiredHeight)
    {
      return GetOriginalControlImageBitmap(0, bmpType, requiredWidth, requiredHeight);
    }

    /// <summary>
    /// All other GetFusedBitmap overloads end here. A null result from the image becomes an
    /// ApplicationException with an empty message.
    /// </summary>
    public virtual Bitmap GetFusedBitmap(int frameIndex, int requiredWidth, int requiredHeight, int requiredBlendingLevel, [MarshalAs(UnmanagedType.U1)] bool requiredPIP, int useImageSharpening, string imageSharpeningModeSettings, PixelFormat requiredPixelFormat, InterpolationMode requiredIRInterpolation, InterpolationMode requiredVLInterpolation, float rotationAngle)
    {
      Bitmap fusedBitmap = _imageObj.GetFusedBitmap(requiredWidth, requiredHeight, requiredBlendingLevel, requiredPIP, useImageSharpening, imageSharpeningModeSettings, requiredPixelFormat, requiredIRInterpolation, requiredVLInterpolation, rotationAngle);
      if (fusedBitmap == null)
        throw new ApplicationException("");
      GC.KeepAlive(this);
      return fusedBitmap;
    }

    public virtual Bitmap GetFusedBitmap(int requiredWidth, int requiredHeight, int requiredBlendingLevel, [MarshalAs(UnmanagedType.U1)] bool requiredPIP, int useImageSharpening, string imageSharpeningModeSettings, PixelFormat requiredPixelFormat, InterpolationMode requiredIRInterpolation, InterpolationMode requiredVLInterpolation, float rotationAngle)
    {
      return GetFusedBitmap(0, requiredWidth, requiredHeight, requiredBlendingLevel, requiredPIP, useImageSharpening, imageSharpeningModeSettings, requiredPixelFormat, requiredIRInterpolation, requiredVLInterpolation, rotationAngle);
    }

    /// <summary>
    /// Fills in no sharpening (0 and null settings) and float.NaN for the rotation angle.
    /// </summary>
    public virtual Bitmap GetFusedBitmap(int frameIndex, int requiredWidth, int requiredHeight, int requiredBlendingLevel, [MarshalAs(UnmanagedType.U1)] bool requiredPIP, PixelFormat requiredPixelFormat, InterpolationMode requiredIRInterpolation, InterpolationMode requiredVLInterpolation)
    {
      return GetFusedBitmap(frameIndex, requiredWidth, requiredHeight, requiredBlendingLevel, requiredPIP, 0, null, requiredPixelFormat, requiredIRInterpolation, requiredVLInterpolation, float.NaN);
    }

    public virtual Bitmap GetFusedBitmap(int requiredWidth, int requiredHeight, int requiredBlendingLevel, [MarshalAs(UnmanagedType.U1)] bool requiredPIP, PixelFormat requiredPixelFormat, InterpolationMode requiredIRInterpolation, InterpolationMode requiredVLInterpolation)
    {
      return GetFusedBitmap(0, requiredWidth, requiredHeight, requiredBlendingLevel, requiredPIP, requiredPixelFormat, requiredIRInterpolation, requiredVLInterpolation);
    }

    /// <summary>
    /// Builds the Bitmap with the current PIPMode and the shared settings' format and both
    /// interpolation modes, then converts it to the requested object type.
    /// </summary>
    public virtual object GetFusedBitmap(int frameIndex, BITMAP_OBJECT_TYPE bmpType, int requiredWidth, int requiredHeight, int requiredBlendingLevel)
    {
      Bitmap bitmap = null;
      IRBitmapGenerationSettings irInterpolationSettings = _bmpGenerationSettings;
      IRBitmapGenerationSettings vlInterpolationSettings = _bmpGenerationSettings;
      IRBitmapGenerationSettings formatSettings = _bmpGenerationSettings;
      bitmap = GetFusedBitmap(frameIndex, requiredWidth, requiredHeight, requiredBlendingLevel, PIPMode, formatSettings.BitmapFormat, irInterpolationSettings.IRPortionInterpolationMode, vlInterpolationSettings.VLPortionInterpolationMode);
      object fusedBitmap = BmpConverter.ConvertBitmap2SpecifiedType(ref bitmap, bmpType, _bmpGenerationSettings.BitmapObjectType);
      GC.KeepAlive(this);
      return fusedBitmap;
    }

    public virtual object GetFusedBitmap(BITMAP_OBJECT_TYPE bmpType, int requiredWidth, int requiredHeight, int requiredBlendingLevel)
    {
      return GetFusedBitmap(0, bmpType, requiredWidth, requiredHeight, requiredBlendingLevel);
    }

    /// <summary>
    /// Uses the image's current emissivity, background temperature in Celsius and transmission
    /// coefficient. Results therefore follow the latest SetEmissivity, SetBackgroundTemp and
    /// SetTransmissionCorrectionCoefficient calls.
    /// </summary>
    public virtual double GetIRSensorTemp(int frameIndex, int sensorCol, int sensorRow, TemperatureUnit desiredTempUnits)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      double imageBitmapTemp = imageBase.GetIRSensorTemp(frameIndex, sensorCol, sensorRow, imageBase.GetEmissivity(), imageBase.GetBackgroundTempC(), imageBase.GetTransmissionCorrectionCoefficient(), desiredTempUnits);
      GC.KeepAlive(this);
      return imageBitmapTemp;
    }

    public virtual double GetIRSensorTemp(int sensorCol, int sensorRow, TemperatureUnit desiredTempUnits)
    {
      return GetIRSensorTemp(0, sensorCol, sensorRow, desiredTempUnits);
    }

    /// <summary>
    /// Uses the caller's emissivity and background temperature in Celsius instead, both narrowed to
    /// float, while keeping the image's own transmission coefficient.
    /// </summary>
    public virtual double GetIRSensorTempEx(int frameIndex, int sensorCol, int sensorRow, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      double imageBitmapTemp = imageBase.GetIRSensorTemp(frameIndex, sensorCol, sensorRow, (float) emissivity, (float) bgTempC, imageBase.GetTransmissionCorrectionCoefficient(), desiredTempUnits);
      GC.KeepAlive(this);
      return imageBitmapTemp;
    }

    public virtual double GetIRSensorTempEx(int sensorCol, int sensorRow, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits)
    {
      return GetIRSensorTempEx(0, sensorCol, sensorRow, emissivity, bgTempC, desiredTempUnits);
    }

    /// <summary>
    /// Same as GetIRSensorTemp, but addressed by column and row on the IR bitmap and without a
    /// frame argument.
    /// </summary>
    public virtual double GetIRImageBitmapTemp(int bitmapCol, int bitmapRow, TemperatureUnit desiredTempUnits)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      double imageBitmapTemp = imageBase.GetIRImageBitmapTemp(bitmapCol, bitmapRow, imageBase.GetEmissivity(), imageBase.GetBackgroundTempC(), imageBase.GetTransmissionCorrectionCoefficient(), desiredTempUnits);
      GC.KeepAlive(this);
      return imageBitmapTemp;
    }

    /// <summary>
    /// Bitmap-coordinate version of GetIRSensorTempEx: the caller's emissivity and Celsius
    /// background are narrowed to float, and the image's transmission coefficient is used.
    /// </summary>
    public virtual double GetIRImageBitmapTempEx(int bitmapCol, int bitmapRow, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      double imageBitmapTemp = imageBase.GetIRImageBitmapTemp(bitmapCol, bitmapRow, (float) emissivity, (float) bgTempC, imageBase.GetTransmissionCorrectionCoefficient(), desiredTempUnits);
      GC.KeepAlive(this);
      return imageBitmapTemp;
    }

    /// <summary>
    /// Returns the field for one of the five standard types, which is null before
    /// InitMarkers_FlexCam has run. User-defined types throw ArgumentException.
    /// </summary>
    public virtual IRMarker GetStdMarker(IR_MARKER_TYPE stdMarkerType)
    {
      switch (stdMarkerType)
      {
        case IR_MARKER_TYPE.IR_MARKER_CENTER_POINT:
          return _centerPoint;
        case IR_MARKER_TYPE.IR_MARKER_CENTER_BOX:
          return _centerBox;
        case IR_MARKER_TYPE.IR_MARKER_HOT_POINT:
          return _hotPoint;
        case IR_MARKER_TYPE.IR_MARKER_COLD_POINT:
          return _coldPoint;
        case IR_MARKER_TYPE.IR_MARKER_FULL_ARRAY_BOX:
          return _fullIRSensorBox;
        default:
          throw new ArgumentException("stdMarkerType");
      }
    }

    /// <summary>
    /// Counts user-defined markers of one type with a linear scan of the list. Standard types are
    /// never stored in the list, so they count 0. The Create* methods use this count to build
    /// default names.
    /// </summary>
    public virtual int GetMarkerCount(IR_MARKER_TYPE userDefinedMarkerType)
    {
      int count = 0;
      int i = 0;
      if (0 < _userDefinedMarkers.Count)
      {
        do
        {
          if (((IRMarker) _userDefinedMarkers[i]).Type == userDefinedMarkerType)
            ++count;
          ++i;
        }
        while (i < _userDefinedMarkers.Count);
      }
      GC.KeepAlive(this);
      return count;
    }

    /// <summary>
    /// These wrappers only choose the type for GetMarkerByIndex, so their index is a position among
    /// markers of that type, not in the whole list.
    /// </summary>
    public virtual IRMarker GetPointMarkerByIndex(int pointMarkerIndex)
    {
      return GetMarkerByIndex(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POINT, pointMarkerIndex);
    }

    public virtual IRMarker GetRectangleMarkerByIndex(int rectMarkerIndex)
    {
      return GetMarkerByIndex(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_RECT, rectMarkerIndex);
    }

    public virtual IRMarker GetEllipseMarkerByIndex(int markerIndex)
    {
      return GetMarkerByIndex(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_ELLIPSE, markerIndex);
    }

    public virtual IRMarker GetPolygonMarkerByIndex(int markerIndex)
    {
      return GetMarkerByIndex(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POLYGON, markerIndex);
    }

    public virtual IRMarker GetLineMarkerByIndex(int markerIndex)
    {
      return GetMarkerByIndex(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_LINE, markerIndex);
    }

    /// <summary>
    /// Returns -1 without reading or filling markerList or resultsArray.
    /// </summary>
    public virtual int GetMarkerStatistics(IRMarker[] markerList, MarkerStatisticType[] statsTypes, int frameSkipCount, float[][] resultsArray)
    {
      return -1;
    }

    /// <summary>
    /// A null list counts as zero markers here, unlike GetMarkerCount, which reads the list
    /// directly.
    /// </summary>
    public virtual int GetUserDefinedMarkerCount()
    {
      int markerCount = 0;
      ArrayList arrayList = _userDefinedMarkers;
      if (null != arrayList)
        markerCount = arrayList.Count;
      GC.KeepAlive(this);
      return markerCount;
    }

    /// <summary>
    /// Indexes the whole list across all types, unlike GetMarkerByIndex. An index outside
    /// 0..count-1 throws IndexOutOfRangeException; for example, index 3 with three markers throws.
    /// </summary>
    public virtual IRMarker GetUserDefinedMarkerByIndex(int pointMarkerIndex)
    {
      int markerCount = GetUserDefinedMarkerCount();
      if (pointMarkerIndex >= 0 && pointMarkerIndex < markerCount)
      {
        IRMarker irMarker = (IRMarker2) _userDefinedMarkers[pointMarkerIndex];
        GC.KeepAlive(this);
        return irMarker;
      }
      throw new IndexOutOfRangeException("markerIndex");
    }

    /// <summary>
    /// The ref rectangle is passed on by value, so the caller's rectangle is never changed, even
    /// when bitmap coordinates are mapped to sensor coordinates. Only point, rectangle and ellipse
    /// types are accepted downstream.
    /// </summary>
    public virtual IRMarker CreateMarker(IR_MARKER_TYPE userDefinedMarkerType, ref Rectangle markerLocation, string markerName, [MarshalAs(UnmanagedType.U1)] bool visible, [MarshalAs(UnmanagedType.U1)] bool sensorLocation)
    {
      return CreatePointRectEllipseMarker(userDefinedMarkerType, markerLocation, markerName, visible, sensorLocation);
    }

    /// <summary>
    /// Checks run in this order: null, already orphaned, standard. The marker must then be found in
    /// _userDefinedMarkers by reference, or IRAccessLibException is thrown before anything changes.
    /// Only after that is it removed from the image, then from the list, and finally marked orphan.
    /// </summary>
    public virtual void DeleteMarker(IRMarker marker)
    {
      if (marker == null)
        throw new ArgumentNullException("marker");
      if (marker.IsOrphan)
        throw new ArgumentException("Marker has already been deleted");
      if (marker.IsStandard)
        throw new ArgumentException("Standard marker can't be deleted");
      IRMarkerImpl irMarkerImpl = (IRMarkerImpl) marker;
      ArrayList arrayList = _userDefinedMarkers;
      int markerListIndex;
      if (arrayList == null || (markerListIndex = arrayList.IndexOf(irMarkerImpl)) < 0)
        throw new IRAccessLibException("Unable to find marker");
      _imageObj.DeleteMarker(irMarkerImpl.GetMarkerSetup());
      arrayList.RemoveAt(markerListIndex);
      irMarkerImpl.MakeOrphan();
      GC.KeepAlive(this);
    }

    public virtual int DeleteSpecifiedMarkers(IR_MARKER_TYPE typeOfMarkersToDelete)
    {
      // Each user-defined type maps to a fixed code for the image's DeleteAllMarkers. Standard or
      // unknown types throw ArgumentException before any marker is touched.
      ushort index;
      switch (typeOfMarkersToDelete)
      {
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POINT:
          index = 259;
          break;
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_RECT:
          index = 261;
          break;
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_LINE:
          index = 260;
          break;
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POLYGON:
          index = 262;
          break;
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_ELLIPSE:
          index = 263;
          break;
        default:
          throw new ArgumentException("typeOfMarkersToDelete");
      }
      // The first pass orphans each matching marker and leaves null in its slot, so the list
      // length and indices stay stable during the scan.
      int i = 0;
      if (0 < _userDefinedMarkers.Count)
      {
        do
        {
          IRMarker irMarker = (IRMarker) _userDefinedMarkers[i];
          if (irMarker.Type == typeOfMarkersToDelete)
          {
            ((IRMarkerImpl) irMarker).MakeOrphan();
            _userDefinedMarkers[i] = null;
          }
          ++i;
        }
        while (i < _userDefinedMarkers.Count);
      }
      // The second pass walks from the end and removes the nulls, so removing one never shifts an
      // index still to be visited. Example: deleting points from [P0, A0, P1] gives [null, A0,
      // null]; index 2 and then index 0 are removed, leaving [A0], and the method returns 2.
      int removedCount = 0;
      int j;
      if ((j = _userDefinedMarkers.Count - 1) >= 0)
      {
        do
        {
          if (null == (IRMarker) _userDefinedMarkers[j])
          {
            _userDefinedMarkers.RemoveAt(j);
            ++removedCount;
          }
          j += -1;
        }
        while (j >= 0);
      }
      // The image deletes its markers of that type only after the wrappers are orphaned. The
      // return value counts list entries removed, not markers deleted by the image.
      _imageObj.DeleteAllMarkers(index);
      GC.KeepAlive(this);
      return removedCount;
    }

    /// <summary>
    /// Asked of the image on every read. ChangePIPMode checks the same capability, and for the
    /// required cases, before it stores an override.
    /// </summary>
    public virtual bool IsPIPModeSupported
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool pipModeSupported = _imageObj.IsPIPModeSupported();
        GC.KeepAlive(this);
        return pipModeSupported;
      }
    }

    public virtual bool IsPIPModeRequired
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool pipModeRequired = _imageObj.IsPIPModeRequired();
        GC.KeepAlive(this);
        return pipModeRequired;
      }
    }

    public virtual bool IsFSModeRequired
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool fsModeRequired = _imageObj.IsFSModeRequired();
        GC.KeepAlive(this);
        return fsModeRequired;
      }
    }

    /// <summary>
    /// True when the annotations block reports a selected annotation. Reading Annotations here
    /// builds and caches the block if it does not exist yet.
    /// </summary>
    public virtual bool IsAnnotated
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        int hasSelectedAnnotation;
        if (Annotations.GetFirstSelectedAnnotation() == null)
          hasSelectedAnnotation = 0;
        else
          hasSelectedAnnotation = 1;
        bool isAnnotated = hasSelectedAnnotation != 0;
        GC.KeepAlive(this);
        return isAnnotated;
      }
    }

    /// <summary>
    /// Built once from the XML stored under the private property _aGuid. When that property is null
    /// or empty, the block starts from EMPTY_ANNOTATIONS_BLOCK_XML. Later reads return the cached
    /// block, so the stored property is not read again.
    /// </summary>
    public virtual IRAnnotationsBlock Annotations
    {
      get
      {
        IRAnnotationsBlockObject annotationsBlock = _annotationsBlock;
        if (annotationsBlock != null)
          return annotationsBlock;
        string annotationsXml = GetPrivatePropertyInternal(PrivatePropertiesContainer._aGuid, true);
        if (string.IsNullOrEmpty(annotationsXml))
          annotationsXml = IRAnnotationsBlockObject.EMPTY_ANNOTATIONS_BLOCK_XML;
        GC.KeepAlive(this);
        IRAnnotationsBlockObject newAnnotationsBlock = new IRAnnotationsBlockObject(this, IR_OBJECT_TYPE.IR_SPEC_OBJTYPE_IR_IMAGE, annotationsXml);
        _annotationsBlock = newAnnotationsBlock;
        return newAnnotationsBlock;
      }
    }

    public virtual string Comments
    {
      get
      {
        string comments = _imageObj.GetComments();
        GC.KeepAlive(this);
        return comments;
      }
      set
      {
        _imageObj.SetComments(value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Wraps the image's IR FOV control in a SensorFOVProxy on first read and caches it.
    /// </summary>
    public virtual ISensorFOV IRSensorFOV
    {
      get
      {
        ISensorFOV sensorFovObject = _irSensorFOV;
        if (sensorFovObject != null)
          return sensorFovObject;
        _irSensorFOV = new SensorFOVProxy(_imageObj.GetIRSensorFOVControl());
        GC.KeepAlive(this);
        return _irSensorFOV;
      }
    }

    /// <summary>
    /// When the image has no VL FOV control, this returns the cached field, which is still null,
    /// and caches nothing. The next read asks the image again.
    /// </summary>
    public virtual ISensorFOV VLSensorFOV
    {
      get
      {
        ISensorFOV sensorFovObject = _vlSensorFOV;
        if (sensorFovObject != null)
          return sensorFovObject;
        Selmetra.Thermography.IRImage.SensorFOV sensorFov = _imageObj.GetVLSensorFOVControl();
        if (sensorFov == null)
        {
          GC.KeepAlive(this);
          return _vlSensorFOV;
        }
        SensorFOVProxy sensorFovProxy = new SensorFOVProxy(sensorFov);
        _vlSensorFOV = sensorFovProxy;
        return sensorFovProxy;
      }
    }

    public virtual IR_CAMERA_FAMILY IRCameraFamily
    {
      get
      {
        IR_CAMERA_FAMILY irCameraFamily = _imageObj.GetIRCameraFamily();
        GC.KeepAlive(this);
        return irCameraFamily;
      }
    }

    /// <summary>
    /// Always false, matching IRCameraBehaviorMode, whose setter throws.
    /// </summary>
    public virtual bool IsSupportedIRCameraBehaviorMode
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return false;
      }
    }

    public virtual float FractionalZoom
    {
      get
      {
        float fractionalZoom = _imageObj.GetCurrentFractionalZoom();
        GC.KeepAlive(this);
        return fractionalZoom;
      }
      // Client calls pass true so that an invalid zoom throws. HandlePropertyChange passes false
      // for settings-driven changes.
      set
      {
        StartAccumulatingChanges();
        try
        {
          ChangeFractionalZoom(true, value);
        }
        catch (Exception)
        {
          StopAccumulatingChanges(false);
          throw;
        }
        StopAccumulatingChanges(true);
      }
    }

    /// <summary>
    /// Width and height of the sensor pixel rectangle with PIP scaling requested (true). The
    /// rectangle's position is dropped.
    /// </summary>
    public virtual Size GetPIPAreaSize()
    {
      Rectangle rect = _imageObj.GetSensorPixelsRect(true);
      Size size = new Size();
      size.Width = rect.Width;
      size.Height = rect.Height;
      Size empty = size;
      GC.KeepAlive(this);
      return empty;
    }

    /// <summary>
    /// Throws ArgumentNullException for a null array. Otherwise the same array object and its
    /// length go to the image along with the zoom and PIP mode, and the image's ulong result is
    /// returned unchanged.
    /// </summary>
    public virtual ulong MapIRBitmapPoints2IRSensorPoints(ref Point[] pointsOnIRBitmap, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
    {
      Point[] points = pointsOnIRBitmap;
      if (points == null)
        throw new ArgumentNullException("pointsOnIRBitmap");
      ulong result = _imageObj.MapIRImageBitmapPointsIntoIRSensorPoints(points, points.Length, floatZoom, pipMode);
      GC.KeepAlive(this);
      return result;
    }

    public virtual ulong MapIRSensorPoints2IRBitmapPoints(ref Point[] pointsOnIRSensor, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
    {
      Point[] points = pointsOnIRSensor;
      if (points == null)
        throw new ArgumentNullException("pointsOnIRSensor");
      ulong result = _imageObj.MapIRSensorPointsIntoIRImageBitmapPoints(points, points.Length, floatZoom, pipMode);
      GC.KeepAlive(this);
      return result;
    }

    public virtual ulong MapIRBitmapRects2IRSensorRects(ref Rectangle[] rectsOnIRBitmap, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
    {
      Rectangle[] rectangles = rectsOnIRBitmap;
      if (rectangles == null)
        throw new ArgumentNullException("rectsOnIRBitmap");
      ulong result = _imageObj.MapIRImageBitmapRectsIntoIRSensorRects(rectangles, rectangles.Length, floatZoom, pipMode);
      GC.KeepAlive(this);
      return result;
    }

    public virtual ulong MapIRSensorRects2IRBitmapRects(ref Rectangle[] rectsOnIRSensor, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
    {
      Rectangle[] rectangles = rectsOnIRSensor;
      if (rectangles == null)
        throw new ArgumentNullException("rectsOnIRSensor");
      ulong result = _imageObj.MapIRSensorRectsIntoIRImageBitmapRects(rectangles, rectangles.Length, floatZoom, pipMode);
      GC.KeepAlive(this);
      return result;
    }

    /// <summary>
    /// Returns the image's success flag. No null check is needed here because Point is a value
    /// type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool MapIRBitmapPoint2IRSensorPoint(ref Point ptOnIRBitmap, ref Point ptOnIRSensor)
    {
      bool mapped = _imageObj.MapIRImageBitmapPointIntoIRSensorPoint(ref ptOnIRBitmap, ref ptOnIRSensor);
      GC.KeepAlive(this);
      return mapped;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool MapIRSensorPoint2IRBitmapPoint(ref Point ptOnIRSensor, ref Point ptOnIRBitmap)
    {
      bool mapped = _imageObj.MapIRSensorPointIntoIRImageBitmapPoint(ref ptOnIRSensor, ref ptOnIRBitmap);
      GC.KeepAlive(this);
      return mapped;
    }

    /// <summary>
    /// Missing properties and unmatched keys both return string.Empty.
    /// </summary>
    public virtual string GetPrivatePropertyValue(Guid propertySetGuid, string keyName)
    {
      string privatePropertyValue = string.Empty;
      string propertyInternal = GetPrivatePropertyInternal(propertySetGuid, true);
      if (null != propertyInternal)
      {
        // Drops the first character of the stored text, then splits it into comma-separated
        // entries. Example: "#k1:v1,k2:v2" becomes entries "k1:v1" and "k2:v2", and key "k2"
        // returns "v2".
        string[] entries = propertyInternal.Substring(1, propertyInternal.Length - 1).Split(',');
        for (int index = 0; index < entries.Length; ++index)
        {
          string[] keyAndValue = entries[index].Split(':');
          // Entries without a colon are skipped, and the first entry whose key matches exactly
          // (ordinal CompareTo) wins. A value holding a colon is cut: "k:a:b" returns "a".
          if (null != keyAndValue && keyAndValue.Length > 1 && 0 == keyName.CompareTo(keyAndValue[0]))
          {
            privatePropertyValue = keyAndValue[1];
            break;
          }
        }
      }
      GC.KeepAlive(this);
      return privatePropertyValue;
    }

    /// <summary>
    /// float.NaN means the current rotation angle; any other angle is passed to the image as given.
    /// </summary>
    public virtual Bitmap GetThumbnail(float rotationAngle)
    {
      if (float.IsNaN(rotationAngle))
        rotationAngle = GetCurrentRotationAngle();
      Bitmap thumbnail = _imageObj.GetThumbnail(rotationAngle);
      GC.KeepAlive(this);
      return thumbnail;
    }

    /// <summary>
    /// Reads the image's current background temperature in Celsius and emissivity and passes them
    /// on, so the result matches GetTempMapOfIRSensor2Ex called with those same values.
    /// </summary>
    public virtual IDisposableDataBlock GetTempMapOfIRSensor2(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      double backgroundTempC = imageBase.GetBackgroundTempC();
      double emissivity = imageBase.GetEmissivity();
      IDisposableDataBlock tempMap = GetTempMapOfIRSensor2Ex(tempsInDoubles, rectOnSensor, emissivity, backgroundTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
      GC.KeepAlive(this);
      return tempMap;
    }

    public virtual IDisposableDataBlock GetTempMapOfIRSensor2([MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
    {
      return GetTempMapOfIRSensor2(0, tempsInDoubles, rectOnSensor, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
    }

    /// <summary>
    /// Requests unscaled data by passing false for getPIPScaledData.
    /// </summary>
    public virtual IDisposableDataBlock GetTempMapOfIRSensor2Ex(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
    {
      return GetTempMapOfIRSensor3Ex(tempsInDoubles, false, rectOnSensor, emissivity, bgTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
    }

    public virtual IDisposableDataBlock GetTempMapOfIRSensor2Ex([MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
    {
      return GetTempMapOfIRSensor2Ex(0, tempsInDoubles, rectOnSensor, emissivity, bgTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
    }

    public virtual IDisposableDataBlock GetTempMapOfIRSensor3Ex([MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
    {
      return GetTempMapOfIRSensor3Ex(0, tempsInDoubles, getPIPScaledData, rectOnSensor, emissivity, bgTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
    }

    /// <summary>
    /// The data rectangle is the sensor pixel rectangle for the chosen scaling, passed by ref to
    /// the image. The returned memory is wrapped in a handle, and a second handle built from it
    /// goes into the data block.
    /// </summary>
    public virtual IDisposableDataBlock GetColorMapOfIRSensor3Ex(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, Rectangle rectOnSensor, double emissivity, double bgTempC)
    {
      MemoryBlockHandle colorMapHandle = null;
      int errorCode = 0;
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      Rectangle sensorPixelsRect = imageBase.GetSensorPixelsRect(getPIPScaledData);
      MemoryBlockHandle colorMap = new MemoryBlockHandle(_imageObj.GetColorMapOfIRSensor(frameIndex, getPIPScaledData, ref sensorPixelsRect, (float) emissivity, (float) bgTempC, imageBase.GetTransmissionCorrectionCoefficient()));
      IDisposableDataBlock disposableDataBlock;
      bool ownsHandle = false;
      // ownsHandle becomes true only after DisposableDataBlockImpl.New returns. So the finally
      // block disposes colorMapHandle only when construction throws, and after success the local
      // handle is disposed on the next line.
      try
      {
        colorMapHandle = colorMap;
        MemoryBlockHandle transferredHandle = new MemoryBlockHandle(colorMapHandle);
        disposableDataBlock = DisposableDataBlockImpl.New(transferredHandle, 4, sensorPixelsRect, ref errorCode);
        ownsHandle = true;
      }
      finally
      {
        if (!ownsHandle)
          ((IDisposable) colorMapHandle).Dispose();
      }
      ((IDisposable) colorMapHandle).Dispose();
      GC.KeepAlive(this);
      return disposableDataBlock;
    }

    public virtual IDisposableDataBlock GetColorMapOfIRSensor3Ex([MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, Rectangle rectOnSensor, double emissivity, double bgTempC)
    {
      return GetColorMapOfIRSensor3Ex(0, getPIPScaledData, rectOnSensor, emissivity, bgTempC);
    }

    /// <summary>
    /// Returns a data block over a newly allocated zero-byte memory block with an empty rectangle,
    /// and elementCount stays 0. The handle is disposed with the same ownsHandle pattern as in
    /// GetColorMapOfIRSensor3Ex.
    /// </summary>
    public virtual IDisposableDataBlock GetTempCorrelationMapOfIRSensor(int frameIndex, double emissivity, double backgroundTempCelsius, double transmissivity, out int elementCount)
    {
      MemoryBlockHandle memoryHandle = null;
      elementCount = 0;
      Rectangle empty = new Rectangle();
      int errorCode = 0;
      MemoryBlockHandle newHandle = new MemoryBlockHandle();
      IDisposableDataBlock disposableDataBlock;
      bool ownsHandle = false;
      try
      {
        memoryHandle = newHandle;
        memoryHandle.reset(MemoryBlock.New(0U));
        MemoryBlockHandle transferredHandle = new MemoryBlockHandle(memoryHandle);
        disposableDataBlock = DisposableDataBlockImpl.New(transferredHandle, 0, empty, ref errorCode);
        ownsHandle = true;
      }
      finally
      {
        if (!ownsHandle)
          ((IDisposable) memoryHandle).Dispose();
      }
      ((IDisposable) memoryHandle).Dispose();
      GC.KeepAlive(this);
      return disposableDataBlock;
    }

    /// <summary>
    /// Returns the shared settings object itself. Changes made through it affect every overload
    /// that reads _bmpGenerationSettings.
    /// </summary>
    public virtual IIRBitmapGenerationSettings BitmapGenerationSettings
    {
      get
      {
        return _bmpGenerationSettings;
      }
    }

    /// <summary>
    /// Always null, and the setter discards the stream. SetAudioDataStream and GetAudioDataStream
    /// are the protected paths that work on the audio segment.
    /// </summary>
    public virtual AudioDataStream AudioAnnotation
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    public virtual Guid ImageDataGuid
    {
      get
      {
        Guid imageDataGuid = _imageObj.GetImageDataGuid();
        GC.KeepAlive(this);
        return imageDataGuid;
      }
    }

    /// <summary>
    /// Title and Severity read and write the image's own fields directly, with no change
    /// notification.
    /// </summary>
    public virtual string Title
    {
      get
      {
        string title = _imageObj.GetTitle();
        GC.KeepAlive(this);
        return title;
      }
      set
      {
        _imageObj.SetTitle(value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Always null, and the setter discards its value.
    /// </summary>
    public virtual string AssetInformation
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    public virtual string Severity
    {
      get
      {
        string severity = _imageObj.GetSeverity();
        GC.KeepAlive(this);
        return severity;
      }
      set
      {
        _imageObj.SetSeverity(value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Tied to the image's show-radiometric-annotations flag. With no image object, the getter
    /// returns false and the setter does nothing.
    /// </summary>
    public virtual bool MarkersVisible
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
        if (null != imageBase)
        {
          bool radiometricAnnotations = imageBase.GetShowRadiometricAnnotations();
          GC.KeepAlive(this);
          return radiometricAnnotations;
        }
        GC.KeepAlive(this);
        return false;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
        if (null != imageBase)
          imageBase.SetShowRadiometricAnnotations(value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// For the five standard types, markerIndex plays no part and the matching field is returned,
    /// which can be null before initialization.
    /// </summary>
    public virtual IRMarker2 GetMarkerByIndex(IR_MARKER_TYPE markerType, int markerIndex)
    {
      IRMarker2 foundMarker = null;
      switch (markerType)
      {
        case IR_MARKER_TYPE.IR_MARKER_CENTER_POINT:
        case IR_MARKER_TYPE.IR_MARKER_CENTER_BOX:
        case IR_MARKER_TYPE.IR_MARKER_HOT_POINT:
        case IR_MARKER_TYPE.IR_MARKER_COLD_POINT:
        case IR_MARKER_TYPE.IR_MARKER_FULL_ARRAY_BOX:
          switch (markerType)
          {
            case IR_MARKER_TYPE.IR_MARKER_CENTER_POINT:
              GC.KeepAlive(this);
              return _centerPoint;
            case IR_MARKER_TYPE.IR_MARKER_CENTER_BOX:
              GC.KeepAlive(this);
              return _centerBox;
            case IR_MARKER_TYPE.IR_MARKER_HOT_POINT:
              GC.KeepAlive(this);
              return _hotPoint;
            case IR_MARKER_TYPE.IR_MARKER_COLD_POINT:
              GC.KeepAlive(this);
              return _coldPoint;
            case IR_MARKER_TYPE.IR_MARKER_FULL_ARRAY_BOX:
              GC.KeepAlive(this);
              return _fullIRSensorBox;
            default:
              throw new ArgumentException("markerType");
          }
        default:
          // typeIndex counts only markers of the requested type. markerIndex is therefore a position
          // among markers of that type, not an index into the whole list. An index that is out of
          // range returns null rather than throwing.
          int typeIndex = -1;
          int i = 0;
          if (0 < _userDefinedMarkers.Count)
          {
            do
            {
              IRMarker irMarker = (IRMarker) _userDefinedMarkers[i];
              if (irMarker.Type == markerType)
              {
                ++typeIndex;
                if (typeIndex == markerIndex)
                {
                  foundMarker = (IRMarker2) irMarker;
                  break;
                }
              }
              ++i;
            }
            while (i < _userDefinedMarkers.Count);
          }
          GC.KeepAlive(this);
          return foundMarker;
      }
    }

    public virtual IRMarker2 CreatePointRectEllipseMarker(IR_MARKER_TYPE markerType, Rectangle markerLocation, string markerName, [MarshalAs(UnmanagedType.U1)] bool visible, [MarshalAs(UnmanagedType.U1)] bool sensorLocation)
    {
      switch (markerType)
      {
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POINT:
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_RECT:
        case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_ELLIPSE:
          Rectangle markerRect = GeometryHelpers.MakeSureRectHasNonNullArea(markerLocation);
          Rectangle irSensorRect = GetIRSensorRect();
          Rectangle irBitmapRect = GetIRBitmapRect();
          Rectangle irAreaRect = GetIRAreaRect();
          // Bounds come from the sensor rectangle for sensor coordinates. Otherwise they come from
          // the IR area when the open flags restrict markers to it, and from the whole IR bitmap
          // when they do not.
          Rectangle rect;
          if (sensorLocation)
            rect = irSensorRect;
          else
            rect = !IsMarkerCoordinatesConstrainedByIRAreaOnly() ? irBitmapRect : irAreaRect;
          Rectangle boundsRect = rect;
          // Containment is checked only for sensor coordinates or when markers are restricted to
          // the IR area, so bitmap coordinates outside that mode are accepted as given.
          if ((sensorLocation || IsMarkerCoordinatesConstrainedByIRAreaOnly()) && !boundsRect.Contains(markerRect))
            throw new ArgumentException("markerLocation");
          Rectangle[] rectangleArray = new Rectangle[1]
          {
            markerRect
          };
          // Bitmap coordinates are converted inside the one-element copy. From here on,
          // rectangleArray[0] holds sensor coordinates in every case.
          if (!sensorLocation)
          {
            _imageObj.GetCoordinatesMapper().MapIRImageBitmapRectsIntoIRSensorRects(rectangleArray, rectangleArray.Length);
          }
          string normalizedName = IRMarkerImpl.NormalizeMarkerName(markerName);
          // An empty normalized name gets a type letter plus the current count of that type. With
          // two point markers the new one is named P2; rectangles use A and ellipses E.
          if (string.IsNullOrEmpty(normalizedName))
          {
            switch (markerType)
            {
              case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POINT:
                int pointMarkerCount = GetMarkerCount(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POINT);
                normalizedName = "P" + pointMarkerCount.ToString();
                break;
              case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_RECT:
                int rectMarkerCount = GetMarkerCount(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_RECT);
                normalizedName = "A" + rectMarkerCount.ToString();
                break;
              default:
                if (markerType == IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_ELLIPSE)
                {
                  int ellipseMarkerCount = GetMarkerCount(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_ELLIPSE);
                  normalizedName = "E" + ellipseMarkerCount.ToString();
                  break;
                }
                break;
            }
          }
          int errorCode = 0;
          IIRMarkerSetup markerSetup = null;
          Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
          switch (markerType)
          {
            case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POINT:
              IIRPointMarkerSetup irPointMarkerSetup = (IIRPointMarkerSetup) imageBase.CreatePointMarker(normalizedName, ref errorCode);
              markerSetup = irPointMarkerSetup;
              if (irPointMarkerSetup == null)
                throw new IRAccessLibException();
              // A point marker keeps only the top-left corner of the rectangle as its location.
              Point point = new Point(rectangleArray[0].Left, rectangleArray[0].Top);
              irPointMarkerSetup.SetPointLocation(point);
              break;
            case IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_RECT:
              IIRRectMarkerSetup rectMarkerSetup = (IIRRectMarkerSetup) imageBase.CreateRectMarker(normalizedName, ref errorCode);
              markerSetup = rectMarkerSetup;
              if (rectMarkerSetup == null)
                throw new IRAccessLibException();
              rectMarkerSetup.SetRectLocation(rectangleArray[0]);
              break;
            default:
              if (markerType == IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_ELLIPSE)
              {
                IIREllipseMarkerSetup ellipseMarkerSetup = (IIREllipseMarkerSetup) imageBase.CreateEllipseMarker(normalizedName, ref errorCode);
                markerSetup = ellipseMarkerSetup;
                if (ellipseMarkerSetup == null)
                  throw new IRAccessLibException();
                ellipseMarkerSetup.SetEllipseLocation(rectangleArray[0]);
                break;
              }
              break;
          }
          if (markerSetup == null)
            throw new IRAccessLibException();
          // Visibility is set on the image's marker before it is wrapped, so the image holds the
          // full state even if wrapping fails below.
          markerSetup.SetVisible(visible);
          IRMarkerImpl irMarkerImpl = null;
          // If wrapping or adding to the list throws, the marker just created in the image is
          // deleted again, keeping the image and _userDefinedMarkers in step.
          try
          {
            irMarkerImpl = new IRMarkerImpl(this, markerType, markerSetup);
            _userDefinedMarkers.Add(irMarkerImpl);
          }
          catch (Exception)
          {
            GetImageObj().DeleteMarker(markerSetup);
            throw;
          }
          GC.KeepAlive(this);
          return irMarkerImpl;
        default:
          throw new ArgumentException("markerType");
      }
    }

    public virtual IRMarker2 CreateLineMarker(Point lineStart, Point lineEnd, string markerName, [MarshalAs(UnmanagedType.U1)] bool visible, [MarshalAs(UnmanagedType.U1)] bool sensorLocation)
    {
      Rectangle irSensorRect = GetIRSensorRect();
      Rectangle irBitmapRect = GetIRBitmapRect();
      Rectangle irAreaRect = GetIRAreaRect();
      Rectangle rect;
      if (sensorLocation)
        rect = irSensorRect;
      else
        rect = !IsMarkerCoordinatesConstrainedByIRAreaOnly() ? irBitmapRect : irAreaRect;
      Rectangle rectangle = rect;
      // Both endpoints are checked against the same bounds as in CreatePointRectEllipseMarker,
      // start first, so an invalid start is reported even when the end is invalid too.
      if ((sensorLocation || IsMarkerCoordinatesConstrainedByIRAreaOnly()) && !rectangle.Contains(lineStart))
        throw new ArgumentException("lineStart");
      if ((sensorLocation || IsMarkerCoordinatesConstrainedByIRAreaOnly()) && !rectangle.Contains(lineEnd))
        throw new ArgumentException("lineEnd");
      // The endpoints are copied into a new array, so mapping them to sensor coordinates leaves
      // the caller's points unchanged.
      Point[] pointArray = new Point[2]
      {
        lineStart,
        lineEnd
      };
      if (!sensorLocation)
      {
        _imageObj.GetCoordinatesMapper().MapIRImageBitmapPointsIntoIRSensorPoints(pointArray, pointArray.Length);
      }
      string normalizedName = IRMarkerImpl.NormalizeMarkerName(markerName);
      // Default name is L plus the current number of line markers; the first line becomes L0.
      if (string.IsNullOrEmpty(normalizedName))
      {
        int markerCount = GetMarkerCount(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_LINE);
        normalizedName = "L" + markerCount.ToString();
      }
      int errorCode = 0;
      IIRLineMarkerSetup irLineMarkerSetup = (IIRLineMarkerSetup) _imageObj.CreateLineMarker(normalizedName, ref errorCode);
      if (irLineMarkerSetup == null)
        throw new IRAccessLibException();
      irLineMarkerSetup.SetStartLocation(pointArray[0]);
      irLineMarkerSetup.SetEndLocation(pointArray[1]);
      irLineMarkerSetup.SetVisible(visible);
      // The same rollback as for other markers: the image's line marker is deleted if wrapping or
      // listing fails.
      IRMarkerImpl irMarkerImpl = null;
      try
      {
        irMarkerImpl = new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_LINE, irLineMarkerSetup);
        _userDefinedMarkers.Add(irMarkerImpl);
      }
      catch (Exception)
      {
        GetImageObj().DeleteMarker(irLineMarkerSetup);
        throw;
      }
      GC.KeepAlive(this);
      return irMarkerImpl;
    }

    public virtual IRMarker2 CreatePolygonMarker(Point[] polygonPoints, string markerName, [MarshalAs(UnmanagedType.U1)] bool visible, [MarshalAs(UnmanagedType.U1)] bool sensorLocation)
    {
      if (polygonPoints == null)
        throw new ArgumentNullException("polygonPoints");
      // Accepts 3 to 65535 points with one unsigned check. With 2 points, 2 - 3 wraps to
      // 4294967295 and throws; with 65535, the result is 65532, which passes and still fits the
      // ushort count passed to SetPointList.
      if ((uint) (polygonPoints.Length - 3) > ushort.MaxValue - 3U)
        throw new ArgumentException("polygonPoints");
      Rectangle irSensorRect = GetIRSensorRect();
      Rectangle irBitmapRect = GetIRBitmapRect();
      Rectangle irAreaRect = GetIRAreaRect();
      Rectangle rect;
      if (sensorLocation)
        rect = irSensorRect;
      else
        rect = !IsMarkerCoordinatesConstrainedByIRAreaOnly() ? irBitmapRect : irAreaRect;
      Rectangle rectangle = rect;
      // Every vertex must lie inside the bounds in the same cases as for the other marker types.
      if (sensorLocation || IsMarkerCoordinatesConstrainedByIRAreaOnly())
      {
        for (int index = 0; index < polygonPoints.Length; ++index)
        {
          if (!rectangle.Contains(polygonPoints[index]))
            throw new ArgumentException("polygonPoints");
        }
      }
      // Bitmap coordinates are mapped in place, so the array is cloned first and the caller's
      // polygonPoints stays unchanged.
      if (!sensorLocation)
        polygonPoints = (Point[]) polygonPoints.Clone();
      if (!sensorLocation)
      {
        _imageObj.GetCoordinatesMapper().MapIRImageBitmapPointsIntoIRSensorPoints(polygonPoints, polygonPoints.Length);
      }
      string markerName1 = IRMarkerImpl.NormalizeMarkerName(markerName);
      // Default name is A plus the current number of polygon markers; with one polygon present the
      // new one is A1.
      if (string.IsNullOrEmpty(markerName1))
      {
        int markerCount = GetMarkerCount(IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POLYGON);
        markerName1 = "A" + markerCount.ToString();
      }
      int errorCode = 0;
      IIRPolygonMarkerSetup irPolygonMarkerSetup = (IIRPolygonMarkerSetup) _imageObj.CreatePolygonMarker(markerName1, ref errorCode);
      if (irPolygonMarkerSetup == null)
        throw new IRAccessLibException();
      // A nonzero result from SetPointList deletes the just-created marker from the image before
      // throwing, so no half-built polygon stays behind.
      if (irPolygonMarkerSetup.SetPointList(polygonPoints, (ushort) polygonPoints.Length, sensorLocation) != 0)
      {
        GetImageObj().DeleteMarker(irPolygonMarkerSetup);
        throw new IRAccessLibException();
      }
      irPolygonMarkerSetup.SetVisible(visible);
      IRMarkerImpl irMarkerImpl = null;
      try
      {
        irMarkerImpl = new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POLYGON, irPolygonMarkerSetup);
        _userDefinedMarkers.Add(irMarkerImpl);
      }
      catch (Exception)
      {
        GetImageObj().DeleteMarker(irPolygonMarkerSetup);
        throw;
      }
      GC.KeepAlive(this);
      return irMarkerImpl;
    }

    public virtual float GetTransmissionCorrectionCoefficient()
    {
      float transmissionCorrectionCoefficient = _imageObj.GetTransmissionCorrectionCoefficient();
      GC.KeepAlive(this);
      return transmissionCorrectionCoefficient;
    }

    /// <summary>
    /// Same pattern as SetEmissivity: marker statistics are invalidated only when the coefficient
    /// the image returns differs from the one it held before.
    /// </summary>
    public virtual float SetTransmissionCorrectionCoefficient(float transmissionCorrectionCoeff)
    {
      double oldCoefficient = _imageObj.GetTransmissionCorrectionCoefficient();
      double coefficient = _imageObj.SetTransmissionCorrectionCoefficient(transmissionCorrectionCoeff);
      if (coefficient != oldCoefficient)
        InvalidateTempMarkersStatistics();
      return (float) coefficient;
    }

    /// <summary>
    /// Humidity and distance setters store nothing and return 0, the getters return 0, and
    /// GetHumidityTransmission returns 1.
    /// </summary>
    public virtual int GetHumidityPercent()
    {
      return 0;
    }

    public virtual int SetHumidityPercent(int value)
    {
      return 0;
    }

    public virtual int GetDistanceMeters()
    {
      return 0;
    }

    public virtual int SetDistanceMeters(int value)
    {
      return 0;
    }

    public virtual float GetHumidityTransmission()
    {
      return 1f;
    }

    /// <summary>
    /// Forwarded to the image, which recomputes a Celsius temperature for new emissivity,
    /// background and transmission values.
    /// </summary>
    public virtual double GetTemperatureValueUnderDifferentAssumptions(double temperatureC, double origEmiss, double origBGTemp, double origTransmission, double newEmiss, double newBGTemp, double newTransmission)
    {
      double assumptions = _imageObj.GetTemperatureValueUnderDifferentAssumptions(temperatureC, origEmiss, origBGTemp, origTransmission, newEmiss, newBGTemp, newTransmission);
      GC.KeepAlive(this);
      return assumptions;
    }

    public virtual double ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff)
    {
      double tempC = _imageObj.ConvertSensorValue2TempC(frameIndex, sensorValue, em, bgTempC, transmissionCoeff);
      GC.KeepAlive(this);
      return tempC;
    }

    public virtual double ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff)
    {
      double sensorValue = _imageObj.ConvertTempC2SensorValue(frameIndex, tempC, em, bgTempC, transmissionCoeff);
      GC.KeepAlive(this);
      return sensorValue;
    }

    public virtual void GetAutoscaleTemperatureRange(int frameIndex, TemperatureUnit desiredTempUnits, [In, Out] ref float rangeMin, [In, Out] ref float rangeMax)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      TemperatureUnit tempUnit = desiredTempUnits;
      // Celsius, Fahrenheit and UnknownTempUnit are passed through. Any other unit value is
      // replaced with the image's default unit.
      switch (desiredTempUnits)
      {
        case TemperatureUnit.UnknownTempUnit:
        case TemperatureUnit.Celsius:
        case TemperatureUnit.Fahrenheit:
          break;
        default:
          tempUnit = imageBase.GetDefaultTempUnits();
          break;
      }
      float trueMin = 0f;
      float trueMax = 0f;
      // The caller's incoming rangeMin and rangeMax are not read. Both are overwritten with the
      // range the image computes.
      imageBase.GetAutoscaleTemperatureRange(frameIndex, tempUnit, false, float.NaN, ref trueMin, ref trueMax);
      rangeMin = trueMin;
      rangeMax = trueMax;
      GC.KeepAlive(this);
    }

    public virtual void GetAutoscaleTemperatureRange(TemperatureUnit desiredTempUnits, [In, Out] ref float rangeMin, [In, Out] ref float rangeMax)
    {
      GetAutoscaleTemperatureRange(0, desiredTempUnits, ref rangeMin, ref rangeMax);
    }

    public virtual event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        // Subscribing is allowed only when the file was opened in interactive mode; otherwise
        // IRAccessLibException is thrown and no handler is added.
        if (!IsOpenedInInteractiveMode())
          throw new IRAccessLibException("Image has not been opened in interactive mode.");
        this._handlers = (PropertyChangedEventHandler) Delegate.Combine(this._handlers, value);
        GC.KeepAlive(this);
      }
      remove
      {
        // Removal has no mode check, so a handler can be removed at any time.
        this._handlers = (PropertyChangedEventHandler) Delegate.Remove(this._handlers, value);
        GC.KeepAlive(this);
      }
    }

    [SpecialName]
    protected virtual void raise_PropertyChanged(object o, PropertyChangedEventArgs args)
    {
      // Invokes through a local copy, so a handler removed after the null check cannot turn the
      // call into a null invocation.
      PropertyChangedEventHandler changedEventHandler = this._handlers;
      if (changedEventHandler != null)
        changedEventHandler(o, args);
      GC.KeepAlive(this);
    }

    public virtual Size ModelIRSensorSize
    {
      get
      {
        Size deviceModelIrSensorSize = _imageObj.GetTIDeviceModelIRSensorSize();
        GC.KeepAlive(this);
        return deviceModelIrSensorSize;
      }
    }

    /// <summary>
    /// Fixed at 1.0.
    /// </summary>
    public virtual double VLAlphaMultiplier
    {
      get
      {
        return 1.0;
      }
    }

    /// <summary>
    /// Null when there is no image object. Otherwise the image's compass data is returned as it is.
    /// </summary>
    public virtual CompassData CompassInfo
    {
      get
      {
        Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
        if (null != imageBase)
        {
          CompassData compassInfo = imageBase.CompassInfo;
          GC.KeepAlive(this);
          return compassInfo;
        }
        GC.KeepAlive(this);
        return null;
      }
    }

    /// <summary>
    /// GPS, air temperature, relative humidity and distance data are always null here, and
    /// GetDewpointValue returns NaN.
    /// </summary>
    public virtual GPSData GPSInfo
    {
      get
      {
        return null;
      }
    }

    public virtual AirTemperatureData AirTemperatureInfo
    {
      get
      {
        return null;
      }
    }

    public virtual RelativeHumidityData RelativeHumidityInfo
    {
      get
      {
        return null;
      }
    }

    public virtual DistanceMeasurementData GetDistanceMeasurement(int frameIndex)
    {
      return null;
    }

    public virtual double GetDewpointValue()
    {
      return double.NaN;
    }

    /// <summary>
    /// Wraps the image's meter data on first use. If the image has none, the field stays null and
    /// the next read asks the image again.
    /// </summary>
    public virtual ISelmetraWirelessMeterData MeterData
    {
      get
      {
        if (null == _meterData)
        {
          Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
          if (null != imageBase)
          {
            IFWCSData meterData = imageBase.MeterData;
            if (null != meterData)
              _meterData = new MeterReadingHelper(meterData);
          }
        }
        return _meterData;
      }
    }

    public virtual IMAGE_SHARPENING_MODE ImageSharpeningMode
    {
      get
      {
        return _imageSharpeningMode;
      }
      set
      {
        _imageSharpeningMode = value;
      }
    }

    public virtual bool IsImageSharpeningModeSupported
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return false;
      }
    }

    public virtual string ImageSharpeningModeSettings
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    /// <summary>
    /// Creates a new wrapper over the image object on every read; nothing is cached.
    /// </summary>
    public virtual ReferenceImages ReferenceImagesList
    {
      get
      {
        return new ReferenceImagesImpl(_imageObj);
      }
    }

    /// <summary>
    /// The explicit interface member forwards to the virtual internal method, so derived classes
    /// can override the handling.
    /// </summary>
    void IPropertyChangeWatcher.HandlePropertyChange(object sender, PropertyChangedEventArgs args)
    {
      HandlePropertyChange(sender, args);
    }

    /// <summary>
    /// Acts only when sender is non-null, handlers are attached, and sender is exactly
    /// IRBitmapGenerationSettings; a derived type does not match. Each known property name becomes
    /// the matching Change call with throw disabled and clientCall false, and any other name only
    /// marks IRBitmap as changed. All names are fired as one batch.
    /// </summary>
    internal virtual void HandlePropertyChange(object sender, PropertyChangedEventArgs args)
    {
      if (sender != null && this._handlers != null)
      {
        if (sender.GetType() == typeof (IRBitmapGenerationSettings))
        {
          this.StartAccumulatingChanges();
          string propertyName = args.PropertyName;
          if (propertyName == "IRBitmapSize")
            this.ChangeIRBitmapSize(this._bmpGenerationSettings.IRBitmapSize);
          else if (propertyName == "FractionalZoom")
            this.ChangeFractionalZoom(false, this._bmpGenerationSettings.FractionalZoom);
          else if (propertyName == "PIPModeOverride")
          {
            // With clientCall false, the PIP mode is written to the file only when the override
            // ends up cleared, that is when PIPModeOverride is null.
            bool? pipModeOverride = this._bmpGenerationSettings.PIPModeOverride;
            this.ChangePIPMode(false, pipModeOverride, false);
          }
          else if (propertyName == "BlendingLevelOverride")
          {
            int? nullable = this._bmpGenerationSettings.BlendingLevelOverride;
            this.ChangeBlendingLevel(false, nullable, false);
          }
          else
            this.NotifyIRBitmapChange();
          this.StopAccumulatingChanges(true);
        }
      }
      else
        GC.KeepAlive(this);
    }

    /// <summary>
    /// The four open-flag checks below read one bit each from the IR file's flags and return false
    /// when the file is neither IRFileObject nor IRFileExObject. Example with flags 10 (binary
    /// 1010): fusion is constrained (bit 0 clear), marker coordinates are not limited to the IR
    /// area (bit 1 set), isotherms with color alarms are not allowed (bit 2 clear), and interactive
    /// mode is on (bit 3 set).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal bool IsFusionLevelConstrained()
    {
      IRFileObject irFileObject = this._irFile as IRFileObject;
      if (null != irFileObject)
      {
        // ~(flags & 1) & 1 equals 1 exactly when bit 0 is 0, so a clear bit means the level is
        // constrained.
        int flagBit = ~((int) irFileObject.GetOpenFlagsInternal() & 1) & 1;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      IRFileExObject irFileExObject = this._irFile as IRFileExObject;
      if (null != irFileExObject)
      {
        int flagBit = ~((int) irFileExObject.GetOpenFlagsInternal() & 1) & 1;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      GC.KeepAlive(this);
      return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal bool IsMarkerCoordinatesConstrainedByIRAreaOnly()
    {
      IRFileObject irFileObject = this._irFile as IRFileObject;
      if (null != irFileObject)
      {
        // Shifting right by one and inverting makes a clear bit 1 mean marker coordinates must
        // stay inside the IR area.
        uint flagBit = ~(irFileObject.GetOpenFlagsInternal() >> 1) & 1u;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      IRFileExObject irFileExObject = this._irFile as IRFileExObject;
      if (null != irFileExObject)
      {
        uint flagBit = ~(irFileExObject.GetOpenFlagsInternal() >> 1) & 1u;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      GC.KeepAlive(this);
      return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal bool IsIsothermsAllowedWithColorAlarms()
    {
      IRFileObject irFileObject = this._irFile as IRFileObject;
      if (null != irFileObject)
      {
        // Unlike the two checks above, this bit is read directly: bit 2 set means allowed.
        uint flagBit = irFileObject.GetOpenFlagsInternal() >> 2 & 1u;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      IRFileExObject irFileExObject = this._irFile as IRFileExObject;
      if (null != irFileExObject)
      {
        uint flagBit = irFileExObject.GetOpenFlagsInternal() >> 2 & 1u;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      GC.KeepAlive(this);
      return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal bool IsOpenedInInteractiveMode()
    {
      IRFileObject irFileObject = this._irFile as IRFileObject;
      if (null != irFileObject)
      {
        // Bit 3 set means interactive. Subscribing to PropertyChanged and collecting change names
        // both depend on it.
        uint flagBit = irFileObject.GetOpenFlagsInternal() >> 3 & 1u;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      IRFileExObject irFileExObject = this._irFile as IRFileExObject;
      if (null != irFileExObject)
      {
        uint flagBit = irFileExObject.GetOpenFlagsInternal() >> 3 & 1u;
        GC.KeepAlive(this);
        return flagBit != 0;
      }
      GC.KeepAlive(this);
      return false;
    }

    /// <summary>
    /// These rectangles give the bounds that the marker Create* methods check against, depending on
    /// coordinate kind and open flags.
    /// </summary>
    internal Rectangle GetIRBitmapRect()
    {
      Rectangle irBitmapRect = _imageObj.GetIRBitmapRect();
      GC.KeepAlive(this);
      return irBitmapRect;
    }

    internal Selmetra.Thermography.IRImage.IRSensor GetIRSensor()
    {
      Selmetra.Thermography.IRImage.IRSensor iirSensor = _imageObj.GetIRSensor();
      GC.KeepAlive(this);
      return iirSensor;
    }

    internal Rectangle GetIRSensorRect()
    {
      Rectangle irSensorRect = _imageObj.GetIRSensorRect();
      GC.KeepAlive(this);
      return irSensorRect;
    }

    internal Rectangle GetIRAreaRect()
    {
      Rectangle irAreaRect = _imageObj.GetIRAreaRect();
      GC.KeepAlive(this);
      return irAreaRect;
    }

    /// <summary>
    /// Celsius values for internal use, without the unit conversion done by GetDisplayRangeMinTemp
    /// and GetDisplayRangeMaxTemp.
    /// </summary>
    internal virtual double DisplayMinTempC
    {
      get
      {
        double minDisplayTempC = _imageObj.GetMinDisplayTempC(-1);
        GC.KeepAlive(this);
        return minDisplayTempC;
      }
    }

    internal virtual double DisplayMaxTempC
    {
      get
      {
        double maxDisplayTempC = _imageObj.GetMaxDisplayTempC(-1);
        GC.KeepAlive(this);
        return maxDisplayTempC;
      }
    }

    internal virtual Size IRSensorSize
    {
      get
      {
        Size deviceIrSensorSize = _imageObj.GetTIDeviceIRSensorSize();
        GC.KeepAlive(this);
        return deviceIrSensorSize;
      }
    }

    internal virtual Size VLSensorSize
    {
      get
      {
        Size deviceVlSensorSize = _imageObj.GetTIDeviceVLSensorSize();
        GC.KeepAlive(this);
        return deviceVlSensorSize;
      }
    }

    /// <summary>
    /// Same value as GetPrimaryIRLensType: both cast the image's IR lens type to IR_LENS_TYPE.
    /// </summary>
    internal virtual IR_LENS_TYPE IRLensType
    {
      get
      {
        IR_LENS_TYPE primaryIrLensType = (IR_LENS_TYPE) _imageObj.GetIRLensType();
        GC.KeepAlive(this);
        return primaryIrLensType;
      }
    }

    /// <summary>
    /// Returns the encoded values as the image stores them; no decoding is done here.
    /// </summary>
    internal uint GetEncodedTIDeviceSoftwareVersion()
    {
      uint softwareVersion = _imageObj.GetEncodedTIDeviceSoftwareVersion();
      GC.KeepAlive(this);
      return softwareVersion;
    }

    internal uint GetEncodedTIDeviceFirmwareVersion()
    {
      uint firmwareVersion = _imageObj.GetEncodedTIDeviceFirmwareVersion();
      GC.KeepAlive(this);
      return firmwareVersion;
    }

    internal string GetTIDeviceModelName()
    {
      string deviceModelName = _imageObj.GetTIDeviceModelName();
      GC.KeepAlive(this);
      return deviceModelName;
    }

    internal string GetTIDeviceSerialNumber()
    {
      string deviceSerialNumber = _imageObj.GetTIDeviceSerialNumber();
      GC.KeepAlive(this);
      return deviceSerialNumber;
    }

    internal long GetTIDeviceCalibrationDateInWindowsFormat()
    {
      long deviceCalibrationDateInWindowsFormat = _imageObj.GetTIDeviceCalibrationDateInWindowsFormat();
      GC.KeepAlive(this);
      return deviceCalibrationDateInWindowsFormat;
    }

    internal int GetTIDeviceCalibrationRun()
    {
      int deviceCalibrationRun = _imageObj.GetTIDeviceCalibrationRun();
      GC.KeepAlive(this);
      return deviceCalibrationRun;
    }

    internal IR_LENS_TYPE GetPrimaryIRLensType()
    {
      IR_LENS_TYPE primaryIrLensType = (IR_LENS_TYPE) _imageObj.GetIRLensType();
      GC.KeepAlive(this);
      return primaryIrLensType;
    }

    internal string GetPrimaryIRLensDescription()
    {
      string irLensDescription = _imageObj.GetIRLensDescription();
      GC.KeepAlive(this);
      return irLensDescription;
    }

    internal string GetPrimaryIRLensSerialNumber()
    {
      string irLensSerialNumber = _imageObj.GetIRLensSerialNumber();
      GC.KeepAlive(this);
      return irLensSerialNumber;
    }

    internal IR_LENS_TYPE GetAddOnIRLensType()
    {
      IR_LENS_TYPE irLensType = (IR_LENS_TYPE) _imageObj.GetAddOnIRLensType();
      GC.KeepAlive(this);
      return irLensType;
    }

    internal string GetAddOnIRLensDescription()
    {
      string irLensDescription = _imageObj.GetAddOnIRLensDescription();
      GC.KeepAlive(this);
      return irLensDescription;
    }

    internal string GetAddOnIRLensSerialNumber()
    {
      string irLensSerialNumber = _imageObj.GetAddOnIRLensSerialNumber();
      GC.KeepAlive(this);
      return irLensSerialNumber;
    }

    internal Rectangle GetCenterPointIRSensorLocation()
    {
      Rectangle pointIrSensorLocation = _imageObj.GetCenterPointIRSensorLocation();
      GC.KeepAlive(this);
      return pointIrSensorLocation;
    }

    internal Rectangle GetColdPointIRSensorLocation(int frameIndex)
    {
      Rectangle pointIrSensorLocation = _imageObj.GetColdPointIRSensorLocation(frameIndex);
      GC.KeepAlive(this);
      return pointIrSensorLocation;
    }

    internal Rectangle GetHotPointIRSensorLocation(int frameIndex)
    {
      Rectangle pointIrSensorLocation = _imageObj.GetHotPointIRSensorLocation(frameIndex);
      GC.KeepAlive(this);
      return pointIrSensorLocation;
    }

    /// <summary>
    /// These three properties return the palette, isotherm and color alarm setups straight from the
    /// image.
    /// </summary>
    internal IIRPaletteScaleSetup InternalPaletteSettings
    {
      get
      {
        IIRPaletteScaleSetup paletteSetup = _imageObj.GetPaletteSetup();
        GC.KeepAlive(this);
        return paletteSetup;
      }
    }

    internal IIRIsothermScaleSetup InternalIsothermSettings
    {
      get
      {
        IIRIsothermScaleSetup isothermSetup = _imageObj.GetIsothermSetup();
        GC.KeepAlive(this);
        return isothermSetup;
      }
    }

    internal IIRColorAlarmScaleSetup InternalColorAlarmSettings
    {
      get
      {
        IIRColorAlarmScaleSetup alarmSetup = _imageObj.GetTemperatureAlarmSetup();
        GC.KeepAlive(this);
        return alarmSetup;
      }
    }

    /// <summary>
    /// Empty hooks for derived classes. DoAfterSaveProcessing calls RemoveThumbnails once a save
    /// has finished.
    /// </summary>
    protected virtual void RemoveThumbnails()
    {
    }

    protected virtual void UpdateThumbnails([MarshalAs(UnmanagedType.U1)] bool persistingToDisk)
    {
    }

    internal override void DoAfterSaveProcessing()
    {
      RemoveThumbnails();
    }

    internal Selmetra.Thermography.IRImage.IRImageBase GetImageObj()
    {
      return _imageObj;
    }

    /// <summary>
    /// Always throws NotSupportedException. The message names the method and the library version,
    /// and a second line naming the replacement is added only when replacementMethodName is
    /// non-empty.
    /// </summary>
    protected static void ThrowObsoletedMethodCallException(string methodName, string replacementMethodName, string libVersion)
    {
      string message = "Method '" + methodName + "' has been obsoleted starting from the IRAccess Library release version " + libVersion + ".";
      if (replacementMethodName != null && replacementMethodName.Length > 0)
      {
        message = message + "\r\nPlease switch your code on using replacement method '" + replacementMethodName + "'.";
      }
      throw new NotSupportedException(message);
    }

    /// <summary>
    /// Clears any earlier collector first, then creates one only in interactive mode with handlers
    /// attached. Otherwise the field stays null and every Notify* call until
    /// StopAccumulatingChanges does nothing.
    /// </summary>
    protected void StartAccumulatingChanges()
    {
      this._accumulatedChanges = null;
      if (!this.IsOpenedInInteractiveMode() || this._handlers == null)
        return;
      this._accumulatedChanges = new PropertyChangesCollector(this, this._handlers);
    }

    /// <summary>
    /// Outside interactive mode it returns at once, since no collector could have been created.
    /// With fireChanges false the collected names are discarded; either way the field is cleared
    /// afterwards.
    /// </summary>
    protected void StopAccumulatingChanges([MarshalAs(UnmanagedType.U1)] bool fireChanges)
    {
      if (!this.IsOpenedInInteractiveMode())
        return;
      PropertyChangesCollector accumulatedChanges = this._accumulatedChanges;
      if (accumulatedChanges == null)
        return;
      if (fireChanges)
        accumulatedChanges.FireAccumulatedChanges();
      this._accumulatedChanges = null;
    }

    /// <summary>
    /// Without a control image the effective mode is false. Otherwise the settings' PIPModeOverride
    /// is copied into _pipModeSetting as a side effect and wins when set; with no override, the
    /// mode the image was opened with is returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool GetEffectivePIPMode([MarshalAs(UnmanagedType.U1)] bool pipModeOnImageOpen)
    {
      if (_controlImage.@get() == null)
      {
        GC.KeepAlive(this);
        return false;
      }
      bool pipMode;
      bool? pipModeOverride = _bmpGenerationSettings.PIPModeOverride;
      _pipModeSetting = pipModeOverride;
      if (_pipModeSetting.HasValue)
      {
        pipMode = (bool) _pipModeSetting;
        GC.KeepAlive(this);
        return pipMode;
      }
      GC.KeepAlive(this);
      return pipModeOnImageOpen;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool ChangePIPMode([MarshalAs(UnmanagedType.U1)] bool throwOnInvalidPIP, bool? newPIPMode, [MarshalAs(UnmanagedType.U1)] bool clientCall)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      // storedPIPMode is the image's stored mode. effectivePIPMode is the effective mode, which may come from
      // the override. The override is compared with the new value so that no-op changes return
      // false before anything is written.
      bool storedPIPMode = imageBase.GetPIPMode();
      bool effectivePIPMode = this.PIPMode;
      bool requestedPIPMode;
      // A requested mode is stored as the override only when the image supports PIP and the
      // request fits what the image requires. Asking for PIP when full-screen mode is required, or
      // for no PIP when PIP is required, keeps the old override, while requestedPIPMode still
      // holds the request.
      if (newPIPMode.HasValue)
      {
        requestedPIPMode = (bool) newPIPMode;
        if (imageBase.IsPIPModeSupported())
        {
          if (requestedPIPMode)
          {
            if (!imageBase.IsFSModeRequired())
              _pipModeSetting = newPIPMode;
          }
          else if (!imageBase.IsPIPModeRequired())
            _pipModeSetting = newPIPMode;
        }
        else
        {
          // When PIP is unsupported, a PIP request throws only if throwOnInvalidPIP is set.
          // Otherwise the target falls back to false and the override is cleared.
          if (requestedPIPMode && throwOnInvalidPIP)
            throw new NotSupportedException("PIP mode adjustment");
          requestedPIPMode = false;
          _pipModeSetting = new bool?();
        }
      }
      else
      {
        // A null request means returning to the image's stored mode with no override.
        requestedPIPMode = storedPIPMode;
        _pipModeSetting = new bool?();
      }
      // If the effective mode already matches the target, nothing is written and no change is
      // recorded.
      if (effectivePIPMode == requestedPIPMode)
        return false;
      // The mode goes to the file for client calls and whenever no override remains; a
      // settings-driven override alone is not written to the file.
      SetPIPMode_ImageTypeSpecific(requestedPIPMode, clientCall || !_pipModeSetting.HasValue);
      // Without a collector the change is still applied but nothing is recorded. With one,
      // PIPMode, the IR area location and the bitmap are all marked changed.
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges == null)
        return true;
      accumulatedChanges.AddPropertyChange("PIPMode");
      NotifyPIPAreaLocationChange();
      NotifyIRBitmapChange();
      return true;
    }

    /// <summary>
    /// The override is copied from the settings only when a control image exists; otherwise
    /// _blendingLevelSetting keeps its current value.
    /// </summary>
    protected void InitBlendingLevelSetting()
    {
      if (_controlImage.@get() == null)
        GC.KeepAlive(this);
      else
        _blendingLevelSetting = _bmpGenerationSettings.BlendingLevelOverride;
      GC.KeepAlive(this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool ChangeBlendingLevel([MarshalAs(UnmanagedType.U1)] bool throwOnInvalidLevel, int? newBlendingLevel, [MarshalAs(UnmanagedType.U1)] bool clientCall)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      // On an image without blending support the method returns true at once and changes nothing.
      if (!imageBase.IsBlendingLevelAdjustmentSupported())
        return true;
      int imageBlendingLevel = imageBase.GetBlendingLevel();
      int currentLevel;
      // The current level is the override when set, otherwise the image's stored level; the
      // comparison below uses it.
      if (_blendingLevelSetting.HasValue)
        currentLevel = (int) _blendingLevelSetting;
      else
        currentLevel = imageBlendingLevel;
      int newLevel;
      if (newBlendingLevel.HasValue)
      {
        // Requests are clamped to 0..255: -4 gives 0, 300 gives 255 and 128 stays 128.
        int requestedLevel = (int) newBlendingLevel;
        int clampedLevel;
        if (requestedLevel < 0)
          clampedLevel = 0;
        else
          clampedLevel = requestedLevel > byte.MaxValue ? byte.MaxValue : requestedLevel;
        newLevel = clampedLevel;
        if (imageBase.IsBlendingLevelAdjustmentSupported())
        {
          _blendingLevelSetting = new int?(clampedLevel);
        }
        else
        {
          if (throwOnInvalidLevel)
            throw new NotSupportedException("Blending adjustment");
          _blendingLevelSetting = new int?();
          return false;
        }
      }
      else
      {
        // A null request means returning to the image's stored level with no override.
        newLevel = imageBlendingLevel;
        _blendingLevelSetting = new int?();
      }
      // An unchanged level returns false, with nothing written and nothing recorded.
      if (currentLevel == newLevel)
        return false;
      // The level is written to the image for client calls, and for settings-driven calls only
      // when no override remains. A settings override alone just updates _blendingLevelSetting,
      // which the BlendingLevel getter prefers.
      int writeToImage = !clientCall && _blendingLevelSetting.HasValue ? 0 : 1;
      if (writeToImage != 0)
        imageBase.SetBlendingLevel(newLevel);
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges == null)
        return true;
      accumulatedChanges.AddPropertyChange("BlendingLevel");
      NotifyIRBitmapChange();
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool ChangeIRBitmapSize(Size newSize)
    {
      bool bitmapSizeChanged = false;
      bool fractionalZoomChanged = false;
      bool zoomFactorChanged = false;
      bool minSupportedZoomFactorChanged = false;
      bool maxSupportedZoomFactorChanged = false;
      // The image reports which of five values changed, and each flag raises exactly one matching
      // notification. No notification is raised when the image reports no resize.
      bool resized = _imageObj.ChangeBaseIRImageBitmapSize(newSize, ref bitmapSizeChanged, ref fractionalZoomChanged, ref zoomFactorChanged, ref minSupportedZoomFactorChanged, ref maxSupportedZoomFactorChanged);
      if (resized)
      {
        if (bitmapSizeChanged)
          NotifyIRBitmapSizeChange();
        if (fractionalZoomChanged)
          NotifyFractionalZoomChange();
        if (zoomFactorChanged)
          NotifyZoomFactorChange();
        if (minSupportedZoomFactorChanged)
          NotifyMinSupportedZoomFactorChange();
        if (maxSupportedZoomFactorChanged)
          NotifyMaxSupportedZoomFactorChange();
      }
      return resized;
    }

    /// <summary>
    /// A size change also changes the IR area location and the bitmap, so all three names are
    /// recorded together. Nothing is recorded without an open collector.
    /// </summary>
    protected void NotifyIRBitmapSizeChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges == null)
        return;
      accumulatedChanges.AddPropertyChange("IRBitmapSize");
      NotifyPIPAreaLocationChange();
      NotifyIRBitmapChange();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool ChangeRotationAngle(float newRotationAngle)
    {
      bool rotationChanged = false;
      // The notification depends only on the returned bool. A successful call marks the size, area
      // and bitmap as changed.
      if (!_imageObj.ChangeRotationAngle(true, newRotationAngle, ref rotationChanged))
      {
        GC.KeepAlive(this);
        return false;
      }
      NotifyIRBitmapSizeChange();
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool ChangeIntegralZoomFactor(int integralZoom)
    {
      bool fractionalZoomChanged = false;
      // An accepted integral zoom can also change the fractional zoom, which is reported only when
      // the image says so; the size notification follows in every accepted case.
      if (!_imageObj.ChangeIntegralZoom(true, integralZoom, ref fractionalZoomChanged))
      {
        GC.KeepAlive(this);
        return false;
      }
      if (fractionalZoomChanged)
        NotifyFractionalZoomChange();
      NotifyIRBitmapSizeChange();
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool ChangeFractionalZoom([MarshalAs(UnmanagedType.U1)] bool thowOnInvalidZoom, float fractionalZoom)
    {
      bool zoomFactorChanged = false;
      // On success FractionalZoom is always recorded, ZoomFactor only when the integral factor
      // also moved, and then the size, area and bitmap.
      if (!_imageObj.ChangeFractionalZoom(thowOnInvalidZoom, fractionalZoom, ref zoomFactorChanged))
      {
        GC.KeepAlive(this);
        return false;
      }
      NotifyFractionalZoomChange();
      if (zoomFactorChanged)
        NotifyZoomFactorChange();
      NotifyIRBitmapSizeChange();
      return true;
    }

    /// <summary>
    /// Each of these helpers records one property name in the open collector and does nothing when
    /// no collection is in progress.
    /// </summary>
    protected void NotifyMinSupportedZoomFactorChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges != null)
        accumulatedChanges.AddPropertyChange("MinSupportedZoomFactor");
      GC.KeepAlive(this);
    }

    protected void NotifyMaxSupportedZoomFactorChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges != null)
        accumulatedChanges.AddPropertyChange("MaxSupportedZoomFactor");
      GC.KeepAlive(this);
    }

    protected void NotifyZoomFactorChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges != null)
        accumulatedChanges.AddPropertyChange("ZoomFactor");
      GC.KeepAlive(this);
    }

    protected void NotifyFractionalZoomChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges != null)
        accumulatedChanges.AddPropertyChange("FractionalZoom");
      GC.KeepAlive(this);
    }

    protected void NotifyBitmapGenerationSettingsChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges != null)
        accumulatedChanges.AddPropertyChange("BitmapGenerationSettings");
      GC.KeepAlive(this);
    }

    protected void NotifyIRBitmapChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges != null)
        accumulatedChanges.AddPropertyChange("IRBitmap");
      GC.KeepAlive(this);
    }

    protected void NotifyPIPAreaLocationChange()
    {
      PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
      if (accumulatedChanges != null)
        accumulatedChanges.AddPropertyChange("IRAreaLocationOnIRBitmap");
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Standard markers are null-checked one by one. The user-defined list must be non-null here,
    /// and each entry is cast to IRMarkerImpl before its statistics are invalidated.
    /// </summary>
    protected virtual void InvalidateTempMarkersStatistics()
    {
      if (null != _centerPoint)
        _centerPoint.InvalidateTempStatistics();
      if (null != _centerBox)
        _centerBox.InvalidateTempStatistics();
      if (null != _hotPoint)
        _hotPoint.InvalidateTempStatistics();
      if (null != _coldPoint)
        _coldPoint.InvalidateTempStatistics();
      if (null != _fullIRSensorBox)
        _fullIRSensorBox.InvalidateTempStatistics();
      ArrayList[] markerLists = new ArrayList[1]
      {
        _userDefinedMarkers
      };
      for (int listIndex = 0; listIndex < markerLists.Length; ++listIndex)
      {
        ArrayList arrayList = markerLists[listIndex];
        for (int markerIndex = 0; markerIndex < arrayList.Count; ++markerIndex)
          ((IRMarkerImpl) arrayList[markerIndex]).InvalidateTempStatistics();
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Throws NotSupportedException when the image cannot do PIP, so callers reach it only after
    /// ChangePIPMode has found that the effective mode differs from the target.
    /// </summary>
    protected void SetPIPMode_ImageTypeSpecific([MarshalAs(UnmanagedType.U1)] bool pip, [MarshalAs(UnmanagedType.U1)] bool setPIPOnFile)
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      if (!imageBase.IsPIPModeSupported())
        throw new NotSupportedException("PIP Mode adjustment");
      imageBase.SetPIPMode(pip, setPIPOnFile);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Requires _iiFlexCam. Display units other than Celsius, Fahrenheit or UnknownTempUnit are
    /// reset to Celsius, and an invalid background temperature aborts loading with
    /// IRAccessLibException.
    /// </summary>
    protected virtual void CheckImageLevelRadiometryData_FlexCam()
    {
      IIRImageInfo iirImageInfo = _iiFlexCam;
      if (iirImageInfo == null)
        throw new IRAccessLibException("IR image file error: Image information not found");
      switch (iirImageInfo.GetDisplayTemperatureUnits())
      {
        case TemperatureUnit.UnknownTempUnit:
        case TemperatureUnit.Celsius:
        case TemperatureUnit.Fahrenheit:
          break;
        default:
          _iiFlexCam.SetDisplayTemperatureUnits(TemperatureUnit.Celsius);
          break;
      }
      if (!Selmetra.Thermography.IRImage.TempHelpers.IsValidTempC(_iiFlexCam.GetBgTempC()))
        throw new IRAccessLibException("IR image file error: Detected invalid background temperature value");
      GC.KeepAlive(this);
    }

    protected virtual void InitMarkers_FlexCam()
    {
      Selmetra.Thermography.IRImage.IRImageBase imageBase = _imageObj;
      this._centerPoint = new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_CENTER_POINT, imageBase.GetCenterPoint());
      // The full-array box is a separate rectangle segment set to the whole IR sensor rectangle;
      // it is not read from the image.
      IIRRectMarkerSetup irRectMarkerSetup = new Selmetra.Thermography.IS2.RectMarkerSegment(null);
      Rectangle irSensorRect = imageBase.GetIRSensorRect();
      irRectMarkerSetup.SetRectLocation(irSensorRect);
      IIRRectMarkerSetup markerSetup = imageBase.GetCenterBox();
      // For the two listed camera families, the center box location is replaced by the rectangle
      // from the family-specific image class; other families keep the center box as the image
      // returned it.
      IR_CAMERA_FAMILY irCameraFamily = this.CameraInfo.IRCameraFamily;
      if (irCameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_NEMESIS)
      {
        Rectangle centerBoxRectangle = ((Selmetra.Thermography.IRImage.IRImageNemesis) _imageObj).GetCenterBoxRectangle();
        markerSetup.SetRectLocation(centerBoxRectangle);
      }
      else if (irCameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_ROMULUS)
      {
        Rectangle centerBoxRectangle = ((Selmetra.Thermography.IRImage.IRImageRomulus) _imageObj).GetCenterBoxRectangle();
        markerSetup.SetRectLocation(centerBoxRectangle);
      }
      this._centerBox = new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_CENTER_BOX, markerSetup);
      this._hotPoint = new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_HOT_POINT, imageBase.GetHotPoint());
      this._coldPoint = new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_COLD_POINT, imageBase.GetColdPoint());
      this._fullIRSensorBox = new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_FULL_ARRAY_BOX, irRectMarkerSetup);
      // imageFrameIndex is a shared out argument for every Get*Marker call below; its value is
      // never read afterwards.
      int pointIndex = 0;
      int imageFrameIndex = 0;
      // Each loop re-reads the image's count on every pass and appends in type order, so
      // _userDefinedMarkers ends up grouped as points, rectangles, ellipses, lines and then
      // polygons.
      if (0 < imageBase.GetPointMarkersCount())
      {
        do
        {
          this._userDefinedMarkers.Add(new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POINT, imageBase.GetPointMarker(pointIndex, ref imageFrameIndex)));
          ++pointIndex;
        }
        while (pointIndex < imageBase.GetPointMarkersCount());
      }
      int rectIndex = 0;
      if (0 < imageBase.GetRectMarkersCount())
      {
        do
        {
          this._userDefinedMarkers.Add(new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_RECT, imageBase.GetRectMarker(rectIndex, ref imageFrameIndex)));
          ++rectIndex;
        }
        while (rectIndex < imageBase.GetRectMarkersCount());
      }
      int ellipseIndex = 0;
      if (0 < imageBase.GetEllipseMarkersCount())
      {
        do
        {
          this._userDefinedMarkers.Add(new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_ELLIPSE, imageBase.GetEllipseMarker(ellipseIndex, ref imageFrameIndex)));
          ++ellipseIndex;
        }
        while (ellipseIndex < imageBase.GetEllipseMarkersCount());
      }
      int lineIndex = 0;
      if (0 < imageBase.GetLineMarkersCount())
      {
        do
        {
          this._userDefinedMarkers.Add(new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_LINE, imageBase.GetLineMarker(lineIndex, ref imageFrameIndex)));
          ++lineIndex;
        }
        while (lineIndex < imageBase.GetLineMarkersCount());
      }
      int polygonIndex = 0;
      if (0 < imageBase.GetPolygonMarkersCount())
      {
        do
        {
          IIRMarkerSetup polygonMarkerSetup = imageBase.GetPolygonMarker(polygonIndex, ref imageFrameIndex);
          // Polygon markers loaded without initialized data are removed from the image instead of
          // being wrapped; the next one then takes this index, so the index stays. The loop
          // condition calls GetPolygonMarkersCount again on each pass.
          if (!polygonMarkerSetup.IsInitialized())
          {
            imageBase.DeleteMarker(polygonMarkerSetup);
            continue;
          }
          this._userDefinedMarkers.Add(new IRMarkerImpl(this, IR_MARKER_TYPE.IR_MARKER_USER_DEFINED_POLYGON, polygonMarkerSetup));
          ++polygonIndex;
        }
        while (polygonIndex < imageBase.GetPolygonMarkersCount());
      }
      GC.KeepAlive(this);
    }

    protected unsafe void SetAudioDataStream(AudioDataStream strm)
    {
      MemoryBlockHandle audioData = null;
      int errorCode = 0;
      IS2Loader loader = this._imageObj.GetLoader();
      // Any existing audio segment is deleted before the null check, so a null stream removes the
      // old audio and then throws.
      int index = loader.FindFirstSegmentOfType(SegmentType.SEG_TYPE_AUDIO_DATA);
      if (index >= 0)
        loader.DeleteSegment(this._loader.GetAudioSegment(index));
      if (strm == null)
        throw new IRAccessLibException();
      // A new audio segment is added, and then the first audio segment is looked up again; when
      // one is found, that segment is the one filled below.
      AudioDataSegment audioSegment = loader.AddAudioSegment(SegmentType.SEG_TYPE_AUDIO_DATA, ref errorCode);
      int segmentIndex = loader.FindFirstSegmentOfType(SegmentType.SEG_TYPE_AUDIO_DATA);
      if (segmentIndex >= 0)
        audioSegment = loader.GetAudioSegment(segmentIndex);
      // A stream of any other type makes the cast throw InvalidCastException.
      GladiatorAudioStream gladiatorAudioStream = (GladiatorAudioStream) strm;
      if (null != gladiatorAudioStream)
      {
        MemoryBlockHandle newHandle = new MemoryBlockHandle();
        bool ownsHandle = false;
        try
        {
          audioData = newHandle;
          // Samples are copied one by one into newly allocated memory. Other bit depths allocate
          // nothing, so no audio is loaded into the segment.
          switch (gladiatorAudioStream.AudioDataFormat.BitsPerSample)
          {
            case 8:
              byte[] byteSamples = (byte[]) gladiatorAudioStream.GetHardwareCompatibleAudioData(0, typeof (byte));
              int byteCount = byteSamples.Length;
              audioData.reset(MemoryBlock.New((uint) byteCount));
              if (byteCount > 0)
              {
                byte* memoryPtrDirect = (byte*) audioData.op_MemberSelection().GetMemoryPtrDirect();
                for (int index1 = 0; index1 < byteCount; ++index1)
                {
                  *memoryPtrDirect = byteSamples[index1];
                  ++memoryPtrDirect;
                }
              }
              break;
            case 16:
              short[] shortSamples = (short[]) gladiatorAudioStream.GetHardwareCompatibleAudioData(0, typeof (short));
              int sampleCount = shortSamples.Length;
              // 16-bit samples take two bytes each, so 1000 samples need a 2000-byte block.
              audioData.reset(MemoryBlock.New((uint) (sampleCount * 2)));
              if (sampleCount > 0)
              {
                short* memoryPtrDirect = (short*) audioData.op_MemberSelection().GetMemoryPtrDirect();
                for (int index1 = 0; index1 < sampleCount; ++index1)
                {
                  *memoryPtrDirect = shortSamples[index1];
                  ++memoryPtrDirect;
                }
              }
              break;
          }
          // LoadAudioStream is called only when a memory block was allocated for 8- or 16-bit
          // data.
          if (null != audioData.@get())
            audioSegment.LoadAudioStream(audioData, ref errorCode);
          // Once loading has run, ownsHandle is set so the finally block skips disposal; the
          // handle is then disposed once after the try block.
          ownsHandle = true;
        }
        finally
        {
          if (!ownsHandle)
            ((IDisposable) audioData).Dispose();
        }
        ((IDisposable) audioData).Dispose();
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Reading audio adds an empty audio segment when the image has none, so this call can change
    /// the image's segment list.
    /// </summary>
    protected AudioDataStream GetAudioDataStream()
    {
      NativeFileHandle audioFile = default(NativeFileHandle);
      int errorCode = 0;
      IS2Loader loader = this._imageObj.GetLoader();
      int index = loader.FindFirstSegmentOfType(SegmentType.SEG_TYPE_AUDIO_DATA);
      AudioDataSegment audioDataSegment;
      if (index < 0)
      {
        audioDataSegment = loader.AddAudioSegment(SegmentType.SEG_TYPE_AUDIO_DATA, ref errorCode);
        if (audioDataSegment == null)
          throw new IRAccessLibException();
      }
      else
        audioDataSegment = loader.GetAudioSegment(index);
      // The segment's audio file handle is released into a new GladiatorAudioStream, which owns it
      // from then on; the now-empty handle is disposed afterwards.
      audioDataSegment.GetAudioFile(ref audioFile, ref errorCode);
      bool ownsHandle = false;
      AudioDataStream audioDataStream;
      try
      {
        audioDataStream = new GladiatorAudioStream(audioFile.release(), AudioStreamType.FULL_AUDIO_STREAM);
        ownsHandle = true;
      }
      finally
      {
        if (!ownsHandle)
          audioFile.Dispose();
      }
      audioFile.Dispose();
      GC.KeepAlive(this);
      return audioDataStream;
    }

    /// <summary>
    /// With disposing false nothing is released. With true, the control image handle is disposed in
    /// a finally block, so it is released even if ReleaseResources throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          this.ReleaseResources();
        }
        finally
        {
          ((IDisposable) _controlImage).Dispose();
        }
      }
    }

    /// <summary>
    /// Disposes the resources and suppresses finalization, so the finalizer path does not run later
    /// for this object.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
