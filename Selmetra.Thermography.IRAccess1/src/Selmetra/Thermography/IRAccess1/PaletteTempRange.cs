/*
 * Represents the palette's own manual scale, stored in Celsius by the palette scale setup, and
 * owns the isotherm and color alarm ranges that must stay inside it. Construction caches the scale
 * in the default unit, then builds the child ranges, each of which checks its span against this
 * object's MinSpanC and clamps itself into the scale. After a boundary change, Invalidate redraws
 * the palette and re-clamps both children so they follow the new scale.
 */
using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;

namespace Selmetra.Thermography.IRAccess1
{
	internal sealed class PaletteTempRange : TempRangeBase
	{
		private IsothermTempRange _isothermRange;
		private ColorAlarmTempRange _colorAlarmRange;

		public PaletteTempRange(IRPaletteObject palette) : base(palette)
		{

			_isothermRange = null;
			_colorAlarmRange = null;

			// Initial state:
			float rangeMin = _paletteSettings.GetScaleMin();
			// _rangeUnits holds the palette's default unit, set by the base constructor, so the
			// cached bounds start in that unit.
			TempHelpers.ConvertTemp(ref rangeMin, TemperatureUnit.Celsius, _rangeUnits);
			_rangeMin = rangeMin;

			float rangeMax = _paletteSettings.GetScaleMax();
			TempHelpers.ConvertTemp(ref rangeMax, TemperatureUnit.Celsius, _rangeUnits);
			_rangeMax = rangeMax;
			// The isotherm range is always created, while the color alarm range exists only when
			// the palette has a color alarm setup, so GetColorAlarmTempRange can return null.
			// Either child constructor throws if this palette's minimum span is below 0.1 °C.
			_isothermRange = new IsothermTempRange(_palette, this);
			_defaultUnits = true;

			if (null != _colorAlarmSettings)
			{
				_colorAlarmRange = new ColorAlarmTempRange(_palette, this);
			}
		}

		public override sealed void GetAdjustmentIntervalForHighBoundary([MarshalAs(UnmanagedType.U1)] bool constrained, out double boundaryLowerLimit, out double boundaryUpperLimit)
		{

			// Get temp in C, do limits, and convert...
			double userMax = _palette.DisplayMaxTempC;
			double userMin = _palette.DisplayMinTempC;

			// Constrained, the high bound must stay at least MinSpanC above the scale minimum:
			// display -20..120 °C, scale min 30, span 2 gives 32..120; with a scale min of 119.5
			// the lower limit falls back to 118.
			if (constrained)
			{

				if ((_palette.DisplayMaxTempC - _paletteSettings.GetScaleMin()) > MinSpanC)
				{
					userMin = MinSpanC + _paletteSettings.GetScaleMin();
				}
				else
				{
					userMin = _palette.DisplayMaxTempC - MinSpanC;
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
			double userMax = _palette.DisplayMaxTempC;
			double userMin = _palette.DisplayMinTempC;

			// Constrained, the low bound must stay at least MinSpanC below the scale maximum:
			// display -20..120 °C, scale max 80, span 2 gives -20..78.
			if (constrained)
			{

				if (_paletteSettings.GetScaleMax() - _palette.DisplayMinTempC > MinSpanC)
				{
					userMax = _paletteSettings.GetScaleMax() - MinSpanC;
				}
				else
				{
					userMax = MinSpanC + _palette.DisplayMinTempC;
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

		public IsothermTempRange GetIsothermTempRange()
		{
			return _isothermRange;
		}

		public ColorAlarmTempRange GetColorAlarmTempRange()
		{
			return _colorAlarmRange;
		}

		public override double LowBoundaryTempC
		{
			get
			{
				double backVal = _paletteSettings.GetScaleMin();
				GC.KeepAlive(this);
				return backVal;
			}
			protected set
			{
				_paletteSettings.SetScaleMin((float)value);
				GC.KeepAlive(this);
			}
		}

		public override double HighBoundaryTempC
		{
			get
			{
				double backVal = _paletteSettings.GetScaleMax();
				GC.KeepAlive(this);
				return backVal;
			}
			protected set
			{
				_paletteSettings.SetScaleMax((float)value);
				GC.KeepAlive(this);
			}

		}

		public override float MinSpanC
		{
			get
			{
				// Unlike the children's fixed 0.1 °C, this span is read from the palette data for
				// manual scale mode.
				float backVal = _paletteSettings.GetIRPaletteData().ReadMinPaletteSpanCForManualScaleMode();
				GC.KeepAlive(this);
				return backVal;
			}
		}

		//
		// protected methods
		//
		protected sealed override void Invalidate(double origMin, double origMax)
		{
			// A change of the palette bounds redraws first; then each child is clamped into the
			// new scale and redraws again only if it moved and its overlay is enabled, so one call
			// may request several redraws.
			if (origMin != LowBoundaryTempC || origMax != HighBoundaryTempC)
			{
				_palette.Invalidate();
			}

			if (_isothermRange.EnsureContainmentWithinPaletteRange())
			{
				if (_palette.IsIsothermsEnabled)
				{
					_palette.Invalidate();
				}
			}

			if (_colorAlarmRange != null && _colorAlarmRange.EnsureContainmentWithinPaletteRange())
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
