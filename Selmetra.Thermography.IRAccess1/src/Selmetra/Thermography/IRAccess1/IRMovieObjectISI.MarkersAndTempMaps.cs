/*
 * Implements the marker, annotation, coordinate-mapping, overlay and temperature-map parts of an
 * IR movie object by forwarding almost every request to the wrapped image object _imageObj.
 * User-defined markers are kept in five per-type lists (point, rectangle, ellipse, line, polygon),
 * which are kept in step with the image object when markers are deleted. Lazily created helpers
 * for annotations, sensor fields of view and meter data are cached in fields on first access.
 * Temperature and color maps come back from the image object as native memory blocks that are
 * rewrapped into disposable data blocks. Most members end with GC.KeepAlive(this), so the object
 * stays reachable until the forwarded call has returned.
 */
#nullable disable
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
	internal abstract partial class IRMovieObjectISI : PrivatePropertiesContainer, IRMovieObject, IRMovie, INotifyPropertyChanged, IPropertyChangeWatcher, EmissivityBGTempTransmission, MarkersCollection, CalibrationInfo, IRImageInfo
	{
		/// <summary>
		/// Treats the five marker lists as one flat sequence in the order point, rectangle,
		/// ellipse, line, polygon, and walks it with a running offset. For example, with 2 point
		/// markers and 3 rectangle markers, index 3 skips the point list (offset becomes 2) and
		/// returns _rectMarkers[1]. Throws IndexOutOfRangeException unless 0 &lt;= index &lt;
		/// GetUserDefinedMarkerCount().
		/// </summary>
		public virtual IRMarker GetUserDefinedMarkerByIndex(int pointMarkerIndex)
		{
			// The range check uses the reported total, so that total has to match the sum of the
			// five list counts for the walk below to find the marker.
			int markerCount = GetUserDefinedMarkerCount();
			byte indexInRange;
			if (pointMarkerIndex >= 0 && pointMarkerIndex < markerCount)
			{
				indexInRange = 1;
			}
			else
			{
				indexInRange = 0;
			}
			if (indexInRange == 0)
			{
				throw new IndexOutOfRangeException("markerIndex");
			}
			int markersBefore = 0;
			IR_MARKER_TYPE listType = IR_MARKER_TYPE.POINT_MARKER;
			// markersBefore holds how many markers the lists already passed contain, so pointMarkerIndex -
			// markersBefore is the position inside the current list.
			while (markersBefore <= pointMarkerIndex)
			{
				switch (listType)
				{
				case IR_MARKER_TYPE.POINT_MARKER:
					// If the last index covered by this list is still below the target, the list
					// is skipped and the walk moves on to the next type in the fixed order.
					if (markersBefore + _pointMarkers.Count - 1 < pointMarkerIndex)
					{
						markersBefore = _pointMarkers.Count + markersBefore;
						listType = IR_MARKER_TYPE.RECTANGLE_MARKER;
						continue;
					}
					int pointIndex = pointMarkerIndex - markersBefore;
					IRMarker2 pointMarker = (IRMarker2)_pointMarkers[pointIndex];
					GC.KeepAlive(this);
					return pointMarker;
				case IR_MARKER_TYPE.RECTANGLE_MARKER:
					if (markersBefore + _rectMarkers.Count - 1 < pointMarkerIndex)
					{
						markersBefore = _rectMarkers.Count + markersBefore;
						listType = IR_MARKER_TYPE.ELLIPSE_MARKER;
						continue;
					}
					int rectIndex = pointMarkerIndex - markersBefore;
					IRMarker2 rectMarker = (IRMarker2)_rectMarkers[rectIndex];
					GC.KeepAlive(this);
					return rectMarker;
				case IR_MARKER_TYPE.LINE_MARKER:
					if (markersBefore + _lineMarkers.Count - 1 < pointMarkerIndex)
					{
						markersBefore = _lineMarkers.Count + markersBefore;
						listType = IR_MARKER_TYPE.POLYGON_MARKER;
						continue;
					}
					int lineIndex = pointMarkerIndex - markersBefore;
					IRMarker2 lineMarker = (IRMarker2)_lineMarkers[lineIndex];
					GC.KeepAlive(this);
					return lineMarker;
				case IR_MARKER_TYPE.ELLIPSE_MARKER:
					if (markersBefore + _ellipseMarkers.Count - 1 < pointMarkerIndex)
					{
						markersBefore = _ellipseMarkers.Count + markersBefore;
						listType = IR_MARKER_TYPE.LINE_MARKER;
						continue;
					}
					int ellipseIndex = pointMarkerIndex - markersBefore;
					IRMarker2 ellipseMarker = (IRMarker2)_ellipseMarkers[ellipseIndex];
					GC.KeepAlive(this);
					return ellipseMarker;
				case IR_MARKER_TYPE.POLYGON_MARKER:
					// Polygons are the last list in the walk. If the index is past them, there is
					// no further list to try and null is returned.
					if (markersBefore + _polygonMarkers.Count - 1 >= pointMarkerIndex)
					{
						int polygonIndex = pointMarkerIndex - markersBefore;
						IRMarker2 polygonMarker = (IRMarker2)_polygonMarkers[polygonIndex];
						GC.KeepAlive(this);
						return polygonMarker;
					}
					GC.KeepAlive(this);
					return null;
				default:
					GC.KeepAlive(this);
					return null;
				}
			}
			GC.KeepAlive(this);
			return null;
		}

		public virtual IRMarker CreateMarker(IR_MARKER_TYPE userDefinedMarkerType, ref Rectangle markerLocation, string markerName, [MarshalAs(UnmanagedType.U1)] bool visible, [MarshalAs(UnmanagedType.U1)] bool sensorLocation)
		{
			// Every marker type is routed through CreatePointRectEllipseMarker, and the location
			// is passed on by value.
			return CreatePointRectEllipseMarker(userDefinedMarkerType, markerLocation, markerName, visible, sensorLocation);
		}

		/// <summary>
		/// Rejects null, already orphaned and standard markers. It then finds the marker in the
		/// list for its type and throws IRAccessLibException if it is not there. The marker is
		/// removed from the image object first, then from the local list, and only then marked
		/// orphan, so a failing native delete leaves both the list and the marker unchanged.
		/// </summary>
		public virtual void DeleteMarker(IRMarker marker)
		{
			if (marker == null)
			{
				throw new ArgumentNullException("marker");
			}
			if (marker.IsOrphan)
			{
				throw new ArgumentException("Marker has already been deleted");
			}
			if (marker.IsStandard)
			{
				throw new ArgumentException("Standard marker can't be deleted");
			}
			// The cast assumes every marker handed out by this object is an IRMarkerImpl.
			IRMarkerImpl iRMarkerImpl = (IRMarkerImpl)(object)marker;
			ArrayList markerList = null;
			switch (iRMarkerImpl.Type)
			{
			case IR_MARKER_TYPE.POINT_MARKER:
				markerList = _pointMarkers;
				break;
			case IR_MARKER_TYPE.RECTANGLE_MARKER:
				markerList = _rectMarkers;
				break;
			case IR_MARKER_TYPE.LINE_MARKER:
				markerList = _lineMarkers;
				break;
			case IR_MARKER_TYPE.ELLIPSE_MARKER:
				markerList = _ellipseMarkers;
				break;
			case IR_MARKER_TYPE.POLYGON_MARKER:
				markerList = _polygonMarkers;
				break;
			}
			int markerListIndex;
			if (markerList == null || (markerListIndex = markerList.IndexOf(iRMarkerImpl)) < 0)
			{
				throw new IRAccessLibException("Unable to find marker");
			}
			_imageObj.DeleteMarker(iRMarkerImpl.GetMarkerSetup());
			markerList.RemoveAt(markerListIndex);
			iRMarkerImpl.MakeOrphan();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Clears all markers of one type and returns how many local markers were removed. Each one
		/// is orphaned before the list is emptied, so outside references to them see IsOrphan
		/// afterwards. Any value outside the five marker types throws ArgumentException.
		/// </summary>
		public virtual int DeleteSpecifiedMarkers(IR_MARKER_TYPE typeOfMarkersToDelete)
		{
			ArrayList markerList;
			SegmentType segmentType;
			switch (typeOfMarkersToDelete)
			{
			case IR_MARKER_TYPE.POINT_MARKER:
				markerList = _pointMarkers;
				segmentType = SegmentType.PointMarkers;
				break;
			case IR_MARKER_TYPE.RECTANGLE_MARKER:
				markerList = _rectMarkers;
				segmentType = SegmentType.RectangleMarkers;
				break;
			case IR_MARKER_TYPE.LINE_MARKER:
				markerList = _lineMarkers;
				segmentType = SegmentType.LineMarkers;
				break;
			case IR_MARKER_TYPE.ELLIPSE_MARKER:
				markerList = _ellipseMarkers;
				segmentType = SegmentType.EllipseMarkers;
				break;
			case IR_MARKER_TYPE.POLYGON_MARKER:
				markerList = _polygonMarkers;
				segmentType = SegmentType.PolygonMarkers;
				break;
			default:
				throw new ArgumentException("typeOfMarkersToDelete");
			}
			int count = markerList.Count;
			IRMarkerImpl iRMarkerImpl;
			for (int i = 0; i < count; i++)
			{
				iRMarkerImpl = (IRMarkerImpl)markerList[i];
				iRMarkerImpl.MakeOrphan();
			}
			if (count > 0)
			{
				markerList.RemoveRange(0, count);
			}
			// The image object's delete for the matching segment runs even when the local list was
			// already empty (count 0).
			_imageObj.DeleteAllMarkers((int)segmentType);
			GC.KeepAlive(this);
			return count;
		}

		public virtual bool IsPIPModeSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = _imageObj.IsPIPModeSupported();
				GC.KeepAlive(this);
				return result;
			}
		}

		public virtual bool IsPIPModeRequired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = _imageObj.IsPIPModeRequired();
				GC.KeepAlive(this);
				return result;
			}
		}

		public virtual bool IsFSModeRequired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = _imageObj.IsFSModeRequired();
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// True only when the annotations block has at least one selected annotation. Reading it
		/// builds the annotations block if that has not happened yet.
		/// </summary>
		public virtual bool IsAnnotated
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				object firstSelectedAnnotation = Annotations.GetFirstSelectedAnnotation();
				byte hasSelectedAnnotation;
				if (null == firstSelectedAnnotation)
				{
					hasSelectedAnnotation = 0;
				}
				else
				{
					hasSelectedAnnotation = 1;
				}
				bool result = hasSelectedAnnotation != 0;
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Built once and cached in _annotationsBlock. The XML comes from the private property
		/// stored under _aGuid. When that property is null or empty, the empty-annotations XML is
		/// used, so the getter never builds the block from an empty string.
		/// </summary>
		public virtual IRAnnotationsBlock Annotations
		{
			get
			{
				IRAnnotationsBlockObject annotationsBlock = _annotationsBlock;
				if (annotationsBlock != null)
				{
					return annotationsBlock;
				}
				string value = GetPrivatePropertyInternal(_aGuid, true);
				if (string.IsNullOrEmpty(value))
				{
					value = IRAnnotationsBlockObject.EMPTY_ANNOTATIONS_BLOCK_XML;
				}
				GC.KeepAlive(this);
				IRAnnotationsBlockObject iRAnnotationsBlockObject = (_annotationsBlock = new IRAnnotationsBlockObject(this, IR_OBJECT_TYPE.IR_IMAGE, value));
				return (IRAnnotationsBlock)(object)iRAnnotationsBlockObject;
			}
		}

		public virtual string Comments
		{
			get
			{
				string result = _imageObj.GetComments();
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				_imageObj.SetComments(value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Lazily wraps the image object's IR sensor FOV control in a SensorFOVProxy and caches it,
		/// so later reads return the same proxy.
		/// </summary>
		public virtual ISensorFOV IRSensorFOV
		{
			get
			{
				ISensorFOV sensorFOV = _irSensorFOV;
				if (sensorFOV != null)
				{
					return sensorFOV;
				}
				IRMovieObjectBase imageObj = _imageObj;
				_irSensorFOV = new SensorFOVProxy(imageObj.GetIRSensorFOVControl());
				GC.KeepAlive(this);
				return _irSensorFOV;
			}
		}

		/// <summary>
		/// When the image object has no visible-light FOV control, nothing is cached and the (still
		/// null) field is returned. The lookup is then retried on the next read.
		/// </summary>
		public virtual ISensorFOV VLSensorFOV
		{
			get
			{
				ISensorFOV sensorFOV = _vlSensorFOV;
				if (sensorFOV != null)
				{
					return sensorFOV;
				}
				SensorFOV vLSensorFOVControl = _imageObj.GetVLSensorFOVControl();
				if (vLSensorFOVControl == null)
				{
					GC.KeepAlive(this);
					return (ISensorFOV)(object)_vlSensorFOV;
				}
				SensorFOVProxy result = new SensorFOVProxy(vLSensorFOVControl);
				_vlSensorFOV = result;
				return (ISensorFOV)(object)result;
			}
		}

		public virtual IR_CAMERA_FAMILY IRCameraFamily
		{
			get
			{
				IR_CAMERA_FAMILY result = _imageObj.GetIRCameraFamily();
				GC.KeepAlive(this);
				return result;
			}
		}

		public virtual bool IsSupportedIRCameraBehaviorMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return false;
			}
		}

		public virtual float FractionalZoom
		{
			get
			{
				float currentFractionalZoom = _imageObj.GetCurrentFractionalZoom();
				GC.KeepAlive(this);
				return currentFractionalZoom;
			}
			// The zoom change is wrapped in change accumulation. On an exception, accumulation is
			// ended with false and the exception is rethrown. On success it is ended with true, so
			// watchers are notified only after the zoom has actually changed.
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
		/// Size of the sensor pixel rectangle requested with PIP scaling
		/// (GetSensorPixelsRect(true)). GetOverlays uses it as the overlay size in PIP mode.
		/// </summary>
		public virtual Size GetPIPAreaSize()
		{
			Size result = default(Size);
			Rectangle sensorPixelsRect = _imageObj.GetSensorPixelsRect(true);
			result = new Size(sensorPixelsRect.Width, sensorPixelsRect.Height);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Hands the whole array and its length to the image object and returns its ulong result
		/// unchanged. A null array throws ArgumentNullException before any native call. The other
		/// three array mappers below follow the same pattern.
		/// </summary>
		public virtual ulong MapIRBitmapPoints2IRSensorPoints(ref Point[] pointsOnIRBitmap, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			Point[] points = pointsOnIRBitmap;
			if (points == null)
			{
				throw new ArgumentNullException("pointsOnIRBitmap");
			}
			ulong result = _imageObj.MapIRImageBitmapPointsIntoIRSensorPoints(points, points.Length, floatZoom, pipMode);
			GC.KeepAlive(this);
			return result;
		}

		public virtual ulong MapIRSensorPoints2IRBitmapPoints(ref Point[] pointsOnIRSensor, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			Point[] points = pointsOnIRSensor;
			if (points == null)
			{
				throw new ArgumentNullException("pointsOnIRSensor");
			}
			ulong result = _imageObj.MapIRSensorPointsIntoIRImageBitmapPoints(points, points.Length, floatZoom, pipMode);
			GC.KeepAlive(this);
			return result;
		}

		public virtual ulong MapIRBitmapRects2IRSensorRects(ref Rectangle[] rectsOnIRBitmap, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			Rectangle[] rects = rectsOnIRBitmap;
			if (rects == null)
			{
				throw new ArgumentNullException("rectsOnIRBitmap");
			}
			ulong result = _imageObj.MapIRImageBitmapRectsIntoIRSensorRects(rects, rects.Length, floatZoom, pipMode);
			GC.KeepAlive(this);
			return result;
		}

		public virtual ulong MapIRSensorRects2IRBitmapRects(ref Rectangle[] rectsOnIRSensor, float floatZoom, [MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			Rectangle[] rects = rectsOnIRSensor;
			if (rects == null)
			{
				throw new ArgumentNullException("rectsOnIRSensor");
			}
			ulong result = _imageObj.MapIRSensorRectsIntoIRImageBitmapRects(rects, rects.Length, floatZoom, pipMode);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// The result is built in a local default Point and then copied out, so ptOnIRSensor is
		/// overwritten whether the mapping reports success or not.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool MapIRBitmapPoint2IRSensorPoint(ref Point ptOnIRBitmap, ref Point ptOnIRSensor)
		{
			Point sensorPoint = default(Point);
			bool result = _imageObj.MapIRImageBitmapPointIntoIRSensorPoint(ref ptOnIRBitmap, ref sensorPoint);
			ptOnIRSensor = sensorPoint;
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Same as the bitmap-to-sensor mapping: ptOnIRBitmap is always overwritten with whatever
		/// the image object produced, even when it returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool MapIRSensorPoint2IRBitmapPoint(ref Point ptOnIRSensor, ref Point ptOnIRBitmap)
		{
			Point bitmapPoint = default(Point);
			bool result = _imageObj.MapIRSensorPointIntoIRImageBitmapPoint(ref ptOnIRSensor, ref bitmapPoint);
			ptOnIRBitmap = bitmapPoint;
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Returns string.Empty when the property set is missing or the key is not found.
		/// </summary>
		public virtual string GetPrivatePropertyValue(Guid propertySetGuid, string keyName)
		{
			string privatePropertyInternal = GetPrivatePropertyInternal(propertySetGuid, true);
			string propertyValue = string.Empty;
			if (null != privatePropertyInternal)
			{
				// The stored value is parsed as a flat object text: the first character is
				// dropped, and the rest is split on ',' into entries and on ':' into key and
				// value. For example, {"a":"1","b":"2"} gives "a" -> 1 and "b" -> 2, where the
				// closing brace of the last value is trimmed away at the key match below. A comma
				// or colon inside a value splits it.
				string[] entries = privatePropertyInternal.Substring(1, privatePropertyInternal.Length - 1).Split(new char[1] { ',' });
				for (int i = 0; i < entries.Length; i++)
				{
					string[] keyAndValue = entries[i].Split(new char[1] { ':' });
					if (null != keyAndValue && keyAndValue.Length != 0)
					{
						char[] quoteChars = new char[1] { '"' };
						string key = keyAndValue[0].Trim(quoteChars);
						// Keys are compared with an ordinal-free CompareTo, and the first matching
						// key wins.
						if (0 == keyName.CompareTo(key))
						{
							char[] braceChars = new char[1] { '}' };
							char[] valueQuoteChars = new char[1] { '"' };
							propertyValue = keyAndValue[1].Trim(valueQuoteChars).Trim(braceChars).Trim(quoteChars);
							break;
						}
					}
				}
			}
			GC.KeepAlive(this);
			return propertyValue;
		}

		/// <summary>
		/// Passing NaN as the angle means "use the current rotation angle".
		/// </summary>
		public virtual Bitmap GetThumbnail(float rotationAngle)
		{
			if (float.IsNaN(rotationAngle))
			{
				rotationAngle = GetCurrentRotationAngle();
			}
			Bitmap result = _imageObj.GetThumbnail(rotationAngle);
			GC.KeepAlive(this);
			return result;
		}

		public virtual byte[] GetMovieBlob(ref Size nativeMovieDimensions)
		{
			byte[] result = _imageObj.GetMovieBlob(ref nativeMovieDimensions);
			GC.KeepAlive(this);
			return result;
		}

		public virtual string GetMovieFileName()
		{
			return null;
		}

		public virtual FILE_TYPE GetFileType()
		{
			IRMovieObjectBase imageObj = _imageObj;
			if (null != imageObj)
			{
				FILE_TYPE result = imageObj.GetFileType();
				GC.KeepAlive(this);
				return result;
			}
			if (null != imageObj.GetFrameMap())
			{
				GC.KeepAlive(this);
				return FILE_TYPE.FILE_TYPE_IF_FORWARD;
			}
			return FILE_TYPE.FILE_TYPE_IF_NORMAL;
		}

		/// <summary>
		/// The frameArray must have room for at least two entries. Slot 0 gets the IR frame and
		/// slot 1 the marker overlay. frameChoice bit 1 requests the IR bitmap and bit 2 requests
		/// the overlay. A slot whose bit is clear is left as it was. A negative frameIndex nulls
		/// both slots and returns false. Otherwise the method returns true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetOverlays(int frameIndex, OverlayFrameChoice frameChoice, Rectangle displayRect, ref IImageFrame[] frameArray, TemperatureUnit units)
		{
			if (frameIndex < 0)
			{
				frameArray[0] = null;
				frameArray[1] = null;
				return false;
			}
			IRMovieObjectBase imageObj = _imageObj;
			if (null != imageObj)
			{
				Size size = default(Size);
				Point origin = default(Point);
				origin = new Point(0, 0);
				// Both frames are created at this fixed size with origin (0,0), including in PIP
				// mode where the overlay bitmap itself is drawn at the PIP area size.
				size = new Size(480, 640);
				Bitmap irBitmap = null;
				uint irFrameBit = (uint)((int)frameChoice & 1);
				if (0u != irFrameBit)
				{
					irBitmap = imageObj.GetIRBitmapForFusion(frameIndex, false, size.Width, size.Height, BlendingLevel, PIPMode, PixelFormat.Format32bppArgb, InterpolationMode.Default, InterpolationMode.Default, 0f);
					if (irBitmap == null)
					{
						// A missing fusion bitmap is treated as an error rather than as an empty
						// slot.
						throw new ApplicationException("");
					}
				}
				Bitmap bitmap = null;
				uint overlayFrameBit = (uint)((int)frameChoice & 2);
				if (0u != overlayFrameBit)
				{
					string frameKey = frameIndex.ToString();
					IRMovieObjectBase imageObj2 = _imageObj;
					int timeOffsetMs = 0;
					if (null != imageObj2)
					{
						timeOffsetMs = imageObj2.GetMovieTimeOffsetInMilliseconds(frameIndex);
					}
					// The overlay key combines the frame index and that frame's time offset. For
					// example, frame 5 at 200 ms gives "5:200", so two frames with the same index
					// but different offsets get different keys.
					frameKey = frameKey + ":" + timeOffsetMs.ToString();
					if (PIPMode)
					{
						Size pIPAreaSize = GetPIPAreaSize();
						bitmap = GetMarkerOverlay(frameKey, frameIndex, pIPAreaSize, displayRect, units);
					}
					else
					{
						bitmap = GetMarkerOverlay(frameKey, frameIndex, size, displayRect, units);
					}
				}
				if (0u != irFrameBit)
				{
					frameArray[0] = new ImageFrame(irBitmap, origin, size);
				}
				if (0u != overlayFrameBit)
				{
					frameArray[1] = new ImageFrame(bitmap, origin, size);
				}
			}
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Allocates a fresh two-slot array and fills it through the ref overload. Returns null for
		/// a negative frame index instead of an array of nulls.
		/// </summary>
		public virtual IImageFrame[] GetOverlays(int frameIndex, OverlayFrameChoice frameChoice, Rectangle displayRect, TemperatureUnit units)
		{
			if (frameIndex < 0)
			{
				return null;
			}
			IImageFrame[] overlays = new IImageFrame[2];
			GetOverlays(frameIndex, frameChoice, displayRect, ref overlays, units);
			return overlays;
		}

		public virtual FrameMapEntry[] GetFrameMap()
		{
			IRMovieObjectBase imageObj = _imageObj;
			if (null != imageObj)
			{
				FrameMapEntry[] result = imageObj.GetFrameMap();
				GC.KeepAlive(this);
				return result;
			}
			GC.KeepAlive(this);
			return null;
		}

		public virtual int GetFramesPerSecond()
		{
			return 0;
		}

		/// <summary>
		/// Created on first read from the image object's meter data and cached. While the image
		/// object has none, it stays null and the lookup is repeated on each read.
		/// </summary>
		public virtual ISelmetraWirelessMeterData MeterData
		{
			get
			{
				if (null == _meterData)
				{
					IRMovieObjectBase imageObj = _imageObj;
					if (null != imageObj)
					{
						IFWCSData meterData = imageObj.MeterData;
						if (null != meterData)
						{
							_meterData = new MeterReadingHelper(meterData);
						}
					}
				}
				return _meterData;
			}
		}

		public virtual IMAGE_SHARPENING_MODE ImageSharpeningMode
		{
			get
			{
				return IMAGE_SHARPENING_MODE.IMAGE_SHARPENING_OFF;
			}
			set
			{
			}
		}

		public virtual bool IsImageSharpeningModeSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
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
		/// Uses the image object's current emissivity and background temperature and forwards to
		/// the Ex overload.
		/// </summary>
		public virtual IDisposableDataBlock GetTempMapOfIRSensor2(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
		{
			IRMovieObjectBase imageObj = _imageObj;
			double bgTempC = imageObj.GetBackgroundTempC();
			double emissivity = imageObj.GetEmissivity();
			IDisposableDataBlock result = GetTempMapOfIRSensor2Ex(frameIndex, tempsInDoubles, rectOnSensor, emissivity, bgTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Overloads without a frameIndex always read frame 0.
		/// </summary>
		public virtual IDisposableDataBlock GetTempMapOfIRSensor2([MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
		{
			return GetTempMapOfIRSensor2(0, tempsInDoubles, rectOnSensor, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
		}

		/// <summary>
		/// Forwards to the "3Ex" variant with getPIPScaledData false, so the data is at unscaled
		/// sensor resolution.
		/// </summary>
		public virtual IDisposableDataBlock GetTempMapOfIRSensor2Ex(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
		{
			return GetTempMapOfIRSensor3Ex(frameIndex, tempsInDoubles, getPIPScaledData: false, rectOnSensor, emissivity, bgTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
		}

		public virtual IDisposableDataBlock GetTempMapOfIRSensor2Ex([MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
		{
			return GetTempMapOfIRSensor2Ex(0, tempsInDoubles, rectOnSensor, emissivity, bgTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
		}

		/// <summary>
		/// The out statistics are zeroed first and then filled by the image object through ref. The
		/// native call receives the sensor pixel rectangle from GetSensorPixelsRect and the image
		/// object's transmission correction coefficient.
		/// </summary>
		public virtual IDisposableDataBlock GetTempMapOfIRSensor3Ex(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
		{
			MemoryBlockHandle ownedMapHandle = null;
			int err = 0;
			IRMovieObjectBase imageObj = _imageObj;
			Rectangle sensorPixelsRect = imageObj.GetSensorPixelsRect(getPIPScaledData);
			average = 0.0;
			stdDev = 0.0;
			minTempArrayIndex = 0;
			maxTempArrayIndex = 0;
			MemoryBlockHandle mapHandle = new MemoryBlockHandle(imageObj.GetTemperatureMapOfIRSensor(frameIndex, tempsInDoubles, getPIPScaledData, ref sensorPixelsRect, (float)emissivity, (float)bgTempC, imageObj.GetTransmissionCorrectionCoefficient(), desiredTempUnits, ref average, ref stdDev, ref minTempArrayIndex, ref maxTempArrayIndex));
			IDisposableDataBlock result;
			try
			{
				ownedMapHandle = mapHandle;
				int elementSizeBytes;
				// Element size is 4 bytes for float temperatures and 8 bytes for doubles. It is
				// passed as the block's per-pixel format.
				if (!tempsInDoubles)
				{
					elementSizeBytes = 4;
				}
				else
				{
					elementSizeBytes = 8;
				}
				// The data block gets its own handle built from the first one. The first handle is
				// disposed in finally whether DisposableDataBlockImpl.New succeeds or throws.
				MemoryBlockHandle blockHandle = new MemoryBlockHandle(ownedMapHandle);
				ushort pixelFormat = (ushort)elementSizeBytes;
				result = DisposableDataBlockImpl.New(blockHandle, pixelFormat, sensorPixelsRect, ref err);
			}
			finally
			{
				((IDisposable)ownedMapHandle).Dispose();
			}
			GC.KeepAlive(this);
			return result;
		}

		public virtual IDisposableDataBlock GetTempMapOfIRSensor3Ex([MarshalAs(UnmanagedType.U1)] bool tempsInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
		{
			return GetTempMapOfIRSensor3Ex(0, tempsInDoubles, getPIPScaledData, rectOnSensor, emissivity, bgTempC, desiredTempUnits, out average, out stdDev, out minTempArrayIndex, out maxTempArrayIndex);
		}

		/// <summary>
		/// Same handle pattern as the temperature map, with a fixed 4-byte element size and no
		/// statistics outputs.
		/// </summary>
		public virtual IDisposableDataBlock GetColorMapOfIRSensor3Ex(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, Rectangle rectOnSensor, double emissivity, double bgTempC)
		{
			MemoryBlockHandle ownedMapHandle = null;
			int err = 0;
			IRMovieObjectBase imageObj = _imageObj;
			Rectangle sensorPixelsRect = imageObj.GetSensorPixelsRect(getPIPScaledData);
			MemoryBlockHandle mapHandle = new MemoryBlockHandle(_imageObj.GetColorMapOfIRSensor(frameIndex, getPIPScaledData, ref sensorPixelsRect, (float)emissivity, (float)bgTempC, imageObj.GetTransmissionCorrectionCoefficient()));
			IDisposableDataBlock result;
			try
			{
				ownedMapHandle = mapHandle;
				MemoryBlockHandle blockHandle = new MemoryBlockHandle(ownedMapHandle);
				result = DisposableDataBlockImpl.New(blockHandle, 4, sensorPixelsRect, ref err);
			}
			finally
			{
				((IDisposable)ownedMapHandle).Dispose();
			}
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Returns a data block built over a zero-length memory block, with element size 0 and an
		/// empty rectangle. elementCount is set to 0 and the other arguments do not affect the
		/// result.
		/// </summary>
		public virtual IDisposableDataBlock GetTempCorrelationMapOfIRSensor(int frameIndex, double emissivity, double backgroundTempCelsius, double transmissivity, out int elementCount)
		{
			MemoryBlockHandle ownedMapHandle = null;
			elementCount = 0;
			Rectangle rectOnSensor = default(Rectangle);
			int elemByteCount = 0;
			MemoryBlockHandle mapHandle = new MemoryBlockHandle();
			IDisposableDataBlock result;
			try
			{
				ownedMapHandle = mapHandle;
				// The fresh handle is reset to the zero-length block before being copied into the
				// data block's own handle. The original handle is then disposed in finally.
				ownedMapHandle.reset(MemoryBlock.New(0u));
				MemoryBlockHandle blockHandle = new MemoryBlockHandle(ownedMapHandle);
				result = DisposableDataBlockImpl.New(blockHandle, 0, rectOnSensor, ref elemByteCount);
			}
			finally
			{
				((IDisposable)ownedMapHandle).Dispose();
			}
			GC.KeepAlive(this);
			return result;
		}
	}
}
