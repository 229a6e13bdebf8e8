/*
 * Keeps a palette's isotherm band, held in Celsius by the isotherm scale setup, inside the
 * palette's scale and reports how far each of its bounds may move. The inherited set methods run
 * the shared boundary adjustment, which writes through LowBoundaryTempC and HighBoundaryTempC,
 * then call Invalidate here to redraw when a bound changed. The palette range calls
 * EnsureContainmentWithinPaletteRange after its own scale moves, so the band is pulled back inside
 * it, and the cached bounds in the active unit are refreshed whenever an isotherm setup exists.
 */
using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;

namespace Selmetra.Thermography.IRAccess1
{
	internal sealed class IsothermTempRange : TempRangeBase
	{
		private PaletteTempRange _paletteTempRange;

		/// <summary>
		/// The fixed 0.1 °C span of this range must not exceed the palette's own minimum span, or
		/// construction throws; with a palette minimum span of 0.05 °C, for example, no isotherm
		/// range can be built.
		/// </summary>
		public IsothermTempRange(IRPaletteObject palette, PaletteTempRange paletteTempRange) : base(palette)
		{
			_paletteTempRange = paletteTempRange;

			// Make sure we don't get a min span greater than palette span...
			float minSpan = MinSpanC;
			float palMinSpan = _paletteTempRange.MinSpanC;

			if (!float.IsNaN(minSpan) && !float.IsInfinity(minSpan) && minSpan >= 0.1f && minSpan <= palMinSpan)
			{

				// Force the range into the palette if it is not currently within its range...
				if (EnsureContainmentWithinPaletteRange())
				{
					if (_palette.IsIsothermsEnabled)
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

		public override sealed void GetAdjustmentIntervalForHighBoundary([MarshalAs(UnmanagedType.U1)] bool constrained, out double boundaryLowerLimit, out double boundaryUpperLimit)
		{

			// Get temp in C, do limits, and convert...
			double userMax = 0;
			double userMin = 0;

			// Unconstrained, the high bound may range over the whole display span. Constrained, it
			// stays within the palette scale and at least MinSpanC above the scale minimum: scale
			// 20..30 °C gives 20.1..30 °C, while a scale span of 0.1 °C or less leaves the full
			// scale.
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

			// Mirror of the high case: constrained, the low bound runs from the scale minimum to
			// MinSpanC below the scale maximum, so scale 20..30 °C gives 20..29.9 °C.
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

			IIRIsothermScaleSetup isothermSettings = _isothermSettings;

			// Without an isotherm setup nothing is clamped, false is returned and the cached
			// bounds keep their previous values.
			if (null != isothermSettings)
			{
				// A minimum outside the palette scale on either side is reset to the scale
				// minimum, and a maximum outside it to the scale maximum: palette 20..30 °C with
				// isotherm 35..40 °C becomes 20..30 °C, and 22..35 °C becomes 22..30 °C.
				if (isothermSettings.GetScaleMin() > _paletteSettings.GetScaleMax() ||
					_isothermSettings.GetScaleMin() < _paletteSettings.GetScaleMin())
				{
					adjusted = true;
					_isothermSettings.SetScaleMin(_paletteSettings.GetScaleMin());
				}

				if (_isothermSettings.GetScaleMax() < _paletteSettings.GetScaleMin() ||
					_isothermSettings.GetScaleMax() > _paletteSettings.GetScaleMax())
				{
					adjusted = true;
					_isothermSettings.SetScaleMax(_paletteSettings.GetScaleMax());
				}
				// Sync Range Min from pal lib range Min
				float backMin = _isothermSettings.GetScaleMin();
				TempHelpers.ConvertTemp(ref backMin, TemperatureUnit.Celsius, ActiveTempUnits);
				_rangeMin = backMin;

				// Sync Range Max from pal lib range Max
				float backMax = _isothermSettings.GetScaleMax();
				TempHelpers.ConvertTemp(ref backMax, TemperatureUnit.Celsius, ActiveTempUnits);
				_rangeMax = backMax;
			}
			GC.KeepAlive(this);
			return adjusted;
		}

		//
		// TempRangeBase abtract implementations
		//
		public override double LowBoundaryTempC
		{
			get
			{
				double backVal = _isothermSettings.GetScaleMin();
				GC.KeepAlive(this);
				return backVal;
			}
			// Bounds are stored as Celsius floats in the isotherm setup, so the setter drops
			// double precision.
			protected set
			{
				_isothermSettings.SetScaleMin((float)value);
				GC.KeepAlive(this);
			}
		}

		public override double HighBoundaryTempC
		{
			get
			{
				double backVal = _isothermSettings.GetScaleMax();
				GC.KeepAlive(this);
				return backVal;
			}
			protected set
			{
				_isothermSettings.SetScaleMax((float)value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Fixed at 0.1 °C; the inherited MinSpan reports 0.18 when the active unit is Fahrenheit.
		/// </summary>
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

				// Receives the Celsius bounds captured before adjustment; the palette is redrawn
				// only when a bound changed and isotherms are enabled.
				if (_palette.IsIsothermsEnabled)
				{
					_palette.Invalidate();
				}
			}
			GC.KeepAlive(this);
		}

	}
}
