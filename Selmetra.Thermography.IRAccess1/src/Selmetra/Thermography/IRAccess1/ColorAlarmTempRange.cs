using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;

namespace Selmetra.Thermography.IRAccess1
{
	/// <summary>
	/// Colour-alarm band. It is kept inside the palette scale and also carries the alarm mode
	/// flags.
	/// </summary>
	internal sealed class ColorAlarmTempRange : TempRangeBase
	{
		private PaletteTempRange _paletteTempRange;

		public ColorAlarmTempRange(IRPaletteObject palette, PaletteTempRange paltteRange)
			: base(palette)
		{
			_paletteTempRange = paltteRange;

			// Don't allow range to be smaller than approved min span.
			float minSpan = MinSpanC;
			float palMinSpan = _paletteTempRange.MinSpanC;

			// Same span check as the isotherm band; a failed check throws IRAccessLibException
			// from the constructor.
			if (!float.IsNaN(minSpan) && !float.IsInfinity(minSpan) && minSpan >= 0.1f && minSpan <= palMinSpan)
			{
				// Force the range into the palette if it is not currently within its range...
				if (EnsureContainmentWithinPaletteRange())
				{

					if (_palette.IsColorAlarmsEnabled)
					{
						_palette.Invalidate();
					}
				}

				ChangeTempUnitsTo(_palette.GetDefaultTempUnits());
				_defaultUnits = true;

			}
			else
			{

				throw new IRAccessLibException();
			}
		}

		public override sealed ColorAlarmRangeSelection GetAlarmMode()
		{
			// Reports "off" whenever alarms are off, and "above range" when only the maximum is
			// enabled or neither bound is.
			ColorAlarmRangeSelection alarmMode = ColorAlarmRangeSelection.ColorAlarmAboveRange;

			if (_palette.IsColorAlarmsEnabled)
			{

				if (_colorAlarmSettings.GetInsideRange())
				{
					alarmMode = ColorAlarmRangeSelection.ColorAlarmInsideRange;
				}
				else
				{
					bool maxEnabled = _colorAlarmSettings.IsScaleMaxEnabled();
					bool minEnabled = _colorAlarmSettings.IsScaleMinEnabled();

					if (maxEnabled && minEnabled)
					{
						alarmMode = ColorAlarmRangeSelection.ColorAlarmOutsideRange;
					}
					else if (!maxEnabled && minEnabled)
					{

						alarmMode = ColorAlarmRangeSelection.ColorAlarmBelowRange;

					}
				}
			}
			else
			{
				alarmMode = ColorAlarmRangeSelection.ColorAlarmOff;
			}
			GC.KeepAlive(this);
			return alarmMode;
		}

		public override sealed void SetAlarmMode(ColorAlarmRangeSelection alarmMode)
		{

			// ColorAlarmOff turns alarms off. Every other listed mode enables alarms; any other
			// value leaves the settings as they are.
			switch (alarmMode)
			{
				case ColorAlarmRangeSelection.ColorAlarmAboveRange:
					_palette.EnableColorAlarms(true);
					_colorAlarmSettings.SetInsideRange(false);
					_colorAlarmSettings.EnableScaleMax(true);
					_colorAlarmSettings.EnableScaleMin(false);
					break;
				case ColorAlarmRangeSelection.ColorAlarmOff:
					_palette.EnableColorAlarms(false);
					break;
				case ColorAlarmRangeSelection.ColorAlarmBelowRange:
					_palette.EnableColorAlarms(true);
					_colorAlarmSettings.SetInsideRange(false);
					_colorAlarmSettings.EnableScaleMax(false);
					_colorAlarmSettings.EnableScaleMin(true);
					break;
				case ColorAlarmRangeSelection.ColorAlarmInsideRange:
					_palette.EnableColorAlarms(true);
					_colorAlarmSettings.SetInsideRange(true);
					_colorAlarmSettings.EnableScaleMax(true);
					_colorAlarmSettings.EnableScaleMin(true);
					break;
				case ColorAlarmRangeSelection.ColorAlarmOutsideRange:
					_palette.EnableColorAlarms(true);
					_colorAlarmSettings.SetInsideRange(false);
					_colorAlarmSettings.EnableScaleMax(true);
					_colorAlarmSettings.EnableScaleMin(true);
					break;
				default:
					break;
			}

			// Repaints only when alarms are on after the switch.
			if (_palette.IsColorAlarmsEnabled)
			{

				_palette.Invalidate();

			}
			GC.KeepAlive(this);
		}

		public override sealed void GetAdjustmentIntervalForHighBoundary([MarshalAs(UnmanagedType.U1)] bool constrained, out double boundaryLowerLimit, out double boundaryUpperLimit)
		{

			// Get temp in C, do limits, and convert...
			double userMax = 0;
			double userMin = 0;

			if (!constrained)
			{
				userMin = _palette.DisplayMinTempC;


				userMax = _palette.DisplayMaxTempC;

			}
			else
			{
				userMax = _paletteSettings.GetScaleMax();

				if (_paletteSettings.GetScaleMax() - _paletteSettings.GetScaleMin() > MinSpanC)
				{
					userMin = MinSpanC + _paletteSettings.GetScaleMin();
				}
				else
				{
					userMin = _paletteSettings.GetScaleMin();
				}
			}

			double newUserMin = userMin;
			TempHelpers.ConvertTemp(ref newUserMin, TemperatureUnit.Celsius, this.ActiveTempUnits);
			boundaryLowerLimit = newUserMin;

			double newUserMax = userMax;
			TempHelpers.ConvertTemp(ref newUserMax, TemperatureUnit.Celsius, this.ActiveTempUnits);
			boundaryUpperLimit = newUserMax;
			GC.KeepAlive(this);
		}

		public override sealed void GetAdjustmentIntervalForLowBoundary([MarshalAs(UnmanagedType.U1)] bool constrained, out double boundaryLowerLimit, out double boundaryUpperLimit)
		{

			// Get temp in C, do limits, and convert...
			double userMax = 0;
			double userMin = 0;

			if (!constrained)
			{
				userMax = _palette.DisplayMaxTempC;

				userMin = _palette.DisplayMinTempC;
			}
			else
			{
				userMin = _paletteSettings.GetScaleMin();

				if (_paletteSettings.GetScaleMax() - _paletteSettings.GetScaleMin() > MinSpanC)
				{
					userMax = _paletteSettings.GetScaleMax() - MinSpanC;
				}
				else
				{
					userMax = _paletteSettings.GetScaleMax();
				}

			}

			double newUserMin = userMin;
			TempHelpers.ConvertTemp(ref newUserMin, TemperatureUnit.Celsius, this.ActiveTempUnits);
			boundaryLowerLimit = newUserMin;

			double newUserMax = userMax;
			TempHelpers.ConvertTemp(ref newUserMax, TemperatureUnit.Celsius, this.ActiveTempUnits);
			boundaryUpperLimit = newUserMax;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Called by Isotherm range or color alarm range to ensure that isotherm or alarm ranges 
		/// are within the palette range.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override sealed bool EnsureContainmentWithinPaletteRange()
		{

			bool adjusted = false;
			float paletteRangeMax = _paletteSettings.GetScaleMax();
			float paletteRangeMin = _paletteSettings.GetScaleMin();

			float rangeMin = _colorAlarmSettings.GetScaleMin();
			float rangeMax = _colorAlarmSettings.GetScaleMax();

			// Steps are ordered so each check sees the value an earlier step set. A minimum above
			// the palette first drops to the palette maximum, then gets checked against the
			// palette minimum.
			if (rangeMin > paletteRangeMax)	// Move range min down if needed
			{
				adjusted = true;
				_colorAlarmSettings.SetScaleMin(paletteRangeMax);
				rangeMin = paletteRangeMax;	// Cache the new value
			}

			if (rangeMin < paletteRangeMin) // Make sure the range min is above the palette min if necessary
			{
				adjusted = true;
				_colorAlarmSettings.SetScaleMin(paletteRangeMin);
			}

			// The maximum is clamped the same way. A band lying wholly below the palette collapses
			// to the palette minimum, one wholly above collapses to the palette maximum.
			if (rangeMax < paletteRangeMin) // Make sure the range max is above the palette min if necessary
			{
				adjusted = true;
				_colorAlarmSettings.SetScaleMax(paletteRangeMin);
				rangeMax = paletteRangeMin; // Cache the new value
			}

			if (rangeMax > paletteRangeMax) // Move Range Max down if necessary
			{
				adjusted = true;
				_colorAlarmSettings.SetScaleMax(paletteRangeMax);
			}

			// Fill in the temp ranges...
			TemperatureUnit rangeUnits = ActiveTempUnits;

			float backMin = _colorAlarmSettings.GetScaleMin();
			TempHelpers.ConvertTemp(ref backMin, TemperatureUnit.Celsius, rangeUnits);
			_rangeMin = backMin;

			TemperatureUnit rangeUnits1 = ActiveTempUnits;
			float backMax = _colorAlarmSettings.GetScaleMax();
			TempHelpers.ConvertTemp(ref backMax, TemperatureUnit.Celsius, rangeUnits1);
			_rangeMax = backMax;
			GC.KeepAlive(this);
			return adjusted;
		}

		//
		// TempRangeBase abstracs implementations
		//
		public override double LowBoundaryTempC
		{
			get
			{
				double backVal = _colorAlarmSettings.GetScaleMin();
				GC.KeepAlive(this);
				return backVal;
			}
			protected set
			{
				_colorAlarmSettings.SetScaleMin((float)value);
				GC.KeepAlive(this);
			}
		}

		public override double HighBoundaryTempC
		{
			get
			{
				double backVal = _colorAlarmSettings.GetScaleMax();
				GC.KeepAlive(this);
				return backVal;
			}
			protected set
			{
				_colorAlarmSettings.SetScaleMax((float)value);
				GC.KeepAlive(this);
			}
		}

		public override float MinSpanC
		{
			get
			{
				return 0.1f;
			}
		}

		//
		// protected methods
		//
		protected sealed override void Invalidate(double origMin, double origMax)
		{

			// Invalidate palette if settings are visible...
			if (origMin != LowBoundaryTempC ||
				origMax != HighBoundaryTempC)
			{

				if (_palette.IsColorAlarmsEnabled)
				{
					_palette.Invalidate();
				}
			}
			GC.KeepAlive(this);
		}

	}
}
