/*
 * Reads camera details out of one loaded info block by casting its data pointer to
 * THERMAL_IMAGER_INFO_DATA_V2. Each numeric getter makes the cast itself and reads one field, and
 * returns a zero-like value when no block is loaded. The three text fields are decoded through
 * ExtractCameraInfoString and cached in the string fields, which managed disposal clears. Members
 * for values this block does not carry return fixed defaults.
 */
namespace Selmetra.Thermography.IS2
{
	using Selmetra.Thermography.IRAccess;

	using Selmetra.Thermography.LibSupport1;
	using SmartHandles;

	using Selmetra.Thermography.IRData;

	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

	/// <summary>
	/// Camera details read from the loaded info block; text fields are decoded once and cached.
	/// </summary>
	internal abstract class RomulusCameraInfoRoot : IS2DataProxy, IIRCameraInfo3
	{

		/// <summary>
		/// After the first decode, a cached value is returned without reading the block again, so
		/// later changes to the block's bytes are not seen through these getters.
		/// </summary>
		protected string m_companyName;
		protected string m_modelName;
		protected string m_cameraSerialNumber;

		protected RomulusCameraInfoRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle cameraInfoData) :
			base(dataHost, tiDeviceFamily, cameraInfoData)
		{
			// Null marks a string as not yet decoded, and ExtractCameraInfoString fills it on
			// first use.
			m_companyName = null;
			m_modelName = null;
			m_cameraSerialNumber = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only the managed disposal path clears the cached strings; the finalizer path goes
			// straight to base disposal.
			if (disposing)
			{
				try
				{
					m_cameraSerialNumber = null;
					m_modelName = null;
					m_companyName = null;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}

		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool IsInitialized()
		{
			bool initialized;
			// Initialized means only that a data pointer is present; the block's contents are not
			// checked here.
			if ((nint)this.GetIS2DataPtr() == 0)
			{
				initialized = false;
			}
			else
			{
				initialized = true;
			}
			return initialized;
		}

		public virtual string GetCompanyName()
		{
			// Each text field is 32 characters at a fixed byte offset: maker at 116, model at 180,
			// serial number at 244.
			return ExtractCameraInfoString(ref m_companyName, 116);
		}

		public virtual string GetModelName()
		{
			return ExtractCameraInfoString(ref m_modelName, 180);
		}

		/// <summary>
		/// Values this block does not hold come back as empty text, 0 or -1.
		/// </summary>
		public virtual string GetIRLensDescription()
		{
			return string.Empty;
		}

		public virtual string GetIRLensModelSerialNumber()
		{
			return string.Empty;
		}

		public virtual ushort GetEncodedCalibrationDate()
		{
			return 0;
		}

		public virtual uint GetImageTimestampInSecondsSince1970()
		{
			return 0;
		}

		public virtual uint GetEncodedSerialNumber()
		{
			return 0;
		}

		public virtual unsafe uint GetDSPVersion()
		{
			uint version;
			THERMAL_IMAGER_INFO_DATA_V2* infoData;
			infoData = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			// All bits set is returned when there is no data.
			version = uint.MaxValue;
			if (!(0 == (nint)infoData))
			{
				version = (uint)infoData->DSP_Version;
				// When the low byte is zero, the second byte moves down into it and the top 16
				// bits stay; e.g. 0x00010200 becomes 0x00010002.
				if (0 == (version & 255))
				{
					// Operator precedence makes this ((version >> 8) & 255) | (version &
					// 0xFFFF0000), with 4294901760 being 0xFFFF0000. Bits 8 to 15 are cleared once
					// their byte has moved into the empty low byte.
					version = version >> 8 & 255 | version & 4294901760;
				}
			}
			return version;
		}

		public virtual unsafe uint GetOCAVersion()
		{
			uint version;
			THERMAL_IMAGER_INFO_DATA_V2* infoData;
			infoData = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			version = uint.MaxValue;
			if (!(0 == (nint)infoData))
			{
				// The OCA version follows the same rules as the DSP version: uint.MaxValue when
				// there is no data, and the second byte moved down when the low byte is zero.
				version = (uint)infoData->OCA_Version;
				if (0 == (version & 255))
				{
					version = version >> 8 & 255 | version & 4294901760;
				}
			}
			return version;
		}

		public virtual long GetImageTimestampInWindowsFormat()
		{
			return -1;
		}

		public virtual long GetCalibrationDateInWindowsFormat()
		{
			return -1;
		}

		public virtual unsafe ulong GetEncodedCalibrationDate64()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			long value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				// The field is read as a signed 64-bit value and cast to ulong, so its bits come
				// back unchanged even when the sign bit is set.
				value = v2_IS2DataPtr->EncodedCalibrationDateDirect;
			}
			return (ulong)value;
		}

		public virtual unsafe ulong GetEncodedSerialNumber64()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			long value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				value = v2_IS2DataPtr->EncodedSerialNumberDirect;
			}
			return (ulong)value;
		}

		public virtual unsafe TI_FAMILY GetTIDeviceFamily()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			// With no block the result is family value 0 cast to TI_FAMILY.
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				value = v2_IS2DataPtr->TI_Family;
			}
			return (TI_FAMILY)value;
		}

		public virtual unsafe uint GetTIDeviceModelID()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				value = v2_IS2DataPtr->TI_ModelID;
			}
			return (uint)value;
		}

		public virtual unsafe ushort GetIRSensorWidth()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				// The (ushort) cast on return keeps only the low 16 bits of the value read.
				value = v2_IS2DataPtr->IR_SensorWidth;
			}
			return (ushort)value;
		}

		public virtual unsafe ushort GetIRSensorHeight()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				value = v2_IS2DataPtr->IR_SensorHeight;
			}
			return (ushort)value;
		}

		/// <summary>
		/// The model sizes are the same values as the sensor sizes here.
		/// </summary>
		public virtual ushort GetModelIRSensorHeight()
		{
			return GetIRSensorHeight();
		}

		public virtual ushort GetModelIRSensorWidth()
		{
			return GetIRSensorWidth();
		}

		public virtual unsafe ushort GetVLSensorWidth()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				value = v2_IS2DataPtr->VL_SensorWidth;
			}
			return (ushort)value;
		}

		public virtual unsafe ushort GetVLSensorHeight()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				value = v2_IS2DataPtr->VL_SensorHeight;
			}
			return (ushort)value;
		}

		public virtual unsafe int GetFirstCenterPointPixelIndex()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				// When no block is loaded this returns 0, the same value as a stored first index
				// of 0.
				value = v2_IS2DataPtr->IR_CenterPointFirstPixelIndex;
			}
			return value;
		}

		public virtual unsafe uint GetCenterPointPixelsCount()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				// The count is read as a signed int and cast to uint, so a negative stored value
				// comes back as a large count.
				value = v2_IS2DataPtr->IR_CenterPointNumOfSamples;
			}
			return (uint)value;
		}

		public virtual unsafe uint GetMaxInCameraAudioAnnotationDurationSecs()
		{
			THERMAL_IMAGER_INFO_DATA_V2* v2_IS2DataPtr;
			int value;
			v2_IS2DataPtr = (THERMAL_IMAGER_INFO_DATA_V2*)this.GetIS2DataPtr();
			if (v2_IS2DataPtr == null)
			{
				value = 0;
			}
			else
			{
				value = v2_IS2DataPtr->AudioRecording_MaxSecs;
			}
			return (uint)value;
		}

		public virtual string GetTIDeviceSerialNumberString()
		{
			// GetEncodedSerialNumber always returns 0, but this method decodes the serial number
			// as text from the block.
			return ExtractCameraInfoString(ref m_cameraSerialNumber, 244);
		}

		/// <summary>
		/// Returns the cached string when one exists; otherwise decodes it, caches it and returns
		/// it.
		/// </summary>
		protected unsafe string ExtractCameraInfoString(ref string cameraInfoString, int offset)
		{
			if (cameraInfoString != null)
			{
				GC.KeepAlive(this);
				return cameraInfoString;
			}
			string extracted;
			// The block pointer is passed on as it is. A null result, for whatever reason, is
			// replaced by empty text below before it is cached.
			extracted = ExtractFixedLengthUnicodeString(GetIS2DataPtr(), offset, 32);
			cameraInfoString = extracted;
			// A failed decode is cached as empty text, so the next call does not try again and
			// callers never get null.
			if (extracted == null)
			{
				cameraInfoString = string.Empty;
			}
			// Keeps this object reachable until the decode through its raw data pointer has
			// finished, so the object cannot be finalized while its memory is being read.
			GC.KeepAlive(this);
			return cameraInfoString;
		}
	}
}
