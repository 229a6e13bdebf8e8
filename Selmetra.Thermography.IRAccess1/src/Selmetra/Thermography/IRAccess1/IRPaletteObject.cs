/*
 * Maps temperatures to palette colors for an IR image or movie by delegating to a TCMapper held
 * through a handle. Initialize reads the owner's display range and widens it to cover the
 * calibration range. It then builds the public settings wrappers and creates the mapper from the
 * palette, isotherm and color-alarm setups and the owner's sensor. Public methods resolve units,
 * falling back to the owner's units, and call the mapper; if a caller asks for a different valid
 * entry count, a temporary IRPaletteObject with that count is built and disposed. Isotherms and
 * color alarms are kept mutually exclusive when the owner disallows combining them, and each real
 * state change invalidates the mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    public sealed partial class IRPaletteObject : IRPalette3, IDisposable
    {
        /// <summary>
        /// Equal to MAX_PALETTE_ENTRIES_COUNT, the largest count IsValidPaletteEntriesCount
        /// accepts.
        /// </summary>
        internal const int STD_PALETTE_ENTRIES_COUNT = 1024;

        /// <summary>
        /// Backing delegate for PropertyChanged, combined and removed by hand in the event
        /// accessors; it is null whenever no handler is attached.
        /// </summary>
        internal System.ComponentModel.PropertyChangedEventHandler _handlers;

        /// <summary>
        /// Units returned by GetDefaultTempUnits only when neither an image nor a movie is
        /// associated.
        /// </summary>
        private TemperatureUnit _defaultUnits;
        /// <summary>
        /// Celsius display bounds set by Initialize from the owner and then widened to include the
        /// calibration range, so they can be wider than the owner's own display range.
        /// </summary>
        private double _displayMinC;
        private double _displayMaxC;
        /// <summary>
        /// Owner of this palette; Initialize, GetDefaultTempUnits and the enable methods look at
        /// the image first and fall back to the movie.
        /// </summary>
        private IRImgISI _img;
        private IRMovieObjectISI _movie;
        /// <summary>
        /// Raw setups handed to TCMapperFactory in Initialize; the enable methods toggle these
        /// objects directly.
        /// </summary>
        private IIRPaletteScaleSetup _internalPaletteSettings;
        private IIRIsothermScaleSetup _internalIsothermSettings;
        private IIRColorAlarmScaleSetup _internalColorAlarmSettings;
        private PaletteTempRange _paletteTempRange;
        /// <summary>
        /// Public wrappers created in Initialize around this instance; they stay null until
        /// Initialize succeeds, and the color-alarm wrapper is created only when a color-alarm
        /// setup exists.
        /// </summary>
        private IRPaletteSettingsImpl _paletteSettings;
        private IRIsothermSettingsImpl _isothermSettings;
        private IRColorAlarmSettingsImpl _colorAlarmSettings;
        /// <summary>
        /// The field itself is readonly, but the mapper it owns is replaced through reset in
        /// Initialize and released in Dispose(true); anything obtained through get() is tied to
        /// that lifetime.
        /// </summary>
        private readonly TCMapperHandle _tcMapper;

        /// <summary>
        /// Accepts counts in the inclusive range
        /// MIN_PALETTE_ENTRIES_COUNT..MAX_PALETTE_ENTRIES_COUNT, so 4 and 1024 pass while 3 and
        /// 1025 fail.
        /// </summary>
        internal static bool IsValidPaletteEntriesCount(bool throwIfInvalid, int numPaletteColorBuckers)
        {
            if (numPaletteColorBuckers >= MIN_PALETTE_ENTRIES_COUNT &&
                numPaletteColorBuckers <= MAX_PALETTE_ENTRIES_COUNT)
                return true;

            // The callers in this file pass false, so an out-of-range count silently falls back to
            // the mapper's own entry count instead of throwing.
            if (throwIfInvalid)
                throw new IRAccessLibException(string.Format("Invalid palette colors bucket count: {0}",
                                                numPaletteColorBuckers));
            return false;
        }

        /// <summary>
        /// An associated image takes precedence over a movie, and _defaultUnits is used only when
        /// neither is set.
        /// </summary>
        internal TemperatureUnit GetDefaultTempUnits()
        {
            // The field is read once into a local, so the null check and the property read use the
            // same reference.
            IRImgISI img = _img;

            if (null != img)
            {
                TemperatureUnit toReturn = img.TempUnits;
                GC.KeepAlive(this);
                return toReturn;
            }

            IRMovieObjectISI movie = _movie;

            if (null != movie)
            {
                TemperatureUnit toReturn = movie.TempUnits;
                GC.KeepAlive(this);
                return toReturn;
            }

            GC.KeepAlive(this);

            return _defaultUnits;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Delegate.Combine with a null first argument returns the added handler, so the
                // first subscription just stores it.
                _handlers = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(_handlers, value);
                GC.KeepAlive(this);
            }
            remove
            {
                // Delegate.Remove returns null once the last handler is removed, which is what the
                // null check in raise_PropertyChanged relies on.
                _handlers = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(_handlers, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Invokes every attached handler with the given sender and arguments; with no handlers
        /// attached it does nothing.
        /// </summary>
        protected void raise_PropertyChanged(Object o, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (_handlers != null)
                _handlers(o, args);

            GC.KeepAlive(this);
        }

        //
        // Public propertied
        //

        public IRPaletteSettings Settings
        {
            get 
            {
                return _paletteSettings;
            }
        }

        public IRImg IRImage
        {
            get
            {
                return _img;
            }
        }

        public IRIsothermSettings IsothermSettings
        {
            get
            {
                return _isothermSettings;
            }
        }

        public IRColorAlarmSettings ColorAlarmSettings
        {
            get
            {
                return _colorAlarmSettings;
            }
        }

        /// <summary>
        /// Reports false when there is no isotherm setup at all, otherwise whatever the setup
        /// reports.
        /// </summary>
        public bool IsIsothermsEnabled
        {
            get
            {
                IIRIsothermScaleSetup internalIsothermSettings = _internalIsothermSettings;

                if (null == internalIsothermSettings)
                    return false;

                bool ans = internalIsothermSettings.IsEnabled();

                GC.KeepAlive(this);
                return ans;
            }
        }

        /// <summary>
        /// False when the color-alarm setup is missing or reports disabled.
        /// </summary>
        public bool IsColorAlarmsEnabled
        {
            get
            {
                bool mustReturnTrue = false;

                IIRColorAlarmScaleSetup internalColorAlarmSettings = _internalColorAlarmSettings;
                if (null != internalColorAlarmSettings && internalColorAlarmSettings.IsEnabled())
                    mustReturnTrue = true;

                GC.KeepAlive(this);
                return mustReturnTrue;
            }
        }

        /// <summary>
        /// Returns the resulting isotherm state: false when disabling or when no isotherm setup
        /// exists, true after enabling. When the owner disallows isotherms together with color
        /// alarms, color alarms are switched off first. The image's rule is checked before the
        /// movie's. Nothing is changed or invalidated if the setup is already in the requested
        /// state.
        /// </summary>
        public bool EnableIsotherms(bool enable)
        {
            IIRIsothermScaleSetup intSettings = _internalIsothermSettings;

            if (null == intSettings)
                return false;

            // Disabling never touches color alarms; only an actual change from enabled to disabled
            // invalidates the mapper.
            if (false == enable)
            {
                if (intSettings.IsEnabled())
                {
                    _internalIsothermSettings.Enable(false);
                    // Invalidation follows every real change of the setup state, so the mapper is
                    // not left with state from before the toggle.
                    _tcMapper.get().Invalidate();
                    GC.KeepAlive(this);
                }

                return false;
            }

            // Owner forbids isotherms and color alarms at the same time, so alarms must go off
            // before isotherms go on.
            IRImgISI _this = _img;
            if (_this != null && _this.IsIsothermsAllowedWithColorAlarms() == false)
            {
                IIRIsothermScaleSetup ist = _internalIsothermSettings;

                if (ist != null)
                {
                    // Runs even when isotherms are already enabled, so after this call color
                    // alarms are always off for such an owner.
                    EnableColorAlarms(false);
                    if (ist.IsEnabled() == false)
                    {
                        _internalIsothermSettings.Enable(enable);
                        _tcMapper.get().Invalidate();
                        GC.KeepAlive(this);
                    }

                    // enable is true on this path, so this reports isotherms as enabled.
                    return enable;
                }
            }

            IRMovieObjectISI _this2 = _movie;
            if (_this2 != null && _this2.IsIsothermsAllowedWithColorAlarms() == false)
            {
                IIRIsothermScaleSetup ptr = _internalIsothermSettings;

                if (ptr != null)
                {
                    EnableColorAlarms(false);
                    if (ptr.IsEnabled() == false)
                    {
                        _internalIsothermSettings.Enable(enable);
                        _tcMapper.get().Invalidate();
                        GC.KeepAlive(this);
                    }

                    return enable;
                }
            }

            // Owner allows both overlays, so isotherms are enabled without touching color alarms.
            if (_internalIsothermSettings.IsEnabled() == false)
            {
                _internalIsothermSettings.Enable(true);
                _tcMapper.get().Invalidate();
                GC.KeepAlive(this);
            }

            return true;
        }

        /// <summary>
        /// Returns false when disabling or when either the isotherm or the color-alarm setup is
        /// missing, and true after enabling. If the image or the movie disallows combining,
        /// isotherms are turned off first. Both owner checks run, and the mapper is invalidated
        /// only on real state changes.
        /// </summary>
        public bool EnableColorAlarms(bool enable)
        {
            // The isotherm setup must exist because the exclusion steps below call it without
            // their own null checks.
            if (null != _internalIsothermSettings)
            {
                IIRColorAlarmScaleSetup internalColorSettings = _internalColorAlarmSettings;
                if (null != internalColorSettings)
                {
                    if (false == enable)
                    {
                        if (internalColorSettings.IsEnabled())
                        {
                            _internalColorAlarmSettings.Enable(false);
                            _tcMapper.get().Invalidate();
                            GC.KeepAlive(this);
                        }

                        return false;
                    }

                    IRImgISI _this = _img;
                    if (_this != null && _this.IsIsothermsAllowedWithColorAlarms() == false)
                    {
                        if (_internalIsothermSettings.IsEnabled())
                        {
                            _internalIsothermSettings.Enable(false);
                            _tcMapper.get().Invalidate();
                            GC.KeepAlive(this);
                        }
                    }

                    IRMovieObjectISI _this2 = _movie;
                    if (_this2 != null && _this2.IsIsothermsAllowedWithColorAlarms() == false)
                    {
                        if (_internalIsothermSettings.IsEnabled())
                        {
                            _internalIsothermSettings.Enable(false);
                            _tcMapper.get().Invalidate();
                            GC.KeepAlive(this);
                        }
                    }

                    if (_internalColorAlarmSettings.IsEnabled() == false)
                    {
                        _internalColorAlarmSettings.Enable(true);
                        _tcMapper.get().Invalidate();
                        GC.KeepAlive(this);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unknown units fall back to the owner's units. The value is validated (throwing on
        /// failure), narrowed to float and converted to Celsius before the mapper lookup, so 212 F
        /// is looked up as 100 C. A nonzero mapper status raises an unexpected-error exception.
        /// </summary>
        public Color GetPaletteColorForTemp(int frameIndex, Double dblTemp, TemperatureUnit tu)
        {
            switch (tu)
            {
                case TemperatureUnit.Celsius: break;
                case TemperatureUnit.Fahrenheit: break;
                case TemperatureUnit.Kelvin: break;

                default:
                    tu = GetDefaultTempUnits();
                    break;
            }

            Validators.IsValidTempValue(true, dblTemp, tu);

            // Narrowing to float happens before the unit conversion, so the lookup works at float
            // precision.
            float temp = (float)dblTemp;

            TempHelpers.ConvertTemp(ref temp, tu, TemperatureUnit.Celsius);

            uint color = 0;
            if (0 != _tcMapper.get().GetPaletteColorARGBForTempC(frameIndex, temp, -1, -1, -1, ref color))
                IRAccessLibException.ThrowUnexpected("C:\\Projects\\OpenAccess\\Gen5\\OpenAccess\\IRAccess1\\Palette.cpp", 450);

            // The uint-to-int cast keeps the bit pattern in the default unchecked context, and
            // Color.FromArgb(int) reads it as 0xAARRGGBB, so 0xFF0000FF becomes opaque blue even
            // though the int is negative.
            Color toReturn = Color.FromArgb((int)color);

            GC.KeepAlive(this);
            return toReturn;
        }

        /// <summary>
        /// Same lookup for frame 0.
        /// </summary>
        public Color GetPaletteColorForTemp(Double dblTemp, TemperatureUnit tu)
        {
            return GetPaletteColorForTemp(0, dblTemp, tu);
        }

        /// <summary>
        /// Movie-backed palettes report false because only the image reference is checked.
        /// </summary>
        public bool IsAssociatedWithIRImage
        {
            get
            {
                if (_img == null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Asked of the mapper on each read; the entry-count methods compare requested counts with
        /// this value to decide whether a temporary palette is needed.
        /// </summary>
        public int PaletteEntriesCount
        {
            get
            {
                TCMapper mapper = _tcMapper.get();

                int ans = mapper.GetPaletteEntriesCountWithSaturationColors();

                GC.KeepAlive(this);
                return ans;
            }
        }

        /// <summary>
        /// Thin public wrapper; unit fallback and the temporary-palette logic live in
        /// GetPaletteBucketsSetup.
        /// </summary>
        public float[] GetPaletteTemperatureEntries(int frameIndex, int numEntries, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            return GetPaletteBucketsSetup(frameIndex, numEntries, desiredTempUnits);
        }

        /// <summary>
        /// Frame 0 overload of the temperature-entries query.
        /// </summary>
        public float[] GetPaletteTemperatureEntries(int numEntries, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            return GetPaletteBucketsSetup(0, numEntries, desiredTempUnits);
        }

        /// <summary>
        /// Thin public wrapper over GetLinearPaletteARGBEntries.
        /// </summary>
        public uint[] GetPaletteARGBEntries(int numEntries, bool useIsothermSettings, bool useColorAlarmsSettings)
        {
            return GetLinearPaletteARGBEntries(numEntries, useIsothermSettings, useColorAlarmsSettings);
        }

        public Color[] GetPaletteColorEntries(int numEntries, bool useIsothermSettings, bool useColorAlarmsSettings)
        {
            return GetLinearPaletteColorEntries(numEntries, useIsothermSettings, useColorAlarmsSettings);
        }

        /// <summary>
        /// Overwrites the caller's buffer in place with ARGB colors. tempsAreDoubles selects double
        /// or float elements, so the buffer must hold numTemps elements of that type. Temperatures
        /// are not trusted, ultra contrast is passed as 0, and alpha is clamped downstream.
        /// </summary>
        public unsafe void InplaceConvertTempsIntoARGBColors(int frameIndex, void* temps, int numTemps, 
                                                            bool tempsAreDoubles, 
                                                            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits,
                                                            bool useIsothermSettings, bool useColorAlarmsSettings,
                                                            int alphaChannelValue)
        {
            // Flags are encoded as -1 when the setting is used and ~(-1) = 0 when it is not; the
            // same encoding appears in GetLinearPaletteARGBEntries.
            int coloralarm = -1;
            if (false == useColorAlarmsSettings)
                coloralarm = ~coloralarm;

            int isotherms = -1;
            if (false == useIsothermSettings)
                isotherms = ~isotherms;

            DoInplaceTemperatureConversion(frameIndex, 
                                            false, tempsAreDoubles, true,
                                            tempUnits, temps, numTemps, 
                                            0, isotherms, coloralarm, alphaChannelValue);
        }

        /// <summary>
        /// Frame 0 overload of the in-place conversion.
        /// </summary>
        public unsafe void InplaceConvertTempsIntoARGBColors(void* temps, int numTemps, 
                                                            bool tempsAreDoubles, 
                                                            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits,
                                                            bool useIsothermSettings, bool useColorAlarmsSettings,
                                                            int alphaChannelValue)
        {
            InplaceConvertTempsIntoARGBColors(0, temps, numTemps, tempsAreDoubles, tempUnits,
                                                            useIsothermSettings, useColorAlarmsSettings,
                                                            alphaChannelValue);
        }

        /// <summary>
        /// Fetches the autoscale range in Celsius from the image and then the movie (frame 0), so a
        /// movie result overwrites an image result. With no owner the range stays 0..0. The range
        /// is stored in the palette range's units and autoscale mode is switched on. The caller
        /// gets the range in desiredTempUnits, or in palette units when those are unknown. For
        /// example, 20..30 C with a Fahrenheit palette stores 68..86, and Kelvin callers receive
        /// 293.15..303.15.
        /// </summary>
        public void AutoScale(Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits, ref float rangeMin, ref float rangeMax)
        {
            float minTemp = 0, maxTemp = 0;
            TemperatureUnit internalUnits = _paletteTempRange.TempUnits;

            IRImgISI _this = _img;
            if (null != _this)            
                _this.GetAutoscaleTemperatureRange(TemperatureUnit.Celsius, ref minTemp, ref maxTemp);

            IRMovieObjectISI _this2 = _movie;
            if (null != _this2)
                _this2.GetAutoscaleTemperatureRange(0, TemperatureUnit.Celsius, ref minTemp, ref maxTemp);
            
            float rmin = minTemp;
            float rmax = maxTemp;
            // rmin/rmax stay in Celsius when the palette range already uses Celsius, otherwise
            // they are converted to its units before being stored.
            if (TemperatureUnit.Celsius != internalUnits)
            {
                float tempmin = minTemp;
                TempHelpers.ConvertTemp(ref tempmin, TemperatureUnit.Celsius, internalUnits);
                rmin = tempmin;

                float tempmax = maxTemp;
                TempHelpers.ConvertTemp(ref tempmax, TemperatureUnit.Celsius, internalUnits);
                rmax = tempmax;
            }

            _paletteTempRange.SetLowBoundaryTemp(rmin);
            _paletteTempRange.SetHighBoundaryTemp(rmax);
            // Autoscale mode is set only after both new boundaries are stored.
            _internalPaletteSettings.SetAutoScaleMode(true);

            switch (desiredTempUnits)
            {
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Kelvin: {
                    float temp_rangeMin = minTemp;
                    TempHelpers.ConvertTemp(ref temp_rangeMin, TemperatureUnit.Celsius, desiredTempUnits); 
                    rangeMin = temp_rangeMin;
                    break; 
                }

                // An unknown requested unit returns the bounds in the palette range's own units,
                // not in Celsius.
                default: rangeMin = rmin;
                    break;
            }

            switch (desiredTempUnits)
            {
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Kelvin: {
                    float temp_rangeMax = maxTemp;
                    TempHelpers.ConvertTemp(ref temp_rangeMax, TemperatureUnit.Celsius, desiredTempUnits); 
                    rangeMax = temp_rangeMax;
                    break; 
                }

                default: rangeMax = rmax;
                    break;
            }

            GC.KeepAlive(this);
        }

        public ColorAlarmMode AlarmMode 
        { 
            // The mode is fixed at OutOfRange, and assignments through the setter have no effect.
            get { return ColorAlarmMode.OutOfRange; }
            set { }
        }

        //
        // Public constants
        //

        public readonly static double LOWEST_LOW_BOUNDARY_TEMP_LIMIT_CELSIUS  = -100d;
        public readonly static double HIGHEST_HIGH_BOUNDARY_TEMP_LIMIT_CELSIUS = 2000d;

        /// <summary>
        /// Inclusive bounds enforced by IsValidPaletteEntriesCount.
        /// </summary>
        public const int MIN_PALETTE_ENTRIES_COUNT = 4;
        public const int MAX_PALETTE_ENTRIES_COUNT = 1024;

        //
        // Internal members
        //

        internal double DisplayMinTempC
        { 
            // Reflects the widened bounds computed by Initialize.
            get { return _displayMinC; }
        }

        internal double DisplayMaxTempC
        {
            get { return _displayMaxC; }
        }

        //
        // Internal methods
        //

        internal IIRPaletteScaleSetup GetInternalPaletteSettings()
        {
            return _internalPaletteSettings;
        }

        internal IIRIsothermScaleSetup GetInternalIsothermSettings()
        {
            return _internalIsothermSettings;
        }

        internal IIRColorAlarmScaleSetup GetInternalColorAlarmSettings()
        {
            return _internalColorAlarmSettings;
        }

        internal PaletteTempRange GetPaletteTempRange()
        {
            return _paletteTempRange;
        }

        internal IsothermTempRange GetIsothermTempRange()
        {
            // Delegates to the palette temperature range, so it reflects whatever that range
            // currently holds.
            IsothermTempRange toReturn = _paletteTempRange.GetIsothermTempRange();

            GC.KeepAlive(this);
            return toReturn;
        }
        
        internal ColorAlarmTempRange GetColorAlarmTempRange()
        {
            ColorAlarmTempRange toReturn = _paletteTempRange.GetColorAlarmTempRange();

            GC.KeepAlive(this);
            return toReturn;
        }
        
        /// <summary>
        /// Lets other code force the mapper to drop state after changing the setups directly.
        /// </summary>
        internal void Invalidate()
        {
            _tcMapper.get().Invalidate();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Unlike AutoScale, this only reports the range and leaves the palette untouched. Units go
        /// straight through to the owner. With no owner, rangeMin and rangeMax keep the values the
        /// caller passed in, and a movie result overwrites an image result.
        /// </summary>
        internal void GetAutoscaleTemperatureRange(Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits, ref float rangeMin, ref float rangeMax)
        {
            IRImgISI _this = _img;
            if (_this != null)
                _this.GetAutoscaleTemperatureRange(desiredTempUnits, ref rangeMin, ref rangeMax);

            IRMovieObjectISI _this2 = _movie;
            if (_this2 != null)
                _this2.GetAutoscaleTemperatureRange(0, desiredTempUnits, ref rangeMin, ref rangeMax);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Shared worker for the in-place conversions: validates the buffer, resolves units, clamps
        /// alpha and hands the buffer to the mapper. When convertIntoARGBColors is false, the
        /// output is requested as one-based color indexes instead of colors.
        /// </summary>
        internal unsafe void DoInplaceTemperatureConversion(int frameIndex, 
                                                bool trustGivenTemperatures,
                                                bool temperaturesRepresentedByDoubles, 
                                                bool convertIntoARGBColors, 
                                                TemperatureUnit temperatureUnits, 
                                                void* temperatures, int numTemperatures,
                                                int useUltraContrastMode, int useIsotherms, int useTemperatureAlarms,
                                                int alphaChannelValue)
        {
            // The pointer is checked before any native use; a non-null pointer is still assumed to
            // hold numTemperatures elements.
            if (null == temperatures)
                throw new ArgumentNullException("temperatures");
            
            // Zero or negative counts are rejected, so the mapper never receives an empty or
            // negative length.
            if (numTemperatures <= 0)
                throw new ArgumentException("numTemperatures");

            switch (temperatureUnits)
            {
                case TemperatureUnit.Celsius: break;
                case TemperatureUnit.Fahrenheit: break;
                case TemperatureUnit.Kelvin: break;

                default:
                    temperatureUnits = GetDefaultTempUnits();
                    break;
            }

            // Values outside 0..255 become fully opaque, so 300 or -1 yields 0xFF while 128 is
            // kept.
            byte alpha = (byte)((alphaChannelValue >= 0 && alphaChannelValue <= 0xFF) ? alphaChannelValue : 0xFF);

            // Index output is one-based only when colors are not produced; for ARGB output the
            // flag is false.
            bool oneBasedIndexes = !convertIntoARGBColors;

            int retVal;
            // The pointer cast must match the element type the caller stored; the mapper reads
            // numTemperatures elements of that size.
            if (temperaturesRepresentedByDoubles)
            {
                retVal = _tcMapper.get().InplaceConvertTempsIntoARGBColorsOrColorIndexes(frameIndex, 
                                                    false, oneBasedIndexes, false, 
                                                    trustGivenTemperatures,
                                                    (double*)temperatures, numTemperatures,
                                                    temperatureUnits,       
                                                    float.NaN, float.NaN, float.NaN,    
                                                    useUltraContrastMode, 
                                                    useIsotherms, 
                                                    useTemperatureAlarms,
                                                    alpha);
            }
            else
            {
                retVal = _tcMapper.get().InplaceConvertTempsIntoARGBColorsOrColorIndexes(frameIndex, 
                                                    false, oneBasedIndexes, false, 
                                                    trustGivenTemperatures,
                                                    (float*)temperatures, numTemperatures,
                                                    temperatureUnits,       
                                                    float.NaN, float.NaN, float.NaN,    
                                                    useUltraContrastMode, 
                                                    useIsotherms, 
                                                    useTemperatureAlarms,
                                                    alpha);
            }

            // Any nonzero status from the mapper is turned into an unexpected-error exception.
            if (0 != retVal)
                IRAccessLibException.ThrowUnexpected("C:\\Projects\\OpenAccess\\Gen5\\OpenAccess\\IRAccess1\\Palette.cpp", 610);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The returned mapper is valid only until the handle is reset by Initialize or released by
        /// Dispose.
        /// </summary>
        internal TCMapper GetTCMapper()
        {
            TCMapper tcMapperObject = _tcMapper.get();

            GC.KeepAlive(this);

            return tcMapperObject;
        }

        /// <summary>
        /// When the count is valid and differs from the mapper's count, a temporary palette with
        /// that count is built from this one, queried and disposed. Otherwise, including for
        /// invalid counts like 2000, the own mapper answers with its current count. So if the
        /// mapper holds N entries, a request for 64 (with N not 64) uses a temporary palette.
        /// </summary>
        internal uint[] GetLinearPaletteARGBEntries(int numEntries, bool useIsothermSettings, bool useColorAlarmsSettings)
        {            
            // bodgy is passed by reference to the mapper, and its value is not read here
            // afterwards.
            int bodgy = 0;
            if (IsValidPaletteEntriesCount(false, numEntries) &&
                numEntries != _tcMapper.get().GetPaletteEntriesCountWithSaturationColors())
            {
                IRPaletteObject temporaryPalette = new IRPaletteObject(numEntries, this);

                int coloralarm = -1;
                if (false == useColorAlarmsSettings)
                    coloralarm = ~coloralarm;

                int isotherms = -1;
                if (false == useIsothermSettings)
                    isotherms = ~isotherms;

                uint[] toReturn =  temporaryPalette._tcMapper.get().GetPaletteARGBEntries(
                                                                0, 0, isotherms, coloralarm, ref bodgy);
                // The temporary palette's mapper is released right after the query; the returned
                // managed array does not depend on it.
                temporaryPalette.Dispose();
                GC.KeepAlive(this);
                return toReturn;
            }

            int coloralarm2 = -1;
            if (false == useColorAlarmsSettings)
                coloralarm2 = ~coloralarm2;

            int isotherms2 = -1;
            if (false == useIsothermSettings)
                isotherms2 = ~isotherms2;

            uint[] toReturn2 = _tcMapper.get().GetPaletteARGBEntries(0, 0, isotherms2, coloralarm2, ref bodgy);
            GC.KeepAlive(this);
            return toReturn2;
        }

        /// <summary>
        /// Unknown units fall back to the owner's units. The method then applies the same
        /// temporary-palette rule as GetLinearPaletteARGBEntries, so an invalid count returns the
        /// mapper's current bucket setup.
        /// </summary>
        internal float[] GetPaletteBucketsSetup(int frameIndex, int numEntries, TemperatureUnit desiredTempUnits)
        {
            switch (desiredTempUnits)
            {
                case TemperatureUnit.Celsius: break;
                case TemperatureUnit.Fahrenheit: break;
                case TemperatureUnit.Kelvin: break;

                default:
                    desiredTempUnits = GetDefaultTempUnits();
                    break;
            }

            int bodgy = 0;
            if (IsValidPaletteEntriesCount(false, numEntries) &&
                numEntries != _tcMapper.get().GetPaletteEntriesCountWithSaturationColors())
            {
                IRPaletteObject temporaryPalette = new IRPaletteObject(numEntries, this);

                float[] toReturn = temporaryPalette._tcMapper.get().GetPaletteBucketsSetup(frameIndex, 0, desiredTempUnits, ref bodgy);
                temporaryPalette.Dispose();
                GC.KeepAlive(this);
                return toReturn;
            }
            
            float[] toReturn2 =  _tcMapper.get().GetPaletteBucketsSetup(frameIndex, 0, desiredTempUnits, ref bodgy);
            GC.KeepAlive(this);
            return toReturn2;
        }

        /// <summary>
        /// Requires an associated image or movie and non-null palette and isotherm setups. It
        /// throws unless both the display range and the calibration range span at least 0.1 degrees
        /// and start above absolute zero. On success the display range becomes the union of both
        /// ranges; for example, display 20..40 with calibration -20..120 gives -20..120.
        /// </summary>
        protected void Initialize()
        {
            double img_low_temp = 0;
            double img_hi_temp = 0;

            var img = _img;
            if (img != null)
            {
                _displayMinC = img.DisplayMinTempC;
                _displayMaxC = img.DisplayMaxTempC;

                img_low_temp = img.GetCalibrationRangeMinTemp(TemperatureUnit.Celsius);
                img_hi_temp =  img.GetCalibrationRangeMaxTemp(TemperatureUnit.Celsius);
            }
            else
            {
                var movie = _movie;
                if (movie != null)
                {
                    _displayMinC = movie.DisplayMinTempC;
                    _displayMaxC = movie.DisplayMaxTempC;

                    img_low_temp = movie.GetCalibrationRangeMinTemp(TemperatureUnit.Celsius);
                    img_hi_temp =  movie.GetCalibrationRangeMaxTemp(TemperatureUnit.Celsius);
                }
            }

            // A calibration range of exactly 0..0 is replaced by the display range shrunk by one
            // degree on each side, so 0..100 becomes 1..99. That lies inside the display range and
            // leaves it unwidened.
            if (0 == img_low_temp && 0 == img_hi_temp)
            {
                img_low_temp = _displayMinC + 1;
                img_hi_temp =  _displayMaxC - 1;
            }

            double displayMinC = this._displayMinC;
            double displayMaxC = this._displayMaxC;
            // -273.15 is absolute zero in Celsius, so ranges starting at or below it are rejected.
            if (displayMaxC > displayMinC && displayMaxC - displayMinC >= 0.1 && displayMinC > -273.15)
            {
                if (img_hi_temp > img_low_temp && img_hi_temp - img_low_temp >= 0.1 && img_low_temp > -273.15)
                {
                    this._displayMinC = Math.Min(displayMinC, img_low_temp);
                    this._displayMaxC = Math.Max(this._displayMaxC, img_hi_temp);
                    this._paletteTempRange = new PaletteTempRange(this);
                    this._paletteSettings = new IRPaletteSettingsImpl(this);
                    this._isothermSettings = new IRIsothermSettingsImpl(this);

                    // The color-alarm wrapper and the exclusion check exist only when a
                    // color-alarm setup is present; otherwise ColorAlarmSettings stays null.
                    if (this._internalColorAlarmSettings != null)
                    {
                        this._colorAlarmSettings = new IRColorAlarmSettingsImpl(this);
                        // When both overlays start enabled but the owner forbids the combination,
                        // isotherms are dropped and color alarms kept; the image's rule is checked
                        // first.
                        if (this.IsColorAlarmsEnabled && this.IsIsothermsEnabled)
                        {
                            var image = _img;
                            if (null != image && image.IsIsothermsAllowedWithColorAlarms() == false)
                            {
                                this.EnableIsotherms(false);
                            }
                            else
                            {
                                var movie = _movie;
                                if (null != movie && movie.IsIsothermsAllowedWithColorAlarms() == false)
                                    this.EnableIsotherms(false);
                            }
                        }
                    }

                    IRSensor irSensor;
                    var sensorImage = _img;
                    if (null != sensorImage)
                    {
                        irSensor = sensorImage.GetIRSensor();
                    }
                    else
                    {
                        // Reached only without an image, so a movie must be associated here.
                        irSensor = _movie.GetIRSensor();
                    }

                    int error = 0;
                    var colorAlarms = _internalColorAlarmSettings;
                    var isotherms = _internalIsothermSettings;
                    var palette = _internalPaletteSettings;
                    // The new mapper uses the entry count stored in the palette data, and reset
                    // replaces any earlier mapper held by the handle.
                    _tcMapper.reset(TCMapperFactory.New((int)(palette.GetIRPaletteData().ReadPaletteSizeField()), irSensor, 
                                                      palette, isotherms, colorAlarms, ref error));
                    // Failure is detected by a null mapper; the error code from the factory is not
                    // inspected.
                    if (_tcMapper.get() == null)
                        throw new IRAccessLibException();

                    GC.KeepAlive(this);
                    return;
                }
            }

            // Reached when either the display or the calibration range fails its check, leaving
            // the mapper unchanged.
            throw new IRAccessLibException();
        }

        public void NoOp() { }

        //
        // Protected methods
        //
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            // Only a call with true releases the mapper handle; a call with false releases
            // nothing.
            if (disposing)
            {
                _tcMapper.Dispose();
            }
        }
        
        /// <summary>
        /// Also used on the temporary palettes in the entry-count methods. After this, the mapper
        /// handle has been released, so mapper-backed members should not be called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
