using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRImage;

namespace Selmetra.Thermography.IRAccess1
{
	internal abstract partial class TempRangeBase
	{
		/// <summary>The unit the bounds are handed out and taken in.</summary>
		protected TemperatureUnit ActiveTempUnits
		{
			get { return _rangeUnits; }
		}

		/// <summary>Hands the bounds out in another unit from now on: the cached bounds are converted with it.</summary>
		protected void ChangeTempUnitsTo(TemperatureUnit tempUnits)
		{
			_rangeUnits = tempUnits;
			_defaultUnits = false;
			_rangeMin = GetLowBoundaryTemp();
			_rangeMax = GetHighBoundaryTemp();
		}

		/// <summary>The low bound as the settings hold it now, in the active unit.</summary>
		public virtual double GetLowBoundaryTemp()
		{
			double temp = LowBoundaryTempC;
			TempHelpers.ConvertTemp(ref temp, TemperatureUnit.Celsius, ActiveTempUnits);
			return temp;
		}

		public virtual double GetHighBoundaryTemp()
		{
			double temp = HighBoundaryTempC;
			TempHelpers.ConvertTemp(ref temp, TemperatureUnit.Celsius, ActiveTempUnits);
			return temp;
		}
	}

	/// <summary>The corner of its bounding rectangle a line marker starts at.</summary>
	internal enum LineOriginLocation
	{
		LOL_AT_UPPER_LEFT,
		LOL_AT_UPPER_RIGHT,
		LOL_AT_LOWER_RIGHT,
		LOL_AT_LOWER_LEFT
	}
}
