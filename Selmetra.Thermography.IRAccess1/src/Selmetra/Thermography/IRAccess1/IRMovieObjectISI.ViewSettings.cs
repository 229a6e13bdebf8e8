/*
 * Handles the view and save side of an IR movie object: lens and sensor-point queries, palette,
 * isotherm and alarm setups, PIP mode, blending level, zoom, rotation and bitmap size, marker
 * setup, audio segments and marker overlay drawing. Most work is handed to the wrapped image
 * object in _imageObj, and this class keeps the client-side overrides (_pipModeSetting,
 * _blendingLevelSetting) and reports what changed. Change reports go through _accumulatedChanges,
 * which exists only between StartAccumulatingChanges and StopAccumulatingChanges when the object
 * is open in interactive mode with handlers attached; outside that window every Notify method does
 * nothing. InitMarkers_FlexCam must fill the standard markers and the five marker lists before
 * InvalidateTempMarkersStatistics, PrepareForSave or GetMarkerOverlay can run.
 */
namespace Selmetra.Thermography.IRAccess1
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Windows.Forms;

	using Selmetra.Thermography.IRImage;
	using Selmetra.Thermography.IS2;
	using Selmetra.Thermography.LibSupport1;
	using Selmetra.Thermography.AudioLib;
	using Selmetra.Thermography.IRAccess;
	using Microsoft.Win32;
	using Selmetra.Thermography.IRData;
	using System.Xml.XPath;
	using SmartHandles;


internal abstract partial class IRMovieObjectISI : 
	PrivatePropertiesContainer,
	IRMovieObject,
	IRMovie, 
	INotifyPropertyChanged, 
	IPropertyChangeWatcher,
	EmissivityBGTempTransmission, 
	MarkersCollection, 
	CalibrationInfo, 
	IRImageInfo
{
	internal IR_LENS_TYPE GetAddOnIRLensType()
    {
        // The native lens type is converted by a plain enum cast, so the two enums must keep
        // matching underlying numeric values.
        IRLENS_TYPE result = _imageObj.GetAddOnIRLensType();
        // Keeps this instance reachable until the call on _imageObj has returned, so it cannot be
        // collected or finalized while that call is still running; the same pattern follows the
        // other calls on _imageObj.
        GC.KeepAlive(this);

        return (IR_LENS_TYPE)result;
    }

	internal string GetAddOnIRLensDescription()
    {
        string result = _imageObj.GetAddOnIRLensDescription();
        GC.KeepAlive(this);

        return result;
    }

	internal string GetAddOnIRLensSerialNumber()
    {
        string result = _imageObj.GetAddOnIRLensSerialNumber();
        GC.KeepAlive(this);

        return result;
    }

	internal Rectangle GetCenterPointIRSensorLocation()
    {
        Rectangle result = _imageObj.GetCenterPointIRSensorLocation();
        GC.KeepAlive(this);

        return result;
    }

	/// <summary>
	/// The frame index is passed through unchanged, because the hot and cold point locations can
	/// differ from frame to frame, while the center point location above takes no frame.
	/// </summary>
	internal Rectangle GetColdPointIRSensorLocation(int frameIndex)
    {
        Rectangle result = _imageObj.GetColdPointIRSensorLocation(frameIndex);
        GC.KeepAlive(this);

        return result;
    }

	internal Rectangle GetHotPointIRSensorLocation(int frameIndex)
    {
        Rectangle result = _imageObj.GetHotPointIRSensorLocation(frameIndex);
        GC.KeepAlive(this);

        return result;
    }

	internal IIRPaletteScaleSetup InternalPaletteSettings
    {
		get
		{
			IIRPaletteScaleSetup result = _imageObj.GetPaletteSetup();
			GC.KeepAlive(this);

			return result;
		}
    }

	internal IIRIsothermScaleSetup InternalIsothermSettings
    {
		get
		{
			IIRIsothermScaleSetup result = _imageObj.GetIsothermSetup();
			GC.KeepAlive(this);

			return result;
		}
    }

	internal IIRColorAlarmScaleSetup InternalColorAlarmSettings
    {
		get
		{
			IIRColorAlarmScaleSetup result = _imageObj.GetTemperatureAlarmSetup();
			GC.KeepAlive(this);

			return result;
		}
    }

	/// <summary>
	/// Prepares the image data first, then every user marker, then the annotation table, then the
	/// base container's private properties, and last the thumbnails; annotations must be written as
	/// a private property before base.PrepareForSave runs.
	/// </summary>
	internal override void PrepareForSave(bool persistingToDisk)
    {
        _imageObj.PrepareForSave(persistingToDisk);

        ArrayList[] allMarkerCollections = new ArrayList[5];
        allMarkerCollections[0] = _pointMarkers;
        allMarkerCollections[1] = _rectMarkers;
        allMarkerCollections[2] = _ellipseMarkers;
        allMarkerCollections[3] = _lineMarkers;
        allMarkerCollections[4] = _polygonMarkers;

        // Walks the point, rectangle, ellipse, line and polygon lists in that order; each element
        // is cast to IRMarkerImpl, so any other object in these lists throws InvalidCastException
        // here.
        for (int iCol = 0; iCol < allMarkerCollections.Length; ++iCol)
        {
            ArrayList markerList = allMarkerCollections[iCol];
            IEnumerator enumerator = markerList.GetEnumerator();

            while (enumerator.MoveNext())
            {
                IRMarkerImpl marker = (IRMarkerImpl)enumerator.Current;
                marker.PrepareForSave(persistingToDisk);
            }
        }

		if (_annotationsBlock != null)
		{
			// When no annotation is selected, null is stored under _aGuid instead of the XML
			// produced by ToXml(true).
			string markerTableOid = null;

			if (_annotationsBlock.HasSelectedAnnotations)
			{
				markerTableOid = _annotationsBlock.ToXml(true);
			}

            this.SetPrivatePropertyInternal(_aGuid, markerTableOid, true);
		}

        base.PrepareForSave(persistingToDisk);

        this.UpdateThumbnails(persistingToDisk);
    }

	/// <summary>
	/// Removes the thumbnails that UpdateThumbnails added during PrepareForSave; both hooks do
	/// nothing in this class and are meant to be overridden.
	/// </summary>
	internal override void DoAfterSaveProcessing()
    {
        this.RemoveThumbnails();
    }

	internal IRMovieObjectBase GetMovieObj()
    {
        return _imageObj;
    }

	protected virtual void RemoveThumbnails()
				{
				}

	protected virtual void UpdateThumbnails(bool persistingToDisk)
				{
				}

	/// <summary>
	/// Always throws NotSupportedException, whatever the arguments; the hint about the replacement
	/// method is added only when replacementMethodName is neither null nor empty.
	/// </summary>
	protected static void ThrowObsoletedMethodCallException(string methodName, string replacementMethodName, string libVersion)
			   {
				   string exMsg = "Method '" + methodName + "' has been obsoleted starting from the IRAccess Library release version " + libVersion + ".";

				   if ((replacementMethodName != null) && (replacementMethodName.Length > 0))
					   exMsg = exMsg + "\r\nPlease switch your code on using replacement method '" + replacementMethodName + "'.";

				   throw new NotSupportedException(exMsg);
			   }

	

	/// <summary>
	/// The collector is cleared first, so outside interactive mode or without handlers every later
	/// Notify call is a no-op and nothing is fired.
	/// </summary>
	protected void StartAccumulatingChanges()
                {
					_accumulatedChanges = null;

					if (this.IsOpenedInInteractiveMode() && (_handlers != null))
						_accumulatedChanges = new PropertyChangesCollector(this, _handlers);

					return;
                }

	/// <summary>
	/// When the object is not in interactive mode, the method does nothing; otherwise the collector
	/// is fired only if fireChanges is true, and in both cases it is dropped so the next batch
	/// starts empty.
	/// </summary>
	protected void StopAccumulatingChanges(bool fireChanges)
                {
                        if (this.IsOpenedInInteractiveMode())
                        {
					        // Works on a local copy of the field, so clearing _accumulatedChanges
					        // does not affect the collector currently being fired.
					        PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					        if (accumulatedChanges != null)
					        {
						        if (fireChanges)
						        {
							        accumulatedChanges.FireAccumulatedChanges();
						        }

								_accumulatedChanges = null;
					        }
                        }
                }

	/// <summary>
	/// Without a control image the result is always false. Otherwise the override from the bitmap
	/// generation settings wins: if PIPModeOverride is null and pipModeOnImageOpen is true, the
	/// result is true, and if the override holds false, the result is false whatever was passed in.
	/// </summary>
	protected bool GetEffectivePIPMode(bool pipModeOnImageOpen)
    {
        if (_controlImage.get() == null)
        {
            GC.KeepAlive(this);

            return false;
        }

        // Side effect: the override is also copied into _pipModeSetting, which ChangePIPMode later
        // uses to choose how to apply the mode.
        _pipModeSetting = _bmpGenerationSettings.PIPModeOverride;
        
		if (_pipModeSetting.HasValue)
        {
            bool pipMode = _pipModeSetting.Value;

            GC.KeepAlive(this);

            return pipMode;
        }
        else
        {
            GC.KeepAlive(this);

            return pipModeOnImageOpen;
        }
    }

	/// <summary>
	/// Works out the target PIP mode, records it as a client override where the image allows it,
	/// applies it, and returns true only when the effective mode actually changed. A null
	/// newPIPMode drops the override and goes back to the mode stored in the image.
	/// </summary>
	protected bool ChangePIPMode(bool throwOnInvalidPIP, bool? newPIPMode, bool clientCall)
    {
        bool pipMode;

        IRMovieObjectBase imageObj = _imageObj;
        bool imagePIPMode = imageObj.GetPIPMode();
        
        bool currentPIPMode = this.PIPMode;        

        if (newPIPMode.HasValue)
        {
            pipMode = newPIPMode.Value;

            if (imageObj.IsPIPModeSupported())
            {
                // The override is not recorded when the image requires the other mode (full-screen
                // mode blocks true, PIP mode blocks false); _pipModeSetting then keeps its
                // previous value, while pipMode still holds the requested value.
                if (pipMode)
                {
                    if (!imageObj.IsFSModeRequired())
                    {
                        _pipModeSetting = newPIPMode;
                    }
                }
                else
                {
                    if (!imageObj.IsPIPModeRequired())
                    {
                        _pipModeSetting = newPIPMode;
                    }
                }
            }
            else
            {
                // For an image without PIP support, asking for PIP throws only when
                // throwOnInvalidPIP is set; otherwise the request is turned into non-PIP and any
                // override is cleared.
                if (pipMode && throwOnInvalidPIP)
                {
                    throw new NotSupportedException("PIP mode adjustment");
                }

                pipMode = false;
                _pipModeSetting = null;
            }
        }
        else
        {
            pipMode = imagePIPMode;
            _pipModeSetting = null;
        }

        // The comparison is made against the current PIPMode property, so a request that matches
        // the current state changes and reports nothing.
        if (currentPIPMode == pipMode)
        {
            return false;
        }
        
		// A non-client call that left an override in place applies the mode without writing it to
		// the file (setPIPOnFile false); client calls and calls with no override write it to the
		// file.
		if (!clientCall && _pipModeSetting.HasValue)
        {
            this.SetPIPMode_ImageTypeSpecific(pipMode, false);
        }
        else
        {
            this.SetPIPMode_ImageTypeSpecific(pipMode, true);
        }

        // Returns true without any notification when no batch is being collected; inside a batch a
        // PIP change also reports the IR area location and the IR bitmap as changed.
        PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
        if (accumulatedChanges == null)
        {
            return true;
        }
        
        accumulatedChanges.AddPropertyChange("PIPMode");

        this.NotifyPIPAreaLocationChange();
        this.NotifyIRBitmapChange();

        return true;
    }

	/// <summary>
	/// Copies the blending override from the bitmap generation settings, but only when a control
	/// image exists; otherwise _blendingLevelSetting keeps its value.
	/// </summary>
	protected void InitBlendingLevelSetting()
                {
					if (_controlImage.get() == null)
					{
						GC.KeepAlive(this);
						return;
					}
	
					_blendingLevelSetting = _bmpGenerationSettings.BlendingLevelOverride;

					GC.KeepAlive(this);
                }

	/// <summary>
	/// Returns true at once, with nothing changed, when the image does not support blending.
	/// Otherwise it compares the requested level with the effective current one, which is the
	/// override if set and the image's own level if not, and returns true only when they differ.
	/// </summary>
	protected bool ChangeBlendingLevel(bool throwOnInvalidLevel, int? newBlendingLevel, bool clientCall)
    {
        IRMovieObjectBase imageObj = _imageObj;

        if (imageObj.IsBlendingLevelAdjustmentSupported() == false)
        {
            return true;
        }

        int currentBlendingLevel = imageObj.GetBlendingLevel();
        int actualCurrentBlendingLevel;

        if (_blendingLevelSetting.HasValue)
        {
            actualCurrentBlendingLevel = _blendingLevelSetting.Value;
        }
        else
        {
            actualCurrentBlendingLevel = currentBlendingLevel;
        }

        int blending;

        // Requests are clamped to 0..255: 300 becomes 255 and -5 becomes 0. The clamped value is
        // then stored as the override.
        if (newBlendingLevel.HasValue)
        {
            blending = newBlendingLevel.Value;
            if (blending < 0)
            {
                blending = 0;
            }
            else if (blending > 255)
            {
                blending = 255;
            }

            if (imageObj.IsBlendingLevelAdjustmentSupported())
            {
                _blendingLevelSetting = blending;
            }
            else
            {
                if (throwOnInvalidLevel)
                {
                    throw new NotSupportedException("Blending adjustment");
                }

                _blendingLevelSetting = null;

                return false;
            }
        }
        else
        {        
            // A null request drops the override and falls back to the level stored in the image.
            blending = currentBlendingLevel;
            _blendingLevelSetting = null;
        }

        if (actualCurrentBlendingLevel == blending)
        {
            return false;
        }

        // A non-client call that set an override changes only the stored setting; the level is
        // written to the image only for client calls or when no override is present.
        if (!clientCall && _blendingLevelSetting.HasValue)
        {
        }
        else
        {
            imageObj.SetBlendingLevel(blending);
        }

        PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
        if (accumulatedChanges == null)
        {
            return true;
        }

        // Inside a batch, a blending change also marks the IR bitmap as changed, since the
        // rendered image depends on the blend.
        accumulatedChanges.AddPropertyChange("BlendingLevel");

        this.NotifyIRBitmapChange();

        return true;
    }

	/// <summary>
	/// The image object reports through the ref flags which aspects the resize touched, and each
	/// set flag is turned into its own property notification; nothing is reported when the image
	/// says nothing changed.
	/// </summary>
	protected bool ChangeIRBitmapSize(Size newSize)
    {
        bool changed;

        bool sizeChange = false;
        bool fractionalChange = false, zoomChange = false, minZoomChange = false, maxZoomChange = false;

        changed = _imageObj.ChangeBaseIRImageBitmapSize(newSize, 
                                                         ref sizeChange, 
                                                         ref fractionalChange, 
                                                         ref zoomChange, 
                                                         ref minZoomChange, 
                                                         ref maxZoomChange);

        if (changed)
        {
            if (sizeChange)
            {
                this.NotifyIRBitmapSizeChange();
            }

            if (fractionalChange)
            {
                this.NotifyFractionalZoomChange();
            }

            if (zoomChange)
            {
                this.NotifyZoomFactorChange();
            }

            if (minZoomChange)
            {
                this.NotifyMinSupportedZoomFactorChange();
            }

            if (maxZoomChange)
            {
                this.NotifyMaxSupportedZoomFactorChange();
            }
        }

        return changed;
    }

	/// <summary>
	/// Inside a batch, a size change also reports the IR area location and the IR bitmap, so
	/// callers that change size need only call this method.
	/// </summary>
	protected void NotifyIRBitmapSizeChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("IRBitmapSize");

						this.NotifyPIPAreaLocationChange();
						this.NotifyIRBitmapChange();
					}

					return;
                }

	/// <summary>
	/// The changedOnAllFrames output is not read here; any successful rotation is reported as a
	/// bitmap size change.
	/// </summary>
	protected bool ChangeRotationAngle(float newRotationAngle)
    {
        bool changedOnAllFrames = false;

        if (!_imageObj.ChangeRotationAngle(true, newRotationAngle, ref changedOnAllFrames))
        {
            GC.KeepAlive(this);

            return false;
        }

        this.NotifyIRBitmapSizeChange();

        return true;
    }

	/// <summary>
	/// When the image reports that the integral zoom also moved the fractional zoom (altered), that
	/// change is reported as well, before the size change.
	/// </summary>
	protected bool ChangeIntegralZoomFactor(int integralZoom)
    {
        bool altered = false;

        if (!_imageObj.ChangeIntegralZoom(true, integralZoom, ref altered))
        {
            GC.KeepAlive(this);

            return false;
        }

        if (altered)
        {
            this.NotifyFractionalZoomChange();
        }

        this.NotifyIRBitmapSizeChange();

        return true;
    }

	/// <summary>
	/// FractionalZoom is always reported on success, ZoomFactor only when the image says the
	/// integral zoom moved too, and the bitmap size last.
	/// </summary>
	protected bool ChangeFractionalZoom(bool thowOnInvalidZoom, float fractionalZoom)
    {
        bool altered = false;

        if (!_imageObj.ChangeFractionalZoom(thowOnInvalidZoom, fractionalZoom, ref altered))
        {
            GC.KeepAlive(this);

            return false;
        }

        this.NotifyFractionalZoomChange();

        if (altered)
        {
            this.NotifyZoomFactorChange();
        }

        this.NotifyIRBitmapSizeChange();

        return true;
    }

	/// <summary>
	/// The string passed to AddPropertyChange is the property name the listeners receive, so it
	/// must match the public property name; the same holds for the Notify methods below.
	/// </summary>
	protected void NotifyMinSupportedZoomFactorChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("MinSupportedZoomFactor");
					}

					GC.KeepAlive(this);
					return;
                }

	protected void NotifyMaxSupportedZoomFactorChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("MaxSupportedZoomFactor");
					}

					GC.KeepAlive(this);
					return;
                }

	protected void NotifyZoomFactorChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("ZoomFactor");
					}

					GC.KeepAlive(this);
					return;
                }

	protected void NotifyFractionalZoomChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("FractionalZoom");
					}

					GC.KeepAlive(this);
					return;
                }

	protected void NotifyBitmapGenerationSettingsChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("BitmapGenerationSettings");
					}

					GC.KeepAlive(this);
					return;
                }

	protected void NotifyIRBitmapChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("IRBitmap");
					}

					GC.KeepAlive(this);
					return;
                }

	/// <summary>
	/// The PIP area change is reported under the name IRAreaLocationOnIRBitmap, not under a
	/// PIP-specific name.
	/// </summary>
	protected void NotifyPIPAreaLocationChange()
                {
					PropertyChangesCollector accumulatedChanges = _accumulatedChanges;
					if (accumulatedChanges != null)
					{
						accumulatedChanges.AddPropertyChange("IRAreaLocationOnIRBitmap");
					}

					GC.KeepAlive(this);
					return;
                }

	/// <summary>
	/// Clears cached temperature statistics on the five standard markers and on every user marker
	/// in the five lists; all of these fields must already be set, which InitMarkers_FlexCam does.
	/// </summary>
	protected virtual void InvalidateTempMarkersStatistics()
                {
		            _centerPoint.InvalidateTempStatistics();
		            _centerBox.InvalidateTempStatistics();
                    _hotPoint.InvalidateTempStatistics();
                    _coldPoint.InvalidateTempStatistics();
                    _fullIRSensorBox.InvalidateTempStatistics();

                    ArrayList[] allMarkerCollections = new ArrayList[5];
                    allMarkerCollections[0] = _pointMarkers;
                    allMarkerCollections[1] = _rectMarkers;
                    allMarkerCollections[2] = _ellipseMarkers;
                    allMarkerCollections[3] = _lineMarkers;
                    allMarkerCollections[4] = _polygonMarkers;

                    int i, j; 

                    for (i = 0; i < allMarkerCollections.Length; ++i)
                    {
                        ArrayList markerArray = allMarkerCollections[i];

                        for (j = 0; j < markerArray.Count; ++j)
                        {
                            ((IRMarkerImpl)markerArray[j]).InvalidateTempStatistics();
                        }
                    }

                    GC.KeepAlive(this);
                    return;
                }

	/// <summary>
	/// Throws whenever the image has no PIP support, even when pip is false, so callers must check
	/// support or filter requests first.
	/// </summary>
	protected void SetPIPMode_ImageTypeSpecific(bool pip, bool setPIPOnFile)
    {
        IRMovieObjectBase imageObj = _imageObj;
        
        if (!imageObj.IsPIPModeSupported())
        {
            throw new NotSupportedException("PIP Mode adjustment");
        }

        imageObj.SetPIPMode(pip, setPIPOnFile);

        GC.KeepAlive(this);
        return;
    }

	/// <summary>
	/// Checks the image-level info object in this order: it must exist, an unrecognized display
	/// unit is replaced in the image info by Celsius, and the background temperature must pass
	/// TempHelpers.IsValidTempC or the method throws.
	/// </summary>
	protected virtual void CheckImageLevelRadiometryData_FlexCam()
				{
					if (_iiFlexCam.get() == null)
					{
						throw new IRAccessLibException("IR image file error: Image information not found");
					}

					TemperatureUnit units = _iiFlexCam.get().GetDisplayTemperatureUnits();

					switch (units)
					{
					case TemperatureUnit.Celsius:
						break;
					case TemperatureUnit.Fahrenheit:
						break;
					case TemperatureUnit.Kelvin:
						break;
					default:
						_iiFlexCam.get().SetDisplayTemperatureUnits(TemperatureUnit.Celsius);
						break;
					}

					if (TempHelpers.IsValidTempC(_iiFlexCam.get().GetBgTempC()) == false)
					{
						throw new IRAccessLibException("IR image file error: Detected invalid background temperature value");
					}

					GC.KeepAlive(this);
				}

	/// <summary>
	/// Builds the standard markers (center point, center box, hot, cold, full sensor box) and then
	/// wraps every user marker stored in the image, kind by kind.
	/// </summary>
	protected virtual void InitMarkers_FlexCam()
				{
					IRMovieObjectBase imageObj = _imageObj;
					_centerPoint = new IRMarkerImpl(this, IR_MARKER_TYPE.CENTER_POINT, imageObj.GetCenterPoint());
					IIRRectMarkerSetup irSensorBox = imageObj.GetCenterBox();
					// For the ROMULUS camera family, the center box location is replaced by the
					// rectangle the Romulus image object reports; the cast requires _imageObj to
					// be that type.
					if (CameraInfo.IRCameraFamily == IR_CAMERA_FAMILY.ROMULUS)
					{
						Rectangle centerBoxRect = ((Selmetra.Thermography.IRImage.IRMovieObjectRomulus)imageObj).GetCenterBoxRectangle();
						irSensorBox.SetRectLocation(centerBoxRect);
					}
					_centerBox = new IRMarkerImpl(this, IR_MARKER_TYPE.CENTER_BOX, irSensorBox);

					_hotPoint = new IRMarkerImpl(this, IR_MARKER_TYPE.HOT_POINT, imageObj.GetHotPoint());
					_coldPoint = new IRMarkerImpl(this, IR_MARKER_TYPE.COLD_POINT, imageObj.GetColdPoint());

					// The full sensor box marker does not come from the image; it is a separate
					// segment created here and sized to the sensor rectangle.
					IIRRectMarkerSetup markerSeg = new RectMarkerSegment(null);

					Rectangle r = imageObj.GetIRSensorRect();

					markerSeg.SetRectLocation(r);

					_fullIRSensorBox = new IRMarkerImpl(this, IR_MARKER_TYPE.FULL_SENSOR_BOX, markerSeg);

					// One occurrence counter is passed by ref through every Get*Marker call in the
					// order point, rectangle, ellipse, line, polygon, so changing the order of
					// these loops changes what is passed to each call.
					int segOccurrenceOrder = 0;

					int pointMarkersCount = imageObj.GetPointMarkersCount();

					for (int iPt = 0; iPt < pointMarkersCount; ++iPt)
					{
						IIRMarkerSetup setup = imageObj.GetPointMarker(iPt, ref segOccurrenceOrder);

						IRMarkerImpl marker = new IRMarkerImpl(this, IR_MARKER_TYPE.POINT, setup);
						_pointMarkers.Add(marker);
					}

					int rectMarkersCount = imageObj.GetRectMarkersCount();

					for (int iRect = 0; iRect < rectMarkersCount; ++iRect)
					{
						IIRMarkerSetup setup = imageObj.GetRectMarker(iRect, ref segOccurrenceOrder);

						IRMarkerImpl marker = new IRMarkerImpl(this, IR_MARKER_TYPE.RECTANGLE, setup);
						_rectMarkers.Add(marker);
					}

					int ellipseMarkersCount = imageObj.GetEllipseMarkersCount();

					for (int iEll = 0; iEll < ellipseMarkersCount; ++iEll)
					{
						IIRMarkerSetup setup = imageObj.GetEllipseMarker(iEll, ref segOccurrenceOrder);

						IRMarkerImpl marker = new IRMarkerImpl(this, IR_MARKER_TYPE.ELLIPSE, setup);
						_ellipseMarkers.Add(marker);
					}

					int lineMarkersCount = imageObj.GetLineMarkersCount();

					for (int iLine = 0; iLine < lineMarkersCount; ++iLine)
					{
						IIRMarkerSetup setup = imageObj.GetLineMarker(iLine, ref segOccurrenceOrder);

						IRMarkerImpl marker = new IRMarkerImpl(this, IR_MARKER_TYPE.LINE, setup);
						_lineMarkers.Add(marker);
					}

					// The count is read again on every pass because uninitialized polygons are
					// deleted from the image. With 3 polygons where index 1 is uninitialized, it
					// is deleted, the count drops to 2, iPoly goes back to 1, and the former index
					// 2 is fetched next.
					for (int iPoly = 0; iPoly < imageObj.GetPolygonMarkersCount(); ++iPoly)
					{
						IIRMarkerSetup setup = imageObj.GetPolygonMarker(iPoly, ref segOccurrenceOrder);

						if (!setup.IsInitialized())
						{
							imageObj.DeleteMarker(setup);
							--iPoly;
							continue;
						}

						IRMarkerImpl marker = new IRMarkerImpl(this, IR_MARKER_TYPE.POLYGON, setup);
						_polygonMarkers.Add(marker);
					}

					GC.KeepAlive(this);
					return;
				}


		/// <summary>
		/// Replaces the image's audio: the first existing audio segment is deleted before the null
		/// check, so a null stream still removes the old audio and then throws.
		/// </summary>
		protected unsafe void SetAudioDataStream(AudioDataStream strm)
                    {
                        IS2Loader loader = _imageObj.GetLoader();
                        int segIndex = loader.FindFirstSegmentOfType(SegmentType.AUDIO_DATA);

                        if (segIndex >= 0)
                        {
                            loader.DeleteSegment(_loader.GetAudioSegment(segIndex));
                        }

                        if (strm == null)
                        {
                            throw new IRAccessLibException();
                        }

						int altSegOccurrenceOrder = 0;

                        // After the segment is added, the first audio segment is looked up again
                        // and used when one is found, instead of the object returned by
                        // AddAudioSegment.
                        AudioDataSegment audioDataSegment = loader.AddAudioSegment(SegmentType.AUDIO_DATA, ref altSegOccurrenceOrder);
                        
                        int idx = loader.FindFirstSegmentOfType(SegmentType.AUDIO_DATA);
                        if (idx >= 0)
                        {
                            audioDataSegment = loader.GetAudioSegment(idx);
                        }

                        GladiatorAudioStream gStrm = (GladiatorAudioStream)strm;

                        if (null != gStrm)
                        {
                            // Samples are fetched as 16-bit values and copied one by one into a
                            // native block of numSamples * 2 bytes (1000 samples give 2000 bytes),
                            // which is then loaded into the segment.
                            short[] samples = (short[])(gStrm.GetHardwareCompatibleAudioData(Convert.ToInt16(0), typeof(short)));
                            int numSamples = samples.Length;

                            // With zero samples nothing is loaded, so the newly added audio
                            // segment stays empty.
                            if (numSamples > 0)
                            {
                                MemoryBlockHandle mb = new MemoryBlockHandle(MemoryBlock.New((uint)(numSamples * sizeof(short))));

                                try
                                {
                                    short* mPtr = (short*)(mb.get().GetMemoryPtrDirect());

                                    for (int i = 0; i < numSamples; ++i)
                                    {
                                        *mPtr = samples[i];

                                        mPtr += 1;
                                    }

                                    audioDataSegment.LoadAudioStream(mb, ref altSegOccurrenceOrder);
                                }
                                finally
                                {
                                    ((IDisposable)mb).Dispose();
                                }
                            }
                        }

                        GC.KeepAlive(this);
                        return;

                    }

	/// <summary>
	/// Reads the image's audio as a WAV stream; when the image has no audio segment one is added
	/// first, so a read can change the image's segment list.
	/// </summary>
	protected AudioDataStream GetAudioDataStream()
                    {
						int altSegOccurrenceOrder = 0;

                        IS2Loader loader = _imageObj.GetLoader();

                        int segIndex = loader.FindFirstSegmentOfType(SegmentType.AUDIO_DATA);

                        AudioDataSegment audioDataSegment;
                        
                        if (segIndex < 0)
                        {
                            audioDataSegment = loader.AddAudioSegment(SegmentType.AUDIO_DATA, ref altSegOccurrenceOrder);

                            if (audioDataSegment == null)
                            {
                                throw new IRAccessLibException();
                            }
                        }
                        else
                        {
                            audioDataSegment = loader.GetAudioSegment(segIndex);
                        }

                        NativeFileHandle memBlk = null;
                        audioDataSegment.GetAudioFile(ref memBlk, ref altSegOccurrenceOrder);

                        AudioDataStream result;

                        try
                        {
                            // The file handle filled in by GetAudioFile is handed to the new
                            // stream through release(), and the handle wrapper is disposed in the
                            // finally even if the stream constructor throws.
                            result = new GladiatorAudioStream(memBlk.release(), AudioStreamType.STREAM_WAV);
                        }
                        finally
                        {
                            memBlk.Dispose();
                        }

                        GC.KeepAlive(this);

                        return result;
                    }

	
	/// <summary>
	/// Draws the markers onto a fixed 480x640 transparent canvas and returns it; the caller owns
	/// the returned Bitmap.
	/// </summary>
	protected Bitmap GetMarkerOverlay(string frameLabel, int frameIndex, Size overlaySize,
                                                Rectangle displayRect, TemperatureUnit units)
    {
		// Centers the overlay area on the canvas: an overlay of 320 wide by 240 high gives offset
		// (640 - 240) / 2 = 200 and rectX (480 - 320) / 2 = 80.
		int offset = (640 - overlaySize.Height)/2;
        int rectX = (480 - overlaySize.Width )/2;

        Rectangle rect = new Rectangle(rectX, offset, overlaySize.Width, overlaySize.Height);

        Bitmap result;

        using (BitmapHandle overlayBitmap = new BitmapHandle())
        {
            try
            {
                overlayBitmap.reset(new Bitmap(480, 640, PixelFormat.Format32bppArgb));
            }
            catch (OutOfMemoryException)
            {
                overlayBitmap.reset(null);
            }

            // An unknown unit falls back to the image's default unit, so marker labels always get
            // a concrete unit.
            if (units == TemperatureUnit.UnknownTempUnit)
            {
                units = _imageObj.GetDefaultTempUnits();
            }

		    float rotationAngle = this.GetCurrentRotationAngle();

            using (GraphicsHandle g = new GraphicsHandle())
            {
                g.reset(Graphics.FromImage(overlayBitmap.get()));

                if (g.get() != null)
                {
			        // The color has alpha 0, so the area keeps the transparency of the new ARGB
			        // bitmap.
			        Color imRectBrushColor = Color.FromArgb(0, 0, 0, 0);
			        g.get().FillRectangle(new SolidBrush(imRectBrushColor), rect);

	                // When markers are hidden, the frame label is not drawn either, and a blank
	                // canvas is returned.
	                if (Markers.MarkersVisible)
	                {
                        // Drawing order sets the stacking: frame label, center point, center box,
                        // hot point, cold point, then user markers, each drawn over the earlier
                        // ones.
                        this.DrawFrameID(frameLabel, frameIndex, rotationAngle, g.get(), rect, displayRect, false);

                        Size parentRectSize = rect.Size;
                        IRMarker marker = this.GetStdMarker(IR_MARKER_TYPE.CENTER_POINT);
                        Color markerColor = this.GetMarkerConfig_Color(marker);
                        this.DrawPointMarker(frameIndex, marker, rotationAngle, markerColor, g.get(), rect, parentRectSize, displayRect, units, false);

                        Size parentRectSizeRectMarker = rect.Size;
                        Rectangle parentRectRectMarker = rect;
                        Graphics theGraphicsRectMarker = g.get();
                        marker = this.GetStdMarker(IR_MARKER_TYPE.CENTER_BOX);
                        this.DrawRectangleEllipseLineMarker(frameIndex, marker, rotationAngle, theGraphicsRectMarker, 
                                                            parentRectRectMarker, parentRectSizeRectMarker, displayRect, units, false);

                        Size irSensorBoxParentSize = rect.Size;
                        this.DrawHotColdMarker(frameIndex, true, rotationAngle, g.get(), rect, irSensorBoxParentSize, displayRect, units, false);

                        Size irSensorBoxParentSize1 = rect.Size;
                        this.DrawHotColdMarker(frameIndex, false, rotationAngle, g.get(), rect, irSensorBoxParentSize1, displayRect, units, false);

                        Size parentRectSizeUserDefinedMarkers = rect.Size;
                        this.DrawUserDefinedMarkers(frameIndex, rotationAngle, g.get(), rect, parentRectSizeUserDefinedMarkers, displayRect, units, false);
	                }

				    // The graphics handle is reset before the bitmap is released to the caller, so
				    // no drawing surface is left attached to the returned image.
				    g.reset(null);
                }

                result = overlayBitmap.release();
            }
        }

        GC.KeepAlive(this);

		return result;
	}

    /// <summary>
    /// Draws the frame label at the corner of the IR area that is bottom-left after rotation; the
    /// font is sized from the parent size, the display rectangle and the printing flag.
    /// </summary>
    protected void DrawFrameID(string frameLabel, int frameIndex,
                                        float rotationAngle,
                                        Graphics g, Rectangle rectParent,
                                        Rectangle displayRect, bool forPrinting)
            {
                Size irBitmapRectSize = rectParent.Size;
                Font markerFont = this.GetFont(irBitmapRectSize, displayRect, forPrinting);
                // The measured size is not used.
                g.MeasureString("A", markerFont);

                float irRectX = rectParent.Left;
                float irRectY = rectParent.Bottom;

                // The angle is truncated to an integer, so 90.7 maps to 90, while any angle other
                // than exactly 90, 180 or 270 (for example 45) uses the unrotated bottom-left
                // corner.
                int angle = (int)rotationAngle;

			    switch (angle)
			    {
				    case 90:
								    irRectX = rectParent.Right;
								    irRectY = rectParent.Bottom;
								    break;

				    case 180:
								    irRectX = rectParent.Right;
								    irRectY = rectParent.Top;
								    break;

				    case 270:
								    irRectX = rectParent.Left;
								    irRectY = rectParent.Top;
								    break;

				    default: 
								    irRectX = rectParent.Left;
								    irRectY = rectParent.Bottom;
								    break;
			    }

                SolidBrush textBrush;
                SolidBrush textShadowBrush;

                Rectangle pipRect;

                // In PIP mode the label is anchored to the corners of the whole 480x640 canvas
                // instead of the IR area, using the same corner-per-angle mapping: 0 gives (0,
                // 640) and 180 gives (480, 0).
                if (PIPMode)
                {
                    irRectX = 0;
                    irRectY = 640;

			        switch (angle)
			        {
				        case 90:
								        irRectX = 480;

								        irRectY = 640;
								        break;

				        case 180:

								        irRectX = 480;

								        irRectY = 0;
								        break;

				        case 270:
                                        irRectY = 0;
								        break;

				        default: 
								        break;
			        }
                }

                // A 1x1 rectangle serves only as the anchor point for the bottom-left alignment
                // passed to DrawMarkerText.
                pipRect = new Rectangle(Convert.ToInt32(irRectX), 
                                    Convert.ToInt32(irRectY), 1, 1);

                // A dark gray shadow brush under a white text brush keeps the label readable on
                // both light and dark palettes.
                textShadowBrush = new SolidBrush(Color.FromArgb(255, 64, 64, 64));
                textBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 255));

                Size markerRectParentSize = rectParent.Size;

                this.DrawMarkerText(rotationAngle, ContentAlignment.BottomLeft,
							         markerFont, frameLabel, g,
							         pipRect, markerRectParentSize, displayRect,
							         textShadowBrush, textBrush, false, forPrinting);

                // Both brushes and the font are created in this method and are disposed once
                // DrawMarkerText returns.
                textBrush.Dispose();

                textShadowBrush.Dispose();

                markerFont.Dispose();

                GC.KeepAlive(this);

                return;
            }
}

}
