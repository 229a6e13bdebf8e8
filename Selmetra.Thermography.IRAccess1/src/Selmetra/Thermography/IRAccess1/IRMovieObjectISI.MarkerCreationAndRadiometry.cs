/*
 * Creates and looks up measurement markers, converts between sensor values and temperatures,
 * raises property-change events and exposes device, lens and image details, mostly by forwarding
 * to the underlying image object in _imageObj. The three marker-creation methods follow the same
 * steps. They pick a constraint rectangle and check coordinates against it, map bitmap coordinates
 * into sensor coordinates, and give an unnamed marker a type prefix plus the current count. They
 * then create the marker through _imageObj, wrap it in IRMarkerImpl and append it to that type's
 * ArrayList, which GetMarkerByIndex later indexes. Bit flags read from _irFile decide the
 * coordinate constraint, whether events may be subscribed and related options. Nearly every member
 * calls GC.KeepAlive(this) after using a field, which keeps this instance reachable until the
 * forwarded call has returned.
 */
using System;
using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.Collections;

using Selmetra.Thermography.AudioLib;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IRAccess;
using SmartHandles;


namespace Selmetra.Thermography.IRAccess1
{
    internal abstract partial class IRMovieObjectISI : PrivatePropertiesContainer, IRMovieObject, IRMovie, INotifyPropertyChanged, IPropertyChangeWatcher, EmissivityBGTempTransmission, MarkersCollection, CalibrationInfo, IRImageInfo
    {
        /// <summary>
        /// Clones this object and runs CleanupIS2 on the clone. It then clones the cleaned copy
        /// again and saves that second clone to filename only when cleanup returned true and
        /// filename is not null. The cleanup result is returned either way. With a null filename
        /// nothing is written. Both clone handles are disposed by their using blocks before
        /// returning.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ExportIS2(
            int						frameIndex,
            System.Drawing.Bitmap			visibleFrame,
            string					filename,
            [MarshalAs(UnmanagedType.U1)] bool		showProgressBar
            )
        {
            bool						err;
            IRMovieObjectISI				copyIntoHandle = null;
            IRCloneObject				cloner = new IRCloneObject();
            using (IRLoadableHandle			dupIntoHandle = new IRLoadableHandle(cloner.Clone(this, null, showProgressBar))) {
                // The clone is read back through an as cast, so the following call depends on the
                // cloner returning an IRMovieObjectISI-derived object.
                copyIntoHandle = dupIntoHandle.get() as IRMovieObjectISI;
                err = copyIntoHandle.CleanupIS2(frameIndex, visibleFrame);
                // The file is written from a fresh clone of the cleaned copy rather than from the
                // cleaned copy itself.
                using (IRLoadableHandle			dup2 = new IRLoadableHandle(cloner.Clone(copyIntoHandle, null, showProgressBar))) {
                    if (err && (null != filename)) {
                        dup2.op_MemberSelection().File.SaveAs(filename, null, showProgressBar);
                    }
                }
            }
            // Keeps this instance reachable until both clone operations, which read from it, have
            // finished.
            GC.KeepAlive(this);
            return err;
        }

        /// <summary>
        /// This implementation does nothing and reports false, so ExportIS2 on a type that does not
        /// override it never saves a file and returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CleanupIS2(
            int						frameIndex,
            System.Drawing.Bitmap			visibleFrame
            )
        {
            return false;
        }

        /// <summary>
        /// HandlePropertyChange reads the new values for bitmap-setting changes from this same
        /// field rather than from the event sender.
        /// </summary>
        public virtual IIRBitmapGenerationSettings BitmapGenerationSettings
        {
            get
            {
                return _bmpGenerationSettings;
            }
        }

        /// <summary>
        /// No audio annotation is supported here: the getter always yields null and the setter
        /// discards the value.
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

        /// <summary>
        /// Forwards to _imageObj; KeepAlive follows the call so this object cannot be collected
        /// while the underlying object is in use.
        /// </summary>
        public virtual Guid ImageDataGuid
        {
            get
            {
                Guid retVal = _imageObj.GetImageDataGuid();
                GC.KeepAlive(this);
                return retVal;
            }
        }

        public virtual string Title
        {
            get
            {
                string retVal = _imageObj.GetTitle();
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                _imageObj.SetTitle(value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Asset information is not stored: reads give null and assignments are ignored.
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
                string retVal = _imageObj.GetSeverity();
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                _imageObj.SetSeverity(value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Both accessors copy _imageObj into a local first, so the null check and the call use the
        /// same reference. With no image object, the getter reports false and the setter does
        /// nothing.
        /// </summary>
        public virtual bool MarkersVisible
        {
            [return: MarshalAs(UnmanagedType.U1)] get
            {
                IRMovieObjectBase	localCopy = _imageObj;
                if (null != localCopy) {
                    bool retVal = localCopy.GetShowRadiometricAnnotations();
                    GC.KeepAlive(this);
                    return retVal;
                }
                GC.KeepAlive(this);
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                IRMovieObjectBase	localCopy = _imageObj;
                if (null != localCopy) {
                    localCopy.SetShowRadiometricAnnotations(value);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Single-instance marker types return their dedicated field and ignore markerIndex
        /// entirely. List-backed types check the index against GetMarkerCount and then index the
        /// matching ArrayList. For any other type, GetMarkerCount is still called first. If that
        /// call returns and the index passes the check, the default branch throws
        /// ArgumentException.
        /// </summary>
        public virtual IRMarker2 GetMarkerByIndex(
            IR_MARKER_TYPE	markerType,
            int		markerIndex
            )
        {
            // The center point, center box, hot point, cold point and full-sensor box each exist
            // once, so any markerIndex value returns the same marker.
            switch (markerType) {
            case IR_MARKER_TYPE.IRMARKERTYPE_POINT_CENTER:
                {
                    IRMarker2 retVal = _centerPoint;
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_BOX_CENTER:
                {
                    IRMarker2 retVal = _centerBox;
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_POINT_HOT:
                {
                    IRMarker2 retVal = _hotPoint;
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_POINT_COLD:
                {
                    IRMarker2 retVal = _coldPoint;
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_FULL_IR_SENSOR:
                {
                    IRMarker2 retVal = _fullIRSensorBox;
                    GC.KeepAlive(this);
                    return retVal;
                }
            }
            // Valid indices run from 0 to count minus one. For example, with 3 rectangle markers,
            // index 3 or -1 throws IndexOutOfRangeException before the list is touched.
            int		markerCount = GetMarkerCount(markerType);
            if ((markerIndex < 0) || (markerIndex >= markerCount)) {
                throw new IndexOutOfRangeException("markerIndex");
            }
            switch (markerType) {
            case IR_MARKER_TYPE.IRMARKERTYPE_POINT:
                {
                    // The ArrayList holds IRMarkerImpl wrappers added by the creation methods, and
                    // the cast restores the marker interface.
                    IRMarker2 retVal = (IRMarker2)_pointMarkers[markerIndex];
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_RECT:
                {
                    IRMarker2 retVal = (IRMarker2)_rectMarkers[markerIndex];
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_LINE:
                {
                    IRMarker2 retVal = (IRMarker2)_lineMarkers[markerIndex];
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_ELLIPSE:
                {
                    IRMarker2 retVal = (IRMarker2)_ellipseMarkers[markerIndex];
                    GC.KeepAlive(this);
                    return retVal;
                }
            case IR_MARKER_TYPE.IRMARKERTYPE_POLYGON:
                {
                    IRMarker2 retVal = (IRMarker2)_polygonMarkers[markerIndex];
                    GC.KeepAlive(this);
                    return retVal;
                }
            default:
                throw new ArgumentException("markerType");
            }
        }

        /// <summary>
        /// Handles only point, rectangle and ellipse markers; line and polygon markers have their
        /// own methods and fall to the ArgumentException default. The location is validated in the
        /// caller's coordinates, converted to sensor coordinates unless sensorLocation is set, and
        /// passed to the new underlying marker. A point marker uses only the rectangle's top-left
        /// corner.
        /// </summary>
        public virtual IRMarker2 CreatePointRectEllipseMarker(
            IR_MARKER_TYPE		markerType,
            System.Drawing.Rectangle	markerLocation,
            string			markerName,
            [MarshalAs(UnmanagedType.U1)] bool	visible,
            [MarshalAs(UnmanagedType.U1)] bool	sensorLocation
            )
        {
            switch (markerType) {
            case IR_MARKER_TYPE.IRMARKERTYPE_POINT:
            case IR_MARKER_TYPE.IRMARKERTYPE_RECT:
            case IR_MARKER_TYPE.IRMARKERTYPE_ELLIPSE:
                {
                    // From here on the corrected rectangle, not markerLocation, is what gets
                    // checked, mapped and stored.
                    Rectangle			correctedMarkerLocation = GeometryHelpers.MakeSureRectHasNonNullArea(markerLocation);
                    Rectangle			irSensorRect = GetIRSensorRect();
                    Rectangle			irBmpRect = GetIRBitmapRect();
                    Rectangle			clientAreaRect = GetIRAreaRect();
                    // With sensorLocation set, the sensor rectangle is used. Otherwise the IR area
                    // rectangle is used when bit 1 of the open flags is clear, and the IR bitmap
                    // rectangle when it is set.
                    Rectangle			constraintRect = (sensorLocation) ? irSensorRect : (IsMarkerCoordinatesConstrainedByIRAreaOnly() ? clientAreaRect : irBmpRect);
                    string				definedMarkerName;
                    Rectangle[]			dummyArrayOfRect = null;
                    ArrayList			markersContainer = null;
                    IIRMarkerSetup		new_tiMarker = null;
                    int				tiErr = 0;

                    // Containment is tested only for sensor coordinates or when the IR area is the
                    // constraint; when the bitmap rectangle would apply, no bounds check is made
                    // here.
                    if (sensorLocation || IsMarkerCoordinatesConstrainedByIRAreaOnly()) {
                        if (!constraintRect.Contains(correctedMarkerLocation)) {
                            throw new ArgumentException("markerLocation");
                        }
                    }
                    // A one-element array is built because the mapper converts arrays in place;
                    // after mapping, element 0 holds the sensor-space rectangle read by the switch
                    // below.
                    dummyArrayOfRect = new Rectangle[1] { correctedMarkerLocation};
                    // Sensor coordinates are already in the marker's coordinate system and are
                    // passed on unchanged.
                    if (!sensorLocation) {
                        int					markerSizeArrayLength = dummyArrayOfRect.Length;

                        _imageObj.GetCoordinatesMapper().MapIRImageBitmapRectsIntoIRSensorRects(dummyArrayOfRect, markerSizeArrayLength);
                    }
                    // An empty normalized name is replaced by a type letter and the current count
                    // of that type. For example, with two point markers already present, the new
                    // one is named P2, because the count is taken before this marker is added.
                    definedMarkerName = IRMarkerImpl.NormalizeMarkerName(markerName);
                    if (String.IsNullOrEmpty(definedMarkerName)) {
                        switch (markerType) {
                        case IR_MARKER_TYPE.IRMARKERTYPE_POINT:
                            {
                                int		currentNumPointMarkers = GetMarkerCount(IR_MARKER_TYPE.IRMARKERTYPE_POINT);
                                definedMarkerName = String.Format("P{0}", currentNumPointMarkers);
                            }
                            break;
                        case IR_MARKER_TYPE.IRMARKERTYPE_RECT:
                            {
                                int		currentNumRectMarkers = GetMarkerCount(IR_MARKER_TYPE.IRMARKERTYPE_RECT);
                                definedMarkerName = String.Format("A{0}", currentNumRectMarkers);
                            }
                            break;
                        case IR_MARKER_TYPE.IRMARKERTYPE_ELLIPSE:
                            {
                                int		currentNumEllipseMarkers = GetMarkerCount(IR_MARKER_TYPE.IRMARKERTYPE_ELLIPSE);
                                definedMarkerName = String.Format("E{0}", currentNumEllipseMarkers);
                            }
                            break;
                        }
                    }
                    // Each branch records which list receives the wrapper and creates the typed
                    // underlying marker. Only a null return is treated as failure; tiErr is passed
                    // by reference but not inspected.
                    switch (markerType) {
                    case IR_MARKER_TYPE.IRMARKERTYPE_POINT:
                        {
                            Point			tiMarkerLocation;
                            tiErr = 0;
                            markersContainer = _pointMarkers;
                            IIRPointMarkerSetup	tiPointMarker = (IIRPointMarkerSetup)_imageObj.CreatePointMarker(definedMarkerName, ref tiErr);
                            new_tiMarker = tiPointMarker;
                            if (null == tiPointMarker) {
                                throw new IRAccessLibException();
                            }
                            // A point marker takes the mapped rectangle's left and top as its
                            // single location.
                            tiMarkerLocation = new Point(dummyArrayOfRect[0].Left, dummyArrayOfRect[0].Top);
                            tiPointMarker.SetPointLocation(tiMarkerLocation);
                        }
                        break;
                    case IR_MARKER_TYPE.IRMARKERTYPE_RECT:
                        {
                            markersContainer = _rectMarkers;
                            IIRRectMarkerSetup	tiRectMarker = (IIRRectMarkerSetup)_imageObj.CreateRectMarker(definedMarkerName, ref tiErr);
                            new_tiMarker = tiRectMarker;
                            if (null == tiRectMarker) {
                                throw new IRAccessLibException();
                            }
                            tiRectMarker.SetRectLocation(dummyArrayOfRect[0]);
                        }
                        break;
                    case IR_MARKER_TYPE.IRMARKERTYPE_ELLIPSE:
                        {
                            markersContainer = _ellipseMarkers;
                            IIREllipseMarkerSetup	tiEllipseMarker = (IIREllipseMarkerSetup)_imageObj.CreateEllipseMarker(definedMarkerName, ref tiErr);
                            new_tiMarker = tiEllipseMarker;
                            if (null == tiEllipseMarker) {
                                throw new IRAccessLibException();
                            }
                            tiEllipseMarker.SetEllipseLocation(dummyArrayOfRect[0]);
                        }
                        break;
                    }
                    // Covers a type that reached this switch without any branch assigning a
                    // marker.
                    if (null == new_tiMarker) {
                        throw new IRAccessLibException();
                    }
                    // Visibility is applied to the underlying marker before it is wrapped.
                    new_tiMarker.SetVisible(visible);
                    {
                        IRMarker2		newMarkerWrapper = null;
                        // If building the wrapper or adding it to the list throws, the underlying
                        // marker is deleted through GetMovieObj so the image holds no marker
                        // without a wrapper. The bare throw then rethrows the original exception
                        // with its stack trace.
                        try {
                            newMarkerWrapper = new IRMarkerImpl(this, markerType, new_tiMarker);
                            markersContainer.Add(newMarkerWrapper);
                        } catch (Exception) {
                            GetMovieObj().DeleteMarker(new_tiMarker);
                            throw;
                        }
                        GC.KeepAlive(this);
                        return newMarkerWrapper;
                    }
                }
            default:
                throw new ArgumentException("markerType");
            }
        }

        /// <summary>
        /// Both endpoints must lie inside the constraint rectangle when sensor coordinates are
        /// given or the IR area is the constraint. The endpoints are mapped to sensor space
        /// together, and an unnamed line gets the name L followed by the current line count.
        /// Failure to create the underlying marker throws IRAccessLibException. A failure while
        /// wrapping deletes the marker again before rethrowing.
        /// </summary>
        public virtual IRMarker2 CreateLineMarker(
            System.Drawing.Point	lineStart,
            System.Drawing.Point	lineEnd,
            string			markerName,
            [MarshalAs(UnmanagedType.U1)] bool	visible,
            [MarshalAs(UnmanagedType.U1)] bool	sensorLocation
            )
        {
            Rectangle				irSensorRect = GetIRSensorRect();
            Rectangle				irBmpRect = GetIRBitmapRect();
            Rectangle				clientAreaRect = GetIRAreaRect();
            Rectangle				constraintRect = (sensorLocation) ? irSensorRect : (IsMarkerCoordinatesConstrainedByIRAreaOnly() ? clientAreaRect : irBmpRect);
            Point[]				dummyArrayOfPoints = null;
            IIRLineMarkerSetup			dummyHandle = null;
            IRMarker2				newMarkerWrapper = null;
            string				definedMarkerName;
            int					tiErr = 0;

            if (sensorLocation || IsMarkerCoordinatesConstrainedByIRAreaOnly()) {
                // The start point is checked first, so when both endpoints are outside, the
                // exception names lineStart.
                if (!constraintRect.Contains(lineStart)) {
                    throw new ArgumentException("lineStart");
                }
                if (!constraintRect.Contains(lineEnd)) {
                    throw new ArgumentException("lineEnd");
                }
            }
            // Index 0 is the start and index 1 the end; the setters below read them in that order
            // after in-place mapping.
            dummyArrayOfPoints = new Point[2] {lineStart, lineEnd};
            if (!sensorLocation) {
                int					arrayLength = dummyArrayOfPoints.Length;

                _imageObj.GetCoordinatesMapper().MapIRImageBitmapPointsIntoIRSensorPoints(dummyArrayOfPoints, arrayLength);
            }
            definedMarkerName = IRMarkerImpl.NormalizeMarkerName(markerName);
            if (String.IsNullOrEmpty(definedMarkerName)) {
                int			currentNumLineMarkers = GetMarkerCount(IR_MARKER_TYPE.IRMARKERTYPE_LINE);
                definedMarkerName = String.Format("L{0}", currentNumLineMarkers);
            }
            tiErr = 0;
            dummyHandle = (IIRLineMarkerSetup)_imageObj.CreateLineMarker(definedMarkerName, ref tiErr);
            if (null == dummyHandle) {
                throw new IRAccessLibException();
            }
            dummyHandle.SetStartLocation(dummyArrayOfPoints[0]);
            dummyHandle.SetEndLocation(dummyArrayOfPoints[1]);
            dummyHandle.SetVisible(visible);
            // Mirrors the rollback in CreatePointRectEllipseMarker: the underlying line marker is
            // deleted if the wrapper cannot be created or stored.
            try {
                newMarkerWrapper = new IRMarkerImpl(this, IR_MARKER_TYPE.IRMARKERTYPE_LINE, dummyHandle);
                _lineMarkers.Add(newMarkerWrapper);
            } catch (Exception) {
                GetMovieObj().DeleteMarker(dummyHandle);
                throw;
            }
            GC.KeepAlive(this);
            return newMarkerWrapper;
        }

        /// <summary>
        /// Accepts 3 to 65535 points; a null array throws ArgumentNullException and any other count
        /// throws ArgumentException from the final line. For example, a two-point array skips the
        /// whole block and is rejected. The upper bound matches the ushort count passed to
        /// SetPointList.
        /// </summary>
        public virtual IRMarker2 CreatePolygonMarker(
            System.Drawing.Point[]	polygonPoints,
            string			markerName,
            [MarshalAs(UnmanagedType.U1)] bool	visible,
            [MarshalAs(UnmanagedType.U1)] bool	sensorLocation
            )
        {
            if (null == polygonPoints) {
                throw new ArgumentNullException("polygonPoints");
            }
            if ((polygonPoints.Length >= 3) && (polygonPoints.Length <= 65535)) {
                Rectangle				irSensorRect = GetIRSensorRect();
                Rectangle				irBmpRect = GetIRBitmapRect();
                Rectangle				clientAreaRect = GetIRAreaRect();
                Rectangle				constraintRect = (sensorLocation) ? irSensorRect : (IsMarkerCoordinatesConstrainedByIRAreaOnly() ? clientAreaRect : irBmpRect);
                Point[]					dummyArrayOfPoints = null;
                IRMarker2				newMarkerWrapper = null;
                IIRPolygonMarkerSetup			dummyHandle = null;
                string					definedMarkerName;
                int					pointIdx;
                int					tiErr = 0;

                // Every point is tested, and the first one outside the constraint rectangle aborts
                // creation before any marker exists.
                if (sensorLocation || IsMarkerCoordinatesConstrainedByIRAreaOnly()) {
                    for (pointIdx = 0; pointIdx < polygonPoints.Length; pointIdx++) {
                        if (!constraintRect.Contains(polygonPoints[pointIdx])) {
                            throw new ArgumentException("polygonPoints");
                        }
                    }
                    // Sensor coordinates are never mapped, so the caller's array can be used
                    // directly. Bitmap coordinates are cloned because the mapper rewrites the
                    // array in place and would otherwise change the caller's points.
                    if (sensorLocation) {
                        dummyArrayOfPoints = polygonPoints;
                    }
                    else {
                        dummyArrayOfPoints = (Point[])polygonPoints.Clone();
                    }
                }
                else {
                    dummyArrayOfPoints = (Point[])polygonPoints.Clone();
                }
                if (!sensorLocation) {
                    int					arrayLength = dummyArrayOfPoints.Length;

                    _imageObj.GetCoordinatesMapper().MapIRImageBitmapPointsIntoIRSensorPoints(dummyArrayOfPoints, arrayLength);
                }
                definedMarkerName = IRMarkerImpl.NormalizeMarkerName(markerName);
                if (String.IsNullOrEmpty(definedMarkerName)) {
                    int			currentNumPolygonMarkers = GetMarkerCount(IR_MARKER_TYPE.IRMARKERTYPE_POLYGON);
                    // Default polygon names use the A prefix with the polygon count, the same
                    // prefix rectangle markers use with their own count, so a polygon and a
                    // rectangle can both receive the name A0.
                    definedMarkerName = String.Format("A{0}", currentNumPolygonMarkers);
                }
                tiErr = 0;
                dummyHandle = (IIRPolygonMarkerSetup)_imageObj.CreatePolygonMarker(definedMarkerName, ref tiErr);
                if (null == dummyHandle) {
                    throw new IRAccessLibException();
                }
                // Unlike the other creation methods, this result code is checked: a non-zero value
                // deletes the marker just created and throws. sensorLocation is passed along with
                // the already mapped points.
                tiErr = dummyHandle.SetPointList(dummyArrayOfPoints, (ushort)(dummyArrayOfPoints.Length), sensorLocation);
                if (tiErr != 0) {
                    GetMovieObj().DeleteMarker(dummyHandle);
                    throw new IRAccessLibException();
                }
                dummyHandle.SetVisible(visible);
                // Same rollback as the other creation methods if wrapping or storing fails.
                try {
                    newMarkerWrapper = new IRMarkerImpl(this, IR_MARKER_TYPE.IRMARKERTYPE_POLYGON, dummyHandle);
                    _polygonMarkers.Add(newMarkerWrapper);
                } catch (Exception) {
                    GetMovieObj().DeleteMarker(dummyHandle);
                    throw;
                }
                GC.KeepAlive(this);
                return newMarkerWrapper;
            }
            throw new ArgumentException("polygonPoints");
        }

        public virtual float GetTransmissionCorrectionCoefficient()
        {
            float retVal = _imageObj.GetTransmissionCorrectionCoefficient();
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Returns whatever value the image object reports after applying the new coefficient.
        /// </summary>
        public virtual float SetTransmissionCorrectionCoefficient(float transmissionCorrectionCoeff)
        {
            float retVal = _imageObj.SetTransmissionCorrectionCoefficient(transmissionCorrectionCoeff);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Humidity and distance are not stored: getters return 0, and setters ignore the value and
        /// return 0.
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

        /// <summary>
        /// A fixed 1.0, meaning no humidity transmission loss is applied.
        /// </summary>
        public virtual float GetHumidityTransmission()
        {
            return 1.0F;
        }

        /// <summary>
        /// Forwards all seven values unchanged to the image object and returns its recomputed
        /// temperature.
        /// </summary>
        public virtual double GetTemperatureValueUnderDifferentAssumptions(
            double		temperatureC,
            double		origEmiss,
            double		origBGTemp,
            double		origTransmission,
            double		newEmiss,
            double		newBGTemp,
            double		newTransmission
            )
        {
            double retVal = _imageObj.GetTemperatureValueUnderDifferentAssumptions(temperatureC, origEmiss, origBGTemp, origTransmission, newEmiss, newBGTemp, newTransmission);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// The frame index goes to the image object together with the emissivity, background
        /// temperature and transmission used for the conversion.
        /// </summary>
        public virtual double ConvertSensorValue2TempC(
            int                         frameIndex,
            float			sensorValue,
            float			em,
            float			bgTempC,
            float			transmissionCoeff
            )
        {
            double retVal = _imageObj.ConvertSensorValue2TempC(frameIndex, sensorValue, em, bgTempC, transmissionCoeff);
            GC.KeepAlive(this);
            return retVal;
        }

        public virtual double ConvertTempC2SensorValue(
            int                         frameIndex,
            float			tempC,
            float			em,
            float			bgTempC,
            float			transmissionCoeff
            )
        {
            double retVal = _imageObj.ConvertTempC2SensorValue(frameIndex, tempC, em, bgTempC, transmissionCoeff);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Units other than Celsius, Fahrenheit or Kelvin are replaced by the image's default units
        /// before the query. The incoming values of rangeMin and rangeMax are ignored; both are
        /// overwritten with the computed range. _imageObj is read into a local once and used
        /// without a null check.
        /// </summary>
        public virtual void GetAutoscaleTemperatureRange(
            int						frameIndex,
            TemperatureUnit				desiredTempUnits,
            [In, Out] ref float	rangeMin,
            [In, Out] ref float	rangeMax
            )
        {
            IRImage.IRMovieObjectBase	localCopy = _imageObj;
            TemperatureUnit		saveDesiredTempUnits = desiredTempUnits;

            switch (desiredTempUnits) {
            case TemperatureUnit.Celsius:
            case TemperatureUnit.Fahrenheit:
            case TemperatureUnit.Kelvin:
                break;
            default:
                saveDesiredTempUnits = localCopy.GetDefaultTempUnits();
                break;
            }
            float		min = 0.0f;
            float		max = 0.0f;

            localCopy.GetAutoscaleTemperatureRange(frameIndex, saveDesiredTempUnits, false, float.NaN, ref min, ref max);
            rangeMin = min;
            rangeMax = max;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Shorthand for the frame-specific overload with frame index 0.
        /// </summary>
        public virtual void GetAutoscaleTemperatureRange(
            TemperatureUnit				desiredTempUnits,
            [In, Out] ref float	rangeMin,
            [In, Out] ref float	rangeMax
            )
        {
            GetAutoscaleTemperatureRange(0, desiredTempUnits, ref rangeMin, ref rangeMax);
        }

        /// <summary>
        /// Subscribing throws IRAccessLibException unless bit 3 of the open flags marks the image
        /// as opened in interactive mode. Unsubscribing is always allowed. Handlers are kept in the
        /// _handlers multicast delegate.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add {
                if (!IsOpenedInInteractiveMode()) {
                    throw new IRAccessLibException("Image has not been opened in interactive mode.");
                }
                _handlers = (PropertyChangedEventHandler)System.Delegate.Combine(_handlers, value);
                GC.KeepAlive(this);
            }
            remove {
                _handlers = (PropertyChangedEventHandler)System.Delegate.Remove(_handlers, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// With no subscribers, nothing is invoked.
        /// </summary>
        protected virtual void raise_PropertyChanged(
            Object				o,
            PropertyChangedEventArgs	args
            )
        {
            if (null != _handlers) {
                _handlers(o, args);
            }
            GC.KeepAlive(this);
        }

        public virtual System.Drawing.Size ModelIRSensorSize
        {
            get
            {
                System.Drawing.Size retVal = _imageObj.GetTIDeviceModelIRSensorSize();
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Always 1.0 here.
        /// </summary>
        public virtual double VLAlphaMultiplier
        {
            get
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Yields null when no image object is present; otherwise returns the image object's
        /// compass data.
        /// </summary>
        public virtual CompassData CompassInfo
        {
            get
            {
                IRMovieObjectBase	localCopy = _imageObj;
                if (null != localCopy) {
                    CompassData retVal = localCopy.CompassInfo;
                    GC.KeepAlive(this);
                    return retVal;
                }
                GC.KeepAlive(this);
                return null;
            }
        }

        /// <summary>
        /// GPS, air temperature, humidity, dew point and distance data are not provided here: these
        /// members return null or NaN.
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

        public virtual double GetDewpointValue()
        {
            return Double.NaN;
        }

        public virtual DistanceMeasurementData GetDistanceMeasurement(int frameIndex)
        {
            return null;
        }

        /// <summary>
        /// Each read builds a new ReferenceImagesImpl over the current image object, so callers get
        /// a different instance every time.
        /// </summary>
        public virtual ReferenceImages ReferenceImagesList
        {
            get
            {
                return new ReferenceImagesImpl(_imageObj);
            }
        }

        /// <summary>
        /// Acts only when there is a sender and at least one subscriber. The sender's exact runtime
        /// type must be IRBitmapGenerationSettings, so a derived type is ignored. The resulting
        /// updates are grouped between StartAccumulatingChanges and StopAccumulatingChanges(true).
        /// Known property names go to dedicated change methods; any other name only signals a
        /// bitmap change.
        /// </summary>
        internal virtual void HandlePropertyChange(
            object			sender,
            PropertyChangedEventArgs	args
            )
        {
            if (null != sender && (null != _handlers)) {
                if (sender.GetType() == typeof(IRBitmapGenerationSettings)) {
                    string			propertyName = args.PropertyName;

                    StartAccumulatingChanges();
                    switch (propertyName) {
                    case "IRBitmapSize":
                        {
                            // The new size is read from _bmpGenerationSettings rather than from
                            // the sender object.
                            System.Drawing.Size		newSize = _bmpGenerationSettings.IRBitmapSize;
                            ChangeIRBitmapSize(newSize);
                            break;
                        }
                    case "FractionalZoom":
                        {
                            ChangeFractionalZoom(false, _bmpGenerationSettings.FractionalZoom);
                            break;
                        }
                    case "PIPModeOverride":
                        {
                            bool?	newPIPMode = _bmpGenerationSettings.PIPModeOverride;
                            ChangePIPMode(false, newPIPMode, false);
                            break;
                        }
                    case "BlendingLevelOverride":
                        {
                            int?	newBlendingLevel = _bmpGenerationSettings.BlendingLevelOverride;
                            ChangeBlendingLevel(false, newBlendingLevel, false);
                            break;
                        }
                    default:
                        {
                            NotifyIRBitmapChange();
                            break;
                        }
                    }
                    // Ends the accumulation begun above; each path through the switch reaches it
                    // because every case uses break.
                    StopAccumulatingChanges(true);
                }
            }
            GC.KeepAlive(this);
        }

        // ***************************************
        // ***  PropertyChangeWatcher Methods  ***
        // ***************************************

        void IPropertyChangeWatcher.HandlePropertyChange(
            Object			sender,
            PropertyChangedEventArgs	args
            )
        {
            // The explicit interface member forwards to the internal virtual method, so overrides
            // in derived classes also handle watcher callbacks.
            this.HandlePropertyChange(sender, args);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal bool IsFusionLevelConstrained()
        {
            // True when bit 0 of the open flags is clear. For example, flags 0b1010 have bit 0
            // clear, so this returns true.
            bool			retVal = (((~(_irFile.GetOpenFlagsInternal()) & 1) != 0) ? true : false);
            GC.KeepAlive(this);
            return retVal;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal bool IsMarkerCoordinatesConstrainedByIRAreaOnly()
        {
            // True when bit 1 is clear. For example, flags 0b0010 give false, so marker creation
            // uses the bitmap rectangle and skips its bounds check for non-sensor coordinates.
            bool			retVal = (((~(_irFile.GetOpenFlagsInternal() >> 1) & 1) != 0) ? true : false);
            GC.KeepAlive(this);
            return retVal;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal bool IsIsothermsAllowedWithColorAlarms()
        {
            // True when bit 2 of the open flags is set.
            bool			retVal = (((_irFile.GetOpenFlagsInternal() >> 2) & 1) != 0);
            GC.KeepAlive(this);
            return retVal;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal bool IsOpenedInInteractiveMode()
        {
            // True when bit 3 is set. For example, flags 8 give true, which the PropertyChanged
            // add accessor requires.
            bool			retVal = (((_irFile.GetOpenFlagsInternal() >> 3) & 1) != 0);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// This rectangle, together with the sensor and IR area rectangles below, supplies the
        /// constraint choices used by the marker-creation methods.
        /// </summary>
        internal System.Drawing.Rectangle GetIRBitmapRect()
        {
            System.Drawing.Rectangle retVal = _imageObj.GetIRBitmapRect();
            GC.KeepAlive(this);
            return retVal;
        }

        internal IRSensor GetIRSensor()
        {
            IRSensor retVal = _imageObj.GetIRSensor();
            GC.KeepAlive(this);
            return retVal;
        }

        internal System.Drawing.Rectangle GetIRSensorRect()
        {
            Rectangle retVal = _imageObj.GetIRSensorRect();
            GC.KeepAlive(this);
            return retVal;
        }

        internal System.Drawing.Rectangle GetIRAreaRect()
        {
            Rectangle retVal = _imageObj.GetIRAreaRect();
            GC.KeepAlive(this);
            return retVal;
        }

        internal virtual double DisplayMinTempC
        {
            get
            {
                // Both display-range properties pass -1 as the argument to the image object.
                double retVal = _imageObj.GetMinDisplayTempC(-1);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        internal virtual double DisplayMaxTempC
        {
            get
            {
                double retVal = _imageObj.GetMaxDisplayTempC(-1);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        internal virtual System.Drawing.Size IRSensorSize
        {
            get
            {
                System.Drawing.Size retVal = _imageObj.GetTIDeviceIRSensorSize();
                GC.KeepAlive(this);
                return retVal;
            }
        }

        internal virtual System.Drawing.Size VLSensorSize
        {
            get
            {
                System.Drawing.Size retVal = _imageObj.GetTIDeviceVLSensorSize();
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Reads the same lens type value as GetPrimaryIRLensType, with the raw value cast to
        /// IR_LENS_TYPE.
        /// </summary>
        internal virtual IR_LENS_TYPE IRLensType
        {
            get
            {
                IR_LENS_TYPE retVal = (IR_LENS_TYPE)_imageObj.GetIRLensType();
                GC.KeepAlive(this);
                return retVal;
            }
        }

        internal uint GetEncodedTIDeviceSoftwareVersion()
        {
            uint retVal = _imageObj.GetEncodedTIDeviceSoftwareVersion();
            GC.KeepAlive(this);
            return retVal;
        }

        internal uint GetEncodedTIDeviceFirmwareVersion()
        {
            uint retVal = _imageObj.GetEncodedTIDeviceFirmwareVersion();
            GC.KeepAlive(this);
            return retVal;
        }

        internal string GetTIDeviceModelName()
        {
            string retVal = _imageObj.GetTIDeviceModelName();
            GC.KeepAlive(this);
            return retVal;
        }

        internal string GetTIDeviceSerialNumber()
        {
            string retVal = _imageObj.GetTIDeviceSerialNumber();
            GC.KeepAlive(this);
            return retVal;
        }

        internal long GetTIDeviceCalibrationDateInWindowsFormat()
        {
            long retVal = _imageObj.GetTIDeviceCalibrationDateInWindowsFormat();
            GC.KeepAlive(this);
            return retVal;
        }

        internal int GetTIDeviceCalibrationRun()
        {
            int retVal = _imageObj.GetTIDeviceCalibrationRun();
            GC.KeepAlive(this);
            return retVal;
        }

        internal IR_LENS_TYPE GetPrimaryIRLensType()
        {
            IR_LENS_TYPE retVal = (IR_LENS_TYPE)_imageObj.GetIRLensType();
            GC.KeepAlive(this);
            return retVal;
        }

        internal string GetPrimaryIRLensDescription()
        {
            string retVal = _imageObj.GetIRLensDescription();
            GC.KeepAlive(this);
            return retVal;
        }

        internal string GetPrimaryIRLensSerialNumber()
        {
            string retVal = _imageObj.GetIRLensSerialNumber();
            GC.KeepAlive(this);
            return retVal;
        }
    }
}
