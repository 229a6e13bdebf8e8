using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;

namespace Selmetra.Thermography.IRAccess1
{
	internal abstract partial class TempRangeBase : IRTempRange2
	{
		#region Protected Data

		/// <summary>
		/// Every bound is kept in Celsius in the settings objects; _rangeMin and _rangeMax hold the
		/// same bounds converted to the active unit for callers.
		/// </summary>
		protected IRPaletteObject _palette;

		protected IIRPaletteScaleSetup _paletteSettings;
		protected IIRIsothermScaleSetup _isothermSettings;
		protected IIRColorAlarmScaleSetup _colorAlarmSettings;

		/// <summary>
		/// Unit that _rangeMin and _rangeMax are expressed in; starts as the palette's default
		/// unit.
		/// </summary>
		protected TemperatureUnit _rangeUnits;

		protected double _rangeMin;
		protected double _rangeMax;
		protected bool _defaultUnits;

		#endregion

		/// <summary>
		/// Caches the three scale setups from the palette; the colour-alarm setup may be null,
		/// which PaletteTempRange checks before building a ColorAlarmTempRange.
		/// </summary>
		public TempRangeBase(IRPaletteObject palette)
		{
			_palette = palette;

			_paletteSettings = palette.GetInternalPaletteSettings();
			_isothermSettings = _palette.GetInternalIsothermSettings();
			_colorAlarmSettings = _palette.GetInternalColorAlarmSettings();

			_rangeUnits = _palette.GetDefaultTempUnits();
			_defaultUnits = true;
		}

		/// <summary>
		/// Changing the unit goes through ChangeTempUnitsTo so the cached bounds are
		/// converted along with it.
		/// </summary>
		public virtual TemperatureUnit TempUnits
		{
			get { return ActiveTempUnits; }
			set
			{
				ChangeTempUnitsTo(value);
			}
		}

		/// <summary>
		/// Absolute floor for any band, taken from the palette's display minimum and converted to
		/// the active unit.
		/// </summary>
		public virtual double LowBoundaryTempLimit
		{
			get
			{
				// Get temp in C to use absolute min/max of palette.
				double backTemp = _palette.DisplayMinTempC;
				TempHelpers.ConvertTemp(ref backTemp,
									   TemperatureUnit.Celsius,
									   this.ActiveTempUnits);
				// Keeps this object reachable until the conversion has finished.
				GC.KeepAlive(this);
				return backTemp;
			}
		}

		public virtual double HighBoundaryTempLimit
		{
			get
			{
				// Get temp in C to use absolute min/max of palette.
				double backTemp = _palette.DisplayMaxTempC;
				TempHelpers.ConvertTemp(ref backTemp,
										TemperatureUnit.Celsius,
									   	this.ActiveTempUnits);
				GC.KeepAlive(this);
				return backTemp;
			}
		}

		/// <summary>
		/// Sets lower boundary temp.
		/// Boundary is matained while lower boundary is being constrained
		/// to be at least MinSpan below maximum.
		/// </summary>
		/// <param name="desiredMin">Desired Temperature.</param>
		/// <returns>Adjusted temperature.</returns>
		public virtual double SetLowBoundaryTemp(double desiredMin)
		{
			// Validation runs in the caller's unit before anything is converted or stored.
			Validators.IsValidTempValue(true, desiredMin, this.ActiveTempUnits);

			// Store orig values.
			double origMin = LowBoundaryTempC;
			// The pre-change Celsius bounds let Invalidate skip a refresh when clamping left both
			// bounds unchanged.
			double origMax = HighBoundaryTempC;

			// adjust as neccessary...
			AdjustLowerBoundary(desiredMin);

			// Invalidate palette...
			Invalidate(origMin, origMax);

			// Returns the bound after clamping, in the active unit, which may differ from
			// desiredMin.
			return _rangeMin;
		}

		/// <summary>
		/// Set high boundary temp.
		/// Boundary is maintained while higher boundary is being 
		/// constrained to be at least MinSpan above minimum. 
		/// </summary>
		/// <param name="desiredMax">Desired Temperature.</param>
		/// <returns>Adjusted Temperature.</returns>
		public virtual double SetHighBoundaryTemp(double desiredMax)
		{
			// Same order as SetLowBoundaryTemp: validate, snapshot, adjust, then invalidate.
			Validators.IsValidTempValue(true, desiredMax, this.ActiveTempUnits);

			// store the original values ...
			double origMin = LowBoundaryTempC;
			double origMax = HighBoundaryTempC;

			// Adjust as neccessary...
			AdjustUpperBoundary(desiredMax);

			// Invalidate palette...
			Invalidate(origMin, origMax);

			// Adjusted maximum in the active unit after clamping.
			return _rangeMax;
		}

		public virtual ColorAlarmRangeSelection GetAlarmMode()
		{
			throw new NotSupportedException("Not supported for this temperature range object");
		}

		public virtual void SetAlarmMode(ColorAlarmRangeSelection alarmMode)
		{
			throw new NotSupportedException("Not supported for this temperature range object");
		}

		public virtual int GetTempLocationWithinRange(double temp, TemperatureUnit tempUnits)
		{
			throw new NotSupportedException("Method 'GetTempLocationWithinRange' is obsoleted");
		}

		/// <summary>
		/// A span converts with the scale factor only, without the 32 offset: 0.1 °C becomes 0.18
		/// °F. Any unit that is not Fahrenheit returns the Celsius value unchanged.
		/// </summary>
		public virtual float MinSpan
		{
			get
			{
				float minSpan = MinSpanC;
				if (TemperatureUnit.Fahrenheit == ActiveTempUnits)
				{
					minSpan = minSpan * 1.8f;
				}

				return minSpan;
			}
		}

		/// <summary>
		/// Called by Isotherm range or color alarm range to ensure that isotherm or alarm ranges 
		/// are within the palette range.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool EnsureContainmentWithinPaletteRange()
		{
			// The palette band is the outer range itself, so it never needs pulling inside
			// anything.
			return false;
		}

		// Adjust for a lower range Min setting 
		// (bounds within MinSpan & RangeMax)
		protected void AdjustLowerBoundary(double desiredMin)
		{
			// convert desired min to celsius
			double adjustedValue = desiredMin;
			// All clamping is done in Celsius against the palette's display limits.
			TempHelpers.ConvertTemp(ref adjustedValue, ActiveTempUnits, TemperatureUnit.Celsius);

			// check against the Mins of the Palette...
			if (adjustedValue < _palette.DisplayMinTempC)
			{

				// Below the display floor the low bound snaps to the floor and the high bound
				// stays where it is.
				LowBoundaryTempC = _palette.DisplayMinTempC;

			}
			else if (adjustedValue > _palette.DisplayMaxTempC - MinSpanC)
			{

				// Too close to the display ceiling: both bounds are pinned to the top so the span
				// is exactly MinSpanC. With a ceiling of 150 and a span of 2, the band becomes
				// 148–150.
				HighBoundaryTempC = _palette.DisplayMaxTempC;
				LowBoundaryTempC = _palette.DisplayMaxTempC - MinSpanC;

			}
			else
			{

				// Pushes the high bound up when the new minimum would leave less than MinSpanC
				// between them.
				if (adjustedValue > HighBoundaryTempC - MinSpanC)
				{
					HighBoundaryTempC = MinSpanC + adjustedValue;
				}

				LowBoundaryTempC = adjustedValue;

			}

			// convert back...
			double backMin = LowBoundaryTempC;
			TempHelpers.ConvertTemp(ref backMin, TemperatureUnit.Celsius, ActiveTempUnits);
			// Both cached bounds are refreshed, because either one may have moved.
			_rangeMin = backMin;

			double backMax = HighBoundaryTempC;
			TempHelpers.ConvertTemp(ref backMax, TemperatureUnit.Celsius, ActiveTempUnits);
			_rangeMax = backMax;
			GC.KeepAlive(this);
		}

		// Adjust for a higher range Max setting 
		// (bounds within MinSpan & RangeMin)
		protected void AdjustUpperBoundary(double desiredMax)
		{
			// minLimit is read here but the clamping below reads DisplayMinTempC directly.
			double minLimit = _palette.DisplayMinTempC;
			double minSpan = MinSpanC;

			// convert desired max to celsius
			double adjustedValue = desiredMax;
			TempHelpers.ConvertTemp(ref adjustedValue, ActiveTempUnits, TemperatureUnit.Celsius);

			// check against the limits of the Palette...
			if (adjustedValue < minSpan + _palette.DisplayMinTempC)
			{

				// Too close to the display floor: both bounds are pinned to the bottom with
				// exactly MinSpanC between them.
				LowBoundaryTempC = _palette.DisplayMinTempC;
				HighBoundaryTempC = minSpan + _palette.DisplayMinTempC;

			}
			else if (adjustedValue > _palette.DisplayMaxTempC)
			{

				HighBoundaryTempC = _palette.DisplayMaxTempC;

			}
			else
			{

				// Pulls the low bound down when the new maximum would leave less than MinSpanC
				// between them.
				if (adjustedValue < LowBoundaryTempC + minSpan)
				{
					LowBoundaryTempC = adjustedValue - MinSpanC;
				}

				HighBoundaryTempC = adjustedValue;

			}

			// convert back...
			double backMin = LowBoundaryTempC;
			TempHelpers.ConvertTemp(ref backMin, TemperatureUnit.Celsius, ActiveTempUnits);
			_rangeMin = backMin;

			double backMax = HighBoundaryTempC;
			TempHelpers.ConvertTemp(ref backMax, TemperatureUnit.Celsius, ActiveTempUnits);
			_rangeMax = backMax;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Called after a bound changes, with the Celsius bounds as they were beforehand; each
		/// subclass decides whether the display needs repainting.
		/// </summary>
		protected abstract void Invalidate(double origMin, double origMax);

		public abstract void GetAdjustmentIntervalForHighBoundary([MarshalAs(UnmanagedType.U1)] bool constrained, out double boundaryLowerLimit, out double boundaryUpperLimit);

		public abstract void GetAdjustmentIntervalForLowBoundary([MarshalAs(UnmanagedType.U1)] bool constrained, out double boundaryLowerLimit, out double boundaryUpperLimit);

		public abstract double LowBoundaryTempC { get; protected set; }

		public abstract double HighBoundaryTempC { get; protected set; }

		public abstract float MinSpanC { get; }

	}
}
