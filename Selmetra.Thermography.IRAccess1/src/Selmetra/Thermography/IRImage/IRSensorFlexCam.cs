/*
 * Wraps a FlexCam sensor's signed 16-bit pixel data and answers temperature-range and sensor-value
 * queries by delegating to a FlexCam inverse table held in `_uinverseTable`. `New` is the only
 * construction path shown. It validates its inputs, builds the instance inside a handle, attaches
 * the table built from the coefficients, and then scans frame 0 for its minimum and maximum. Only
 * after all of that succeeds does it hand the instance out. Temperature-to-sensor conversion
 * relies on that min/max scan, because results are clamped to the sensor values found at the
 * frame's extreme indices.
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
	internal class IRSensorFlexCam : IRSensorPData
	{
		/// <summary>
		/// Every table-backed getter follows one pattern: call through the handle, then
		/// `GC.KeepAlive(this)` before returning.
		/// </summary>
		public override float GetMinCalibratedTempC(int selectedRange)
		{
			float minCalibratedTempC = this._uinverseTable.op_MemberSelection().GetMinCalibratedTempC(selectedRange);
			// Keeps this instance reachable until the call through `_uinverseTable` has returned,
			// so it cannot be collected and finalized partway through that call.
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
		/// The background-temperature bounds are the display bounds of the same range.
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
		/// `selectedRange` is not passed on, so the table gives the same lowest value (and, below,
		/// the same highest value) for every range.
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
		/// The helper may adjust the value in place. A nonzero status throws and leaves the stored
		/// coefficient unchanged.
		/// </summary>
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

		/// <summary>
		/// FlexCam data carries no per-frame timing here, so every frame reports an offset of 0.
		/// </summary>
		public override int GetMovieTimeOffsetInMilliseconds(int frameIndex)
		{
			return 0;
		}

		public override int ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff, ref float sensorValue)
		{
			// Zeroed first so that every early return of 87 leaves `sensorValue` at 0.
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
			// Clamps the converted value to the sensor values at this frame's min and max
			// temperature indices. For example, if the table yields 20000 but the max index holds
			// 15000, the result is 15000.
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
		/// Returns null with `err` set to 87 when any argument is null, 13 for a zero width or
		/// height, and 8 when allocation fails. Otherwise `err` comes from the table factory or the
		/// min/max scan.
		/// </summary>
		public static IRSensorFlexCam New(IRadiometryInfo radiometryInfo, IIRSensorData irSensorData, IIRImageCoefficientsFlexCam coeffs, ref int err)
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
			// The handle owns the new instance until `release()`. Every path that returns null
			// leaves the instance in the handle when the `using` block disposes it.
			using (FlexCamSensorHandle sensorHandle = new FlexCamSensorHandle())
			{
				try
				{
					sensorHandle.reset(new IRSensorFlexCam());
				}
				catch (OutOfMemoryException)
				{
					sensorHandle.reset(null);
				}
				IRSensorFlexCam irsensorFlexCam = sensorHandle.get();
				if (irsensorFlexCam == null)
				{
					err = 8;
				}
				else
				{
					irsensorFlexCam._sensorWidth = irSensorData.GetIRDataWidth();
					irsensorFlexCam._sensorHeight = irSensorData.GetIRDataHeight();
					irsensorFlexCam._radiometryInfo = radiometryInfo;
					irsensorFlexCam._sensorData = irSensorData;
					// `UInverseTableFlexCam.New` writes its own status into `err`. The min/max
					// scan below runs only when a table came back.
					irsensorFlexCam._uinverseTable.reset(UInverseTableFlexCam.New(coeffs, ref err));
					if (irsensorFlexCam._uinverseTable.get() != null)
					{
						err = irsensorFlexCam.IdentifyMinAndMaxOfTheSensor_Short(0, -1, -1);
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
		/// Both bounds are narrowed to `short`. FlexCam values lie within ±16383, so they fit.
		/// </summary>
		protected override unsafe int ComputeTempConversionTableForSensorDataRange(int lowSensorValue, int highSensorValue, void* conversionTable, float em, float transmissionCoeff, float bgTempC)
		{
			int result = this._uinverseTable.op_MemberSelection().ComputeTempConversionTableForSensorDataRange((short)lowSensorValue, (short)highSensorValue, conversionTable, em, transmissionCoeff, bgTempC);
			GC.KeepAlive(this);
			return result;
		}

		protected override unsafe int DetermineMinMaxOfArea(int frameIndex, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
		{
			int err = 0;
			int result = this.ConvertShortMinMaxToArea(this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err), sensorArea, ref minValueIdx, ref maxValueIdx);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Signed, symmetric sensor range of -16383..16383, which matches the `_Short` min/max scan
		/// used in `New`.
		/// </summary>
		protected override int MIN_SENSOR_VALUE()
		{
			return -16383;
		}

		protected override int MAX_SENSOR_VALUE()
		{
			return 16383;
		}

		/// <summary>
		/// On explicit disposal the base is disposed first, and the table handle is disposed in
		/// `finally` so that it is released even if the base throws. On the finalizer path only the
		/// base is disposed, since the handle is another managed object.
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

		/// <summary>
		/// Set only through `SetTransmissionCorrectionCoeff`, after normalization.
		/// </summary>
		private float _transmissionCorrectionCoeff;

		private readonly UInverseTableHandle _uinverseTable = new UInverseTableHandle();
	}
}
