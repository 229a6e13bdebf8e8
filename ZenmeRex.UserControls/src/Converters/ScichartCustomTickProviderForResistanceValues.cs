using System.Collections.Generic;
using ZenmeRex.Utils;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Axes;

namespace ZenmeRex.UserControls.Converters
{
	public class ScichartCustomTickProviderForResistanceValues : NumericTickProvider
	{
		private const int _maxTicksPerGraph = 4;
		/// <summary>
		/// Returns a list of Major Tick Values (i.e. the positions on the axis where major tickmarks
		/// and gridlines are drawn
		/// </summary>
		/// <returns>The Axis and its settings</returns>
		public override IList<double> GetMajorTicks(IAxisParams axis)
		{
			IList<double> ticks = new List<double>();
			double minValue = ScichartData.MinValueForResistanceGraph;
			// The value range is split into four steps. Example: min 10 and max 50 gives steps of
			// 10.
			double valueDiff = (ScichartData.MaxValueForResistanceGraph - minValue) / _maxTicksPerGraph;
			// One tick sits a step below the minimum, then five run from the minimum up to the
			// maximum (0, 10 to 50 in the example), rounded to four decimals.
			ticks.Add(System.Math.Round(minValue - valueDiff, 4));
			for (var i = 0; i < 5; i++)
			{
				ticks.Add(System.Math.Round(minValue + (valueDiff * i), 4));
			}
			return ticks;
		}
	}
}
