/*
 * Declares the shared contract for IR images that subclasses must fill in: marker creation and
 * lookup, blending levels, title, comments and severity text, temperature readings per frame,
 * emissivity and background temperature, sensor and bitmap geometry, and device and lens details.
 * Its one concrete feature is the meter data, which is read from the image's meter segment on
 * first access and then cached in a MeterDataHandle. The same handle is disposed when the image is
 * disposed explicitly. Marker getters and creators report failures through a ref int error code
 * rather than by throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRAccess;
using System.Drawing;


namespace Selmetra.Thermography.IRImage
{
    internal abstract partial class IRImageBase_WithProperties : IRLoadableBase, IBlendingLevelControl, Selmetra.Thermography.IRData.IIRMarkersData {
        
        #region Constructor Destructor etc
        /// <summary>
        /// Owning handle for the cached meter data. It is readonly, so the handle object is fixed
        /// for the image's lifetime, while its contents change through reset and are disposed in
        /// Dispose(true).
        /// </summary>
        protected readonly SmartHandles.MeterDataHandle _meterData;
        #endregion


        #region Properties
       
        // MeterData
        public virtual IFWCSData MeterData {
            // Loads lazily. The first read fetches the meter segment and stores it, and later
            // reads return the cached instance without touching the segment again.
            get {
                // The handle being empty is the signal that nothing has been loaded yet. If the
                // fetch below yields null, the handle stays empty and the next read tries again.
                if (null == _meterData.Get()) {
                    // The null second argument is passed through unchanged to GetFwcsData together
                    // with the meter segment type.
                    IFWCSData data = GetFwcsData(SegmentType.SEGMENT_METER_INSTR_9_6, null);
                    // The handle was empty, so reset has no previous value to dispose and simply
                    // takes ownership of the new data.
                    _meterData.reset(data);
                }

                // Reads back from the handle rather than reusing the local, so both the cached
                // path and the freshly loaded path return the same stored reference.
                IFWCSData iFWCSData = _meterData.Get();

                // Keeps the image reachable until the handle has been read, so it cannot be
                // finalized while this getter is still running.
                GC.KeepAlive(this);
                return iFWCSData;
            }
        }

        #endregion

        #region Pure Virtual Methods


        // GetShowRadiometricAnnotations
        public abstract bool GetShowRadiometricAnnotations();

        // SetShowRadiometricAnnotations
        public abstract void SetShowRadiometricAnnotations([MarshalAs(UnmanagedType.U1)] bool showFlag);

        // GetCenterBox
        public abstract IIRRectMarkerSetup GetCenterBox();

        // GetCenterPoint
        public abstract IIRPointMarkerSetup GetCenterPoint();

        // GetHotPoint
        public abstract IIRPointMarkerSetup GetHotPoint();

        // GetColdPoint
        public abstract IIRPointMarkerSetup GetColdPoint();

        // GetPointMarkersCount
        public abstract int GetPointMarkersCount();

        // GetPointMarker
        public abstract IIRMarkerSetup GetPointMarker(int markerIdx, ref int err);

        // CreatePointMarker
        public abstract IIRMarkerSetup CreatePointMarker(string markerName, ref int err);

        // DeletePointMarker
        public abstract int DeletePointMarker(int markerIdx);

        // GetRectMarkersCount
        public abstract int GetRectMarkersCount();

        // GetRectMarker
        public abstract IIRMarkerSetup GetRectMarker(int markerIdx, ref int err);

        // CreateRectMarker
        public abstract IIRMarkerSetup CreateRectMarker(string markerName, ref int err);

        // DeleteRectMarker
        public abstract int DeleteRectMarker(int markerIdx);

        // GetLineMarkersCount
        public abstract int GetLineMarkersCount();

        // GetLineMarker
        public abstract IIRMarkerSetup GetLineMarker(int markerIdx, ref int err);

        // CreateLineMarker
        public abstract IIRMarkerSetup CreateLineMarker(string markerName, ref int err);

        // DeleteLineMarker
        public abstract int DeleteLineMarker(int markerIdx);

        // GetEllipseMarkersCount
        public abstract int GetEllipseMarkersCount();

        // GetEllipseMarker
        public abstract IIRMarkerSetup GetEllipseMarker(int markerIdx, ref int err);

        // CreateEllipseMarker
        public abstract IIRMarkerSetup CreateEllipseMarker(string markerName, ref int err);

        // DeleteEllipseMarker
        public abstract int DeleteEllipseMarker(int markerIdx);

        // GetPolygonMarkersCount
        public abstract int GetPolygonMarkersCount();

        // GetPolygonMarker
        public abstract IIRMarkerSetup GetPolygonMarker(int markerIdx, ref int err);

        // CreatePolygonMarker
        public abstract IIRMarkerSetup CreatePolygonMarker(string markerName, ref int err);

        // DeletePolygonMarker
        public abstract int DeletePolygonMarker(int markerIdx);

        // DeleteMarker
        public abstract int DeleteMarker(IIRMarkerSetup marker);

        // DeleteAllMarkers
        public abstract int DeleteAllMarkers(int markerTypeSelector);

        // IsBlendingLevelAdjustmentSupported
        public abstract bool IsBlendingLevelAdjustmentSupported();

        // GetImageTypeCompatibleBlendingLevelValue
        public abstract int GetImageTypeCompatibleBlendingLevelValue();

        // GetImageTypeCompatibleBlendingLevelValueForFullIR
        public abstract int GetImageTypeCompatibleBlendingLevelValueForFullIR();

        // GetImageTypeCompatibleBlendingLevelValueForFullVL
        public abstract int GetImageTypeCompatibleBlendingLevelValueForFullVL();

        // SetImageTypeCompatibleBlendingLevelValue
        public abstract void SetImageTypeCompatibleBlendingLevelValue(int blendingLevel);

        // GetTitle
        public abstract string GetTitle();

        // SetTitle
        public abstract string SetTitle(string titleStr);

        // GetComments
        public abstract string GetComments();

        // SetComments
        public abstract string SetComments(string commentStr);

        // GetPresentationSettings
        public abstract string GetPresentationSettings();

        // SetPresentationSettings
        public abstract string SetPresentationSettings(string str);

        // GetPresentationSettingsValue
        public abstract string GetPresentationSettingsValue(string keyName);

        // GetCommentsProperty
        public abstract IStringProperty GetCommentsProperty(bool createIfNotExists);

        // GetTitleProperty
        public abstract IStringProperty GetTitleProperty(bool createIfNotExists);

        // GetSeverity
        public abstract string GetSeverity();

        // SetSeverity
        public abstract string SetSeverity(string severityStr);

        // ContainsAudioSegment
        public abstract bool ContainsAudioSegment();

        // ContainsUserAnnotationsSegment
        public abstract bool ContainsUserAnnotationsSegment();

        // GetDefaultTempUnits
        public abstract TemperatureUnit GetDefaultTempUnits();

        // SetDefaultTempUnits
        public abstract void SetDefaultTempUnits(TemperatureUnit desiredTempUnits);

        // GetIRBitmapSize
        public abstract Size GetIRBitmapSize();

        // GetIRBitmapRect
        public abstract Rectangle GetIRBitmapRect();

        // GetIRAreaRect
        public abstract Rectangle GetIRAreaRect();

        // GetTIDeviceIRSensorSize
        public abstract Size GetTIDeviceIRSensorSize();

        // GetTIDeviceModelIRSensorSize
        public abstract Size GetTIDeviceModelIRSensorSize();

        // GetControlImageSize
        public abstract Size GetControlImageSize();

        // GetCenterPointTempC
        public abstract float GetCenterPointTempC(int frameIndex);

        // GetAvgTempC
        public abstract float GetAvgTempC(int frameIndex);

        // GetColdPointIRSensorLocation
        public abstract Rectangle GetColdPointIRSensorLocation(int frameIndex);

        // GetColdPointTempC
        public abstract float GetColdPointTempC(int frameIndex);

        // GetHotPointIRSensorLocation
        public abstract Rectangle GetHotPointIRSensorLocation(int frameIndex);

        // GetHotPointTempC
        public abstract float GetHotPointTempC(int frameIndex);

        // GetEmissivity
        public abstract float GetEmissivity();

        // SetEmissivity
        public abstract float SetEmissivity(float newEmissivity);

        // GetBackgroundTemp
        public abstract float GetBackgroundTemp(TemperatureUnit desiredTempUnits);

        // SetBackgroundTemp
        public abstract float SetBackgroundTemp(float newBgTemp, TemperatureUnit newBgTempUnits);

        // GetBackgroundTempC
        public abstract float GetBackgroundTempC();

        // GetCaptureDateTimeInWindowsFormat
        public abstract long GetCaptureDateTimeInWindowsFormat();

        // GetTIDeviceCalibrationDateInWindowsFormat
        public abstract long GetTIDeviceCalibrationDateInWindowsFormat();

        // GetCalibrationDate
        public abstract long GetCalibrationDate();

        // GetTIDeviceModelName
        public abstract string GetTIDeviceModelName();

        // GetTIDeviceSerialNumber
        public abstract string GetTIDeviceSerialNumber();

        // GetIRLensType
        public abstract IRLENS_TYPE GetIRLensType();

        // GetIRLensDescription
        public abstract string GetIRLensDescription();

        // GetIRLensSerialNumber
        public abstract string GetIRLensSerialNumber();

        // GetCalRangeMinTempC
        public abstract float GetCalRangeMinTempC(int selectedRange);

        // GetCalRangeMaxTempC
        public abstract float GetCalRangeMaxTempC(int selectedRange);

        // ContainsCNXReadings
        public abstract bool ContainsCNXReadings();

        #endregion


        // NoOperation2
        public void NoOperation2() {}


        // Disposal helper
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // True means an explicit Dispose call. Only in that case is the meter data handle
            // released.
            if (A_0) {
                // The try/finally makes sure the meter data handle is disposed even if the base
                // class's cleanup throws.
                try {
                    // Base cleanup runs first, and the meter data is released after it.
                    base.Dispose(true);
                }
                finally {
                    ((IDisposable)_meterData).Dispose();
                }
                // Returns early so the base class is not disposed a second time on the explicit
                // path.
                return;
            }
            // False means the finalizer path. Only the base cleanup runs, and the managed handle
            // is left alone because it may already have been finalized.
            base.Dispose(false);
        }
    };      
}
