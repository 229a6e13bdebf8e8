/*
 * Gives one thermographic measurement marker, attached to either a single IR image or a movie
 * object, its name, visibility, emissivity, background temperature, geometry, temperature
 * statistics and annotations. Values are read from and written to the IIRMarkerSetup in
 * _markerSetup. The image or movie supplies the sensor, bitmap and IR-area rectangles, the
 * coordinate mappings and the image-wide parameters. Geometry is kept in IR-sensor coordinates,
 * and bitmap coordinates are mapped in and out through the image or movie. Min, max, average,
 * standard deviation, their locations and pixel count are cached in Celsius and rebuilt by
 * CacheMinMaxAvg after InvalidateTempStatistics, which the setters call when they change something
 * that affects them. Standard marker types refuse edits to location, emissivity and background,
 * and once MakeOrphan clears the setup, members guarded by ThrowIfOrphan throw.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.LibSupport1;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess1
{
    internal partial class IRMarkerImpl : IRMarker2
    {
        /// <summary>
        /// Strips leading and trailing newline, carriage return, space and tab characters, so "
        /// Spot 1\n" becomes "Spot 1". Inner whitespace is kept.
        /// </summary>
        internal static string NormalizeMarkerName(string markerName)
        {
            // Null and empty names come back unchanged, so a null passes through here without an
            // exception.
            if (string.IsNullOrEmpty(markerName))
                return markerName;
            return markerName.Trim('\n', '\r', ' ', '\t');
        }

        /// <summary>
        /// True for exactly the five standard kinds: center spot, max, ref, min and hot spot. It is
        /// the same set that IsStandard and the many switch statements below treat as fixed
        /// markers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsStdMarkerType(IR_MARKER_TYPE markerType)
        {
            switch (markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Read-only: the marker type is fixed by the constructor and never reassigned.
        /// </summary>
        public virtual IR_MARKER_TYPE Type
        {
            get
            {
                ThrowIfOrphan();
                return _markerType;
            }
        }

        /// <summary>
        /// Returns the owning image, which is null for markers built on a movie object and after
        /// MakeOrphan.
        /// </summary>
        public virtual IRImg IRImage
        {
            get
            {
                ThrowIfOrphan();
                return _irImg;
            }
        }

        /// <summary>
        /// Instance form of IsStdMarkerType, applied to this marker's own type after the orphan
        /// check.
        /// </summary>
        public virtual bool IsStandard
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ThrowIfOrphan();
                bool result;
                switch (_markerType)
                {
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                        result = true;
                        break;
                    default:
                        result = false;
                        break;
                }
                // GC.KeepAlive(this) keeps the marker reachable until the calls before it have
                // returned. The same pattern recurs throughout the class.
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// A marker counts as orphaned only when both the image and the setup are null. A
        /// movie-backed marker has a null _irImg from construction, so for it only _markerSetup
        /// decides.
        /// </summary>
        public virtual bool IsOrphan
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _irImg == null && _markerSetup == null;
            }
        }

        public virtual string Name
        {
            get
            {
                ThrowIfOrphan();
                // The label lives in the marker setup and is not cached here, so each read goes to
                // the setup.
                string label = _markerSetup.GetLabel();
                GC.KeepAlive(this);
                return label;
            }
            set
            {
                // The null check runs before the orphan check, so a null value raises
                // ArgumentNullException even on an orphaned marker.
                if (value == null)
                {
                    throw new ArgumentNullException("newMarkerName");
                }
                ThrowIfOrphan();
                // Only surrounding whitespace is removed. An empty or all-whitespace name reaches
                // SetLabel as an empty string.
                var newMarkerName = NormalizeMarkerName(value);
                // SetLabel reports failure with a non-zero status, which is turned into
                // IRAccessLibException.
                if (_markerSetup.SetLabel(newMarkerName) != 0)
                {
                    throw new IRAccessLibException();
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Visibility is stored in the marker setup. Changing it affects the temperature
        /// statistics.
        /// </summary>
        public virtual bool Visible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ThrowIfOrphan();
                bool visible = _markerSetup.GetVisible();
                GC.KeepAlive(this);
                return visible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ThrowIfOrphan();
                // The current value is read through the getter, so setting the same value twice
                // writes nothing and keeps the cached statistics.
                if (Visible != value)
                {
                    _markerSetup.SetVisible(value);
                    // A visibility change discards the cached statistics, so the next query
                    // recomputes them.
                    InvalidateTempStatistics();
                }
            }
        }

        /// <summary>
        /// Returns the effective emissivity. When the marker uses image parameters, it is the
        /// emissivity of the owning image or movie; otherwise it is the marker's own stored value.
        /// </summary>
        public virtual double GetEmissivity()
        {
            ThrowIfOrphan();
            // An emissivity of exactly 0 in the setup, or any standard type, means the image-wide
            // value applies.
            if (UsesImageIRParameters)
            {
                IRImgISI img = _irImg;
                if (null != img)
                {
                    double imageEmissivity = img.GetEmissivity();
                    GC.KeepAlive(this);
                    return imageEmissivity;
                }
                // The movie object is consulted only when there is no image; each constructor sets
                // just one of the two.
                IRMovieObjectISI irMovieObject = _IRMovieObject;
                if (null != irMovieObject)
                {
                    double movieEmissivity = irMovieObject.GetEmissivity();
                    GC.KeepAlive(this);
                    return movieEmissivity;
                }
            }
            // This is reached for markers with their own non-zero emissivity, or when neither an
            // image nor a movie is attached.
            double markerEmissivity = _markerSetup.GetEmissivity();
            GC.KeepAlive(this);
            return markerEmissivity;
        }

        /// <summary>
        /// Sets the marker's own emissivity and returns the value now in effect. Passing 0 switches
        /// the marker back to the image's emissivity; any other value is normalized, stored as
        /// float and read back.
        /// </summary>
        public virtual double SetEmissivity(double newEmissivity)
        {
            ThrowIfOrphan();
            // Standard markers always follow the image parameters, so they reject any change.
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    throw new NotSupportedException("Emissivity can't be adjusted for any standard IR marker.");
            }
            // Zero is the sentinel for "use the image's emissivity", not a real emissivity.
            if (newEmissivity == 0.0)
            {
                // If the marker already follows the image, nothing is written and the image's or
                // movie's value is returned.
                if (UsesImageIRParameters)
                {
                    IRImgISI img = _irImg;
                    if (null != img)
                    {
                        double emissivity = img.GetEmissivity();
                        GC.KeepAlive(this);
                        return emissivity;
                    }
                    IRMovieObjectISI irMovieObject = _IRMovieObject;
                    if (null != irMovieObject)
                    {
                        double emissivity2 = irMovieObject.GetEmissivity();
                        GC.KeepAlive(this);
                        return emissivity2;
                    }
                }
                // Storing 0 makes UsesImageIRParameters true from now on. The cached statistics
                // are discarded because the effective emissivity may have changed.
                _markerSetup.SetEmissivity(0f);
                InvalidateTempStatistics();
                // Returns the image-wide emissivity that now applies, rather than the 0 that was
                // stored.
                IRImgISI img2 = _irImg;
                if (null != img2)
                {
                    double emissivity3 = img2.GetEmissivity();
                    GC.KeepAlive(this);
                    return emissivity3;
                }
                IRMovieObjectISI irMovieObject2 = _IRMovieObject;
                if (null != irMovieObject2)
                {
                    double emissivity4 = irMovieObject2.GetEmissivity();
                    GC.KeepAlive(this);
                    return emissivity4;
                }
            }
            // The result of normalization is compared with the current effective emissivity, so an
            // unchanged value causes no write and no invalidation.
            double normalizedEmissivity = Validators.GetNormalizedEmissivity(true, newEmissivity);
            if (GetEmissivity() != normalizedEmissivity)
            {
                // Before leaving image-parameter mode, the image's or movie's background
                // temperature is copied into the setup. The marker's own background then starts
                // from the value that was in effect.
                if (UsesImageIRParameters)
                {
                    IRImgISI img3 = _irImg;
                    if (null != img3)
                    {
                        float newBackgroundTempC = (float)img3.GetBackgroundTemp(TemperatureUnit.Celsius);
                        _markerSetup.SetBgTempC(newBackgroundTempC);
                    }
                    IRMovieObjectISI irMovieObject3 = _IRMovieObject;
                    if (null != irMovieObject3)
                    {
                        float newBackgroundTempC2 = (float)irMovieObject3.GetBackgroundTemp(TemperatureUnit.Celsius);
                        _markerSetup.SetBgTempC(newBackgroundTempC2);
                    }
                }
                // The value is stored as float and read back, so the caller gets the stored
                // precision. For example, 0.95 comes back as 0.949999988079071.
                _markerSetup.SetEmissivity((float)normalizedEmissivity);
                normalizedEmissivity = _markerSetup.GetEmissivity();
                InvalidateTempStatistics();
                return normalizedEmissivity;
            }
            // The effective emissivity already equals the normalized value, so it is returned
            // without touching the setup.
            return normalizedEmissivity;
        }

        /// <summary>
        /// Returns the background temperature in the requested unit. It is the image's value while
        /// the marker uses image parameters, and the marker's own stored Celsius value otherwise.
        /// </summary>
        public virtual double GetBackgroundTemp(TemperatureUnit desiredTempUnits)
        {
            ThrowIfOrphan();
            var tempUnits = desiredTempUnits;
            // Celsius, Fahrenheit and Kelvin are used as given. Any other unit value is replaced
            // by the display unit of the image or movie.
            switch (desiredTempUnits)
            {
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Kelvin:
                    break;
                default:
                    {
                        var img = _irImg;
                        if (null != img)
                        {
                            tempUnits = img.TempUnits;
                        }
                        var irMovieObject = _IRMovieObject;
                        if (null != irMovieObject)
                        {
                            tempUnits = irMovieObject.TempUnits;
                        }
                        break;
                    }
            }
            // The setup's value is read first and then overwritten when image parameters apply, so
            // the setup value is only returned for markers with their own emissivity.
            double bgTempC = _markerSetup.GetBgTempC();
            if (UsesImageIRParameters)
            {
                IRImgISI img2 = _irImg;
                if (null != img2)
                {
                    bgTempC = img2.GetBackgroundTemp(TemperatureUnit.Celsius);
                }
                IRMovieObjectISI irMovieObject2 = _IRMovieObject;
                if (null != irMovieObject2)
                {
                    bgTempC = irMovieObject2.GetBackgroundTemp(TemperatureUnit.Celsius);
                }
            }
            double result = bgTempC;
            TempHelpers.ConvertTemp(ref result, TemperatureUnit.Celsius, tempUnits);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Sets the marker's own background temperature, clamped to the display range. It returns
        /// the stored value in the resolved unit, 0.0 for an invalid input, or the input unchanged
        /// when nothing changed.
        /// </summary>
        public virtual double SetBackgroundTemp(double newBgTemp, TemperatureUnit newBgTempUnits)
        {
            ThrowIfOrphan();
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    throw new NotSupportedException("Background temperature can't be adjusted for any standard IR marker.");
            }
            var bgTempUnits = newBgTempUnits;
            // Unit resolution is the same as in GetBackgroundTemp. The resolved unit is used both
            // to validate the input and to convert the returned value.
            switch (newBgTempUnits)
            {
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Kelvin:
                    break;
                default:
                    {
                        IRImgISI img = _irImg;
                        if (null != img)
                        {
                            bgTempUnits = img.TempUnits;
                        }
                        IRMovieObjectISI irMovieObject = _IRMovieObject;
                        if (null != irMovieObject)
                        {
                            bgTempUnits = irMovieObject.TempUnits;
                        }
                        break;
                    }
            }
            // An invalid temperature returns 0.0 instead of throwing, so callers must treat 0.0 as
            // a possible rejection.
            if (!Validators.IsValidTempValue(true, newBgTemp, bgTempUnits))
            {
                GC.KeepAlive(this);
                return 0.0;
            }
            double newBgTempC = newBgTemp;
            TempHelpers.ConvertTemp(ref newBgTempC, bgTempUnits, TemperatureUnit.Celsius);
            var newAdjBgTempC = newBgTempC;
            IRImgISI img2 = _irImg;
            double displayRangeMinTemp = 0.0;
            double displayRangeMaxTemp = 0.0;
            // The display range comes from the image or the movie. Both bounds are read in Celsius
            // to match newBgTempC.
            if (null != img2)
            {
                displayRangeMinTemp = img2.GetDisplayRangeMinTemp(TemperatureUnit.Celsius);
                displayRangeMaxTemp = _irImg.GetDisplayRangeMaxTemp(TemperatureUnit.Celsius);
            }
            IRMovieObjectISI irMovieObject2 = _IRMovieObject;
            if (null != irMovieObject2)
            {
                displayRangeMinTemp = irMovieObject2.GetDisplayRangeMinTemp(TemperatureUnit.Celsius);
                displayRangeMaxTemp = _IRMovieObject.GetDisplayRangeMaxTemp(TemperatureUnit.Celsius);
            }
            // The value is clamped into the display range. With a range of 20 to 40 °C, a request
            // for 50 °C is stored as 40 and one for 5 °C as 20.
            if (newBgTempC < displayRangeMinTemp)
            {
                newAdjBgTempC = displayRangeMinTemp;
            }
            else
            {
                if (newBgTempC > displayRangeMaxTemp)
                {
                    newAdjBgTempC = displayRangeMaxTemp;
                }
            }
            // While the marker follows image parameters, the requested value is replaced by the
            // image's or movie's background temperature. The image's emissivity is also copied
            // into the setup, so the marker's own parameters start from the image-wide values.
            if (UsesImageIRParameters)
            {
                IRImgISI img3 = _irImg;
                if (null != img3)
                {
                    newAdjBgTempC = (float)img3.GetBackgroundTemp(TemperatureUnit.Celsius);
                    float emissivity = (float)_irImg.GetEmissivity();
                    _markerSetup.SetEmissivity(emissivity);
                }
                IRMovieObjectISI irMovieObject3 = _IRMovieObject;
                if (null != irMovieObject3)
                {
                    newAdjBgTempC = (float)irMovieObject3.GetBackgroundTemp(TemperatureUnit.Celsius);
                    float emissivity2 = (float)_IRMovieObject.GetEmissivity();
                    _markerSetup.SetEmissivity(emissivity2);
                }
            }
            // The write only happens when the effective background differs. The stored float is
            // read back, statistics are invalidated and the result is converted to the resolved
            // unit.
            if (GetBackgroundTemp(TemperatureUnit.Celsius) != newAdjBgTempC)
            {
                _markerSetup.SetBgTempC((float)newAdjBgTempC);
                newAdjBgTempC = _markerSetup.GetBgTempC();
                InvalidateTempStatistics();
                double result = newAdjBgTempC;
                TempHelpers.ConvertTemp(ref result, TemperatureUnit.Celsius, bgTempUnits);
                GC.KeepAlive(this);
                return result;
            }
            GC.KeepAlive(this);
            // No change was needed, so the caller's original value and unit are returned as they
            // were.
            return newBgTemp;
        }

        /// <summary>
        /// Location in IR-sensor coordinates for frame 0. The setter goes through
        /// SetSensorLocation, so standard markers throw and out-of-bounds locations raise
        /// ArgumentException.
        /// </summary>
        public virtual Rectangle SensorLocation
        {
            get
            {
                ThrowIfOrphan();
                return GetPointRectEllipseIRSensorLocation(0, true);
            }
            set
            {
                SetSensorLocation(0, value);
            }
        }

        public virtual Rectangle GetSensorLocation(int frameIndex)
        {
            ThrowIfOrphan();
            return GetPointRectEllipseIRSensorLocation(frameIndex, true);
        }

        /// <summary>
        /// Only point, rectangle and ellipse markers are handled, because
        /// UpdatePointRectEllipseIRSensorLocation throws InvalidOperationException for any other
        /// non-standard type.
        /// </summary>
        public virtual void SetSensorLocation(int frameIndex, Rectangle newSensorLocation)
        {
            ThrowIfOrphan();
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    throw new NotSupportedException("Standard IR marker's location can't be adjusted.");
            }
            // SetPointRectEllipseCoordinates returns false only when coordinates are constrained
            // to the IR area and the rectangle falls outside it. That false is raised here as an
            // exception.
            if (!SetPointRectEllipseCoordinates(true, newSensorLocation))
            {
                throw new ArgumentException("New location for the IR marker doesn't fall within IR-sensor boundaries.", "newSensorLocation");
            }
        }

        /// <summary>
        /// Maps the stored sensor location of the given frame into bitmap coordinates through the
        /// owning image or movie.
        /// </summary>
        public virtual Rectangle GetLocationOnIRImageBitmap(int frameIndex)
        {
            return GetPointRectEllipseCoordinates(frameIndex, false);
        }

        public virtual Rectangle GetLocationOnIRImageBitmap()
        {
            return GetLocationOnIRImageBitmap(0);
        }

        /// <summary>
        /// Bitmap-coordinate counterpart of SetSensorLocation. It reports rejection by returning
        /// false instead of throwing ArgumentException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetLocationOnIRImageBitmap([In] Rectangle IRImgBitmapLocation)
        {
            ThrowIfOrphan();
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    throw new NotSupportedException("Standard IR marker's location can't be adjusted.");
            }
            bool result = SetPointRectEllipseCoordinates(false, IRImgBitmapLocation);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Each statistic getter passes a ref to its own cache field. The helper can then check
        /// that field for NaN and read the value CacheMinMaxAvg wrote into it.
        /// </summary>
        public virtual double GetMinTemp(int frameIndex, TemperatureUnit desiredTempUnits)
        {
            return GetMinMaxAvgTempHelper(frameIndex, ref _cachedMinTempC, desiredTempUnits);
        }

        public virtual double GetMinTemp(TemperatureUnit desiredTempUnits)
        {
            return GetMinTemp(0, desiredTempUnits);
        }

        public virtual double GetMaxTemp(int frameIndex, TemperatureUnit desiredTempUnits)
        {
            return GetMinMaxAvgTempHelper(frameIndex, ref _cachedMaxTempC, desiredTempUnits);
        }

        public virtual double GetMaxTemp(TemperatureUnit desiredTempUnits)
        {
            return GetMaxTemp(0, desiredTempUnits);
        }

        public virtual double GetAvgTemp(int frameIndex, TemperatureUnit desiredTempUnits)
        {
            return GetMinMaxAvgTempHelper(frameIndex, ref _cachedAvgTempC, desiredTempUnits);
        }

        public virtual double GetAvgTemp(TemperatureUnit desiredTempUnits)
        {
            return GetAvgTemp(0, desiredTempUnits);
        }

        /// <summary>
        /// -1 means the count has not been computed yet. Both that sentinel and an invalidated
        /// cache trigger CacheMinMaxAvg for the requested frame.
        /// </summary>
        public virtual int GetTemperaturePixelCount(int frameIndex)
        {
            ThrowIfOrphan();
            if (IsTempStatisticsInvalidated(frameIndex) || -1 == _temperaturePixelCount)
            {
                CacheMinMaxAvg(frameIndex);
            }
            return _temperaturePixelCount;
        }

        /// <summary>
        /// True when the marker has an annotations block with at least one selected annotation.
        /// Standard markers have no block and return false. Reading Annotations may create the
        /// block and add a config item on first use.
        /// </summary>
        public virtual bool IsAnnotated
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                IRAnnotationsBlock annotations = Annotations;
                if (annotations != null && annotations.GetFirstSelectedAnnotation() != null)
                {
                    return true;
                }
                GC.KeepAlive(this);
                return false;
            }
        }

        /// <summary>
        /// Creates the marker's annotations block on first access and caches it. The block is
        /// parsed from the config item stored under the UserAnnotations key; if no such item exists
        /// yet, one is added with an empty annotations element. Standard markers return null.
        /// </summary>
        public virtual IRAnnotationsBlock Annotations
        {
            get
            {
                ThrowIfOrphan();
                switch (_markerType)
                {
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                        GC.KeepAlive(this);
                        return null;
                }
                // Once the block exists it is returned directly. Later changes reach the config
                // data only through PrepareForSave.
                IRAnnotationsBlockObject annotationsBlock = _annotationsBlock;
                if (annotationsBlock != null)
                {
                    return annotationsBlock;
                }
                // Sets _userAnnotationsIndex to the first item whose key matches, or leaves it at
                // -1 when there is none.
                DetermineUserAnnotationsIndex();
                int errorCode = 0;
                // This flag records whether this call created the config item, so the catch block
                // removes only an item it added itself.
                bool addedConfigItem = _userAnnotationsIndex < 0;
                Selmetra.Thermography.IRAccess.IConfigDataContainer configData = ConfigData;
                if (addedConfigItem)
                {
                    // A negative index from AddConfigItem signals failure.
                    int userAnnotationsIndex = configData.AddConfigItem(LOOKUP_KEY, EMPTY_ANNOTATIONS_BLOCK_XML, ref errorCode);
                    _userAnnotationsIndex = userAnnotationsIndex;
                    if (userAnnotationsIndex < 0)
                    {
                        throw new IRAccessLibException();
                    }
                }
                // Any failure while reading or parsing the item data, including a non-zero error
                // code, lands in the catch below.
                try
                {
                    string configItemData = configData.GetConfigItemData(_userAnnotationsIndex, ref errorCode);
                    if (errorCode != 0)
                    {
                        throw new IRAccessLibException();
                    }
                    _annotationsBlock = new IRAnnotationsBlockObject(this, IR_OBJECT_TYPE.IR_OBJECT_TYPE_MARKER_COL_ELEM, configItemData);
                }
                catch (Exception ex)
                {
                    // A newly added item is removed again and the index reset, so a failed first
                    // access does not leave an empty item behind. The exception is then rethrown.
                    if (addedConfigItem)
                    {
                        configData.DeleteConfigItem(_userAnnotationsIndex);
                        _userAnnotationsIndex = -1;
                    }
                    throw ex;
                }
                return _annotationsBlock;
            }
        }

        /// <summary>
        /// Fetched from the marker setup on first use and cached in _configDataBlock. There is no
        /// orphan check here.
        /// </summary>
        public virtual Selmetra.Thermography.IRAccess.IConfigDataContainer ConfigData
        {
            get
            {
                if (null == _configDataBlock)
                {
                    _configDataBlock = _markerSetup.GetConfigData();
                }
                GC.KeepAlive(this);
                return _configDataBlock;
            }
        }

        /// <summary>
        /// Returns the pixel location of the minimum for the frame, recomputing the cache when it
        /// is invalid. After invalidation and before recomputation the cached location is (-1, -1).
        /// </summary>
        public virtual Point GetMinTempLocation(int frameIndex)
        {
            ThrowIfOrphan();
            if (IsTempStatisticsInvalidated(frameIndex))
            {
                CacheMinMaxAvg(frameIndex);
            }
            return _cachedMinLoc;
        }

        public virtual Point GetMinTempLocation()
        {
            return GetMinTempLocation(0);
        }

        public virtual Point GetMaxTempLocation(int frameIndex)
        {
            ThrowIfOrphan();
            if (IsTempStatisticsInvalidated(frameIndex))
            {
                CacheMinMaxAvg(frameIndex);
            }
            return _cachedMaxLoc;
        }

        public virtual Point GetMaxTempLocation()
        {
            return GetMaxTempLocation(0);
        }

        /// <summary>
        /// Returns the cached standard deviation, recomputing it when the statistics are invalid.
        /// Because it is a spread, not an absolute temperature, only its scale changes between
        /// units.
        /// </summary>
        public virtual double GetStdDev(int frameIndex, TemperatureUnit desiredTempUnits)
        {
            ThrowIfOrphan();
            TemperatureUnit temperatureUnit = desiredTempUnits;
            switch (desiredTempUnits)
            {
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Kelvin:
                    break;
                default:
                    {
                        IRImgISI img = _irImg;
                        if (null != img)
                        {
                            temperatureUnit = img.TempUnits;
                        }
                        IRMovieObjectISI irMovieObject = _IRMovieObject;
                        if (null != irMovieObject)
                        {
                            temperatureUnit = irMovieObject.TempUnits;
                        }
                        break;
                    }
            }
            if (IsTempStatisticsInvalidated(frameIndex))
            {
                CacheMinMaxAvg(frameIndex);
            }
            double result;
            // Fahrenheit degrees are 1.8 times smaller than Celsius degrees, so a spread of 2.0 °C
            // becomes 3.6 °F. Kelvin and Celsius degrees are the same size, so no offset is
            // applied.
            if (temperatureUnit == TemperatureUnit.Fahrenheit)
            {
                result = _cachedStdDevC * 1.8;
            }
            else
            {
                result = _cachedStdDevC;
            }
            return result;
        }

        public virtual double GetStdDev(TemperatureUnit desiredTempUnits)
        {
            return GetStdDev(0, desiredTempUnits);
        }

        /// <summary>
        /// Moves a point, rectangle or ellipse marker to markerBoundary, given in sensor or bitmap
        /// coordinates. It returns false when coordinates are constrained to the IR area and the
        /// boundary lies outside it. The statistics cache is discarded only when the stored
        /// location actually changed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetPointRectEllipseCoordinates([MarshalAs(UnmanagedType.U1)] bool irSensorCoordinates, Rectangle markerBoundary)
        {
            ThrowIfOrphan();
            bool constrainToIRAreaOnly = false;
            Rectangle bitmapRect = default(Rectangle);
            Rectangle sensorRect = default(Rectangle);
            Rectangle areaRect = default(Rectangle);
            // The sensor, bitmap and IR-area rectangles and the constraint flag come from the
            // image or the movie. If both were present, the movie's values would win.
            IRImgISI img = _irImg;
            if (null != img)
            {
                bitmapRect = img.GetIRBitmapRect();
                sensorRect = _irImg.GetIRSensorRect();
                areaRect = _irImg.GetIRAreaRect();
                constrainToIRAreaOnly = _irImg.IsMarkerCoordinatesConstrainedByIRAreaOnly();
            }
            IRMovieObjectISI irMovieObject = _IRMovieObject;
            if (null != irMovieObject)
            {
                bitmapRect = irMovieObject.GetIRBitmapRect();
                sensorRect = _IRMovieObject.GetIRSensorRect();
                areaRect = _IRMovieObject.GetIRAreaRect();
                constrainToIRAreaOnly = _IRMovieObject.IsMarkerCoordinatesConstrainedByIRAreaOnly();
            }
            // The previous location is fetched only for image-backed markers. For movie-backed
            // ones the sentinel stays, so the comparison below sees a change unless the new
            // location equals it.
            Rectangle previousLocation = new Rectangle(-1, -1, 0, 0);
            if (null != _irImg)
            {
                previousLocation = GetPointRectEllipseIRSensorLocation(0, true);
            }
            // The incoming rectangle is normalized once here. The sensor branch uses this result
            // directly, while the bitmap branch maps it first and normalizes the mapped result
            // again.
            Rectangle newBoundary = GeometryHelpers.MakeSureRectHasNonNullArea(markerBoundary);
            // Sensor input is checked against the sensor rectangle. Bitmap input would be checked
            // against the IR area when constrained and the whole bitmap otherwise, although only
            // the sensor branch uses this rectangle.
            Rectangle boundingRect = irSensorCoordinates ? sensorRect : ((!constrainToIRAreaOnly) ? bitmapRect : areaRect);
            if (irSensorCoordinates)
            {
                // Without the constraint, sensor coordinates are accepted as given even if they
                // extend past the sensor.
                if (constrainToIRAreaOnly && !boundingRect.Contains(newBoundary))
                {
                    GC.KeepAlive(this);
                    return false;
                }
                markerBoundary = newBoundary;
            }
            else
            {
                // The mapper works on arrays and reports containment as a bit mask. Bit 0
                // corresponds to the single rectangle passed.
                Rectangle[] rects = new Rectangle[]
                {
                    newBoundary
                };
                ulong insideMask = 0UL;
                IRImgISI img2 = _irImg;
                if (null != img2)
                {
                    insideMask = _irImg.MapIRBitmapRects2IRSensorRects(ref rects, _irImg.FractionalZoom, img2.PIPMode);
                }
                if (null != _IRMovieObject)
                {
                    insideMask = _IRMovieObject.MapIRBitmapRects2IRSensorRects(ref rects, _IRMovieObject.FractionalZoom, _IRMovieObject.PIPMode);
                }
                // A clear bit 0 means the rectangle is not inside the mapped area. That is only a
                // rejection when the constraint applies.
                if ((insideMask & 1UL) == 0UL && constrainToIRAreaOnly)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                rects[0] = GeometryHelpers.MakeSureRectHasNonNullArea(rects[0]);
                markerBoundary = rects[0];
            }
            // The setup is updated before the change test. From here on the method always returns
            // true.
            UpdatePointRectEllipseIRSensorLocation(markerBoundary);
            // A point marker stores only its top-left corner, so only Left and Top are compared.
            // Any width or height difference is ignored.
            if (_markerType == IR_MARKER_TYPE.IR_MARKER_TYPE_POINT)
            {
                if (previousLocation.Left != markerBoundary.Left || previousLocation.Top != markerBoundary.Top)
                {
                    InvalidateTempStatistics();
                }
            }
            else
            {
                if (previousLocation != markerBoundary)
                {
                    InvalidateTempStatistics();
                }
            }
            return true;
        }

        /// <summary>
        /// Always reads the sensor location first. For bitmap output it maps a one-element array
        /// through the image or movie and returns the mapped rectangle.
        /// </summary>
        public virtual Rectangle GetPointRectEllipseCoordinates(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool irSensorCoordinates)
        {
            ThrowIfOrphan();
            Rectangle pointRectEllipseIRSensorLocation = GetPointRectEllipseIRSensorLocation(frameIndex, true);
            if (irSensorCoordinates)
            {
                return pointRectEllipseIRSensorLocation;
            }
            Rectangle[] rects = new Rectangle[]
            {
                pointRectEllipseIRSensorLocation
            };
            IRImgISI img = _irImg;
            if (null != img)
            {
                _irImg.MapIRSensorRects2IRBitmapRects(ref rects, _irImg.FractionalZoom, img.PIPMode);
            }
            IRMovieObjectISI irMovieObject = _IRMovieObject;
            if (null != irMovieObject)
            {
                _IRMovieObject.MapIRSensorRects2IRBitmapRects(ref rects, _IRMovieObject.FractionalZoom, irMovieObject.PIPMode);
            }
            GC.KeepAlive(this);
            return rects[0];
        }

        /// <summary>
        /// Moves a line marker's end points, given in sensor or bitmap coordinates. It returns
        /// false when constrained coordinates fall outside the allowed area. Statistics are
        /// invalidated only if an end point changed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetLineCoordinates([MarshalAs(UnmanagedType.U1)] bool irSensorCoordinates, Point startPoint, Point endPoint)
        {
            ThrowIfOrphan();
            bool constrainToIRAreaOnly = false;
            Rectangle bitmapRect = default(Rectangle);
            Rectangle sensorRect = default(Rectangle);
            Rectangle areaRect = default(Rectangle);
            IRImgISI img = _irImg;
            if (null != img)
            {
                bitmapRect = img.GetIRBitmapRect();
                sensorRect = _irImg.GetIRSensorRect();
                areaRect = _irImg.GetIRAreaRect();
                constrainToIRAreaOnly = _irImg.IsMarkerCoordinatesConstrainedByIRAreaOnly();
            }
            IRMovieObjectISI irMovieObject = _IRMovieObject;
            if (null != irMovieObject)
            {
                bitmapRect = irMovieObject.GetIRBitmapRect();
                sensorRect = _IRMovieObject.GetIRSensorRect();
                areaRect = _IRMovieObject.GetIRAreaRect();
                constrainToIRAreaOnly = _IRMovieObject.IsMarkerCoordinatesConstrainedByIRAreaOnly();
            }
            Point previousStart = default(Point);
            Point previousEnd = default(Point);
            // The current end points are read before any validation, for the change test at the
            // end.
            GetLineIRSensorLocation(ref previousStart, ref previousEnd);
            Point[] points = new Point[]
            {
                startPoint,
                endPoint
            };
            // For sensor input this is always the sensor rectangle; the constraint only decides
            // whether it is enforced.
            Rectangle rect = irSensorCoordinates ? sensorRect : (constrainToIRAreaOnly ? areaRect : bitmapRect);
            Point[] sensorPoints;
            if (irSensorCoordinates)
            {
                // Each point must lie inside the rectangle. Rectangle.Contains uses a half-open
                // range, so in a 320-pixel-wide sensor x = 319 passes and x = 320 fails.
                if (constrainToIRAreaOnly)
                {
                    int index = 0;
                    while (index < points.Length && rect.Contains(points[index]))
                    {
                        index++;
                    }
                    if (index < points.Length)
                    {
                        return false;
                    }
                }
                sensorPoints = points;
            }
            else
            {
                // Bitmap points are mapped into sensor space. A null result means a point fell
                // outside the IR area while the constraint applies.
                sensorPoints = DoIterativeMappings(points, true, constrainToIRAreaOnly);
                if (sensorPoints == null)
                {
                    return false;
                }
            }
            // A line that maps to the same sensor points is not rewritten and keeps its cached
            // statistics.
            if (sensorPoints[0] != previousStart || sensorPoints[1] != previousEnd)
            {
                UpdateLineIRSensorLocation(sensorPoints[0], sensorPoints[1]);
                InvalidateTempStatistics();
            }
            return true;
        }

        /// <summary>
        /// Returns the stored sensor end points directly, or maps them to bitmap coordinates. If
        /// the mapping fails because a point lies outside a constrained IR area, it throws
        /// IRAccessLibException.
        /// </summary>
        public virtual void GetLineCoordinates([MarshalAs(UnmanagedType.U1)] bool irSensorCoordinates, out Point startPoint, out Point endPoint)
        {
            ThrowIfOrphan();
            startPoint = default(Point);
            endPoint = default(Point);
            GetLineIRSensorLocation(ref startPoint, ref endPoint);
            if (!irSensorCoordinates)
            {
                Point[] points = new Point[]
                {
                    startPoint,
                    endPoint
                };
                Point[] bitmapPoints = null;
                IRImgISI img = _irImg;
                if (null != img)
                {
                    bitmapPoints = DoIterativeMappings(points, false, img.IsMarkerCoordinatesConstrainedByIRAreaOnly());
                }
                IRMovieObjectISI irMovieObject = _IRMovieObject;
                if (null != irMovieObject)
                {
                    bitmapPoints = DoIterativeMappings(points, false, irMovieObject.IsMarkerCoordinatesConstrainedByIRAreaOnly());
                }
                if (bitmapPoints == null)
                {
                    throw new IRAccessLibException();
                }
                startPoint = bitmapPoints[0];
                endPoint = bitmapPoints[1];
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Replaces a polygon marker's vertex list, given in sensor or bitmap coordinates. The
        /// polygon needs 3 to 65535 points, a range that also fits the ushort count passed to
        /// SetPointList.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetPolygonCoordinates([MarshalAs(UnmanagedType.U1)] bool irSensorCoordinates, Point[] polygonPoints)
        {
            ThrowIfOrphan();
            if (polygonPoints == null)
            {
                throw new ArgumentNullException("polygonPoints");
            }
            // Subtracting 3 and casting to uint folds both bounds into one test. With 2 points, -1
            // becomes 4294967295 and fails; with 65535 points the result is 65532 and passes.
            if ((uint)(polygonPoints.Length - 3) <= 65532u)
            {
                bool constrainToIRAreaOnly = false;
                Rectangle bitmapRect = default(Rectangle);
                Rectangle sensorRect = default(Rectangle);
                Rectangle areaRect = default(Rectangle);
                IRImgISI img = _irImg;
                if (null != img)
                {
                    bitmapRect = img.GetIRBitmapRect();
                    sensorRect = _irImg.GetIRSensorRect();
                    areaRect = _irImg.GetIRAreaRect();
                    constrainToIRAreaOnly = _irImg.IsMarkerCoordinatesConstrainedByIRAreaOnly();
                }
                IRMovieObjectISI irMovieObject = _IRMovieObject;
                if (null != irMovieObject)
                {
                    bitmapRect = irMovieObject.GetIRBitmapRect();
                    sensorRect = _IRMovieObject.GetIRSensorRect();
                    areaRect = _IRMovieObject.GetIRAreaRect();
                    constrainToIRAreaOnly = _IRMovieObject.IsMarkerCoordinatesConstrainedByIRAreaOnly();
                }
                Rectangle rect = irSensorCoordinates ? sensorRect : (constrainToIRAreaOnly ? areaRect : bitmapRect);
                Point[] sensorPoints;
                if (irSensorCoordinates)
                {
                    // With the constraint, every vertex must lie inside the sensor rectangle, or
                    // the method returns false without changing anything.
                    if (constrainToIRAreaOnly)
                    {
                        int index = 0;
                        while (index < polygonPoints.Length && rect.Contains(polygonPoints[index]))
                        {
                            index++;
                        }
                        if (index < polygonPoints.Length)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                    sensorPoints = polygonPoints;
                }
                else
                {
                    // The mapping keeps the vertex order. It returns null if any mapped vertex
                    // lies outside a constrained IR area.
                    sensorPoints = DoIterativeMappings(polygonPoints, true, constrainToIRAreaOnly);
                    if (sensorPoints == null)
                    {
                        return false;
                    }
                }
                // A non-zero status from the setup is turned into an exception. Unlike the line
                // setter, the cache is invalidated even if the vertices are unchanged.
                if (UpdatePolygonIRSensorLocation(sensorPoints) != 0)
                {
                    throw new IRAccessLibException();
                }
                InvalidateTempStatistics();
                return true;
            }
            throw new ArgumentException("Not a valid polygon", "polygonPoints");
        }

        /// <summary>
        /// Returns the polygon's vertices in sensor coordinates, or mapped to bitmap coordinates. A
        /// failed mapping under the IR-area constraint throws IRAccessLibException.
        /// </summary>
        public virtual Point[] GetPolygonCoordinates([MarshalAs(UnmanagedType.U1)] bool irSensorCoordinates)
        {
            ThrowIfOrphan();
            Point[] result = null;
            if (irSensorCoordinates)
            {
                // The list returned directly to the caller is requested with the clone flag set.
                result = GetPolygonIRSensorLocation(true);
            }
            else
            {
                // DoIterativeMappings copies the points into new arrays and leaves the input
                // untouched, so this list is requested without cloning.
                Point[] polygonIRSensorLocation = GetPolygonIRSensorLocation(false);
                IRImgISI img = _irImg;
                if (null != img)
                {
                    result = DoIterativeMappings(polygonIRSensorLocation, false, img.IsMarkerCoordinatesConstrainedByIRAreaOnly());
                }
                IRMovieObjectISI irMovieObject = _IRMovieObject;
                if (null != irMovieObject)
                {
                    result = DoIterativeMappings(polygonIRSensorLocation, false, irMovieObject.IsMarkerCoordinatesConstrainedByIRAreaOnly());
                }
                if (result == null)
                {
                    throw new IRAccessLibException();
                }
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Calls the overload that also reports the sensor size and drops that size.
        /// </summary>
        public virtual IRasterizedIRMarkerIterator GetMarkerRaster(int frameIndex)
        {
            Size size;
            return GetMarkerRaster(frameIndex, out size);
        }

        /// <summary>
        /// Builds a marker on a movie object, leaving _irImg null. Statistics caches start as NaN,
        /// the pixel count and annotation index as -1, and nothing is loaded until first use.
        /// </summary>
        internal IRMarkerImpl(IRMovieObjectISI irImg, IR_MARKER_TYPE markerType, IIRMarkerSetup markerSetup)
        {
            _irImg = null;
            _IRMovieObject = irImg;
            _markerType = markerType;
            _markerSetup = markerSetup;
            _temperaturePixelCount = -1;
            _cachedMinTempC = double.NaN;
            _cachedMaxTempC = double.NaN;
            _cachedAvgTempC = double.NaN;
            _cachedStdDevC = double.NaN;
            _userAnnotationsIndex = -1;
            _annotationsBlock = null;
            _configDataBlock = null;
            // Initialize runs last because it reads the setup and the movie assigned above.
            Initialize();
        }

        /// <summary>
        /// Builds a marker on a single image, leaving _IRMovieObject null. _cachedFrameIndex starts
        /// at -1, so the statistics are invalid from the start.
        /// </summary>
        internal IRMarkerImpl(IRImgISI irImg, IR_MARKER_TYPE markerType, IIRMarkerSetup markerSetup)
        {
            _irImg = irImg;
            _IRMovieObject = null;
            _markerType = markerType;
            _markerSetup = markerSetup;
            _temperaturePixelCount = -1;
            _cachedFrameIndex = -1;
            _cachedMinTempC = double.NaN;
            _cachedMaxTempC = double.NaN;
            _cachedAvgTempC = double.NaN;
            _cachedStdDevC = double.NaN;
            _userAnnotationsIndex = -1;
            _annotationsBlock = null;
            _configDataBlock = null;
            Initialize();
        }

        /// <summary>
        /// Repairs a setup loaded from data. For non-standard markers, an invalid emissivity
        /// becomes 0, meaning the image parameters apply, and an invalid background temperature is
        /// replaced by the image's or movie's value. Coordinates are then clamped to the sensor
        /// where the IR-area constraint applies.
        /// </summary>
        internal void Initialize()
        {
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    break;
                default:
                    if (!TempHelpers.IsValidEmissivity(_markerSetup.GetEmissivity()))
                    {
                        _markerSetup.SetEmissivity(0f);
                    }
                    // The replacement background is stored while the emissivity may still be 0. It
                    // takes effect only once the marker gets an emissivity of its own.
                    if (!TempHelpers.IsValidTempC(_markerSetup.GetBgTempC()))
                    {
                        IRImgISI img = _irImg;
                        if (null != img)
                        {
                            float newBackgroundTempC = (float)img.GetBackgroundTemp(TemperatureUnit.Celsius);
                            _markerSetup.SetBgTempC(newBackgroundTempC);
                        }
                        IRMovieObjectISI irMovieObject = _IRMovieObject;
                        if (null != irMovieObject)
                        {
                            float newBackgroundTempC2 = (float)irMovieObject.GetBackgroundTemp(TemperatureUnit.Celsius);
                            _markerSetup.SetBgTempC(newBackgroundTempC2);
                        }
                    }
                    break;
            }
            EnsureMarkerCoordinatesAreWithinIRSensorBoundary();
        }

        /// <summary>
        /// Gives internal callers the live setup. It is null after MakeOrphan.
        /// </summary>
        internal IIRMarkerSetup GetMarkerSetup()
        {
            return _markerSetup;
        }

        /// <summary>
        /// Detaches a user-defined marker by clearing its image and setup. After that, IsOrphan is
        /// true and guarded members throw InvalidOperationException. Standard markers refuse with
        /// ApplicationException.
        /// </summary>
        internal void MakeOrphan()
        {
            if (IsStandard)
            {
                throw new ApplicationException("Standard marker can't be set as orphan");
            }
            _irImg = null;
            _markerSetup = null;
        }

        /// <summary>
        /// Resetting _cachedFrameIndex to -1 alone makes IsTempStatisticsInvalidated report true.
        /// The NaN values also fail the per-value checks in GetMinMaxAvgTempHelper, and both
        /// extreme locations become (-1, -1).
        /// </summary>
        internal void InvalidateTempStatistics()
        {
            _cachedFrameIndex = -1;
            _cachedAvgTempC = double.NaN;
            _cachedMaxTempC = double.NaN;
            _cachedMinTempC = double.NaN;
            Point cachedMaxLoc = new Point(-1, -1);
            _cachedMaxLoc = cachedMaxLoc;
            _cachedMinLoc = _cachedMaxLoc;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes the in-memory annotations back into the config data before a save. If no block
        /// was ever loaded, nothing is touched. A block without selected annotations removes the
        /// stored item; otherwise its XML replaces or appends the UserAnnotations item.
        /// </summary>
        internal void PrepareForSave([MarshalAs(UnmanagedType.U1)] bool persistingToDisk)
        {
            ThrowIfOrphan();
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    GC.KeepAlive(this);
                    return;
                default:
                    if (_annotationsBlock != null)
                    {
                        int errorCode = 0;
                        Selmetra.Thermography.IRAccess.IConfigDataContainer configData = ConfigData;
                        // The index is looked up again because the item may have been added or
                        // deleted since the block was created.
                        DetermineUserAnnotationsIndex();
                        // This also removes the empty item that the Annotations getter adds on
                        // first access when nothing was selected afterwards.
                        if (!_annotationsBlock.HasSelectedAnnotations)
                        {
                            int userAnnotationsIndex = _userAnnotationsIndex;
                            if (userAnnotationsIndex >= 0)
                            {
                                configData.DeleteConfigItem(userAnnotationsIndex);
                                _userAnnotationsIndex = -1;
                            }
                        }
                        else
                        {
                            // The block is serialized to XML, and the call passes true.
                            string configItemData = _annotationsBlock.ToXml(true);
                            if (_userAnnotationsIndex < 0)
                            {
                                int index = configData.AddConfigItem(LOOKUP_KEY, configItemData, ref errorCode);
                                _userAnnotationsIndex = index;
                                if (index < 0)
                                {
                                    throw new IRAccessLibException("Failed to append annotations to the user-defined IR marker '" + Name + "'");
                                }
                            }
                            else
                            {
                                int userAnnotationsIndex2 = _userAnnotationsIndex;
                                // The existing item is overwritten in place under the same key,
                                // keeping its index.
                                configData.ChangeConfigItem(userAnnotationsIndex2, LOOKUP_KEY, configItemData);
                            }
                        }
                        GC.KeepAlive(this);
                    }
                    return;
            }
        }

        /// <summary>
        /// Clamps the stored geometry of a user-defined marker into the IR-sensor rectangle, but
        /// only when the image or movie constrains marker coordinates to the IR area. Standard
        /// markers are left alone.
        /// </summary>
        private void EnsureMarkerCoordinatesAreWithinIRSensorBoundary()
        {
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    GC.KeepAlive(this);
                    break;
                default:
                    {
                        IRImgISI img = _irImg;
                        // Without the constraint, stored coordinates may lie outside the sensor
                        // and are kept as they are.
                        if (img != null && !img.IsMarkerCoordinatesConstrainedByIRAreaOnly())
                        {
                            GC.KeepAlive(this);
                            break;
                        }
                        IRMovieObjectISI irMovieObject = _IRMovieObject;
                        if (irMovieObject != null && !irMovieObject.IsMarkerCoordinatesConstrainedByIRAreaOnly())
                        {
                            GC.KeepAlive(this);
                            break;
                        }
                        Point point = default(Point);
                        Point startPoint = default(Point);
                        Point endPoint = default(Point);
                        Rectangle rect = default(Rectangle);
                        Rectangle sensorRect = default(Rectangle);
                        IRImgISI img2 = _irImg;
                        if (null != img2)
                        {
                            sensorRect = img2.GetIRSensorRect();
                        }
                        IRMovieObjectISI irMovieObject2 = _IRMovieObject;
                        if (null != irMovieObject2)
                        {
                            sensorRect = irMovieObject2.GetIRSensorRect();
                        }
                        // Each shape casts the setup to its own setup interface, clamps every
                        // stored point or rectangle and writes the result back.
                        switch (_markerType)
                        {
                            case IR_MARKER_TYPE.IR_MARKER_TYPE_POINT:
                                {
                                    IIRPointMarkerSetup pointMarkerSetup = (IIRPointMarkerSetup)_markerSetup;
                                    point = GeometryHelpers.MakeSurePointIsWithinRect(pointMarkerSetup.GetPointLocation(), sensorRect);
                                    pointMarkerSetup.SetPointLocation(point);
                                    break;
                                }
                            case IR_MARKER_TYPE.IR_MARKER_TYPE_RECTANGE:
                                {
                                    IIRRectMarkerSetup rectMarkerSetup = (IIRRectMarkerSetup)_markerSetup;
                                    rect = GeometryHelpers.MakeSureRectIsWithinRect(rectMarkerSetup.GetRectLocation(), sensorRect);
                                    rectMarkerSetup.SetRectLocation(rect);
                                    break;
                                }
                            case IR_MARKER_TYPE.IR_MARKER_TYPE_LINE:
                                {
                                    IIRLineMarkerSetup lineMarkerSetup = (IIRLineMarkerSetup)_markerSetup;
                                    startPoint = GeometryHelpers.MakeSurePointIsWithinRect(lineMarkerSetup.GetStartLocation(), sensorRect);
                                    endPoint = GeometryHelpers.MakeSurePointIsWithinRect(lineMarkerSetup.GetEndLocation(), sensorRect);
                                    lineMarkerSetup.SetStartLocation(startPoint);
                                    lineMarkerSetup.SetEndLocation(endPoint);
                                    break;
                                }
                            case IR_MARKER_TYPE.IR_MARKER_TYPE_ELLIPSE:
                                {
                                    IIREllipseMarkerSetup ellipseMarkerSetup = (IIREllipseMarkerSetup)_markerSetup;
                                    rect = GeometryHelpers.MakeSureRectIsWithinRect(ellipseMarkerSetup.GetEllipseLocation(), sensorRect);
                                    ellipseMarkerSetup.SetEllipseLocation(rect);
                                    break;
                                }
                            case IR_MARKER_TYPE.IR_MARKER_TYPE_POLYGON:
                                {
                                    // The vertices are clamped element by element in the array
                                    // returned by GetPointList(false).
                                    Point[] pointList = ((IIRPolygonMarkerSetup)_markerSetup).GetPointList(false);
                                    for (int i = 0; i < pointList.Length; i++)
                                    {
                                        pointList[i] = GeometryHelpers.MakeSurePointIsWithinRect(pointList[i], sensorRect);
                                    }
                                    break;
                                }
                            default:
                                // Types other than the five shapes listed here are reported
                                // through IRAccessLibException.ThrowUnexpected.
                                IRAccessLibException.ThrowUnexpected("C:\\Projects\\OpenAccess\\Gen5\\OpenAccess\\IRAccess1\\Marker.cpp", 170);
                                break;
                        }
                        GC.KeepAlive(this);
                        break;
                    }
            }
        }

        /// <summary>
        /// True when emissivity and background temperature come from the image or movie rather than
        /// the marker. Standard markers always use them; user-defined markers use them while their
        /// stored emissivity is exactly 0.
        /// </summary>
        private bool UsesImageIRParameters
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                switch (_markerType)
                {
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                    case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                        result = true;
                        break;
                    default:
                        result = _markerSetup.GetEmissivity() == 0f;
                        break;
                }
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Guard at the top of most public members. It throws InvalidOperationException once the
        /// marker is orphaned.
        /// </summary>
        private void ThrowIfOrphan()
        {
            if (IsOrphan)
            {
                throw new InvalidOperationException("Marker has been deleted");
            }
        }

        /// <summary>
        /// Decides whether the cached statistics must be recomputed for frameIndex. They must be
        /// when the cache was reset, when a movie-backed marker asks for another frame, or when
        /// min, max or average is NaN.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsTempStatisticsInvalidated(int frameIndex)
        {
            int cachedFrameIndex = _cachedFrameIndex;
            if (-1 == cachedFrameIndex)
            {
                return true;
            }
            // Only movie-backed markers compare frame indexes; an image has a single frame, so any
            // index reuses the cache.
            if (null != _IRMovieObject && cachedFrameIndex != frameIndex)
            {
                return true;
            }
            // Standard deviation and locations are not checked here. They are computed together
            // with these three values, so the three NaN checks stand for the whole set.
            bool result = double.IsNaN(_cachedMinTempC) || double.IsNaN(_cachedMaxTempC) || double.IsNaN(_cachedAvgTempC);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Shared body of the min, max and average getters. It resolves the output unit, refreshes
        /// the cache when needed, and converts the cached Celsius value.
        /// </summary>
        private double GetMinMaxAvgTempHelper(int frameIndex, ref double cachedTempValue, TemperatureUnit desiredTempUnits)
        {
            ThrowIfOrphan();
            TemperatureUnit temperatureUnit = desiredTempUnits;
            switch (desiredTempUnits)
            {
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Kelvin:
                    break;
                default:
                    {
                        IRImgISI img = _irImg;
                        if (null != img)
                        {
                            temperatureUnit = img.TempUnits;
                        }
                        IRMovieObjectISI irMovieObject = _IRMovieObject;
                        if (null != irMovieObject)
                        {
                            temperatureUnit = irMovieObject.TempUnits;
                        }
                        break;
                    }
            }
            // A NaN in the specific field also triggers recomputation, even when the other two
            // values are valid.
            if (IsTempStatisticsInvalidated(frameIndex) || double.IsNaN(cachedTempValue))
            {
                CacheMinMaxAvg(frameIndex);
            }
            // This read goes through the ref, so it sees the value CacheMinMaxAvg just wrote into
            // the field, not a copy taken before the call.
            double temp = cachedTempValue;
            TempHelpers.ConvertTemp(ref temp, TemperatureUnit.Celsius, temperatureUnit);
            GC.KeepAlive(this);
            return temp;
        }

        /// <summary>
        /// Finds and caches the index of the first config item whose key matches UserAnnotations,
        /// ignoring case. It returns -1 for standard markers and when no such item exists.
        /// </summary>
        private int DetermineUserAnnotationsIndex()
        {
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                    GC.KeepAlive(this);
                    return -1;
            }
            // A cached non-negative index is trusted without checking the config data again.
            int userAnnotationsIndex = _userAnnotationsIndex;
            if (userAnnotationsIndex >= 0)
            {
                return userAnnotationsIndex;
            }
            int errorCode = 0;
            Selmetra.Thermography.IRAccess.IConfigDataContainer configData = ConfigData;
            int configItemsCount = configData.GetConfigItemsCount();
            for (int index = 0; index < configItemsCount; index++)
            {
                string configItemKey = configData.GetConfigItemKey(index, ref errorCode);
                if (errorCode != 0)
                {
                    throw new IRAccessLibException();
                }
                // The data is read only so that a read error raises an exception; the value itself
                // is not used.
                configData.GetConfigItemData(index, ref errorCode);
                if (errorCode != 0)
                {
                    throw new IRAccessLibException();
                }
                // The loop stops at the first match, so later items with the same key are ignored.
                if (configItemKey != null && string.Compare(configItemKey, LOOKUP_KEY, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _userAnnotationsIndex = index;
                    break;
                }
            }
            return _userAnnotationsIndex;
        }

        /// <summary>
        /// Maps points between bitmap and sensor space in chunks of 64. Each mapper call returns a
        /// 64-bit mask with one bit per point in the chunk. It returns a new array of mapped
        /// points, or null when the IR-area constraint applies and any point maps outside.
        /// </summary>
        private Point[] DoIterativeMappings(Point[] points, [MarshalAs(UnmanagedType.U1)] bool intoIRSensor, [MarshalAs(UnmanagedType.U1)] bool constrainToIRAreaOnly)
        {
            int errorCode = 0;
            ulong insideMask = 0UL;
            int pointCount = points.Length;
            Point[] mappedPoints = new Point[pointCount];
            // chunkCount is the point count divided by 64, rounded up. For 150 points it is 2 plus
            // 1, giving chunks of 64, 64 and 22. Zero points give zero chunks and an empty result.
            int chunkCount = (pointCount >> 6) + (((pointCount & 63) != 0) ? 1 : 0);
            for (int chunk = 0; chunk < chunkCount; chunk++)
            {
                // Every chunk but the last holds 64 points; the last takes the remainder. With 128
                // points, that remainder is another full 64.
                int chunkSize = (chunk < chunkCount - 1) ? 64 : points.Length - (chunk << 6);
                Point[] chunkPoints = new Point[chunkSize];
                int offset = chunk << 6;
                Array.Copy(points, offset, chunkPoints, 0, chunkSize);
                if (intoIRSensor)
                {
                    IRImgISI img = _irImg;
                    if (null != img)
                    {
                        insideMask = _irImg.MapIRBitmapPoints2IRSensorPoints(ref chunkPoints, _irImg.FractionalZoom, img.PIPMode);
                    }
                    IRMovieObjectISI irMovieObject = _IRMovieObject;
                    if (null != irMovieObject)
                    {
                        insideMask = _IRMovieObject.MapIRBitmapPoints2IRSensorPoints(ref chunkPoints, _IRMovieObject.FractionalZoom, irMovieObject.PIPMode);
                    }
                }
                else
                {
                    IRImgISI img2 = _irImg;
                    if (null != img2)
                    {
                        insideMask = _irImg.MapIRSensorPoints2IRBitmapPoints(ref chunkPoints, _irImg.FractionalZoom, img2.PIPMode);
                    }
                    IRMovieObjectISI irMovieObject2 = _IRMovieObject;
                    if (null != irMovieObject2)
                    {
                        insideMask = _IRMovieObject.MapIRSensorPoints2IRBitmapPoints(ref chunkPoints, _IRMovieObject.FractionalZoom, irMovieObject2.PIPMode);
                    }
                }
                // Bit i of the mask belongs to point i of the current chunk. One clear bit stops
                // the chunk and the outer loop, and the result is null.
                if (constrainToIRAreaOnly)
                {
                    for (int i = 0; i < chunkSize; i++)
                    {
                        // Error code 13 only marks the failure; it is not returned to the caller.
                        if ((1L << i & (long)insideMask) == 0L)
                        {
                            errorCode = 13;
                            break;
                        }
                    }
                    if (errorCode != 0)
                    {
                        break;
                    }
                }
                // Each chunk is copied back to its original offset, so the output keeps the order
                // of the input.
                Array.Copy(chunkPoints, 0, mappedPoints, offset, chunkSize);
            }
            GC.KeepAlive(this);
            return (errorCode != 0) ? null : mappedPoints;
        }

        /// <summary>
        /// Writes a sensor-space location into the setup. Point-style types (point, min and max)
        /// store only the top-left corner; rectangles and ellipses store the whole rectangle. Any
        /// other type throws InvalidOperationException.
        /// </summary>
        private void UpdatePointRectEllipseIRSensorLocation(Rectangle location)
        {
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_POINT:
                    {
                        Point pointLocation = new Point(location.Left, location.Top);
                        ((IIRPointMarkerSetup)_markerSetup).SetPointLocation(pointLocation);
                        return;
                    }
                case IR_MARKER_TYPE.IR_MARKER_TYPE_RECTANGE:
                    ((IIRRectMarkerSetup)_markerSetup).SetRectLocation(location);
                    return;
                case IR_MARKER_TYPE.IR_MARKER_TYPE_ELLIPSE:
                    ((IIREllipseMarkerSetup)_markerSetup).SetEllipseLocation(location);
                    return;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Line-only counterpart of the point, rectangle and ellipse update. It writes both end
        /// points to the line setup.
        /// </summary>
        private void UpdateLineIRSensorLocation(Point startPoint, Point endPoint)
        {
            if (_markerType != IR_MARKER_TYPE.IR_MARKER_TYPE_LINE)
            {
                throw new InvalidOperationException();
            }
            IIRLineMarkerSetup lineMarkerSetup = (IIRLineMarkerSetup)_markerSetup;
            lineMarkerSetup.SetStartLocation(startPoint);
            lineMarkerSetup.SetEndLocation(endPoint);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Polygon-only accessor. The clone flag is passed straight to GetPointList.
        /// </summary>
        private Point[] GetPolygonIRSensorLocation([MarshalAs(UnmanagedType.U1)] bool clone)
        {
            if (_markerType != IR_MARKER_TYPE.IR_MARKER_TYPE_POLYGON)
            {
                throw new InvalidOperationException();
            }
            Point[] pointList = ((IIRPolygonMarkerSetup)_markerSetup).GetPointList(clone);
            GC.KeepAlive(this);
            return pointList;
        }

        private int UpdatePolygonIRSensorLocation(Point[] polygonPoints)
        {
            if (_markerType != IR_MARKER_TYPE.IR_MARKER_TYPE_POLYGON)
            {
                throw new InvalidOperationException();
            }
            // The count is passed as ushort; SetPolygonCoordinates has already limited it to
            // 65535. The trailing true is passed to SetPointList as is.
            int result = ((IIRPolygonMarkerSetup)_markerSetup).SetPointList(polygonPoints, (ushort)polygonPoints.Length, true);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Builds the pixel list for the part of location inside the sensor. Each covered row is
        /// written as its row index, its column indexes and -1, and the list ends with one more -1.
        /// It returns null with an empty overlap when there is no intersection.
        /// </summary>
        private unsafe MemoryBlock BuildPointOrRectCoordinateRaster(Rectangle location, ref Rectangle irSensorOverlapArea, out Size sensorSize)
        {
            irSensorOverlapArea = Rectangle.Empty;
            // The location is normalized first so that even a degenerate point covers at least one
            // pixel.
            Rectangle area = GeometryHelpers.MakeSureRectHasNonNullArea(location);
            Rectangle sensorRect = default(Rectangle);
            IRImgISI img = _irImg;
            if (null != img)
            {
                sensorRect = img.GetIRSensorRect();
            }
            IRMovieObjectISI irMovieObject = _IRMovieObject;
            if (null != irMovieObject)
            {
                sensorRect = irMovieObject.GetIRSensorRect();
            }
            sensorSize = sensorRect.Size;
            // No overlap means no pixels. sensorSize is still set before returning null.
            if (!sensorRect.IntersectsWith(area))
            {
                GC.KeepAlive(this);
                return null;
            }
            // Rows and columns are written only for the part that overlaps the sensor.
            area.Intersect(sensorRect);
            short width = (short)area.Width;
            short height = (short)area.Height;
            // Each row takes width + 2 shorts (row index, columns, terminator), plus one final
            // terminator, at 2 bytes each. A 3 by 2 overlap needs (3 + 2) × 2 × 2 + 2 = 22 bytes,
            // or 11 shorts.
            int byteCount = (width + 2) * height * 2 + 2;
            short top = (short)area.Top;
            short bottom = (short)(top + height);
            short left = (short)area.Left;
            short right = (short)(left + width);
            MemoryBlock result = MemoryBlock.New((uint)byteCount);
            if (result == null)
            {
                throw new OutOfMemoryException();
            }
            // The buffer is filled through a raw 16-bit pointer, so every coordinate is stored as
            // a short.
            short* cursor = (short*)result.GetMemoryPtrDirect();
            for (short row = top; row < bottom; row++)
            {
                *cursor++ = row;
                for (short column = left; column < right; column++)
                {
                    *cursor++ = column;
                }
                *cursor++ = -1;
            }
            *cursor = -1;
            // The caller receives the clipped area that the raster covers, not the original
            // location.
            irSensorOverlapArea = area;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Point-like markers use a single rectangle raster: the five standard types, points and
        /// rectangles. Other types throw InvalidOperationException.
        /// </summary>
        private MemoryBlock GetRasterizedPointOrRectMarkerCoordinates(int frameIndex, ref Rectangle irSensorOverlapArea, out Size sensorSize)
        {
            irSensorOverlapArea = Rectangle.Empty;
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_CENTER_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_HOT_SPOT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MIN:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_MAX:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_REF:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_POINT:
                case IR_MARKER_TYPE.IR_MARKER_TYPE_RECTANGE:
                    {
                        Rectangle pointRectEllipseIRSensorLocation = GetPointRectEllipseIRSensorLocation(frameIndex, true);
                        return BuildPointOrRectCoordinateRaster(pointRectEllipseIRSensorLocation, ref irSensorOverlapArea, out sensorSize);
                    }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Rasterizes a line marker inside the sensor, whose rectangle is anchored at (0, 0). It
        /// returns null when the line lies entirely outside.
        /// </summary>
        private MemoryBlock GetRasterizedLineMarkerCoordinates(ref Rectangle irSensorOverlapArea, out Size sensorSize)
        {
            irSensorOverlapArea = Rectangle.Empty;
            Rectangle sensorRect = default(Rectangle);
            IRImgISI img = _irImg;
            if (null != img)
            {
                Size irSensorSize = img.IRSensorSize;
                sensorRect = new Rectangle(Point.Empty, irSensorSize);
            }
            IRMovieObjectISI irMovieObject = _IRMovieObject;
            if (null != irMovieObject)
            {
                Size irSensorSize2 = irMovieObject.IRSensorSize;
                sensorRect = new Rectangle(Point.Empty, irSensorSize2);
            }
            sensorSize = sensorRect.Size;
            Point startPoint = default(Point);
            Point endPoint = default(Point);
            GetLineIRSensorLocation(ref startPoint, ref endPoint);
            // ClipLine shortens the segment to the sensor rectangle in place, and returns false
            // when nothing remains.
            if (!GeometryHelpers.ClipLine(ref startPoint, ref endPoint, sensorRect))
            {
                GC.KeepAlive(this);
                return null;
            }
            // The clipped end points also define a bounding rectangle, which is used directly when
            // the line is axis-aligned.
            Rectangle lineBounds = GeometryHelpers.InitRectFromLTRB(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            MemoryBlock result;
            // Diagonal lines are rasterized as a drawing path. Horizontal and vertical lines
            // become a rectangle raster along their single row or column.
            if (!GeometryHelpers.IsLineSegmentHorizontal(startPoint, endPoint) && !GeometryHelpers.IsLineSegmentVertical(startPoint, endPoint))
            {
                using (GraphicsPath graphicsPath = new GraphicsPath())
                {
                    graphicsPath.AddLine(startPoint, endPoint);
                    result = BuildCoordinateRaster(graphicsPath, ref irSensorOverlapArea, out sensorSize);
                }
                GC.KeepAlive(this);
            }
            else
            {
                GC.KeepAlive(this);
                result = BuildPointOrRectCoordinateRaster(lineBounds, ref irSensorOverlapArea, out sensorSize);
            }
            return result;
        }

        /// <summary>
        /// Rasterizes the ellipse stored for frame 0, given as a normalized bounding rectangle,
        /// through a drawing path.
        /// </summary>
        private MemoryBlock GetRasterizedEllipseMarkerCoordinates(ref Rectangle irSensorOverlapArea, out Size sensorSize)
        {
            irSensorOverlapArea = Rectangle.Empty;
            Rectangle sensorRect = default(Rectangle);
            IRImgISI img = _irImg;
            if (null != img)
            {
                Size irSensorSize = img.IRSensorSize;
                sensorRect = new Rectangle(Point.Empty, irSensorSize);
            }
            IRMovieObjectISI irMovieObject = _IRMovieObject;
            if (null != irMovieObject)
            {
                Size irSensorSize2 = irMovieObject.IRSensorSize;
                sensorRect = new Rectangle(Point.Empty, irSensorSize2);
            }
            sensorSize = sensorRect.Size;
            Rectangle rect = GeometryHelpers.MakeSureRectHasNonNullArea(GetPointRectEllipseIRSensorLocation(0, false));
            MemoryBlock result;
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddEllipse(rect);
                result = BuildCoordinateRaster(graphicsPath, ref irSensorOverlapArea, out sensorSize);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Rasterizes the polygon vertices through a drawing path, in the order stored in the
        /// setup.
        /// </summary>
        private MemoryBlock GetRasterizedPolygonMarkerCoordinates(ref Rectangle irSensorOverlapArea, out Size sensorSize)
        {
            irSensorOverlapArea = Rectangle.Empty;
            Rectangle sensorRect = default(Rectangle);
            IRImgISI img = _irImg;
            if (null != img)
            {
                Size irSensorSize = img.IRSensorSize;
                sensorRect = new Rectangle(Point.Empty, irSensorSize);
            }
            IRMovieObjectISI irMovieObject = _IRMovieObject;
            if (null != irMovieObject)
            {
                Size irSensorSize2 = irMovieObject.IRSensorSize;
                sensorRect = new Rectangle(Point.Empty, irSensorSize2);
            }
            sensorSize = sensorRect.Size;
            Point[] polygonIRSensorLocation = GetPolygonIRSensorLocation(false);
            MemoryBlock result;
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddPolygon(polygonIRSensorLocation);
                result = BuildCoordinateRaster(graphicsPath, ref irSensorOverlapArea, out sensorSize);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Throws the same NotSupportedException that the location setters raise for standard
        /// markers.
        /// </summary>
        private static void ThrowStdMarkerLocationAdjustment()
        {
            throw new NotSupportedException("Standard IR marker's location can't be adjusted.");
        }

        /// <summary>
        /// Owning image for image-backed markers. It is null for movie-backed markers and after
        /// MakeOrphan.
        /// </summary>
        private IRImgISI _irImg;

        /// <summary>
        /// Owning movie object for movie-backed markers. MakeOrphan leaves it set.
        /// </summary>
        private IRMovieObjectISI _IRMovieObject;

        private IR_MARKER_TYPE _markerType;

        /// <summary>
        /// Backing store for every marker property. It is null after MakeOrphan, which is what
        /// IsOrphan tests.
        /// </summary>
        private IIRMarkerSetup _markerSetup;

        /// <summary>
        /// Pixel count from the last CacheMinMaxAvg run, or -1 before the first.
        /// </summary>
        private int _temperaturePixelCount;

        /// <summary>
        /// Frame the cached statistics belong to. -1 means the cache is invalid.
        /// </summary>
        private int _cachedFrameIndex;

        /// <summary>
        /// Cached statistics are kept in Celsius and converted on every read. NaN marks a missing
        /// value.
        /// </summary>
        private double _cachedMinTempC;

        private double _cachedMaxTempC;

        /// <summary>
        /// Cached extreme locations. Both become (-1, -1) when the cache is invalidated.
        /// </summary>
        private Point _cachedMinLoc;

        private Point _cachedMaxLoc;

        private double _cachedAvgTempC;

        /// <summary>
        /// Cached standard deviation in Celsius degrees. It is scaled by 1.8 only for Fahrenheit
        /// output.
        /// </summary>
        private double _cachedStdDevC;

        /// <summary>
        /// Index of the UserAnnotations config item, or -1 when it is unknown or absent.
        /// </summary>
        private int _userAnnotationsIndex;

        /// <summary>
        /// Annotations block created on first access through Annotations, and written back by
        /// PrepareForSave.
        /// </summary>
        private IRAnnotationsBlockObject _annotationsBlock;

        /// <summary>
        /// Config data of the marker setup, fetched once by ConfigData.
        /// </summary>
        private IConfigDataContainerIRData _configDataBlock;

        /// <summary>
        /// Initial content of a newly added annotations item, parsed by the Annotations getter.
        /// </summary>
        private const string EMPTY_ANNOTATIONS_BLOCK_XML = "<annotations></annotations>";

        /// <summary>
        /// Key that identifies the annotations item among the config items. It is matched ignoring
        /// case.
        /// </summary>
        private const string LOOKUP_KEY = "UserAnnotations";
    }
}
