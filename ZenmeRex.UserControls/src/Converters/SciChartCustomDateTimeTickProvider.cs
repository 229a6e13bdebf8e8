using System;
using System.Collections.Generic;
using ZenmeRex.Utils;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Axes;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Major ticks come from the shared ScichartData time range, not from the axis passed in.
	/// </summary>
	public class SciChartCustomDateTimeTickProvider : DateTimeTickProvider
	{
		private const int _maxTicksPerGraph = 4;

		/// <summary>
		/// Returns a list of Major Tick Values (i.e. the positions on the axis where major tickmarks
		/// and gridlines are drawn
		/// </summary>
		/// <returns>The Axis and its settings</returns>
		public override IList<IComparable> GetMajorTicks(IAxisParams axis)
		{
			DateTime minTime = ScichartData.MinTimeForResistanceGraph;
			TimeSpan totalTimeDifference = ScichartData.MaxTimeForResistanceGraph - minTime;
			// Splits the resistance graph's time span into four steps. Example: a span of 120
			// seconds gives steps of 30 seconds.
			double timeDiff = totalTimeDifference.TotalSeconds / _maxTicksPerGraph;
			var dateTime = new List<IComparable>();
			// One tick is placed a step before the minimum, then six from the minimum upward, so
			// seven ticks in all; with 30-second steps they run from -30 to +150 seconds.
			dateTime.Add(minTime.AddSeconds(-timeDiff));
			for (int i = 0; i < 6; i++)
			{
				dateTime.Add(minTime.AddSeconds(timeDiff * i));
			}
			return dateTime;
		}
	}
}
