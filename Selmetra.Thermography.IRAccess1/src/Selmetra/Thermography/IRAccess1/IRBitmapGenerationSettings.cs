/*
 * Holds the options used to turn a thermal image into a bitmap: output size, fractional zoom,
 * bitmap object kind, pixel format, interpolation for the IR and VL portions, and optional PIP and
 * blending overrides. Each setter returns early when the value is unchanged. Otherwise it checks
 * the new value through Validators or IRImgISI before storing it, and raises PropertyChanged only
 * when handlers are attached. The static constructor builds four shared presets, and equality
 * compares all eight stored settings field by field.
 */
namespace Selmetra.Thermography.IRAccess1
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using Selmetra.Thermography.IRAccess;

    public sealed class IRBitmapGenerationSettings : PropertyChangeInitiator, IIRBitmapGenerationSettings, IEquatable<IRBitmapGenerationSettings>
    {
        /// <summary>
        /// Set to 320 by 240 in the static constructor, and copied by both instance constructors.
        /// </summary>
        public static readonly System.Drawing.Size DEFAULT_BITMAP_SIZE;
        /// <summary>
        /// Field initializers run before the static constructor body, so this value is ready when
        /// the presets are built.
        /// </summary>
        public static readonly BITMAP_OBJECT_TYPE DEFAULT_BITMAP_OBJECT_TYPE = BITMAP_OBJECT_TYPE.BOT_FIXED_GDIPLUS_BITMAP;
        /// <summary>
        /// Each preset is a single shared instance, and its property returns the same object every
        /// time, so changing a preset through a setter changes it for every user.
        /// </summary>
        private static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings _initialLibraryReleaseSettings;
        private static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings _lowQualityHighSpeed;
        private static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings _mediumQualityMediumSpeed;
        private static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings _highQualityLowSpeed;
        private Size _irBitmapSize;
        private float _fractionalZoom;
        private BITMAP_OBJECT_TYPE _bitmapObjectType;
        private System.Drawing.Imaging.PixelFormat _bitmapFormat;
        private System.Drawing.Drawing2D.InterpolationMode _irInterpolationMode;
        private System.Drawing.Drawing2D.InterpolationMode _vlInterpolationMode;
        /// <summary>
        /// Null means no override; PIPModeOverride shows how null and false are kept apart.
        /// </summary>
        private bool? _pipModeOverride;
        private int? _blendingOverride;

        static IRBitmapGenerationSettings()
        {
            // The size must be assigned before any instance is created, because the instance
            // constructors copy DEFAULT_BITMAP_SIZE; assigned later, the presets would carry a 0
            // by 0 size.
            System.Drawing.Size empty = new System.Drawing.Size(320, 240);
            DEFAULT_BITMAP_SIZE = empty;
            _initialLibraryReleaseSettings = new Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings();
            // Assigning through the property runs the validating setter, so a rejected value here
            // would make the type initializer fail.
            _initialLibraryReleaseSettings.BitmapObjectType = BITMAP_OBJECT_TYPE.BOT_GDI_BITMAP;
            _lowQualityHighSpeed = new Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings();
            _lowQualityHighSpeed.BitmapObjectType = DEFAULT_BITMAP_OBJECT_TYPE;
            _lowQualityHighSpeed.IRPortionInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            _lowQualityHighSpeed.VLPortionInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            // The medium preset keeps the Default interpolation modes set by the constructor; only
            // the low preset (NearestNeighbor) and the high preset (Bicubic) change them.
            _mediumQualityMediumSpeed = new Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings();
            _mediumQualityMediumSpeed.BitmapObjectType = DEFAULT_BITMAP_OBJECT_TYPE;
            _highQualityLowSpeed = new Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings();
            _highQualityLowSpeed.BitmapObjectType = DEFAULT_BITMAP_OBJECT_TYPE;
            _highQualityLowSpeed.IRPortionInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
            _highQualityLowSpeed.VLPortionInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
        }

        public IRBitmapGenerationSettings()
        {
            this._irBitmapSize = DEFAULT_BITMAP_SIZE;
            this._fractionalZoom = 1f;
            this._bitmapObjectType = DEFAULT_BITMAP_OBJECT_TYPE;
            this._bitmapFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
            this._irInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this._vlInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this._pipModeOverride = null;
            this._blendingOverride = null;
        }

        /// <summary>
        /// Only the three listed object types are kept; any other value, such as an undefined
        /// number cast to the enum, falls back to DEFAULT_BITMAP_OBJECT_TYPE without the validation
        /// that the BitmapObjectType setter runs.
        /// </summary>
        public IRBitmapGenerationSettings(BITMAP_OBJECT_TYPE bitmapObjectType)
        {
            this._irBitmapSize = DEFAULT_BITMAP_SIZE;
            this._fractionalZoom = 1f;
            switch (bitmapObjectType)
            {
                case BITMAP_OBJECT_TYPE.BOT_GDI_BITMAP:
                    this._bitmapObjectType = BITMAP_OBJECT_TYPE.BOT_GDI_BITMAP;
                    break;

                case BITMAP_OBJECT_TYPE.BOT_FIXED_GDIPLUS_BITMAP:
                    this._bitmapObjectType = BITMAP_OBJECT_TYPE.BOT_FIXED_GDIPLUS_BITMAP;
                    break;

                case BITMAP_OBJECT_TYPE.BOT_GDIPLUS_BITMAP:
                    this._bitmapObjectType = BITMAP_OBJECT_TYPE.BOT_GDIPLUS_BITMAP;
                    break;

                default:
                    this._bitmapObjectType = DEFAULT_BITMAP_OBJECT_TYPE;
                    break;
            }
            // The remaining fields get the same values as in the parameterless constructor.
            this._bitmapFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
            this._irInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this._vlInterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this._pipModeOverride = null;
            this._blendingOverride = null;
        }

        public bool Equals(IRBitmapGenerationSettings other) => 
            this.EqualsInternal(other, false);

        /// <summary>
        /// An exact type match is required, and the null check here lets EqualsInternal skip its
        /// own null and reference checks.
        /// </summary>
        public sealed override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }
            if (typeof(IRBitmapGenerationSettings) != other.GetType())
            {
                GC.KeepAlive(this);
                return false;
            }
            return this.EqualsInternal((IRBitmapGenerationSettings) other, true);
        }

        /// <summary>
        /// skipValidation is true only when called from Equals(object), which has already ruled out
        /// null.
        /// </summary>
        private bool EqualsInternal(IRBitmapGenerationSettings other, bool skipValidation)
        {
            if (!skipValidation)
            {
                if (object.ReferenceEquals(this, other))
                {
                    return true;
                }
                if (other == null)
                {
                    return false;
                }
            }
            // The nullable fields use lifted equality, so two nulls are equal while null and false
            // (or null and 0) are not; floats compare exactly, so 1f and 1.0000001f differ.
            bool isEqual = ((((this._irBitmapSize == other._irBitmapSize) && (this._fractionalZoom == other._fractionalZoom)) && ((this._bitmapObjectType == other._bitmapObjectType) && (this._bitmapFormat == other._bitmapFormat))) && (((this._irInterpolationMode == other._irInterpolationMode) && (this._vlInterpolationMode == other._vlInterpolationMode)) && (this._pipModeOverride == other._pipModeOverride))) && (this._blendingOverride == other._blendingOverride);
            GC.KeepAlive(this);
            return isEqual;
        }

        /// <summary>
        /// Passed straight through from IRImgISI; the setters use IRImgISI's separate IsSupported
        /// calls rather than these arrays.
        /// </summary>
        public static System.Drawing.Imaging.PixelFormat[] SupportedBitmapFormats =>
            IRImgISI.SupportedBitmapFormats;

        public static InterpolationMode[] SupportedIRPortionInterpolationModes =>
            IRImgISI.SupportedIRPortionInterpolationModes;

        public static InterpolationMode[] SupportedVLPortionInterpolationModes =>
            IRImgISI.SupportedVLPortionInterpolationModes;

        public static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings DefaultHighQualityLowSpeedSettings =>
            _highQualityLowSpeed;

        public BITMAP_OBJECT_TYPE BitmapObjectType
        {
            get => 
                this._bitmapObjectType;
            set
            {
                // Writing the current value does nothing: no validation and no notification.
                if (this._bitmapObjectType != value)
                {
                    // Validation runs before the field changes, so a rejected value leaves the old
                    // one in place.
                    Validators.IsValidBitmapObjectType(true, value, false);
                    this._bitmapObjectType = value;
                    // _handlers comes from PropertyChangeInitiator; checking it first avoids
                    // building event arguments when nobody is listening.
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("BitmapObjectType"));
                    }
                }
            }
        }

        public System.Drawing.Imaging.PixelFormat BitmapFormat
        {
            get => 
                this._bitmapFormat;
            set
            {
                if (this._bitmapFormat != value)
                {
                    // With throwOnError true, an unsupported format throws IRAccessLibException
                    // before the field is touched.
                    IsSupportedBitmapFormat(true, value);
                    this._bitmapFormat = value;
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("BitmapFormat"));
                    }
                }
            }
        }

        public System.Drawing.Size IRBitmapSize
        {
            get => 
                this._irBitmapSize;
            set
            {
                if (this._irBitmapSize == value)
                {
                    GC.KeepAlive(this);
                }
                else
                {
                    // The size is checked on its own and then against the current zoom.
                    // FractionalZoom checks against the current size in the same way, so changing
                    // both may succeed only in the order that keeps every intermediate pair valid.
                    Validators.IsValidIRBitmapSize(true, value);
                    Validators.IsValidFractionalZoomForIRBitmapSize(true, value, this._fractionalZoom);
                    this._irBitmapSize = value;
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("IRBitmapSize"));
                    }
                }
            }
        }

        public System.Drawing.Drawing2D.InterpolationMode IRPortionInterpolationMode
        {
            get => 
                this._irInterpolationMode;
            set
            {
                if (value != this._irInterpolationMode)
                {
                    // A mode that IRImgISI rejects throws IRAccessLibException and leaves the
                    // previous mode in place.
                    IsSupportedIRPortionInterpolationMode(true, value);
                    this._irInterpolationMode = value;
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("IRPortionInterpolationMode"));
                    }
                }
            }
        }

        public System.Drawing.Drawing2D.InterpolationMode VLPortionInterpolationMode
        {
            get => 
                this._vlInterpolationMode;
            set
            {
                if (value != this._vlInterpolationMode)
                {
                    // Checked by a separate IRImgISI call from the one used for the IR mode.
                    IsSupportedVLPortionInterpolationMode(true, value);
                    this._vlInterpolationMode = value;
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("VLPortionInterpolationMode"));
                    }
                }
            }
        }

        public float FractionalZoom
        {
            get => 
                this._fractionalZoom;
            set
            {
                // The float comparison is exact, so any change, however small, is validated and
                // reported.
                float currentZoom = this._fractionalZoom;
                if (currentZoom != value)
                {
                    // Zoom is validated together with the current IRBitmapSize, not on its own.
                    Validators.IsValidFractionalZoomForIRBitmapSize(true, this._irBitmapSize, value);
                    this._fractionalZoom = value;
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("FractionalZoom"));
                    }
                }
            }
        }

        public bool? PIPModeOverride
        {
            get => 
                this._pipModeOverride;
            set
            {
                bool? pipModeOverride = this._pipModeOverride;
                bool? nullable2 = value;
                // Comparing HasValue as well as the value makes a change from null to false count,
                // even though both give false from GetValueOrDefault.
                if ((pipModeOverride.GetValueOrDefault() == nullable2.GetValueOrDefault()) && (pipModeOverride.HasValue == nullable2.HasValue))
                {
                    GC.KeepAlive(this);
                }
                else
                {
                    // No validation is done, so null, true and false are all accepted.
                    this._pipModeOverride = value;
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("PIPModeOverride"));
                    }
                }
            }
        }

        public int? BlendingLevelOverride
        {
            get => 
                this._blendingOverride;
            set
            {
                int? blendingOverride = this._blendingOverride;
                int? nullable2 = value;
                // Same test as in PIPModeOverride, so a change from null to 0 counts as a change.
                if ((blendingOverride.GetValueOrDefault() == nullable2.GetValueOrDefault()) && (blendingOverride.HasValue == nullable2.HasValue))
                {
                    GC.KeepAlive(this);
                }
                else
                {
                    // The level is stored unchecked, and no range is enforced here.
                    this._blendingOverride = value;
                    if (this._handlers != null)
                    {
                        base.raise_PropertyChanged(this, new PropertyChangedEventArgs("BlendingLevelOverride"));
                    }
                }
            }
        }

        public static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings DefaultLowQualityHighSpeedSettings =>
            _lowQualityHighSpeed;

        public static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings DefaultMediumQualityMediumSpeedSettings =>
            _mediumQualityMediumSpeed;

        internal static Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings InitialLibraryReleaseSettings =>
            _initialLibraryReleaseSettings;

        /// <summary>
        /// Gives the three states distinct numbers: null gives 0, false gives 1 and true gives 2.
        /// </summary>
        private int PIPSettingHash
        {
            get
            {
                if (!this._pipModeOverride.HasValue)
                {
                    GC.KeepAlive(this);
                    return 0;
                }
                bool? pipModeOverride = this._pipModeOverride;
                GC.KeepAlive(this);
                return (pipModeOverride.Value ? 2 : 1);
            }
        }

        /// <summary>
        /// Null gives -1 and a set value gives itself, so an override of -1 yields the same number
        /// as no override.
        /// </summary>
        private int BlendingSettingHash
        {
            get
            {
                if (!this._blendingOverride.HasValue)
                {
                    GC.KeepAlive(this);
                    return -1;
                }
                int? blendingOverride = this._blendingOverride;
                GC.KeepAlive(this);
                return blendingOverride.Value;
            }
        }

        /// <summary>
        /// With throwOnError false the method only reports support; with true, an unsupported mode
        /// throws IRAccessLibException carrying the mode's numeric value.
        /// </summary>
        public static bool IsSupportedVLPortionInterpolationMode(bool throwOnError, InterpolationMode mode)
        {
            bool isSupported = IRImgISI.IsSupportedVLInterpolationMode(mode);
            if (!isSupported && throwOnError)
            {
                throw new IRAccessLibException(string.Format("Unsupported VL interpolation mode: {0}", (int) mode));
            }
            return isSupported;
        }

        /// <summary>
        /// Same pattern as the VL check, but it asks IRImgISI about IR interpolation.
        /// </summary>
        public static bool IsSupportedIRPortionInterpolationMode(bool throwOnError, InterpolationMode mode)
        {
            bool isSupported = IRImgISI.IsSupportedIRInterpolationMode(mode);
            if (!isSupported && throwOnError)
            {
                throw new IRAccessLibException(string.Format("Unsupported IR interpolation mode: {0}", (int) mode));
            }
            return isSupported;
        }

        /// <summary>
        /// Used by the BitmapFormat setter with throwOnError true.
        /// </summary>
        public static bool IsSupportedBitmapFormat(bool throwOnError, System.Drawing.Imaging.PixelFormat bitmapFormat)
        {
            bool isSupported = IRImgISI.IsSupportedPixelFormat(bitmapFormat);
            if (!isSupported && throwOnError)
            {
                throw new IRAccessLibException(string.Format("Unsupported bitmap format: {0}", (int) bitmapFormat));
            }
            return isSupported;
        }
    }
}
