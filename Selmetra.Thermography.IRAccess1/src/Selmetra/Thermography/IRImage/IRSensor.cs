/*
 * Abstract base for an infrared sensor that holds the sensor size and radiometric settings and
 * builds shared queries on abstract per-sensor primitives. Derived classes supply value ranges,
 * the min/max search over an area, per-pixel temperature conversion and map generation. The base
 * turns these into hot/cold spot positions and temperatures, coordinate-to-index translation, and
 * overloads that take emissivity, background temperature and transmission from the current state.
 * Pixels are addressed row-major as y * width + x. Width and height start at zero and
 * _radiometryInfo at null, so derived code must set them before the location or emissivity helpers
 * are used.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRImage
{
	internal abstract class IRSensor : IDisposable
	{
		protected int _sensorWidth;

		protected int _sensorHeight;

		/// <summary>
		/// Emissivity, transmission coefficient and background temperature tied to the temperature
		/// conversion table; all start at 0 and are not read in this class.
		/// </summary>
		protected float _tempConversionTableEmissivity;

		protected float _tempConversionTableTransmissionCoefficient;

		protected float _tempConversionTableBgTempC;

		protected IRadiometryInfo _radiometryInfo;

		/// <summary>
		/// Created once in the constructor and never replaced, because it is readonly.
		/// </summary>
		protected readonly CachedBufferCookie _tempConversionTableCookie;

		public abstract IR_SENSOR_DATA_TYPE GetIRSensorDataType();

		public abstract float GetMinCalibratedTempC(int selectedRange);

		public abstract float GetMaxCalibratedTempC(int selectedRange);

		public abstract float GetMinDisplayTempC(int selectedRange);

		public abstract float GetMaxDisplayTempC(int selectedRange);

		public abstract float GetBackgroundTemp_MinTempC(int selectedRange);

		public abstract float GetBackgroundTemp_MaxTempC(int selectedRange);

		public abstract int GetLowestPossibleSensorValue(int selectedRange);

		public abstract int GetHighestPossibleSensorValue(int selectedRange);

		/// <summary>
		/// Reports through the refs the pixel indices of the lowest and highest values in
		/// sensorArea; callers here ignore the returned int and use whatever the refs hold, which
		/// stays 0 if untouched.
		/// </summary>
		protected abstract int DetermineMinMaxOfArea(int frameIndex, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx);

		public abstract void SetTransmissionCorrectionCoeff(float transmissionCorrectionCoeff);

		public abstract float GetTransmissionCorrectionCoeff();

		public abstract int GetTempCByIndex(int frameIndex, int idx, ref float tempC);

		public abstract int GetTempC(int frameIndex, Point pt, float em, float transmissionCoeff, float bgTempC, ref float tempC);

		public abstract MemoryBlock GetTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, float em, float transmissionCoeff, float bgTempC, TemperatureUnit desiredTempUnits, ref Rectangle areaOfInterest, ref int err, ref double average, ref double stdDev, ref int minTempArrayIndex, ref int maxTempArrayIndex);

		public abstract int ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff, ref float tempC);

		public abstract int ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff, ref float sensorValue);

		public abstract MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, ref Rectangle areaOfInterest, float em, float bgTempC, float transmissionCoeff, ref int err);

		public abstract MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err);

		public abstract int GetMovieTimeOffsetInMilliseconds(int frameIndex);

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetIRSensorDataRadiometric()
		{
			// Sensors count as radiometric unless a derived class overrides this.
			return true;
		}

		protected abstract int MIN_SENSOR_VALUE();

		protected abstract int MAX_SENSOR_VALUE();

		protected IRSensor()
		{
			_sensorWidth = 0;
			_sensorHeight = 0;
			_tempConversionTableEmissivity = 0f;
			_tempConversionTableTransmissionCoefficient = 0f;
			_tempConversionTableBgTempC = 0f;
			_radiometryInfo = null;
			_tempConversionTableCookie = new CachedBufferCookie();
		}

		public virtual Rectangle GetSensorRect()
		{
			Rectangle result = new Rectangle(0, 0, _sensorWidth, _sensorHeight);
			// KeepAlive keeps this object reachable until its fields have been read, so it cannot
			// be collected partway through the method.
			GC.KeepAlive(this);
			return result;
		}

		public Size GetSize()
		{
			Size result = new Size(_sensorWidth, _sensorHeight);
			GC.KeepAlive(this);
			return result;
		}

		public int GetWidth()
		{
			return _sensorWidth;
		}

		public int GetHeight()
		{
			return _sensorHeight;
		}

		public virtual TemperatureUnit GetNativeTemperatureUnits()
		{
			return TemperatureUnit.Celsius;
		}

		public virtual CAL_RANGE_CLASSIFIER GetCalRangeClassifier(int selectedRange)
		{
			return CAL_RANGE_CLASSIFIER.CAL_RANGE_NORMAL;
		}

		public virtual float GetCalRangeMinTempC(int selectedRange)
		{
			return GetMinCalibratedTempC(selectedRange);
		}

		public virtual float GetCalRangeMaxTempC(int selectedRange)
		{
			return GetMaxCalibratedTempC(selectedRange);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsValidSensorValue(int sensorValue)
		{
			// Both bounds are requested with -1 as the range; what -1 selects is up to the derived
			// class.
			int lowestPossibleSensorValue = GetLowestPossibleSensorValue(-1);
			int highestPossibleSensorValue = GetHighestPossibleSensorValue(-1);
			// A value counts only if the range is well formed: with bounds 0 and 16383, 16383
			// passes and 16384 fails, and if lowest equals highest every value fails.
			if (lowestPossibleSensorValue < highestPossibleSensorValue && sensorValue >= lowestPossibleSensorValue && sensorValue <= highestPossibleSensorValue)
			{
				return true;
			}
			return false;
		}

		public virtual Point GetMinTempLocation(int frameIndex)
		{
			int minTempIndex = GetMinTempIndex(frameIndex);
			int sensorWidth = _sensorWidth;
			// Splits a row-major index into column and row: with width 320, index 650 gives row 2
			// and x = 650 - 640 = 10, so (10, 2); a width of 0 throws DivideByZeroException.
			int row = minTempIndex / sensorWidth;
			Point result = new Point(minTempIndex - sensorWidth * row, row);
			GC.KeepAlive(this);
			return result;
		}

		public virtual int GetMaxTempIndex(int frameIndex)
		{
			int minValueIdx = 0;
			int maxValueIdx = 0;
			Rectangle sensorRect = GetSensorRect();
			// Each call searches the whole sensor, so asking for both the min and max location
			// runs the search twice.
			DetermineMinMaxOfArea(frameIndex, sensorRect, ref minValueIdx, ref maxValueIdx);
			return maxValueIdx;
		}

		public virtual int GetMinTempIndex(int frameIndex)
		{
			int minValueIdx = 0;
			int maxValueIdx = 0;
			Rectangle sensorRect = GetSensorRect();
			DetermineMinMaxOfArea(frameIndex, sensorRect, ref minValueIdx, ref maxValueIdx);
			return minValueIdx;
		}

		public virtual Point GetMaxTempLocation(int frameIndex)
		{
			Point result = default(Point);
			int maxTempIndex = GetMaxTempIndex(frameIndex);
			int sensorWidth = _sensorWidth;
			int row = maxTempIndex / sensorWidth;
			result = new Point(maxTempIndex - sensorWidth * row, row);
			GC.KeepAlive(this);
			return result;
		}

		public virtual int GetMinTempC(int frameIndex, ref float minTempC)
		{
			// Passes along the status from GetTempCByIndex; minTempC is set only as far as that
			// method sets it.
			return GetTempCByIndex(frameIndex, GetMinTempIndex(frameIndex), ref minTempC);
		}

		public virtual int GetMaxTempC(int frameIndex, ref float maxTempC)
		{
			return GetTempCByIndex(frameIndex, GetMaxTempIndex(frameIndex), ref maxTempC);
		}

		public virtual float GetEmissivity()
		{
			// Throws NullReferenceException if _radiometryInfo is still null or was cleared by
			// Dispose.
			float emissivity = _radiometryInfo.GetEmissivity();
			GC.KeepAlive(this);
			return emissivity;
		}

		public virtual float GetBgTempC()
		{
			float bgTempC = _radiometryInfo.GetBgTempC();
			GC.KeepAlive(this);
			return bgTempC;
		}

		public virtual InterpolationScheme GetInterpolationScheme()
		{
			return InterpolationScheme.INTERP_LINEAR;
		}

		public virtual int GetTempCByXYIndex(int frameIndex, int x, int y, ref float tempC)
		{
			int pixelIndex = TranslateSensorPoint2SensorPixelIndex(x, y);
			if (pixelIndex < 0)
			{
				// Out-of-range coordinates return status 87 without calling GetTempCByIndex, so
				// tempC keeps its incoming value.
				return 87;
			}
			return GetTempCByIndex(frameIndex, pixelIndex, ref tempC);
		}

		public virtual MemoryBlock GetTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, TemperatureUnit desiredTempUnits, ref Rectangle areaOfInterest, ref int err, ref double average, ref double stdDev, ref int minTempArrayIndex, ref int maxTempArrayIndex)
		{
			// Uses the sensor's current emissivity, background temperature and transmission
			// coefficient; note that the abstract overload takes transmission before bgTempC.
			float em = GetEmissivity();
			float bgTempC = GetBgTempC();
			float transmissionCorrectionCoeff = GetTransmissionCorrectionCoeff();
			return GetTempMap(frameIndex, tempInDoubles, getPIPScaledData, em, transmissionCorrectionCoeff, bgTempC, desiredTempUnits, ref areaOfInterest, ref err, ref average, ref stdDev, ref minTempArrayIndex, ref maxTempArrayIndex);
		}

		public virtual MemoryBlock GetTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, TemperatureUnit desiredTempUnits, ref int err, ref double average, ref double stdDev, ref int minTempArrayIndex, ref int maxTempArrayIndex)
		{
			// Uses the full sensor as the area; the callee may change areaOfInterest through the
			// ref, but this local copy is dropped afterwards.
			Rectangle areaOfInterest = GetSensorRect();
			return GetTempMap(frameIndex, tempInDoubles, getPIPScaledData, desiredTempUnits, ref areaOfInterest, ref err, ref average, ref stdDev, ref minTempArrayIndex, ref maxTempArrayIndex);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool IsValidPixelIndex(int sensorPixelIndex)
		{
			// Valid indices run from 0 to width * height - 1, so 76799 is the last one on a 320 x
			// 240 sensor.
			return sensorPixelIndex >= 0 && sensorPixelIndex < _sensorHeight * _sensorWidth;
		}

		protected int TranslateSensorPoint2SensorPixelIndex(int x, int y)
		{
			// Rejects negative or too-large coordinates: on 320 x 240, (319, 239) maps to 239 *
			// 320 + 319 = 76799, while (320, 0) returns -1.
			if (x >= 0 && y >= 0)
			{
				int sensorWidth = _sensorWidth;
				if (x < sensorWidth)
				{
					int sensorHeight = _sensorHeight;
					if (y < sensorHeight)
					{
						int pixelIndex = sensorWidth * y + x;
						int result;
						// Checks the computed index against the pixel count once more before
						// returning it.
						if (pixelIndex >= 0 && pixelIndex < sensorHeight * sensorWidth)
						{
							result = pixelIndex;
						}
						else
						{
							result = -1;
						}
						return result;
					}
				}
			}
			return -1;
		}

		protected unsafe int ReadSignedSensorValue(int frameIndex, IIRSensorData sensorData, int pixelIndex)
		{
			int account = 0;
			// The count returned through account is not used; the pointer is indexed with no
			// bounds check, so pixelIndex must already be valid.
			short* irSensorDataPtrDirect = sensorData.GetIRSensorDataPtrDirect(frameIndex, ref account);
			GC.KeepAlive(this);
			return irSensorDataPtrDirect[pixelIndex];
		}

		protected unsafe int ReadUnsignedSensorValue(int frameIndex, IIRSensorData sensorData, int pixelIndex)
		{
			int account = 0;
			short* irSensorDataPtrDirect = sensorData.GetIRSensorDataPtrDirect(frameIndex, ref account);
			GC.KeepAlive(this);
			// Reads the same 16-bit cell as unsigned, so a raw 0xFFFF gives 65535 here but -1 from
			// ReadSignedSensorValue.
			return ((ushort*)irSensorDataPtrDirect)[pixelIndex];
		}

		protected int MakeS32(uint value, IR_SENSOR_DATA_TYPE dt)
		{
			// Only the low 16 bits are kept: 0x0001FFFF becomes 0xFFFF, which is -1 for signed
			// data and 65535 otherwise.
			ushort lowBits = (ushort)value;
			int result;
			if (dt == IR_SENSOR_DATA_TYPE.SENSOR_DATA_SIGNED)
			{
				result = (short)lowBits;
			}
			else
			{
				result = lowBits;
			}
			return result;
		}

		/// <summary>
		/// Standard dispose pattern: when called with disposing false nothing is released;
		/// otherwise the radiometry reference is dropped.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				_radiometryInfo = null;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			// Finalization is suppressed because disposal has already run.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
