/*
 * Exposes one infrared movie through several access interfaces at once. It forwards nearly every
 * query to the wrapped image object _imageObj and adapts the answer: temperatures are converted to
 * the requested unit, bitmaps are converted to the requested object type, and null bitmaps become
 * exceptions. The sub-object views EBT, Markers, CalInfo, ImageInfo and Movie all return this same
 * instance, so they share one state. Writes to zoom, rotation, PIP mode and blending level are
 * wrapped in a StartAccumulatingChanges/StopAccumulatingChanges bracket. The PIP and blending
 * getters prefer cached nullable settings over the image object's own values, and ReleaseResources
 * disposes and drops the owned image, palette, marker and file objects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Collections;
using Selmetra.Thermography;
using Selmetra.Thermography.LibSupport;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    [System.ComponentModel.DefaultProperty("IRBitmap")]
    internal abstract partial class IRMovieObjectISI : PrivatePropertiesContainer, IRMovieObject, IRMovie, System.ComponentModel.INotifyPropertyChanged, IPropertyChangeWatcher, EmissivityBGTempTransmission, MarkersCollection, CalibrationInfo, IRImageInfo
    {
        #region Supported Properties
        /// <summary>
        /// Interpolation modes listed as supported for the IR portion of generated bitmaps. The
        /// IsSupported checks below do not read this array; they ask IRMovieObjectBase instead.
        /// </summary>
        internal static readonly InterpolationMode[] SupportedIRPortionInterpolationModes =
            new InterpolationMode[]
            {
                InterpolationMode.Default,
                InterpolationMode.NearestNeighbor,
                InterpolationMode.Bilinear,
                InterpolationMode.Bicubic
            };
        /// <summary>
        /// Refers to the very same array instance as the IR list, not a copy, so an element written
        /// through either field is seen through both.
        /// </summary>
        internal static readonly InterpolationMode[] SupportedVLPortionInterpolationModes = SupportedIRPortionInterpolationModes;
        /// <summary>
        /// Pixel formats listed for generated bitmaps: one 24-bit and three 32-bit RGB layouts.
        /// </summary>
        internal static readonly PixelFormat[] SupportedBitmapFormats = 
            new PixelFormat[]
            {
                PixelFormat.Format24bppRgb, 
                PixelFormat.Format32bppRgb, 
                PixelFormat.Format32bppArgb,
                PixelFormat.Format32bppPArgb
            };

        /// <summary>
        /// The U1 attribute makes the bool cross an interop boundary as a single byte. The answer
        /// itself comes from IRMovieObjectBase, as it does for the two interpolation checks below.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static bool IsSupportedPixelFormat(PixelFormat pixelFormat)
        {
            return IRMovieObjectBase.IsSupportedPixelFormat(pixelFormat);
        }

        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static bool IsSupportedIRInterpolationMode(InterpolationMode mode)
        {
            return IRMovieObjectBase.IsSupportedIRInterpolationMode(mode);
        }
        
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static bool IsSupportedVLInterpolationMode(InterpolationMode mode)
        {
            return IRMovieObjectBase.IsSupportedVLInterpolationMode(mode);
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Tears down what this instance holds: the image object, control image and FlexCam
        /// handles, camera info, sensor fields of view, palette, standard and user markers, and the
        /// file. Afterwards, any member that dereferences _imageObj or a marker list throws
        /// NullReferenceException.
        /// </summary>
        void ReleaseResources()
        {
            if (null != _imageObj)
            {
                _imageObj.Dispose();
            }
            _imageObj = null;

            // Handle fields are readonly, so they are cleared through reset(null) instead of being
            // reassigned.
            _controlImage.reset(null);

            if (null != _cameraInfo)
            {
                // The field is typed as the interface, so disposal goes through an as-cast that
                // yields null for implementations that are not disposable.
                IDisposable castedCameraInfo = _cameraInfo as IDisposable;
                if (null != castedCameraInfo)
                {
                    castedCameraInfo.Dispose();
                }
            }
            _iiFlexCam.reset(null);

            // Each sensor field of view is disposed only when its runtime type implements
            // IDisposable, then the field is set to null.
            if (_irSensorFOV is IDisposable)
            {
                ((IDisposable)_irSensorFOV).Dispose();
            }
            _irSensorFOV = null;
            if (_vlSensorFOV is IDisposable)
            {
                ((IDisposable)_vlSensorFOV).Dispose();
            }
            _vlSensorFOV = null;
            if (null != _palette)
            {
                _palette.Dispose();
            }
            _palette = null;

            if (_centerPoint is IDisposable)
            {
                ((IDisposable)_centerPoint).Dispose();
            }
            _centerPoint = null;
            if (_centerBox is IDisposable)
            {
                ((IDisposable)_centerBox).Dispose();
            }
            _centerBox = null;
            if (_hotPoint is IDisposable)
            {
                ((IDisposable)_hotPoint).Dispose();
            }
            _hotPoint = null;
            if (_coldPoint is IDisposable)
            {
                ((IDisposable)_coldPoint).Dispose();
            }
            _coldPoint = null;
            if (_fullIRSensorBox is IDisposable)
            {
                ((IDisposable)_fullIRSensorBox).Dispose();
            }
            _fullIRSensorBox = null;
            
            // ArrayList itself does not implement IDisposable, so a list is disposed only if the
            // stored object is a derived type that does. The markers inside are not disposed one
            // by one here.
            if (_pointMarkers is IDisposable)
            {
                ((IDisposable)_pointMarkers).Dispose();
            }
            _pointMarkers = null;
            if (_rectMarkers is IDisposable)
            {
                ((IDisposable)_rectMarkers).Dispose();
            }
            _rectMarkers = null;
            if (_ellipseMarkers is IDisposable)
            {
                ((IDisposable)_ellipseMarkers).Dispose();
            }
            _ellipseMarkers = null;
            if (_lineMarkers is IDisposable)
            {
                ((IDisposable)_lineMarkers).Dispose();
            }
            _lineMarkers = null;
            if (_polygonMarkers is IDisposable)
            {
                ((IDisposable)_polygonMarkers).Dispose();
            }
            _polygonMarkers = null;

            // Annotations and comments are not disposed; the references are just dropped.
            _annotationsBlock = null;
            _comments = null;

            // _irFile is cast straight to IDisposable, so its runtime type must implement it, or
            // the cast throws InvalidCastException.
            if (null != _irFile)
            {
                ((IDisposable)_irFile).Dispose();
            }
            _irFile  = null;
        }

        #region Image Reference
        /// <summary>
        /// The wrapped image object to which almost every query is forwarded; it is null after
        /// ReleaseResources.
        /// </summary>
        protected Selmetra.Thermography.IRImage.IRMovieObjectBase _imageObj;
        /// <summary>
        /// Builds a fused IR/visual bitmap of frame 0 with the current BlendingLevel, which reads
        /// 255 when blending is not supported. The configured bitmap object type serves both as the
        /// requested type and as the default type. The -1 width and height are passed through
        /// unchanged.
        /// </summary>
        public virtual object IRBitmap
        {
            get
            {
                return GetFusedBitmap(0, _bmpGenerationSettings.BitmapObjectType, -1, -1, this.BlendingLevel);
            }
        }
        /// <summary>
        /// These three image references always return null for this type.
        /// </summary>
        public virtual object StillImage
        {
            get{return null;}
        }

        public virtual object MultiframeImage
        {
            get{return null;}
        }

        public virtual object MovieObject
        {
            get{return null;}
        }
        #endregion Image Reference

        #region IRMovie sub-object
        /// <summary>
        /// Each sub-object view returns this same instance cast to the matching interface, so a
        /// setting made through one view is visible through all of them.
        /// </summary>
        public virtual IRAccess.EmissivityBGTempTransmission EBT
        {
            get{return this;}
        }
        public virtual IRAccess.MarkersCollection Markers
        {
            get{return this;}
        }
        public virtual IRAccess.CalibrationInfo CalInfo
        {
            get{return this;}
        }
        public virtual IRAccess.IRImageInfo ImageInfo
        {
            get{return this;}
        }
        public virtual IRAccess.IRMovie Movie
        {
            get{return this;}
        }
        /// <summary>
        /// Returns the file object directly; it is null once ReleaseResources has run.
        /// </summary>
        public virtual IRAccess.IRFile_Base File
        {
            get{return _irFile;}
        }
        /// <summary>
        /// Created on first access and cached, so later reads return the same object until
        /// ReleaseResources.
        /// </summary>
        public virtual IRAccess.IRCameraInfo CameraInfo
        {
            get
            {
                if (null == _cameraInfo)
                {
                    _cameraInfo = new IRCameraInfoImpl(this);
                }
                return _cameraInfo;
            }
        }
        #endregion IRMovie sub-objects

        #region Palette
        protected IRPaletteObject _palette;
        /// <summary>
        /// Lazily creates and caches the palette. Reading the field once into a local means the
        /// value tested for null is the same one returned.
        /// </summary>
        public virtual IRAccess.IRPalette Palette
        {
            get
            {
                IRPaletteObject p = _palette;
                if (null != p)
                {
                    return p;
                }
                p = new IRPaletteObject(this);
                _palette = p;
                return p;
            }
        }
        #endregion Palette

        #region Image Information
        /// <summary>
        /// The image object's capture time is taken as a tick count and stamped as UTC; no
        /// local-time conversion happens here.
        /// </summary>
        public virtual DateTime Timestamp
        {
            get
            {
                DateTime returnee = new DateTime(_imageObj.GetCaptureDateTimeInWindowsFormat(), DateTimeKind.Utc);
                // KeepAlive keeps this instance reachable until the call on _imageObj has
                // returned, so it cannot be collected while that call runs. The same pattern
                // recurs throughout the class.
                GC.KeepAlive(this);
                return returnee;
            }
        }
        public virtual IRAccess.ImageTypes ImageType
        {
            get{return ImageTypes.ISIS;}
        }

        /// <summary>
        /// Camera behaviour mode is never available for this image type: reads return false and
        /// writes throw NotSupportedException.
        /// </summary>
        public virtual bool IRCameraBehaviorMode
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get{return false;}
            [param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
            {
                throw new NotSupportedException();
            }
        }
        #endregion Image Information

        #region Calibration and Image Display Range Info
        /// <summary>
        /// The image object reports the display range in Celsius, and ConvertTemp rewrites the
        /// value in place into the requested unit. For example, 25 °C requested in Kelvin becomes
        /// 298.15.
        /// </summary>
        public virtual double GetDisplayRangeMinTemp(TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetMinDisplayTempC(-1);
            IRImage.TempHelpers.ConvertTemp(ref returnee, TemperatureUnit.Celsius, desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }
        public virtual double GetDisplayRangeMaxTemp(TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetMaxDisplayTempC(-1);
            IRImage.TempHelpers.ConvertTemp(ref returnee, TemperatureUnit.Celsius, desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }
        /// <summary>
        /// Background temperature bounds follow the same Celsius-then-convert path as the display
        /// range.
        /// </summary>
        public virtual double GetBackgroundTemp_Min(TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetBackgroundTemp_MinTempC(-1);
            IRImage.TempHelpers.ConvertTemp(ref returnee, TemperatureUnit.Celsius, desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }
        public virtual double GetBackgroundTemp_Max(TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetBackgroundTemp_MaxTempC(-1);
            IRImage.TempHelpers.ConvertTemp(ref returnee, TemperatureUnit.Celsius, desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }

        /// <summary>
        /// Unlike the display range, the calibration limits are converted by the image object
        /// itself, which receives the desired unit directly.
        /// </summary>
        public virtual double GetCalibrationRangeMinTemp(TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetMinCalibratedTemp(-1, desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }        
        public virtual double GetCalibrationRangeMaxTemp(TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetMaxCalibratedTemp(-1, desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }
        #endregion Calibration and Image Display Range Info

        #region Temperature Units
        /// <summary>
        /// Default temperature units are stored in the image object, not in this instance, so every
        /// view sees the same unit.
        /// </summary>
        public virtual TemperatureUnit TempUnits
        {
            get
            {
                TemperatureUnit returnee = _imageObj.GetDefaultTempUnits();
                GC.KeepAlive(this);
                return returnee;
            }
            set
            {
                _imageObj.SetDefaultTempUnits(value);
                GC.KeepAlive(this);
            }
        }
        #endregion Temp Units

        #region Common Settings & Properties
        public virtual int MinSupportedZoomFactor
        {
            get
            {
                int returnee = _imageObj.GetMinSupportedIntegralZoomFactor();
                GC.KeepAlive(this);
                return returnee;
            }
        }
        public virtual int MaxSupportedZoomFactor
        {
            get
            {
                int returnee = _imageObj.GetMaxSupportedIntegralZoomFactor();
                GC.KeepAlive(this);
                return returnee;
            }
        }
        /// <summary>
        /// Reading returns 0 when the image object cannot report an integral zoom factor. Writing
        /// goes through ChangeIntegralZoomFactor inside a change-accumulation bracket.
        /// </summary>
        public virtual int Zoom
        {
            get
            {
                int curZoom = 0;
                if (_imageObj.GetCurrentIntegralZoomFactor(true, ref curZoom))
                {
                    GC.KeepAlive(this);
                    return curZoom;
                }
                GC.KeepAlive(this);
                return 0;
            }
            set
            {
                // Changes are collected from here until StopAccumulatingChanges. On failure the
                // bracket is closed with false and the exception is rethrown unchanged; on success
                // it is closed with true. The same bracket wraps writes to RotationAngle, PIPMode
                // and BlendingLevel.
                StartAccumulatingChanges();
                try
                {
                    ChangeIntegralZoomFactor(value);
                }
                catch (Exception)
                {
                    this.StopAccumulatingChanges(false);
                    throw;
                }
                this.StopAccumulatingChanges(true);
            }
        }
        /// <summary>
        /// Reads the angle from GetCurrentRotationAngle and writes it through ChangeRotationAngle,
        /// using the same accumulation bracket as Zoom.
        /// </summary>
        public virtual float RotationAngle
        {
            get
            {
                return GetCurrentRotationAngle();
            }
            set
            {
                StartAccumulatingChanges();
                try
                {
                    ChangeRotationAngle(value);
                }
                catch (Exception)
                {
                    this.StopAccumulatingChanges(false);
                    throw;
                }
                this.StopAccumulatingChanges(true);
            }
        }
        #endregion Common Settings & Properties

        #region Visual Image 
        /// <summary>
        /// Still control images are never embedded for this type. Only an embedded control movie
        /// may exist, and the next property asks the image object about that.
        /// </summary>
        public virtual bool HasEmbeddedControlImage
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get{return false;}
        }
        /// <summary>
        /// When this is false, both control image bitmap accessors return null instead of throwing.
        /// </summary>
        public virtual bool HasEmbeddedControlMovie
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool returnee = _imageObj.ContainsEmbeddedControlMovie();
                GC.KeepAlive(this);
                return returnee;
            }
        }
        protected readonly ControlImageHandle _controlImage;

        /// <summary>
        /// The thumbnail source image is stored in and fetched from the image object.
        /// </summary>
        public virtual Bitmap ThumbnailSourceControlImage
        {
            get
            {
                Bitmap returnee = _imageObj.GetThumbnailSourceControlImage();
                GC.KeepAlive(this);
                return returnee;
            }
            set
            {
                _imageObj.SetThumbnailSourceControlImage(value);
                GC.KeepAlive(this);
            }
        }
        #endregion Visual Image 

        #region Camera Information And Mode
        /// <summary>
        /// Filled lazily by CameraInfo and disposed by ReleaseResources when it implements
        /// IDisposable.
        /// </summary>
        protected IRAccess.IRCameraInfo _cameraInfo;
        protected readonly FlexCamHandle _iiFlexCam;
        #endregion Camera Information And Mode

        #region IR/Visual Fusion
        /// <summary>
        /// When the image object does not support PIP, false is returned whatever was set.
        /// Otherwise a stored _pipModeSetting wins over the image object's own mode. For example, a
        /// stored true yields true even if GetPIPMode returns false.
        /// </summary>
        public virtual bool PIPMode
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                IRMovieObjectBase imagObj = _imageObj;
                if (!imagObj.IsPIPModeSupported())
                {
                    GC.KeepAlive(this);
                    return false;
                }
                bool returnee;
                if (_pipModeSetting.HasValue)
                {
                    returnee = (bool)_pipModeSetting;
                }
                else
                {
                    returnee = imagObj.GetPIPMode();
                }
                GC.KeepAlive(this);
                return returnee;
            }
            [param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
            {
                StartAccumulatingChanges();
                try
                {
                    ChangePIPMode(true, value, true);
                }
                catch (Exception)
                {
                    this.StopAccumulatingChanges(false);
                    throw;
                }
                this.StopAccumulatingChanges(true);
            }
        }
        /// <summary>
        /// Delta-T reference point is not supported: reads always give -1 and writes are ignored
        /// without error.
        /// </summary>
        public virtual int DeltaTRefPoint
        {
            get{
                return -1;
            }
            set
            {
            }
        }
        /// <summary>
        /// Without blending support the level reads as 255. Otherwise a stored
        /// _blendingLevelSetting overrides GetBlendingLevel; with support and a stored 128, reads
        /// return 128 whatever the image object holds.
        /// </summary>
        public virtual int BlendingLevel
        {
            get
            {
                IRMovieObjectBase imageObj = _imageObj;
                if (!imageObj.IsBlendingLevelAdjustmentSupported())
                {
                    GC.KeepAlive(this);
                    return 255;
                }
                int returnee;
                if (_blendingLevelSetting.HasValue)
                {
                    returnee = (int)_blendingLevelSetting;
                }
                else
                {
                    returnee = imageObj.GetBlendingLevel();
                }
                GC.KeepAlive(this);
                return returnee;
            }
            set
            {
                StartAccumulatingChanges();
                try
                {
                    ChangeBlendingLevel(true, value, true);
                }
                catch (Exception)
                {
                    this.StopAccumulatingChanges(false);
                    throw;
                }
                this.StopAccumulatingChanges(true);
            }
        }
        #endregion IR/Visual Fusion

        #region Other Properties
        public virtual Size IRBitmapSize
        {
            get
            {
                Size returnee = _imageObj.GetIRBitmapSize();
                GC.KeepAlive(this);
                return returnee;
            }
        }
        /// <summary>
        /// Reports the same size as IRBitmapSize, also taken from GetIRBitmapSize.
        /// </summary>
        public virtual Size FSModeFOVWindowSize
        {
            get
            {
                Size returnee = _imageObj.GetIRBitmapSize();
                GC.KeepAlive(this);
                return returnee;
            }
        }
        protected ISensorFOV _irSensorFOV;
        protected ISensorFOV _vlSensorFOV;
        /// <summary>
        /// Delegates to GetIRAreaRect to find where the IR area lies on the IR bitmap.
        /// </summary>
        public virtual Rectangle IRAreaLocationOnIRBitmap
        {
            get
            {
                return this.GetIRAreaRect();
            }
        }
        #endregion
        #endregion Supported Properties

        #region Supported Methods
        #region Temperature Related
        public virtual double GetEmissivity()
        {
            double returnee = _imageObj.GetEmissivity();
            GC.KeepAlive(this);
            return returnee;
        }
        /// <summary>
        /// The new value is cast to float before it reaches the image object. The value the image
        /// object returns is both compared and returned. Marker statistics are invalidated only
        /// when that value differs from the one read before, so setting 0.95 when 0.95 is already
        /// current leaves them intact.
        /// </summary>
        public virtual double SetEmissivity(double newEmissivity)
        {
            double returnee = 0;
            IRMovieObjectBase imgObj = _imageObj;
            double originalEmissivity = imgObj.GetEmissivity();
            returnee = imgObj.SetEmissivity((float)newEmissivity);
            if (returnee != originalEmissivity)
            {
                InvalidateTempMarkersStatistics();
            }
            return returnee;
        }
        public virtual double GetBackgroundTemp(TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetBackgroundTemp(desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }
        /// <summary>
        /// The original is read in the same units as the new value, so the comparison is like for
        /// like. Only an actual change invalidates the temperature marker statistics.
        /// </summary>
        public virtual double SetBackgroundTemp(double newBg, TemperatureUnit newBgTempUnits)
        {
            double returnee = 0;
            IRMovieObjectBase imgObj = _imageObj;
            double original = imgObj.GetBackgroundTemp(newBgTempUnits);
            returnee = imgObj.SetBackgroundTemp((float)newBg, newBgTempUnits);
            if (original != returnee)
            {
                InvalidateTempMarkersStatistics();
            }
            return returnee;
        }
        #endregion Temperature Related

        #region Bitmap Access
        #region IR
        /// <summary>
        /// Returns the image object's IR bitmap for the frame as it comes. A null result becomes an
        /// ApplicationException with an empty message, so callers never receive null.
        /// </summary>
        public virtual Bitmap GetIRBitmap
            (
            int frameIndex,
            int requiredWidth,
            int requiredHeight,
            PixelFormat requiredPixelFormat,
            InterpolationMode requiredInterpolation
            )
        {
            Bitmap _bmp = _imageObj.GetIRBitmap(frameIndex, false, requiredWidth, requiredHeight, requiredPixelFormat, requiredInterpolation);
            if (null == _bmp)
            {
                throw new ApplicationException("");
            }
            GC.KeepAlive(this);
            return _bmp;
        }
        /// <summary>
        /// Renders with the pixel format and IR interpolation from _bmpGenerationSettings. The
        /// Bitmap is then passed by reference to ConvertBitmap2SpecifiedType along with the
        /// requested and the configured default object types, and whatever object the conversion
        /// produces is returned.
        /// </summary>
        public virtual object GetIRBitmap
            (
            int frameIndex,
            BITMAP_OBJECT_TYPE bmpType,
            int requiredWidth,
            int requiredHeight
            )
        {
            IRBitmapGenerationSettings bgs = _bmpGenerationSettings;
            Bitmap bmp = null;
            bmp = GetIRBitmap(frameIndex, requiredWidth, requiredHeight, bgs.BitmapFormat, bgs.IRPortionInterpolationMode);
            object returnee = Selmetra.Thermography.IRImage.BmpConverter.ConvertBitmap2SpecifiedType
                (
                ref bmp,
                bmpType,
                _bmpGenerationSettings.BitmapObjectType
                );
            GC.KeepAlive(this);
            return returnee;
        }
        #endregion IR
        #region VL
        /// <summary>
        /// Returns null, not an exception, when no control movie is embedded. A null bitmap from an
        /// image that does have one is treated as a failure and throws ApplicationException.
        /// </summary>
        public virtual Bitmap GetControlImageBitmap
            (
            int frameIndex,
            int requiredWidth,
            int requiredHeight,
            PixelFormat requiredPixelFormat,
            InterpolationMode requiredInterpolation
            )
        {
            IRMovieObjectBase imgObj = _imageObj;
            if (!imgObj.ContainsEmbeddedControlMovie())
            {
                GC.KeepAlive(this);
                return null;
            }
            Bitmap _bmp = imgObj.GetControlImageBitmap(frameIndex, requiredWidth, requiredHeight, requiredPixelFormat, requiredInterpolation);
            if (null == _bmp)
            {
                throw new ApplicationException("");
            }
            GC.KeepAlive(this);
            return _bmp;
        }

        /// <summary>
        /// Same flow as the IR overload, but with the VL interpolation mode; null is passed back
        /// when there is no embedded control movie.
        /// </summary>
        public virtual object GetControlImageBitmap
            (
            int frameIndex,
            BITMAP_OBJECT_TYPE bmpType,
            int requiredWidth,
            int requiredHeight
            )
        {
            Bitmap bmp = null;
            if (!HasEmbeddedControlMovie)
            {
                return null;
            }
            IRBitmapGenerationSettings bgs = _bmpGenerationSettings;
            bmp = this.GetControlImageBitmap(frameIndex, requiredWidth, requiredHeight, bgs.BitmapFormat, bgs.VLPortionInterpolationMode);
            if (null == bmp)
            {
                GC.KeepAlive(this);
                return null;
            }
            object returnee = Selmetra.Thermography.IRImage.BmpConverter.ConvertBitmap2SpecifiedType
                (
                ref bmp,
                bmpType,
                _bmpGenerationSettings.BitmapObjectType
                );
            GC.KeepAlive(this);
            return returnee;
        }
        #endregion VL
        #region IR/VL Fusion
        /// <summary>
        /// Core fusion call: every parameter goes through to GetIRBitmapForFusion, and a null
        /// result throws ApplicationException.
        /// </summary>
        public virtual Bitmap GetFusedBitmap
            (
            int frameIndex,
            int requiredWidth,
            int requiredHeight,
            int requiredBlendingLevel,
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			bool requiredPIP,
            PixelFormat requiredPixelFormat,
            InterpolationMode requiredIRInterpolation,
            InterpolationMode requiredVLInterpolation,
            float rotationAngle
            )
        {
            Bitmap _bmp = _imageObj.GetIRBitmapForFusion
                (
                frameIndex,
                true,
                requiredWidth,
                requiredHeight,
                requiredBlendingLevel,
                requiredPIP,
                requiredPixelFormat,
                requiredIRInterpolation,
                requiredVLInterpolation,
                rotationAngle
                );
            if (null == _bmp)
            {
                throw new ApplicationException("");
            }
            GC.KeepAlive(this);
            return _bmp;
        }
        public virtual Bitmap GetFusedBitmap
            (
            int frameIndex,
            int requiredWidth,
            int requiredHeight,
            int requiredBlendingLevel,
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			bool requiredPIP,
            PixelFormat requiredPixelFormat,
            InterpolationMode requiredIRInterpolation,
            InterpolationMode requiredVLInterpolation
            )
        {
            // Supplies float.NaN as the rotation angle to the full overload.
            return this.GetFusedBitmap(frameIndex, requiredWidth, requiredHeight, requiredBlendingLevel, requiredPIP, requiredPixelFormat, requiredIRInterpolation, requiredVLInterpolation, float.NaN);
        }
        /// <summary>
        /// The three settings locals all refer to the same _bmpGenerationSettings. PIP is taken
        /// from the PIPMode property, so a stored override, or the lack of support, is already
        /// applied. The blending level is used exactly as given.
        /// </summary>
        public virtual object GetFusedBitmap
            (
            int frameIndex,
            BITMAP_OBJECT_TYPE bmpType,
            int requiredWidth,
            int requiredHeight,
            int requiredBlendingLevel
            )
        {
            IRBitmapGenerationSettings bgs, vlbgs, irbgs;
            irbgs = _bmpGenerationSettings;
            vlbgs = _bmpGenerationSettings;
            bgs = _bmpGenerationSettings;
            Bitmap bmp = null;
            bmp = this.GetFusedBitmap(
                frameIndex,
                requiredWidth,
                requiredHeight,
                requiredBlendingLevel,
                PIPMode,
                bgs.BitmapFormat,
                irbgs.IRPortionInterpolationMode,
                vlbgs.VLPortionInterpolationMode
                );
            object returnee = Selmetra.Thermography.IRImage.BmpConverter.ConvertBitmap2SpecifiedType
                (
                ref bmp,
                bmpType,
                _bmpGenerationSettings.BitmapObjectType
                );
            GC.KeepAlive(this);
            return returnee;
        }
        #endregion IR/VL Fusion
        #endregion Bitmap Access

        #region IR Data Access
        /// <summary>
        /// Uses the image object's current emissivity, background temperature in Celsius and
        /// transmission correction, so the reading reflects the latest SetEmissivity or
        /// SetBackgroundTemp. imgObj1 is a second name for the same object.
        /// </summary>
        public virtual double GetIRSensorTemp(int frameIndex, int sensorCol, int sensorRow, TemperatureUnit desiredTempUnits)
        {
            IRMovieObjectBase imgObj = _imageObj;
            IRMovieObjectBase imgObj1 = imgObj;
            double returnee = imgObj.GetIRSensorTemp
                (
                frameIndex,
                sensorCol,
                sensorRow,
                imgObj1.GetEmissivity(),
                imgObj1.GetBackgroundTempC(),
                imgObj1.GetTransmissionCorrectionCoefficient(),
                desiredTempUnits
                );
            GC.KeepAlive(this);
            return returnee;
        }
        /// <summary>
        /// The caller's correction values are narrowed to float before the image object computes
        /// the temperature; bgTempC is passed where a Celsius background is taken.
        /// </summary>
        public virtual double GetIRSensorTempEx(int frameIndex, int sensorCol, int sensorRow, double emissivity, double bgTempC, double transmissionCorrection, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            double returnee = _imageObj.GetIRSensorTemp(frameIndex, sensorCol, sensorRow, (float)emissivity, (float)bgTempC, (float)transmissionCorrection, desiredTempUnits);
            GC.KeepAlive(this);
            return returnee;
        }
        /// <summary>
        /// Same as GetIRSensorTemp, but addressed by bitmap column and row instead of sensor column
        /// and row.
        /// </summary>
        public virtual double GetIRImageBitmapTemp(int frameIndex, int bitmapCol, int bitmapRow, TemperatureUnit desiredTempUnits)
        {
            IRMovieObjectBase imgObj = _imageObj;
            IRMovieObjectBase imgObj1 = imgObj;
            double returnee = imgObj.GetIRImageBitmapTemp
                (
                frameIndex,
                bitmapCol,
                bitmapRow,
                imgObj1.GetEmissivity(),
                imgObj1.GetBackgroundTempC(),
                imgObj1.GetTransmissionCorrectionCoefficient(),
                desiredTempUnits
                );
            GC.KeepAlive(this);
            return returnee;
        }
        /// <summary>
        /// Emissivity and background come from the caller, but transmission correction still comes
        /// from the image object's current setting.
        /// </summary>
        public virtual double GetIRImageBitmapTempEx(int frameIndex, int bitmapCol, int bitmapRow, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits)
        {
            IRMovieObjectBase imgObj = _imageObj;
            double returnee = 0;
            IRMovieObjectBase imgObj1 = imgObj;
            returnee = imgObj.GetIRImageBitmapTemp
                (
                frameIndex,
                bitmapCol,
                bitmapRow,
                (float)emissivity,
                (float)bgTempC,
                imgObj1.GetTransmissionCorrectionCoefficient(),
                desiredTempUnits
                );
            GC.KeepAlive(this);
            return returnee;
        }
        #endregion IR Data Access

        #region Temperature Markers
        /// <summary>
        /// Returns the cached field for a standard marker type, which is null after
        /// ReleaseResources. User-defined types such as POINT reach the default branch and throw
        /// ArgumentException.
        /// </summary>
        public virtual IRMarker GetStdMarker(IR_MARKER_TYPE stdMarkerType)
        {
            switch (stdMarkerType)
            {
                case IR_MARKER_TYPE.CENTER_POINT:
                    {
                        return _centerPoint;
                    }
                case IR_MARKER_TYPE.CENTER_BOX:
                    {
                        return _centerBox;
                    }
                case IR_MARKER_TYPE.HOT_POINT:
                    {
                        return _hotPoint;
                    }
                case IR_MARKER_TYPE.COLD_POINT:
                    {
                        return _coldPoint;
                    }
                case IR_MARKER_TYPE.FULL_IR_SENSOR:
                    {
                        return _fullIRSensorBox;
                    }
                default:
                    {
                        throw new ArgumentException("stdMarkerType");
                    }
            }
        }
        /// <summary>
        /// Counts the user-defined markers of one shape from the matching list. Standard marker
        /// types throw ArgumentException.
        /// </summary>
        public virtual int GetMarkerCount(IR_MARKER_TYPE userDefinedMarkerType)
        {
            switch (userDefinedMarkerType)
            {
                case IR_MARKER_TYPE.POINT:
                    {
                        int returnee = _pointMarkers.Count;
                        GC.KeepAlive(this);
                        return returnee;
                    }
                case IR_MARKER_TYPE.RECTANGLE:
                    {
                        int returnee = _rectMarkers.Count;
                        GC.KeepAlive(this);
                        return returnee;
                    }
                case IR_MARKER_TYPE.LINE:
                    {
                        int returnee = _lineMarkers.Count;
                        GC.KeepAlive(this);
                        return returnee;
                    }
                case IR_MARKER_TYPE.ELLIPSE:
                    {
                        int returnee = _ellipseMarkers.Count;
                        GC.KeepAlive(this);
                        return returnee;
                    }
                case IR_MARKER_TYPE.POLYGON:
                    {
                        int returnee = _polygonMarkers.Count;
                        GC.KeepAlive(this);
                        return returnee;
                    }
                default:
                    {
                        throw new ArgumentException("userDefinedMarkerType");
                    }
            }
        }

        /// <summary>
        /// These five wrappers forward to GetMarkerByIndex with a fixed marker type.
        /// </summary>
        public virtual IRMarker GetPointMarkerByIndex(int pointMarkerIndex)
        {
            return GetMarkerByIndex(IR_MARKER_TYPE.POINT, pointMarkerIndex);
        }
        public virtual IRMarker GetRectangleMarkerByIndex(int rectMarkerIndex)
        {
            return GetMarkerByIndex(IR_MARKER_TYPE.RECTANGLE, rectMarkerIndex);
        }
        public virtual IRMarker GetEllipseMarkerByIndex(int markerIndex)
        {
            return GetMarkerByIndex(IR_MARKER_TYPE.ELLIPSE, markerIndex);
        }
        public virtual IRMarker GetPolygonMarkerByIndex(int markerIndex)
        {
            return GetMarkerByIndex(IR_MARKER_TYPE.POLYGON, markerIndex);
        }
        public virtual IRMarker GetLineMarkerByIndex(int markerIndex)
        {
            return GetMarkerByIndex(IR_MARKER_TYPE.LINE, markerIndex);
        }

        /// <summary>
        /// Scans a block of float temperatures for its extremes. The pointer from tempData is read
        /// for GetNumElements entries, so the block must hold at least that many floats, and hot
        /// and cold must point to writable floats. For the values {20.5, 31.0, 18.2}, the result is
        /// cold 18.2 and hot 31.0.
        /// </summary>
        public virtual unsafe void GetHotAndColdTempsForFrame(IDisposableDataBlock tempData, float* hot, float* cold)
        {
            IntPtr _heap = tempData.GetDataPtrDirectCLI();
            float* heap = (float*)_heap.ToPointer();
            // The starting values are replaced by any reading between them. With zero elements the
            // loop never runs, and -273 and 100000 are written out as hot and cold.
            float hotReturnee = -273f, coldReturnee = 100000f;
            float temp;
            uint i;
            uint szHeap = (uint)tempData.GetNumElements();
            // One value can update both extremes in the same pass, which is why a single-element
            // block gives hot equal to cold.
            for (i = 0; i < szHeap; i++)
            {
                temp = heap[i];
                if (temp < coldReturnee)
                {
                    coldReturnee = temp;
                }
                if (temp > hotReturnee)
                {
                    hotReturnee = temp;
                }
            }
            *cold = coldReturnee;
            *hot = hotReturnee;
            GC.KeepAlive(this);
        }
        #endregion Temperature Markers

        /// <summary>
        /// Sums the five user-defined marker lists; standard markers are not counted.
        /// </summary>
        public virtual int GetUserDefinedMarkerCount()
        {
            int returnee = _pointMarkers.Count;
            returnee += _rectMarkers.Count;
            returnee += _ellipseMarkers.Count;
            returnee += _lineMarkers.Count;
            returnee += _polygonMarkers.Count;
            GC.KeepAlive(this);
            return returnee;
        }
        #endregion Supported Methods

        #region Other Fields

        protected System.ComponentModel.PropertyChangedEventHandler _handlers;
        protected PropertyChangesCollector _accumulatedChanges;
        protected IRFileExObject_internal _irFile;
        /// <summary>
        /// Supplies the pixel format, IR and VL interpolation modes and default bitmap object type
        /// used by the bitmap accessors and by IRBitmap.
        /// </summary>
        protected IRBitmapGenerationSettings _bmpGenerationSettings;
        /// <summary>
        /// Null means no override, so PIPMode and BlendingLevel fall back to the image object. A
        /// value replaces the image object's answer only when the feature is supported.
        /// </summary>
        protected bool? _pipModeSetting;
        protected int? _blendingLevelSetting;

        #endregion Other Fields

        #region Annotations
        /// <summary>
        /// Standard markers returned by GetStdMarker; ReleaseResources disposes them when they are
        /// disposable and then nulls them.
        /// </summary>
        protected IRMarkerImpl _centerPoint;
        protected IRMarkerImpl _centerBox;
        protected IRMarkerImpl _hotPoint;
        protected IRMarkerImpl _coldPoint;
        protected IRMarkerImpl _fullIRSensorBox;
        /// <summary>
        /// Untyped lists of user-defined markers, one per shape. Their Count feeds GetMarkerCount
        /// and GetUserDefinedMarkerCount.
        /// </summary>
        protected System.Collections.ArrayList _pointMarkers;
        protected System.Collections.ArrayList _rectMarkers;
        protected System.Collections.ArrayList _ellipseMarkers;
        protected System.Collections.ArrayList _lineMarkers;
        protected System.Collections.ArrayList _polygonMarkers;

        protected IRAnnotationsBlockObject _annotationsBlock;
        protected string _comments;
        protected ISelmetraWirelessMeterData _meterData;

        #endregion Annotations

        #region docking
        protected Size textBufferPixels;
        #endregion
    }
}
