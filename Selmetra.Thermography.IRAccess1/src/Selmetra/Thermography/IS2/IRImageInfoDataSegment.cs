using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
	/// <summary>
	/// Summary description for IRImageInfoDataSegment.
	/// </summary>
	internal partial class IRImageInfoDataSegment : DataSegment, IIRImageInfo
	{
		private const int NO_ERROR = 0;
		private const int ERROR_NOT_ENOUGH_MEMORY = 8;
		private const int ERROR_INVALID_DATA = 13;
		private const int ERROR_INVALID_PARAMETER = 87;
		private const int ERROR_MISSING_ANNOTATION = 5023;
		private const float ABSOLUTE_ZERO_C = -273.15f;

		protected bool m_showAnnotations;
		protected byte  m_centerPointWidth;
		protected float m_emissivity;
		protected float m_backgroundTemperature;
		protected float m_shutterTemperature;
		protected float m_deltaTE;
		protected Int64 m_dateStamp;
		protected bool m_displayFilename;
		protected byte  m_zoomFactor;
		protected TemperatureUnit m_displayTemperatureUnits;
		protected Int16 m_deltaTReferenceIndex;
		protected bool m_deltaTActive;
		protected readonly MarkerSegmentHandle m_centerPoint;
		protected readonly MarkerSegmentHandle m_hotPoint;
		protected readonly MarkerSegmentHandle m_coldPoint;
		protected readonly MarkerSegmentHandle m_centerBox;
		protected readonly PaletteScaleHandle m_palScale;
		protected readonly IsoScaleHandle m_isoScale;
		protected readonly MarkerArrayHandle m_pointMarkers;
		protected readonly MarkerArrayHandle m_rectMarkers;
		protected readonly MarkerArrayHandle m_lineMarkers;
		protected readonly MarkerArrayHandle m_ellipseMarkers;
		protected readonly MarkerArrayHandle m_polygonMarkers;

		/// <summary>
		/// Picks the byte and float ordering used for every write in this segment. TI OMAP devices
		/// always get the big-endian serializer; every other family uses the loader's serializer.
		/// </summary>
		protected override DataSerializer GetImageTypeSpecificSerializer()
		{
			TI_FAMILY tiDeviceFamily = m_loader.GetDetectedTIDeviceFamily();
			// Keeps this object reachable until the loader call has returned, so a finalizer
			// cannot release the handles while they are still in use. The same reason applies to
			// every later GC.KeepAlive(this).
			GC.KeepAlive(this);
			if (tiDeviceFamily != TI_FAMILY.TI_FAMILY_OMAP)
				return m_loader.GetDataSerializer();
			//-- for the OMAP the floating point and byte ordering is that of a big endian machine.
			return DataSerializer.bigEndianDataSerializer;
		}

		/// <summary>
		/// Returns the byte count GetSerializedSegmentData needs, or 0 if any of the six standard
		/// segments is missing. Each annotation adds its own size plus 4 bytes. Example: six
		/// standard segments of 20 bytes each give 6 * 24 = 144, plus 41 for the header and 3 for
		/// deltaT, which is 188.
		/// </summary>
		public override int GetSegmentSize(int fileOffset)
		{
			//-- if we aren't initialized then don't return a size
			if (!this.IsInitialized())
			{
				return 0;
			}

			//-- get the size of the standard markers.
			int memSize = m_centerPoint.get().GetSegmentSize(-1) + 4;
			// This adds the segments in a different order than the serializer writes them. Only
			// the sum matters here, so the order has no effect on the result.
			memSize = m_hotPoint.get().GetSegmentSize(-1) + memSize + 4;
			memSize = m_coldPoint.get().GetSegmentSize(-1) + memSize + 4;
			memSize = m_centerBox.get().GetSegmentSize(-1) + memSize + 4;
			memSize = m_palScale.get().GetSegmentSize(-1) + memSize + 4;
			memSize = m_isoScale.get().GetSegmentSize(-1) + memSize + 4;

			//-- get the size of the point markers.
			SegmentList ma = m_pointMarkers.get();
			if (ma != null)
			{
				int mcount = ma.GetLength();
				if (mcount > 0)
				{
					for (int i = 0; i < mcount; i++)
					{
						int err = 0;
						IRMarkerSegment ms = ma.GetAt(i, ref err);
						int ss = ms.GetSegmentSize(-1);
						// A user marker only counts if its size is from 1 to 65535. A size of 0
						// adds nothing, which matches the serializer skipping segments that write
						// 0 bytes.
						if ((ss > 0) && (ss <= 65535))
						{
							memSize = ss + memSize + 4;
						}
					}
				}
			}
			
			//-- get the size of the rect markers.
			ma =  m_rectMarkers.get();
			if (ma != null)
			{
				int mcount = ma.GetLength();
				if (mcount > 0)
				{
					for (int i = 0; i < mcount; i++)
					{
						int err = 0;
						IRMarkerSegment ms = ma.GetAt(i, ref err);
						int ss = ms.GetSegmentSize(-1);
						if ((ss > 0) && (ss <= 65535))
						{
							memSize = ss + memSize + 4;
						}
					}
				}
			}

			//-- get the size of the line markers.
			ma = m_lineMarkers.get();
			if (ma != null)
			{
				int mcount = ma.GetLength();
				if (mcount > 0)
				{
					for (int i = 0; i < mcount; i++)
					{
						int err = 0;
						IRMarkerSegment ms = ma.GetAt(i, ref err);
						int ss = ms.GetSegmentSize(-1);
						if ((ss > 0) && (ss <= 65535))
						{
							memSize = ss + memSize + 4;
						}
					}
				}
			}
			
			//-- get the size of the ellipse markers.
			ma = m_ellipseMarkers.get();
			if (ma != null)
			{
				int mcount = ma.GetLength();
				if (mcount > 0)
				{
					for (int i = 0; i < mcount; i++)
					{
						int err = 0;
						IRMarkerSegment ms = ma.GetAt(i, ref err);
						int ss = ms.GetSegmentSize(-1);
						if ((ss > 0) && (ss <= 65535))
						{
							memSize = ss + memSize + 4;
						}
					}
				}
			}
			
			//-- get the size of the polygon markers.
			ma = m_polygonMarkers.get();
			if (ma != null)
			{
				int mcount = ma.GetLength();
				if (mcount > 0)
				{
					for (int i = 0; i < mcount; i++)
					{
						int err = 0;
						IRMarkerSegment ms = ma.GetAt(i, ref err);
						int ss = ms.GetSegmentSize(-1);
						if ((ss > 0) && (ss <= 65535))
						{
							memSize = ss + memSize + 4;
						}
					}
				}
			}
			
			//-- add the size of the image information.
			memSize = IRImageInfoDataSegment.GetMinSegmentSize() + memSize + 3; // 3 bytes for the deltaT settings
			//-- we do this final check as a sanity check
			bool sizeIsLegal = (memSize > 0);
			// A non-positive total can only come from int overflow of the running sum. In that
			// case 0 is returned, the same as for an uninitialized segment.
			if (sizeIsLegal == true)
			{
				GC.KeepAlive(this);
				return memSize;
			}
			//-- if our computed size turns out illegal we will return the empty size.
			GC.KeepAlive(this);
			return 0;
		}
  
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsInitialized()
		{
			return HasStdIRMarkers();
		}

		public override SegmentType GetSegmentType()
		{
			return SegmentType.ST_IRIMAGE_INFO;
		}

		public override IIRRelatedData GetDataInterface()
		{
			//-- return ourselves as the data holder.
			return this;
		}

		/// <summary>
		/// Serializes this segment into a newly allocated block and returns it, or returns null
		/// with err set. The layout is a 41-byte fixed header, then each annotation segment back to
		/// back, then 3 bytes of deltaT settings. The standard six go first, then point, rect,
		/// line, ellipse and polygon markers, in that order.
		/// </summary>
		public override unsafe MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
		{
			//-- allocate the buffer that the segment is serialized into.
			int hasFlag = 0;
			// The handle frees the block on every early return below. Only mp.release() at the end
			// passes ownership to the caller.
			using (MemoryBlockHandle mp = new MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
			{
				// err is set by the allocation, so it must be checked before the pointer is used.
				if (err != NO_ERROR)
				{
					GC.KeepAlive(this);
					return null;
				}
			
				//-- write out the image information.
				byte* dstBufOrig = (byte*)mp.get().GetMemoryPtrDirect();
				int totalSpace = (int)mp.get().GetNumAllocatedBytes();
				DataSerializer serializer = GetImageTypeSpecificSerializer();
				// Fixed header, 41 bytes in all (see GetMinSegmentSize): four floats at 0-15, a
				// 64-bit stamp at 16, two U16 at 24 and 26, three bytes at 28-30, three U16 at 31,
				// 33 and 35, and a U32 at 37.
				serializer.FloatToBuffer(dstBufOrig, 0, m_backgroundTemperature);
				serializer.FloatToBuffer(dstBufOrig, 4, m_emissivity);
				serializer.FloatToBuffer(dstBufOrig, 8, m_shutterTemperature);
				serializer.FloatToBuffer(dstBufOrig, 12, m_deltaTE);
				serializer.S64ToBuffer(dstBufOrig, 16, m_dateStamp);
				// Always written as the constant 1, whatever the real number of markers.
				serializer.U16ToBuffer(dstBufOrig, 24, 1); // Old count of annotations.
				serializer.U16ToBuffer(dstBufOrig, 26, 0); // RESERVED
				dstBufOrig[28] = (byte)((m_displayFilename == true)? 1 : 0);
				dstBufOrig[29] = m_zoomFactor;
				dstBufOrig[30] = (byte)((m_showAnnotations == true)? 1 : 0);
				// Also written as the constant 1. The real count goes at offset 35.
				serializer.U16ToBuffer(dstBufOrig, 31, 1); // Secondary count of annotations.
				ushort tmpDtu = (ushort)m_displayTemperatureUnits;
				serializer.U16ToBuffer(dstBufOrig, 33, tmpDtu);

				int segSize;

				//-- write out the annotations, keeping a running total.
				int numAnnotations = GetNumAnnotations();

				// The count is 0 when the standard markers are missing, so serialization fails
				// rather than writing a header without them. Above 65535 the count would not fit
				// in the U16 at offset 35.
				if ((numAnnotations <= 0) || (numAnnotations > 65535))
				{
					err = ERROR_INVALID_DATA;
					GC.KeepAlive(this);
					return null;
				}

				// Running total of the hasFlag values returned per annotation. It is written as a
				// U32 at offset 37.
				int totalSizeUsed = 0;

				//-- write the annotation count.
				serializer.U16ToBuffer(dstBufOrig, 35, (ushort)numAnnotations);

				// Annotations start right after the 41-byte header.
				int dstOffset = GetMinSegmentSize();

				//--
				//-- serialize the standard markers in the following order.
				//--
				//-- 1) The palette scale.
				//-- 2) The isotherm scale.
				//-- 3) The hard coded center point.
				//-- 4) The hard coded center box.
				//-- 5) The hard coded hot point.
				//-- 6) The hard coded cold point.
				//--
				//-- other code in this class depends on this ordering. The standard markers must be 1st.
				//--

				for (int i = 0; i < 6; i++)
				{
					DataSegment ds = null;
					switch (i)
					{
						case (0): { ds = m_palScale.get(); break; }
						case (1): { ds = m_isoScale.get(); break; }
						case (2): { ds = m_centerPoint.get(); break; }
						case (3): { ds = m_centerBox.get(); break; }
						case (4): { ds = m_hotPoint.get(); break; }
						case (5): { ds = m_coldPoint.get(); break; }
						default: 
						{
							err = ERROR_INVALID_DATA;
							GC.KeepAlive(this);
							return null;
						}
					}

					DataSerializer tsd = GetImageTypeSpecificSerializer();
					segSize = SerializeAnnotationSegmentIntoBuffer(ds, tsd, dstBufOrig + dstOffset, totalSpace - dstOffset, ref hasFlag, ref err);
					// A standard segment must write at least one byte. Unlike user markers, a size
					// of 0 is a failure here.
					if (segSize <= 0)
					{
						err = ERROR_INVALID_DATA;
						GC.KeepAlive(this);
						return null;
					}
					totalSizeUsed += hasFlag;
					// The run stops unless the flag total is positive after each annotation, so
					// every annotation written must report a positive hasFlag.
					if (totalSizeUsed <= 0)
					{
						err = ERROR_NOT_ENOUGH_MEMORY;
						GC.KeepAlive(this);
						return null;
					}
					dstOffset += segSize;
					// After each segment the write position must stay within the allocated block.
					// If it does not, the call fails before anything is written past the end.
					if ((dstOffset <= 0) || (dstOffset > totalSpace))
					{
						err = ERROR_NOT_ENOUGH_MEMORY;
						GC.KeepAlive(this);
						return null;
					}
				} //-- for

				// User markers follow the standard six. Each list is written in its stored index
				// order.
				int numMarkers = GetPointMarkersCount();
				if (numMarkers > 0)
				{
					for (int i = 0; i < numMarkers; i++)
					{
						DataSegment ds = m_pointMarkers.get().GetAt(i, ref err);
						if (err != NO_ERROR)
						{
							GC.KeepAlive(this);
							return null;
						}
						DataSerializer tsd = GetImageTypeSpecificSerializer();
						segSize = SerializeAnnotationSegmentIntoBuffer(ds, tsd, dstBufOrig + dstOffset, totalSpace - dstOffset, ref hasFlag, ref err);
						// A negative size fails with the err set by the callee. A size of 0 skips
						// the marker without touching the offset or the flag total.
						if (segSize < 0)
						{
							GC.KeepAlive(this);
							return null;
						}
						else if (segSize == 0)
						{
							continue;
						}
						totalSizeUsed += hasFlag;
						if (totalSizeUsed <= 0)
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
						dstOffset += segSize;
						if ((dstOffset <= 0) || (dstOffset > totalSpace))
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
					}
				}

				numMarkers = GetRectMarkersCount();
				if (numMarkers > 0)
				{
					for (int i = 0; i < numMarkers; i++)
					{
						DataSegment ds = m_rectMarkers.get().GetAt(i, ref err);
						if (err != NO_ERROR)
						{
							GC.KeepAlive(this);
							return null;
						}
						DataSerializer tsd = GetImageTypeSpecificSerializer();
						segSize = SerializeAnnotationSegmentIntoBuffer(ds, tsd, dstBufOrig + dstOffset, totalSpace - dstOffset, ref hasFlag, ref err);
						if (segSize < 0)
						{
							GC.KeepAlive(this);
							return null;
						}
						else if (segSize == 0)
						{
							continue;
						}
						totalSizeUsed += hasFlag;
						if (totalSizeUsed <= 0)
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
						dstOffset += segSize;
						if ((dstOffset <= 0) || (dstOffset > totalSpace))
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
					}
				}

				numMarkers = GetLineMarkersCount();
				if (numMarkers > 0)
				{
					for (int i = 0; i < numMarkers; i++)
					{
						DataSegment ds = m_lineMarkers.get().GetAt(i, ref err);
						if (err != NO_ERROR)
						{
							GC.KeepAlive(this);
							return null;
						}
						DataSerializer tsd = GetImageTypeSpecificSerializer();
						segSize = SerializeAnnotationSegmentIntoBuffer(ds, tsd, dstBufOrig + dstOffset, totalSpace - dstOffset, ref hasFlag, ref err);
						if (segSize < 0)
						{
							GC.KeepAlive(this);
							return null;
						}
						else if (segSize == 0)
						{
							continue;
						}
						totalSizeUsed += hasFlag;
						if (totalSizeUsed <= 0)
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
						dstOffset += segSize;
						if ((dstOffset <= 0) || (dstOffset > totalSpace))
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
					}
				}

				numMarkers = GetEllipseMarkersCount();
				if (numMarkers > 0)
				{
					for (int i = 0; i < numMarkers; i++)
					{
						DataSegment ds = m_ellipseMarkers.get().GetAt(i, ref err);
						if (err != NO_ERROR)
						{
							GC.KeepAlive(this);
							return null;
						}
						DataSerializer tsd = GetImageTypeSpecificSerializer();
						segSize = SerializeAnnotationSegmentIntoBuffer(ds, tsd, dstBufOrig + dstOffset, totalSpace - dstOffset, ref hasFlag, ref err);
						if (segSize < 0)
						{
							GC.KeepAlive(this);
							return null;
						}
						else if (segSize == 0)
						{
							continue;
						}
						totalSizeUsed += hasFlag;
						if (totalSizeUsed <= 0)
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
						dstOffset += segSize;
						if ((dstOffset <= 0) || (dstOffset > totalSpace))
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
					}
				}

				numMarkers = GetPolygonMarkersCount();
				if (numMarkers > 0)
				{
					for (int i = 0; i < numMarkers; i++)
					{
						// Same steps as the other marker lists. Only the local type differs.
						IRMarkerSegment ds = m_polygonMarkers.get().GetAt(i, ref err);
						if (err != NO_ERROR)
						{
							GC.KeepAlive(this);
							return null;
						}
						DataSerializer tsd = GetImageTypeSpecificSerializer();
						segSize = SerializeAnnotationSegmentIntoBuffer(ds, tsd, dstBufOrig + dstOffset, totalSpace - dstOffset, ref hasFlag, ref err);
						if (segSize < 0)
						{
							GC.KeepAlive(this);
							return null;
						}
						else if (segSize == 0)
						{
							continue;
						}
						totalSizeUsed += hasFlag;
						if (totalSizeUsed <= 0)
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
						dstOffset += segSize;
						if ((dstOffset <= 0) || (dstOffset > totalSpace))
						{
							err = ERROR_NOT_ENOUGH_MEMORY;
							GC.KeepAlive(this);
							return null;
						}
					}
				}

				//-- write out the number of annotations that have the flag bit set.                    
				serializer.U32ToBuffer(dstBufOrig, 37, (uint)totalSizeUsed);

				//-- write the deltaT settings last, right after the annotations.
				serializer.S16ToBuffer(dstBufOrig, dstOffset, m_deltaTReferenceIndex);
				dstOffset += 2;
				int tmpdt = (m_deltaTActive == true)? 1 : 0;
				dstBufOrig[dstOffset] = (byte)tmpdt;

				// Debug-only round-trip check that the chosen serializer reads back the first
				// float as written.
				float testFloat = serializer.FloatFromBuffer(dstBufOrig, 0);
				Debug.Assert(testFloat == m_backgroundTemperature, "FP serialization error.");
				err = NO_ERROR;

				//-- hand the buffer over to the caller.
				MemoryBlock b = mp.release();
				GC.KeepAlive(this);
				return b;
			}
		}

		// This is an empty method needed for the .Net compiler to make the help tooltips work
		/// <summary>This section contains everything that is public for the class. All methods
		/// in this object are public. Check out the methods that are broken down by interface.
		/// There are the IIRRelatedData, IIRImageInfo and IIRImagePostDataSetup interface methods.
		/// </summary>
		private void un() {}

#region ----------------- IIRImageInfo interface --------------

		/// <summary>This call will return a decimal number representing the current value of emissivity of 
		/// the camera. The value will be between 0.000000f and 1.000000f.</summary>
		public virtual float GetEmissivity()
		{
			float em = m_emissivity;
			GC.KeepAlive(this);
			return em;
		}

		/// <summary>This call sets the emissivity of the image. Includes a range check for emissivity.</summary>
		/// <param name="em">The next emissivity value that you want to set for this image.</param>
		public virtual int SetEmissivity(float em)
		{
			// The value is stored and then normalized in place by TempHelpers. Any caller value is
			// accepted and NO_ERROR is always returned.
			m_emissivity = em;
			TempHelpers.NormalizeEmissivity(ref m_emissivity);
			GC.KeepAlive(this);
			return NO_ERROR;
		}

		/// <summary>This call will return the current background temperature value of the image.
		/// You can call GetTemperatureUnits to find out what units you are working with.</summary>
		public virtual float GetBgTempC()
		{
			float btc = m_backgroundTemperature;
			GC.KeepAlive(this);
			return btc;
		}

		/// <summary>This call will set the background temperature.</summary>
		/// <param name="temp">The next background temperature value that you want to set for this image.</param>
		public virtual int SetBgTempC(float temp)
		{
			// Invalid temperatures are rejected and the stored value is left unchanged.
			if (TempHelpers.IsValidTempC(temp) == false)
			{
				GC.KeepAlive(this);
				return ERROR_INVALID_DATA;      // shouldn't happen unless someone passes us bad data
			}
			m_backgroundTemperature = temp;
			return NO_ERROR;
		}

		/// <summary>This call will return the units that the temperatures are currently represented in.</summary>
		public virtual TemperatureUnit GetTemperatureUnits()
		{
			// Temperatures held here are always in Celsius.
			return TemperatureUnit.Celsius;
		}

		/// <summary>This call will returns the display units to the caller.</summary>
		public virtual TemperatureUnit GetDisplayTemperatureUnits()
		{
			return TemperatureUnit.Celsius;
		}

		/// <summary>This call will set the display temperature units.</summary>
		/// <param name="tempUnits">The next temperature units that you would like the image to display as.</param>
		public virtual int SetDisplayTemperatureUnits(TemperatureUnit tempUnits)
		{
			// Accepts any value and ignores it. GetDisplayTemperatureUnits always returns Celsius.
			return NO_ERROR;
		}
 
		/// <summary>This call will tell you whether or not the radiometric information, like center box stats
		/// and so forth are shown in the image. If you want to check to see if the Center Point is visible
		/// or the Center Box or the Hot Spot you should call the methods: GetShowCenterpoint, GetShowCenterbox,
		/// GetShowHotpoint, or GetShowColdpoint.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowRadiometricAnnotations()
		{
			return m_showAnnotations;
		}

		/// <summary>This call will set the radiometric annotations.</summary>
		/// <param name="showFlag">Set this value to true if you want the annotations in
		/// an image to be visible, false if you don't want them to be visible. Set it
		/// to true to turn annotation display ON, set it to false to tuen annotations OFF.</param>
		public virtual void SetShowRadiometricAnnotations([MarshalAs(UnmanagedType.U1)]bool showFlag)
		{
			m_showAnnotations = showFlag;
		}

		/// <summary>This call will return the zoom factor of the image. If you want
		/// to change the zoom factor, then you should use the method SetZoomFactor.</summary>
		public virtual byte GetZoomFactor()
		{
			byte zf = m_zoomFactor;
			GC.KeepAlive(this);
			return zf;
		}

		/// <summary>This call sets the zoom factor of the image.</summary>
		/// <param name="zoomFactor">The zoom factor that you want to change the image
		/// to in order to show it.</param>
		public virtual int SetZoomFactor(byte zoomFactor)
		{
			m_zoomFactor = zoomFactor;
			return NO_ERROR;
		}

		/// <summary>This call will get all of the palette data that is associated with an
		/// image. If you want to change the palette use the methods listed in the palette interface.</summary>
		public virtual IIRPaletteData GetPaletteData()
		{
			ImagePaletteScale d = m_palScale.get();
			GC.KeepAlive(this);
			return d;
		}

		/// <summary>This method returns the entire isotherm structure associated with an
		/// image. Isotherm values will be defined in terms of camera counts, and not emissivity-dependent
		/// temperature because the values are not emissivity dependent.</summary>
		public virtual ITempIsothermData GetIsothermData()
		{
			ImageIsothermScale iso = m_isoScale.get();
			GC.KeepAlive(this);
			return iso;
		}

		/// <summary>This method will return an interface to the center box segment. This interface allows
		/// you to access the segment as if it were a regular marker. However, the center box cannot
		/// be turned off, changed in shape other than to set its size and hidden or displayed.</summary>
		public virtual IIRRectMarkerSetup GetCenterBox()
		{
			// Returns null when the center box has not been set, for example after ResetData.
			RectMarkerSegment v = (m_centerBox.get() == null) ? null : (RectMarkerSegment)m_centerBox.get();
			GC.KeepAlive(this);
			return v;
		}

		/// <summary>This method will return an interface to the center point segment.
		/// The user will be able to work with the center point as if it were a regular
		/// marker. However, the center point cannot be hidden like a standard marker.</summary>
		public virtual IIRPointMarkerSetup GetCenterPoint()
		{
			PointMarkerSegment v = (m_centerPoint.get() == null) ? null : (PointMarkerSegment)m_centerPoint.get();
			GC.KeepAlive(this);
			return v;
		}

		/// <summary>This method will return an interface to the hot point segment.
		/// The user will be able to work with the hot point as if it were a regular
		/// marker. However, the hot point cannot be hidden like a standard marker.</summary>
		public virtual IIRPointMarkerSetup GetHotPoint()
		{
			PointMarkerSegment v = (m_hotPoint.get() == null) ? null : (PointMarkerSegment)m_hotPoint.get();
			GC.KeepAlive(this);
			return v;
		}

		/// <summary>This method will return an interface to the cold point segment.
		/// The user will be able to work with the cold point as if it were a regular
		/// marker. However, the cold point cannot be hidden like a standard marker.</summary>
		public virtual IIRPointMarkerSetup GetColdPoint()
		{
			PointMarkerSegment v = (m_coldPoint.get() == null) ? null : (PointMarkerSegment)m_coldPoint.get();
			GC.KeepAlive(this);
			return v;
		}

		/// <summary>This call will return the number of point markers on the image.</summary>
		public virtual int GetPointMarkersCount()
		{
			int sz = (m_pointMarkers.get() == null) ? 0 : m_pointMarkers.get().GetLength();
			GC.KeepAlive(this);
			return sz;
		}
		
		/// <summary>This call will give the user back one of the point markers assoicated with an image.</summary>
		/// <param name="markerIdx">The index of the marker that you want to retrieve.</param>
		/// <param name="err">The error code that is returned from the call.</param>
		public virtual IIRMarkerSetup GetPointMarker(int markerIdx, ref int err)
		{
			if (m_pointMarkers.get() == null)
			{
				err = ERROR_MISSING_ANNOTATION;
				GC.KeepAlive(this);
				return null;
			}
			
			// The index range check and the err value come from SegmentList.GetAt.
			IRMarkerSegment pm = m_pointMarkers.get().GetAt(markerIdx, ref err);
			GC.KeepAlive(this);
			return pm;
		}

		/// <summary>This method creates a new point marker.</summary>
		/// <param name="markerName">The name that the marker should be called.</param>
		/// <param name="err">The error code will be returned by this call if something goes
		/// wrong. Access that error code through this parameter.</param>
		public virtual IIRMarkerSetup CreatePointMarker(string markerName, ref int err)
		{
			// The new index is computed but not returned; callers get only the marker.
			int tempMarkerIdx = 0;
			DemandLoad_Interface loader = m_loader;
			// Returns null with ERROR_INVALID_PARAMETER if the point list is null, for example
			// after ResetData.
			IRMarkerSegment pm = AddMarkerToArray(SegmentType.ST_IRPOINT_MARKER,
				markerName, m_pointMarkers.get(), loader, ref tempMarkerIdx, ref err);
			GC.KeepAlive(this);
			return pm;
		}

		/// <summary>This method will delete the point marker at the index given. Indexes are zero based.
		/// The call will return zero when it succeeds.</summary>
		/// <param name="markerIdx">The marker that you would like to retrieve.</param>
		public virtual int DeletePointMarker(int markerIdx)
		{
			int iErr = DeleteMarkerFromArray(markerIdx, m_pointMarkers.get());
			GC.KeepAlive(this);
			return iErr;
		}

		/// <summary>This call will return the number of rectangle markers currently allocated in an image.</summary>
		public virtual int GetRectMarkersCount()
		{
			int sz = (m_rectMarkers.get()  == null) ? 0 : m_rectMarkers.get().GetLength();
			GC.KeepAlive(this);
			return sz;
		}
		
		/// <summary>This call will return the interface to one of the rectangle markers associated with an image.</summary>
		/// <param name="markerIdx">The index of the marker that you would like to retrieve.</param>
		/// <param name="err">The code in this parameter will tell you what type of error
		/// happened if you get an unexpected result from the call.</param>
		public virtual IIRMarkerSetup GetRectMarker(int markerIdx, ref int err)
		{
			if (m_rectMarkers.get() == null)
			{
				err = ERROR_MISSING_ANNOTATION;
				GC.KeepAlive(this);
				return null;
			}
			
			IRMarkerSegment tm = m_rectMarkers.get().GetAt(markerIdx, ref err);
			GC.KeepAlive(this);
			return tm;
		}

		/// <summary>This method creates a new rect marker in an image.</summary>
		/// <param name="markerName">The name that the marker will be called.</param>
		/// <param name="err">The error number that is returned from the call.
		/// This error number is returned here in this parameter.</param>
		public virtual IIRMarkerSetup CreateRectMarker(string markerName, ref int err)
		{
			int tempMarkerIdx = 0;
			DemandLoad_Interface loader = m_loader;
			IRMarkerSegment rm = AddMarkerToArray(SegmentType.ST_IRRECT_MARKER,
				markerName, m_rectMarkers.get(), loader, ref tempMarkerIdx, ref err);
			GC.KeepAlive(this);
			return rm;
		}

		/// <summary>This method will delete the rect marker at the index given.
		/// Indexes are zero based. The call will return zero when it succeeds, and
		/// an error code when it fails.</summary>
		/// <param name="markerIdx">The index of the marker that you want removed from an image.</param>
		public virtual int DeleteRectMarker(int markerIdx)
		{
			int iErr = DeleteMarkerFromArray(markerIdx, m_rectMarkers.get());
			GC.KeepAlive(this);
			return iErr;
		}

		/// <summary>This call will return the number of line markers stored in an image.</summary>
		public virtual int GetLineMarkersCount()
		{
			int sz = (m_lineMarkers.get() == null) ? 0 : m_lineMarkers.get().GetLength();
			GC.KeepAlive(this);
			return sz;
		}
		
		/// <summary>This call will return one of the line markers of an image.</summary>
		/// <param name="markerIdx">The marker index that you want to look up and retrieve from an image.</param>
		/// <param name="err">The error type that comes back from the call.</param>
		public virtual IIRMarkerSetup GetLineMarker(int markerIdx, ref int err)
		{
			if (m_lineMarkers.get() == null)
			{
				err = ERROR_MISSING_ANNOTATION;
				GC.KeepAlive(this);
				return null;
			}
			
			IRMarkerSegment lm = m_lineMarkers.get().GetAt(markerIdx, ref err);
			GC.KeepAlive(this);
			return lm;
		}

		/// <summary>This method will create a new line marker.</summary>
		/// <param name="markerName">The name of the marker that is created.</param>
		/// <param name="err">The error code that is returned from the call.</param>
		public virtual IIRMarkerSetup CreateLineMarker(string markerName, ref int err)
		{
			int tempMarkerIdx = 0;
			DemandLoad_Interface loader = m_loader;
			IRMarkerSegment lm = AddMarkerToArray(SegmentType.ST_IRLINE_MARKER,
				markerName, m_lineMarkers.get(), loader, ref tempMarkerIdx, ref err);
			GC.KeepAlive(this);
			return lm;
		}

		/// <summary>This method will delete the line marker at the index given.
		/// The call will return zero when it succeeds.</summary>
		/// <param name="markerIdx">The index of the marker that you want removed from an image.</param>
		public virtual int DeleteLineMarker(int markerIdx)
		{
			int iErr = DeleteMarkerFromArray(markerIdx, m_lineMarkers.get());
			GC.KeepAlive(this);
			return iErr;
		}

		/// <summary>This method will return a count of ellipse markers.</summary>
		public virtual int GetEllipseMarkersCount()
		{
			int sz = (m_ellipseMarkers.get() == null) ? 0 : m_ellipseMarkers.get().GetLength();
			GC.KeepAlive(this);
			return sz;
		}
		
		/// <summary>This method will retrieve an ellipse marker.</summary>
		/// <param name="markerIdx">The marker that is being asked for.</param>
		/// <param name="err">The error that is returned from the call.</param>
		public virtual IIRMarkerSetup GetEllipseMarker(int markerIdx, ref int err)
		{
			if (m_ellipseMarkers.get() == null)
			{
				err = ERROR_MISSING_ANNOTATION;
				GC.KeepAlive(this);
				return null;
			}
			
			IRMarkerSegment em = m_ellipseMarkers.get().GetAt(markerIdx, ref err);
			GC.KeepAlive(this);
			return em;
		}

		/// <summary>This method will create a new ellipse marker.</summary>
		/// <param name="markerName">The name of the marker that is being created.</param>
		/// <param name="err">The error code that is returned from the call.</param>
		public virtual IIRMarkerSetup CreateEllipseMarker(string markerName, ref int err)
		{
			int tempMarkerIdx = 0;
			DemandLoad_Interface loader = m_loader;
			IRMarkerSegment em = AddMarkerToArray(SegmentType.ST_IRELLIPSE_MARKER,
				markerName, m_ellipseMarkers.get(), loader, ref tempMarkerIdx, ref err);
			GC.KeepAlive(this);
			return em;
		}

		/// <summary>This method will delete the ellipse marker at the index given.
		/// The call will return zero when it succeeds.</summary>
		/// <param name="markerIdx">The marker that you would like to have removed.</param>
		public virtual int DeleteEllipseMarker(int markerIdx)
		{
			int iErr = DeleteMarkerFromArray(markerIdx, m_ellipseMarkers.get());
			GC.KeepAlive(this);
			return iErr;
		}

		/// <summary>This method will return a count of the number of polygon markers
		/// allocated in an image.</summary>
		public virtual int GetPolygonMarkersCount()
		{
			int sz = (m_polygonMarkers.get() == null) ? 0 : m_polygonMarkers.get().GetLength();
			GC.KeepAlive(this);
			return sz;
		}
		
		/// <summary>This method will retrieve one of the polygons that are stored
		/// in an image.</summary>
		/// <param name="markerIdx">The marker that you are asking for. The index is zero
		/// based. Zero is the first of the markers.</param>
		/// <param name="err">The error code that is returned from the call.</param>
		public virtual IIRMarkerSetup GetPolygonMarker(int markerIdx, ref int err)
		{
			if (m_polygonMarkers.get() == null)
			{
				err = ERROR_MISSING_ANNOTATION;
				GC.KeepAlive(this);
				return null;
			}
			
			IRMarkerSegment em = m_polygonMarkers.get().GetAt(markerIdx, ref err);
			GC.KeepAlive(this);
			return em;
		}

		/// <summary>This method will create a new polygon marker and return an interface to it.</summary>
		/// <param name="markerName">The name for the marker that you want to create.</param>
		/// <param name="err">The error code that is returned from the call.</param>
		public virtual IIRMarkerSetup CreatePolygonMarker(string markerName, ref int err)
		{
			int tempMarkerIdx = 0;
			DemandLoad_Interface loader = m_loader;
			IRMarkerSegment em = AddMarkerToArray(SegmentType.ST_IRPOLYGON_MARKER,
				markerName, m_polygonMarkers.get(), loader, ref tempMarkerIdx, ref err);
			GC.KeepAlive(this);
			return em;
		}

		/// <summary>This method will delete the polygon marker at the index given.
		/// The call will return zero when it succeeds. The call will not
		/// delete the center point, cold point, hot point or center box.</summary>
		/// <param name="markerIdx">The marker index that is being deleted from the list.</param>
		public virtual int DeletePolygonMarker(int markerIdx)
		{
			int iErr = DeleteMarkerFromArray(markerIdx, m_polygonMarkers.get());
			GC.KeepAlive(this);
			return iErr;
		}

		/// <summary>This method will delete all the markers in an image of the type specified.
		/// The call will not delete the center point, cold point, hot point or center box.</summary>
		/// <param name="markerTypeSelector">The type of marker that should be deleted.</param>
		public virtual int DeleteAllMarkers(int markerTypeSelector)
		{
			// Empties the whole list of that type. After this the count is 0 and Create* for
			// that type can add markers again. Standard markers are never affected.
			switch (markerTypeSelector)
			{
				case ((int)SegmentType.ST_IRPOINT_MARKER): { ClearMarkersArray(m_pointMarkers.get()); break; }
				case ((int)SegmentType.ST_IRLINE_MARKER): { ClearMarkersArray(m_lineMarkers.get()); break; }
				case ((int)SegmentType.ST_IRRECT_MARKER): { ClearMarkersArray(m_rectMarkers.get()); break; }
				case ((int)SegmentType.ST_IRELLIPSE_MARKER): { ClearMarkersArray(m_ellipseMarkers.get()); break; }
				case ((int)SegmentType.ST_IRPOLYGON_MARKER): { ClearMarkersArray(m_polygonMarkers.get()); break; }
				default: 
				{
					GC.KeepAlive(this);
					return ERROR_INVALID_PARAMETER;
				}
			}
			GC.KeepAlive(this);
			return NO_ERROR;
		}

		/// <summary>This method finds the given marker in the list of currently allocated markers
		/// and removes it from the list of allocated markers where ever it appears. The center point,
		/// the center box, the cold point and the hot point can't be deleted through this call.</summary>
		/// <param name="marker">The marker interface that you would like to have removed from the
		/// image (from the image info).</param>
		public virtual int DeleteMarker(IIRMarkerSetup marker)
		{
			if (marker == null)
			{
				GC.KeepAlive(this);
				return ERROR_INVALID_PARAMETER;
			}

			// The cast requires that every IIRMarkerSetup passed in is an IRMarkerSegment. Any
			// other implementation throws InvalidCastException.
			IRMarkerSegment irms = (IRMarkerSegment)marker;

			//-- The user can not delete the center point, center box, hot point, or cold point.
			bool checkCenterPoint = irms == m_centerPoint.get();
			bool checkHotPoint = irms == m_hotPoint.get();
			bool checkColdPoint = irms == m_coldPoint.get();
			bool checkCenterBox = irms == m_centerBox.get();
			if ((checkCenterPoint == true) || (checkHotPoint == true)
				|| (checkColdPoint == true) || (checkCenterBox == true))
			{
				GC.KeepAlive(this);
				return ERROR_INVALID_PARAMETER;
			}

			// The marker type chooses which list is searched. A marker is only found in the list
			// matching its reported type.
			switch (marker.GetMarkerType())
			{
				case ((int)SegmentType.ST_IRPOINT_MARKER): 
				{
					int iErr = DeleteMarkerFromArray(irms, m_pointMarkers.get());
					GC.KeepAlive(this);
					return iErr;
				}
				case ((int)SegmentType.ST_IRLINE_MARKER): 
				{
					int iErr = DeleteMarkerFromArray(irms, m_lineMarkers.get());
					GC.KeepAlive(this);
					return iErr;
				}
				case ((int)SegmentType.ST_IRRECT_MARKER): 
				{
					int iErr = DeleteMarkerFromArray(irms, m_rectMarkers.get());
					GC.KeepAlive(this);
					return iErr;
				}
				case ((int)SegmentType.ST_IRELLIPSE_MARKER): 
				{
					int iErr = DeleteMarkerFromArray(irms, m_ellipseMarkers.get());
					GC.KeepAlive(this);
					return iErr;
				}
				case ((int)SegmentType.ST_IRPOLYGON_MARKER): 
				{
					int iErr = DeleteMarkerFromArray(irms, m_polygonMarkers.get());
					GC.KeepAlive(this);
					return iErr;
				}
				default: 
				{
					GC.KeepAlive(this);
					return ERROR_INVALID_PARAMETER;
				}
			} //-- switch
		}

		/// <summary>This method returns the size of the center point width.</summary>
		public virtual byte GetCenterPointWidth()
		{
			byte cpw = m_centerPointWidth;
			GC.KeepAlive(this);
			return cpw;
		}

		/// <summary>This method sets the center point width to the value you
		/// indicate in the given parameter. Please refer to the min and max
		/// center point width values to determine what is legal.</summary>
		/// <param name="cpWidth">The center point width. Legal values are 1 and 4.</param>
		public virtual int SetCenterPointWidth(byte cpWidth)
		{
			// Only widths 1 and 4 are accepted. Anything else leaves the current width unchanged.
			switch (cpWidth)
			{
				case 1:
				case 4:
				{
					m_centerPointWidth = cpWidth;
					return NO_ERROR;
				}
				default: 
				{
					GC.KeepAlive(this);
					return ERROR_INVALID_PARAMETER;
				}
			}
		}

		/// <summary>This method will return true if the center point is visible. It will return
		/// false if the center point is invisible.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowCenterpoint()
		{
			// A missing center point reads as hidden, and the setter below does nothing for it.
			bool iv = (m_centerPoint.get() == null) ?  false : m_centerPoint.get().GetVisible();
			GC.KeepAlive(this);
			return iv;
		}

		/// <summary>This method will set the center point hidden or displayed as you deem necessary.
		/// Pass false to make the center point hidden. Pass true to make the center point visible.</summary>
		/// <param name="showCP">The state of the center point, should it be visible or hidden?</param>
		public virtual void SetShowCenterpoint([MarshalAs(UnmanagedType.U1)]bool showCP)
		{
			if (m_centerPoint.get() != null)
			{
				m_centerPoint.get().SetVisible(showCP);
			}
			GC.KeepAlive(this);
		}

		/// <summary>This method will return true if the center box is visible. It will return
		/// false if the center box is invisible.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowCenterbox()
		{
			bool iv = (m_centerBox.get() == null) ? false : m_centerBox.get().GetVisible();
			GC.KeepAlive(this);
			return iv;
		}

		/// <summary>This method will set the center box hidden or displayed as you deem
		/// necessary. Pass false to make the center box hidden. Pass true to make the
		/// center box visible.</summary>
		/// <param name="showCB">The state of the center box. Should it be visible or hidden?</param>
		public virtual void SetShowCenterbox([MarshalAs(UnmanagedType.U1)]bool showCB)
		{
			if (m_centerBox.get() != null)
			{
				m_centerBox.get().SetVisible(showCB);
			}
			GC.KeepAlive(this);
		}

		/// <summary>This call returns the index of the hot point relative to the pixels
		/// in the image. Zero is the first pixel in the image. The count is left to right,
		/// from the upper left corner of the image. The lower right corner is width * height - 1.
		/// Legal values for hot spot indexes are 0 to width * height - 1. Return -1 from this
		/// method if no indexes are legal, or if no index has been defined for the hot point
		/// in an image.</summary>
		public virtual int GetHotpointPixelIndex()
		{
			//-- default is the value for an uninitialized hot spot annotation
			return -1;
		}

		/// <summary>This method will return whether or not the hot point is visible. If the hot
		/// point is visible, the method will return true. If the method is invisible, it will return false.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowHotpoint()
		{
			bool iv = (m_hotPoint.get() == null) ? false : m_hotPoint.get().GetVisible();
			GC.KeepAlive(this);
			return iv;
		}

		/// <summary>This method will set the hot point hidden or displayed as you deem necessary,
		/// Pass false to make the hot point hidden. Pass true to make the hot point visible.</summary>
		/// <param name="showHot">The state of the hot point. Should it be visible or hidden?</param>
		public virtual void SetShowHotpoint([MarshalAs(UnmanagedType.U1)] bool showHot)
		{
			if (m_hotPoint.get() != null)
			{
				m_hotPoint.get().SetVisible(showHot);
			}
			GC.KeepAlive(this);
		}

		/// <summary>Returns the index of the cold point relative to the pixels in the image. Zero is
		/// the first pixel in the image. The count is left to right from the top left corner of the image.
		/// The lower right corner is width * height - 1. Legal values for coldspot indexes are 0
		/// to width * height - 1. Return -1 from this method if no indexes are legal, or if no index
		/// has been defined for the cold point in an image.</summary>
		public virtual int GetColdpointPixelIndex()
		{
			//-- default is the value for an uninitialized coldspot annotation
			return -1;
		}

		/// <summary>This method will return whether or not the cold point is visible.
		/// If the cold point is visible, the method will return true. If the method
		/// is invisible, it will return false.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowColdpoint()
		{
			bool iv = (m_coldPoint.get() == null) ? false : m_coldPoint.get().GetVisible();
			GC.KeepAlive(this);
			return iv;
		}

		/// <summary>This method will set the cold point hidden or displayed as you deem necessary,
		/// Pass false to make the cold point hidden. Pass true to make the cold point visible.</summary>
		/// <param name="showCold">The state of the cold point. Should it be visible or hidden?</param>
		public virtual void SetShowColdpoint([MarshalAs(UnmanagedType.U1)]bool showCold)
		{
			if (m_coldPoint.get() != null)
			{
				m_coldPoint.get().SetVisible(showCold);
			}
			GC.KeepAlive(this);
		}

		/// <summary>This method will return the minimum Center Box width.</summary>
		public virtual uint GetMinimumCenterBoxWidth()
		{
			IIRRectMarkerSetup i = GetCenterBox();
			// The minimum and maximum getters all return the current center box size, or 0 when
			// there is no center box.
			uint w = (uint)((i == null) ? 0 : i.GetRectLocation().Width);
			GC.KeepAlive(this);
			return w;
		}

		/// <summary>This method will return the minimum Center Box height.</summary>
		public virtual uint GetMinimumCenterBoxHeight()
		{ 
			IIRRectMarkerSetup i = GetCenterBox();
			uint h = (uint)((i == null) ? 0 : i.GetRectLocation().Height);
			GC.KeepAlive(this);
			return h;
		}

		/// <summary>This method will return the maximum Center Box width.</summary>
		public virtual uint GetMaximumCenterBoxWidth()
		{
			IIRRectMarkerSetup i = GetCenterBox();
			uint w = (uint)((i == null) ? 0 : i.GetRectLocation().Width);
			GC.KeepAlive(this);
			return w;
		}

		/// <summary>This method will return the maximum Center Box height.</summary>
		public virtual uint GetMaximumCenterBoxHeight()
		{
			IIRRectMarkerSetup i = GetCenterBox();
			uint h = (uint)((i == null) ? 0 : i.GetRectLocation().Height);
			GC.KeepAlive(this);
			return h;
		}

		/// <summary>This method does nothing. It is a placeholder for parity between the interfaces returned through
		/// preview image and from an image file.</summary>
		public virtual uint GetCenterBoxFlags()
		{
			//-- noop.
			return 0;
		}

		/// <summary>This method gets whether the center box temperature is valid or not.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetCenterBoxTemperatureIsValid()
		{
			//-- noop.
			return true;
		}
		
		/// <summary>This method will set whether or not the center box temperature is valid.</summary>
		/// <param name="flag">Set this true if the center box temperature is valid.
		/// Set it to false if the center box temperature is not valid.</param>
		public virtual void SetCenterBoxTemperatureIsValid([MarshalAs(UnmanagedType.U1)] bool flag)
		{
			//-- noop.
		}

		/// <summary>This method returns the average temperature stored in the center box.</summary>
		public virtual float GetCenterBoxAverageTemperature()
		{
			//-- noop.
			return ABSOLUTE_ZERO_C;
		}

		/// <summary>This method allows to you to set the center box average temperature.</summary>
		/// <param name="value">The center box average temperature.</param>
		public virtual void SetCenterBoxAverageTemperature(float value)
		{
			//-- noop.
		}

		/// <summary>This method will get the center box rectangle for the image.</summary>
		public virtual Rectangle GetCenterBoxRectangle()
		{
			// Rectangle.Empty is returned when there is no center box.
			Rectangle r = new Rectangle();
			IIRRectMarkerSetup c = GetCenterBox();
			if (c != null)
			{
				r = c.GetRectLocation();
			}
			else
			{
				r = Rectangle.Empty; 
			}
			GC.KeepAlive(this);
			return r;
		}

		/// <summary>This method will return the interpolation scheme for the image.</summary>
		public virtual InterpolationScheme GetInterpolationScheme()
		{
			return InterpolationScheme.INTERP_LINEAR;
		}
#endregion

		/// <summary>
		/// Returns null instead of throwing when memory runs out, so callers must handle a null
		/// list. The 65535 passed here equals the largest annotation count the U16 at offset 35 can
		/// hold.
		/// </summary>
		protected static SegmentList NewMarkersArray(int initialCapacity)
		{
			using (MarkerArrayHandle temp = new MarkerArrayHandle(null))
			{
				try
				{
					temp.reset(new SegmentList(initialCapacity, 65535, 10));
				}
				catch (OutOfMemoryException)
				{
					temp.reset(null);
				}
				return temp.release();
			}
		}

		/// <summary>
		/// Creates a marker of type st, labels it if a name is given, and appends it to
		/// markersArray. Returns null with err set on any failure. markerIdx stays -1 unless the
		/// append succeeds.
		/// </summary>
		protected static IRMarkerSegment AddMarkerToArray(
			SegmentType       st, 
			string            markerName,
			SegmentList       markersArray, 
			DemandLoad_Interface      loader,
			ref int           markerIdx,
			ref int           err)
		{
			markerIdx = -1;
			if (markersArray == null)
			{
				err = ERROR_INVALID_PARAMETER;
				return null;
			}
			// A full list is reported as ERROR_NOT_ENOUGH_MEMORY.
			if (markersArray.IsAtMaximumCapacity())
			{
				err = ERROR_NOT_ENOUGH_MEMORY;         // or whatever, i suppose, in the rare case
											 // that someone tries to add too many markers
				return null;
			}
			// The handle disposes the new marker on each failure path. Only m.release() on success
			// keeps it from being disposed.
			using (MarkerSegmentHandle m = new MarkerSegmentHandle(IRMarkerSegment.CreateIRMarkerSegment(st, loader, ref err)))
			{
				if (m.get() == null)
				{
					return null;
				}
				// A null or empty name leaves the marker's default label untouched.
				if ((markerName != null) && (markerName.Length > 0))
				{
					err = m.get().SetLabel(markerName);
					if (err != NO_ERROR)
					{
						return null;
					}
				}
				markerIdx = markersArray.Add(m.get(), ref err);
				if (markerIdx < 0)
				{
					return null;
				}
				return m.release();
			}
		}

		/// <summary>
		/// Finds m by reference and deletes only its first occurrence. Returns
		/// ERROR_INVALID_PARAMETER if m is null, the list is null, or m is not in the list.
		/// </summary>
		protected static int DeleteMarkerFromArray(
			IRMarkerSegment         m,
			SegmentList             markersArray)
		{
			int iErr = 0;
			if ((m == null) || (markersArray == null))
			{
				return ERROR_INVALID_PARAMETER;
			}
			int markerIdx;
			int NumMarkers = markersArray.GetLength();
			for (markerIdx = 0; markerIdx < NumMarkers; markerIdx++)
			{
				// GetAt errors are not checked here; a failed lookup simply does not match m.
				if (markersArray.GetAt(markerIdx, ref iErr) == m)
				{
					return markersArray.DeleteAt(markerIdx);
				}
			}
			return ERROR_INVALID_PARAMETER;
		}

		/// <summary>
		/// Range checking of markerIdx is left to SegmentList.DeleteAt.
		/// </summary>
		protected static int DeleteMarkerFromArray(int markerIdx,
            SegmentList markersArray)
		{
			if (markersArray == null)
			{
				return ERROR_INVALID_PARAMETER;
			}
			return markersArray.DeleteAt(markerIdx);
		}

		private static void ClearMarkersArray(SegmentList markersArray)
		{
			if (markersArray == null)
			{
				return;
			}
			for (int i = markersArray.GetLength() - 1; i >= 0; i--)
			{
				markersArray.DeleteAt(i);
			}
		}

		protected static int GetMinSegmentSize()
		{
			// 4 floats (16) + 1 Int64 (8) + 2 U16 (4) + 3 bytes (3) + 3 U16 (6) + 1 U32 (4) = 41.
			// This must match the header offsets written in GetSerializedSegmentData.
			return 4 * 4 + 8 + 2 * 2 + 3 * 1 + 3 * 2 + 4;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool HasStdIRMarkers()
		{
			// All six standard segments must be present. IsInitialized and both size methods
			// depend on this.
			byte b = ((m_centerPoint.get() != null) && (m_hotPoint.get() != null) && (m_coldPoint.get() != null) &&
					(m_centerBox.get() != null) && (m_palScale.get() != null) && (m_isoScale.get() != null))? (byte)1 : (byte)0;
			GC.KeepAlive(this);
			return (b > 0) ? true : false;
		}

		/// <summary>
		/// Restores the defaults and drops every segment and marker list, so IsInitialized is false
		/// until the standard segments are set again. The defaults are width 4, emissivity 1.0 and
		/// deltaT reference index 2.
		/// </summary>
		protected void ResetData()
		{
			//-- set the data members
			m_showAnnotations = false;
			m_centerPointWidth = 4;
			m_emissivity = 1.0f;
			m_backgroundTemperature = 0.0f;
			m_shutterTemperature = 0.0f;
			m_deltaTE = 0.0f;
			m_dateStamp = 0;
			m_displayFilename = false;
			m_zoomFactor = 0;
			m_displayTemperatureUnits = TemperatureUnit.Celsius;
			m_deltaTReferenceIndex = 2;
			m_deltaTActive = false;
			//-- delete standard markers
			m_centerPoint.reset(null);
			m_hotPoint.reset(null);
			m_coldPoint.reset(null);
			//-- delete center box
			m_centerBox.reset(null);
			//-- delete palette scale
			m_palScale.reset(null);
			//-- delete isotherm scale
			m_isoScale.reset(null);
			//-- delete user markers
			m_pointMarkers.reset(null);
			m_rectMarkers.reset(null);
			m_lineMarkers.reset(null);
			m_ellipseMarkers.reset(null);
			m_polygonMarkers.reset(null);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool IsKnownIRMarkerSegment(SegmentType st)
		{
			switch (st)
			{
				case (SegmentType.ST_IRPOINT_MARKER):
				case (SegmentType.ST_IRLINE_MARKER):
				case (SegmentType.ST_IRRECT_MARKER):
				case (SegmentType.ST_IRELLIPSE_MARKER):
				case (SegmentType.ST_IRPOLYGON_MARKER):
				{
					return true;
				}
				default:
				{
					//-- unknown segment type--return.
					return false;
				}
			}
		}

		/// <summary>
		/// Counts every user marker plus the six standard segments, or returns 0 when
		/// uninitialized. Example: 2 point and 1 line marker give 9.
		/// </summary>
		protected int GetNumAnnotations()
		{
			//-- if we aren't initialized then don't return a size
			if (!this.IsInitialized())
			{
				return 0;
			}

			//-- get the right answer.
			return GetRectMarkersCount() + GetPointMarkersCount() +
				GetLineMarkersCount() + GetEllipseMarkersCount() + 
				GetPolygonMarkersCount() + 6;
		}

		/// <summary>
		/// Each handle is disposed in its own finally, so one that throws does not stop the rest.
		/// They are released in the reverse of their declaration order, after base.Dispose.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try {
					base.Dispose(true);
				} finally {
					try { ((IDisposable)(m_polygonMarkers)).Dispose(); } finally {
					try { ((IDisposable)(m_ellipseMarkers)).Dispose(); } finally {
					try { ((IDisposable)(m_lineMarkers)).Dispose(); } finally {
					try { ((IDisposable)(m_rectMarkers)).Dispose(); } finally {
					try { ((IDisposable)(m_pointMarkers)).Dispose(); } finally {
					try { ((IDisposable)(m_isoScale)).Dispose(); } finally {
					try { ((IDisposable)(m_palScale)).Dispose(); } finally {
					try { ((IDisposable)(m_centerBox)).Dispose(); } finally {
					try { ((IDisposable)(m_coldPoint)).Dispose(); } finally {
					try { ((IDisposable)(m_hotPoint)).Dispose(); } finally {
					((IDisposable)(m_centerPoint)).Dispose();
					}}}}}}}}}}
				}
			}
			else
			{
				// On the finalizer path the managed handles are not touched; only the base class
				// cleans up.
				base.Dispose(false);
			}
		}
	} // end class IRImageInfoDataSegment
} // end namespace Selmetra.Thermography.IS2
