/*
 * Handles Gladiator sensor frames: pixel data is read as 16-bit values, and temperatures come from
 * a Gladiator inverse table limited to 0..32767. `IRSensorGladiator` delegates range queries and
 * temperature conversion to that table, clamping conversions to the extremes found by the min/max
 * scan that `New` runs on frame 0. It also builds pixel maps of an area of interest from frame 0.
 * When PIP-scaled data is requested, or the area is larger than the sensor, the scaled path
 * resamples the sensor by nearest neighbour to 320/400 widths. Otherwise the unscaled path copies
 * rows directly. Both paths widen each value to 2, 4 or 8 bytes.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IRImage
{
	internal sealed partial class UInverseTableGladiator : UInverseTableBase
	{
		/// <summary>
		/// Both temperature bounds start at 0 until other code sets them.
		/// </summary>
		protected UInverseTableGladiator()
		{
			this._lowestTemp = 0f;
			this._highestTemp = 0f;
		}

		/// <summary>
		/// These static bounds repeat `MIN_SENSOR_VALUE` and `MAX_SENSOR_VALUE` below, so callers
		/// can read them without an instance.
		/// </summary>
		public static int GetMinPossibleSensorValue()
		{
			return 0;
		}

		public static int GetMaxPossibleSensorValue()
		{
			return 32767;
		}

		private float _lowestTemp;

		private float _highestTemp;

		private const int MAX_UINVERSE_TABLE_ENTRIES_GLADIATOR = 1022;

		private const int PRECISE_COMPUTATION_STEP = 8;

		/// <summary>
		/// A shift of 3 equals the step of 8, because 1 &lt;&lt; 3 == 8, so shifting right by this
		/// constant divides by the step.
		/// </summary>
		private const int PRECISE_COMPUTATION_STEP_SHIFT = 3;

		private const short MIN_SENSOR_VALUE = 0;

		private const short MAX_SENSOR_VALUE = 32767;
	}

	/// <summary>
	/// Same delegation, KeepAlive and clamping rules as the FlexCam sensor. This class adds its own
	/// pixel-map paths and reads data as unsigned 16-bit values.
	/// </summary>
	internal class IRSensorGladiator : IRSensorPData
	{
		public override float GetMinCalibratedTempC(int selectedRange)
		{
			float minCalibratedTempC = this._uinverseTable.op_MemberSelection().GetMinCalibratedTempC(selectedRange);
			GC.KeepAlive(this);
			return minCalibratedTempC;
		}

		public override float GetMaxCalibratedTempC(int selectedRange)
		{
			float maxCalibratedTempC = this._uinverseTable.op_MemberSelection().GetMaxCalibratedTempC(selectedRange);
			GC.KeepAlive(this);
			return maxCalibratedTempC;
		}

		public override float GetMinDisplayTempC(int selectedRange)
		{
			float minDisplayTempC = this._uinverseTable.op_MemberSelection().GetMinDisplayTempC(selectedRange);
			GC.KeepAlive(this);
			return minDisplayTempC;
		}

		public override float GetMaxDisplayTempC(int selectedRange)
		{
			float maxDisplayTempC = this._uinverseTable.op_MemberSelection().GetMaxDisplayTempC(selectedRange);
			GC.KeepAlive(this);
			return maxDisplayTempC;
		}

		/// <summary>
		/// Background bounds reuse the display bounds of the same range.
		/// </summary>
		public override float GetBackgroundTemp_MinTempC(int selectedRange)
		{
			return this.GetMinDisplayTempC(selectedRange);
		}

		public override float GetBackgroundTemp_MaxTempC(int selectedRange)
		{
			return this.GetMaxDisplayTempC(selectedRange);
		}

		/// <summary>
		/// The range argument is ignored, and the table returns one value for all ranges.
		/// </summary>
		public override int GetLowestPossibleSensorValue(int selectedRange)
		{
			int lowestSensorValue = this._uinverseTable.op_MemberSelection().GetLowestPossibleSensorValue();
			GC.KeepAlive(this);
			return lowestSensorValue;
		}

		public override int GetHighestPossibleSensorValue(int selectedRange)
		{
			int highestSensorValue = this._uinverseTable.op_MemberSelection().GetHighestPossibleSensorValue();
			GC.KeepAlive(this);
			return highestSensorValue;
		}

		/// <summary>
		/// Always anchored at (0,0), sized from the dimensions captured in `New`.
		/// </summary>
		public override Rectangle GetSensorRect()
		{
			Rectangle result = new Rectangle(0, 0, this._sensorWidth, this._sensorHeight);
			GC.KeepAlive(this);
			return result;
		}

		public override void SetTransmissionCorrectionCoeff(float transmissionCorrectionCoeff)
		{
			float normalizedCoeff = transmissionCorrectionCoeff;
			if (TempHelpers.NormalizeTransmissionCorrectionCoefficient(ref normalizedCoeff) != 0)
			{
				throw new ArgumentException("transmissionCorrectionCoeff");
			}
			this._transmissionCorrectionCoeff = normalizedCoeff;
		}

		public override float GetTransmissionCorrectionCoeff()
		{
			return this._transmissionCorrectionCoeff;
		}

		public override int GetMovieTimeOffsetInMilliseconds(int frameIndex)
		{
			return 0;
		}

		/// <summary>
		/// Takes the scaled path when PIP data is requested or the area is larger than the sensor
		/// in either dimension. The scaled path may rewrite `areaOfInterest`, and the caller sees
		/// the change.
		/// </summary>
		public override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err)
		{
			if (getPIPScaledData || areaOfInterest.Width > this._sensorWidth || areaOfInterest.Height > this._sensorHeight)
			{
				return this.GetPixelDataMapScaled(-1, -1, valueByteAlignment, ref areaOfInterest, ref err);
			}
			return this.GetPixelDataMapUnscaled(valueByteAlignment, ref areaOfInterest, ref err);
		}

		public override int ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff, ref float sensorValue)
		{
			// Left at 0 for every rejected input.
			sensorValue = 0f;
			if (!TempHelpers.IsValidTempC(tempC))
			{
				GC.KeepAlive(this);
				return 87;
			}
			if (!TempHelpers.IsValidTempC(bgTempC))
			{
				GC.KeepAlive(this);
				return 87;
			}
			if (!TempHelpers.IsValidEmissivity(em))
			{
				GC.KeepAlive(this);
				return 87;
			}
			float normalizedEm = em;
			TempHelpers.NormalizeEmissivity(ref normalizedEm);
			sensorValue = this._uinverseTable.op_MemberSelection().ConvertTempC2SensorValue(tempC, normalizedEm, transmissionCoeff, bgTempC);
			// Clamped into the span between the sensor values at this frame's min and max
			// temperature indices.
			float minSensorValue = this.GetSensorValue_Energy(frameIndex, this.GetMinTempIndex(frameIndex));
			if (sensorValue < minSensorValue)
			{
				sensorValue = minSensorValue;
			}
			float maxSensorValue = this.GetSensorValue_Energy(frameIndex, this.GetMaxTempIndex(frameIndex));
			if (sensorValue > maxSensorValue)
			{
				sensorValue = maxSensorValue;
			}
			return 0;
		}

		/// <summary>
		/// Same checks and error values as the FlexCam factory. The only difference is that the
		/// min/max scan here treats data as unsigned.
		/// </summary>
		public static IRSensorGladiator New(IRadiometryInfo radiometryInfo, IIRSensorData irSensorData, IIRImageCoefficientsGladiator coeffs, ref int err)
		{
			if (radiometryInfo == null || irSensorData == null || coeffs == null)
			{
				err = 87;
				return null;
			}
			if (irSensorData.GetIRDataWidth() == 0 || irSensorData.GetIRDataHeight() == 0)
			{
				err = 13;
				return null;
			}
			using (GladiatorSensorHandle sensorHandle = new GladiatorSensorHandle())
			{
				try
				{
					sensorHandle.reset(new IRSensorGladiator());
				}
				catch (OutOfMemoryException)
				{
					sensorHandle.reset(null);
				}
				IRSensorGladiator irsensorGladiator = sensorHandle.get();
				if (irsensorGladiator == null)
				{
					err = 8;
				}
				else
				{
					irsensorGladiator._sensorWidth = irSensorData.GetIRDataWidth();
					irsensorGladiator._sensorHeight = irSensorData.GetIRDataHeight();
					irsensorGladiator._radiometryInfo = radiometryInfo;
					irsensorGladiator._sensorData = irSensorData;
					// The factory sets `err`. The scan runs only when a table was created, and its
					// status replaces `err`.
					irsensorGladiator._uinverseTable.reset(UInverseTableGladiator.New(coeffs, ref err));
					if (irsensorGladiator._uinverseTable.get() != null)
					{
						err = irsensorGladiator.IdentifyMinAndMaxOfTheSensor_UShort(0, -1, -1);
					}
					if (err == 0)
					{
						return sensorHandle.release();
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Reads through `ReadSignedSensorValue` with 0 as its first argument. Subclasses can
		/// override this.
		/// </summary>
		protected virtual int GetSensorValueInternal(IIRSensorData sensorData, int pixelIndex)
		{
			return this.ReadSignedSensorValue(0, sensorData, pixelIndex);
		}

		/// <summary>
		/// Widens the requested span to cover at least 0 through `MAX_SENSOR_VALUE()`. For example,
		/// a request of 120..9000 becomes 0..`MAX_SENSOR_VALUE()`, while a negative low bound is
		/// kept.
		/// </summary>
		protected override unsafe int ComputeTempConversionTableForSensorDataRange(int lowSensorValue, int highSensorValue, void* conversionTable, float em, float transmissionCoeff, float bgTempC)
		{
			int lowEndPoint = Math.Min(0, lowSensorValue);
			int highEndPoint = Math.Max(this.MAX_SENSOR_VALUE(), highSensorValue);
			int result = this._uinverseTable.op_MemberSelection().ComputeTempConversionTableForSensorDataRange((short)lowEndPoint, (short)highEndPoint, conversionTable, em, transmissionCoeff, bgTempC);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Scans the raw frame buffer of `frameIndex` within `sensorArea` and reports the indices
		/// of the smallest and largest values.
		/// </summary>
		protected override unsafe int DetermineMinMaxOfArea(int frameIndex, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
		{
			int err = 0;
			int result = this.ConvertShortMinMaxToArea(this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err), sensorArea, ref minValueIdx, ref maxValueIdx);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Copies the area of interest from frame 0 row by row into a new block, converting each
		/// value to `valueByteAlignment` bytes.
		/// </summary>
		protected unsafe MemoryBlock GetPixelDataMapUnscaled(int valueByteAlignment, ref Rectangle areaOfInterest, ref int err)
		{
			IR_SENSOR_DATA_TYPE ir_sensor_DATA_TYPE = this.GetIRSensorDataType();
			short* signedData = null;
			ushort* unsignedData = null;
			int outIndex = 0;
			int left = areaOfInterest.Left;
			int top = areaOfInterest.Top;
			int height = areaOfInterest.Height;
			int width = areaOfInterest.Width;
			using (MemoryBlockHandle blockHandle = new MemoryBlockHandle())
			{
				// Block size is width × height × bytes per value. For example, 160 × 120 × 4 gives
				// 76800 bytes.
				blockHandle.reset(MemoryBlock.New((uint)(areaOfInterest.Width * areaOfInterest.Height * valueByteAlignment)));
				if (blockHandle.get() == null)
				{
					err = 8;
				}
				else
				{
					if (ir_sensor_DATA_TYPE == IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_SHORT)
					{
						signedData = this._sensorData.GetIRSensorDataPtrDirect(0, ref err);
					}
					else
					{
						unsignedData = (ushort*)this._sensorData.GetIRSensorDataPtrDirect(0, ref err);
					}
					// Both data types are read through a `ushort` pointer, so signed values arrive
					// as their 16-bit pattern.
					ushort* source = (ir_sensor_DATA_TYPE != IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_SHORT) ? unsignedData : (ushort*)signedData;
					if (valueByteAlignment == 4)
					{
						int* target = (int*)blockHandle.op_MemberSelection().GetMemoryPtrDirect();
						for (int row = 0; row < height; row++)
						{
							// Start of the area's row within the full sensor row. With a sensor
							// width of 320, top 10 and left 5, row 0 starts at element 3205.
							ushort* pixel = source + (this._sensorWidth * (row + top) + left);
							for (int col = 0; col < width; col++)
							{
								// Zero-extended from `ushort`, so a stored -1 becomes 65535. The
								// 8-byte branch below behaves the same way.
								target[outIndex] = *pixel;
								pixel++;
								outIndex++;
							}
						}
					}
					else if (valueByteAlignment == 2)
					{
						short* target = (short*)blockHandle.op_MemberSelection().GetMemoryPtrDirect();
						for (int row = 0; row < height; row++)
						{
							ushort* pixel = source + (this._sensorWidth * (row + top) + left);
							for (int col = 0; col < width; col++)
							{
								// Narrowing back to `short` restores the original 16-bit pattern.
								target[outIndex] = (short)(*pixel);
								pixel++;
								outIndex++;
							}
						}
					}
					else if (valueByteAlignment == 8)
					{
						long* target = (long*)blockHandle.op_MemberSelection().GetMemoryPtrDirect();
						for (int row = 0; row < height; row++)
						{
							ushort* pixel = source + (this._sensorWidth * (row + top) + left);
							for (int col = 0; col < width; col++)
							{
								target[outIndex] = *pixel;
								pixel++;
								outIndex++;
							}
						}
					}
				}
				// `err` is not reset on entry, so a nonzero value, whether passed in or set by the
				// pointer fetch, discards the block and returns null.
				if (err != 0)
				{
					if (blockHandle.get() != null)
					{
						blockHandle.reset(null);
					}
					GC.KeepAlive(this);
					return null;
				}
				MemoryBlock result = blockHandle.release();
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Resamples the whole sensor of frame 0 onto an output grid by nearest neighbour. The grid
		/// size comes from the area's width, and the area's position is not used.
		/// </summary>
		protected unsafe MemoryBlock GetPixelDataMapScaled(int width_out_override, int height_out_override, int valueByteAlignment, ref Rectangle areaOfInterest, ref int err)
		{
			this.GetIRSensorDataType();
			int width_in = this._sensorWidth;
			int height_in = this._sensorHeight;
			int width;
			int height;
			int areaWidth = areaOfInterest.Width;
			// Widths 120 and 160 are doubled in both dimensions and written back into
			// `areaOfInterest`. Widths 320 and 400 are kept. Any other width returns null with
			// `err` untouched.
			if (areaWidth == 120 || areaWidth == 160)
			{
				width = areaOfInterest.Width << 1;
				height = areaOfInterest.Height << 1;
				areaOfInterest.Width = width;
				areaOfInterest.Height = height;
			}
			else if (areaWidth == 320 || areaWidth == 400)
			{
				width = areaOfInterest.Width;
				height = areaOfInterest.Height;
			}
			else
			{
				return null;
			}
			// -1 means the size derived above is used. `GetPixelDataMap` always passes -1.
			int width_out = (-1 == width_out_override) ? width : width_out_override;
			int height_out = (-1 == height_out_override) ? height : height_out_override;
			using (MemoryBlockHandle blockHandle = new MemoryBlockHandle())
			{
				blockHandle.reset(MemoryBlock.New((uint)(height_out * width_out * valueByteAlignment)));
				if (blockHandle.get() == null)
				{
					err = 8;
				}
				else
				{
					ushort* source = (ushort*)this._sensorData.GetIRSensorDataPtrDirect(0, ref err);
					short* shortTarget = null;
					int* intTarget = null;
					long* longTarget = null;
					if (valueByteAlignment == 2)
					{
						shortTarget = (short*)blockHandle.op_MemberSelection().GetMemoryPtrDirect();
					}
					else if (valueByteAlignment == 4)
					{
						intTarget = (int*)blockHandle.op_MemberSelection().GetMemoryPtrDirect();
					}
					else if (valueByteAlignment == 8)
					{
						longTarget = (long*)blockHandle.op_MemberSelection().GetMemoryPtrDirect();
					}
					int outIndex = 0;
					// Samples the centre of each output cell. The source row is
					// height_in·(2·row+1) / (2·height_out). With 240 rows input and 480 output,
					// rows 0 and 1 map to source row 0, and row 2 maps to source row 1.
					int rowPosition = height_in;
					for (int row = 0; row < height_out; row++)
					{
						int sourceRow = rowPosition / (height_out << 1);
						int columnPosition = width_in;
						for (int col = 0; col < width_out; col++)
						{
							int sourceColumn = columnPosition / (width_out * 2);
							// Indexes with the full sensor width, so values come from the whole
							// sensor and not from an offset area.
							ushort value = source[this._sensorWidth * sourceRow + sourceColumn];
							switch (valueByteAlignment)
							{
							case 2:
								shortTarget[outIndex] = (short)value;
								break;
							case 4:
								intTarget[outIndex] = value;
								break;
							case 8:
								longTarget[outIndex] = value;
								break;
							}
							// Advancing by 2·width_in keeps the column numerator equal to
							// width_in·(2·col+1), matching the row formula.
							columnPosition += width_in * 2;
							outIndex++;
						}
						rowPosition += height_in * 2;
					}
				}
				// Same failure rule as the unscaled path: any nonzero `err` releases the block and
				// yields null.
				if (err != 0)
				{
					if (blockHandle.get() != null)
					{
						blockHandle.reset(null);
					}
					GC.KeepAlive(this);
					return null;
				}
				MemoryBlock result = blockHandle.release();
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Mirrors FlexCam disposal. The base is disposed first, then the table handle in
		/// `finally`, and the finalizer path disposes only the base.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
		{
			if (fDisposing)
			{
				try
				{
					base.Dispose(true);
				}
				finally
				{
					this._uinverseTable.Dispose();
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private float _transmissionCorrectionCoeff;

		private readonly UInverseTableHandle _uinverseTable = new UInverseTableHandle();
	}
}
