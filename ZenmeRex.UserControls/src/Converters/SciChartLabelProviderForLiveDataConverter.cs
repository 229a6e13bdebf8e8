/*
 * Formats SciChart axis labels for live data. The tick that matches the resistance graph's stored
 * maximum shows the shared caption from ScichartData, and every other value prints as is.
 */
using System;
using ZenmeRex.Utils;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Custom label provider for scichart.
	/// </summary>
	public class SciChartLabelProviderForLiveDataConverter : LabelProviderBase
	{
		private IAxisCore _parentAxis;
		public override void Init(IAxisCore parentAxis)
		{
			_parentAxis = parentAxis;
			base.Init(parentAxis);
		}
		public override string FormatLabel(IComparable dataValue)
		{
			// When the stored maximum is near zero, no tick is swapped, so a tick at 0 keeps its
			// number. The cast needs the data value to be a boxed double.
			if (!CommonUtils.NearlyEqual(ScichartData.MaxValueForResistanceGraph, 0)
				&& CommonUtils.NearlyEqual(ScichartData.MaxValueForResistanceGraph, (double)dataValue))
			{
				return ScichartData.GraphLabelForMaxValue;
			}
			return dataValue.ToString();
		}

		public override String FormatCursorLabel(IComparable dataValue)
		{
			return dataValue.ToString();
		}
	}
}
