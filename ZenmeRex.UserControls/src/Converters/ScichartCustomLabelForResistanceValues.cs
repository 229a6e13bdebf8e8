/*
 * Formats resistance axis labels. The tick that matches ScichartData.MaxValueForResistanceGraph
 * shows GraphLabelForMaxValue and all other ticks show their plain value, as cursor labels always
 * do.
 */
using System;
using ZenmeRex.Utils;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;

namespace ZenmeRex.UserControls.Converters
{
	public class ScichartCustomLabelForResistanceValues : LabelProviderBase
	{
		private const string SECONDS = "s";
		private const string MINUTES = "m";
		private const string HOURS = "h";
		private IAxisCore _parentAxis;
		public override void Init(IAxisCore parentAxis)
		{
			_parentAxis = parentAxis;
			base.Init(parentAxis);
		}
		public override string FormatLabel(IComparable dataValue)
		{
			// There is no zero guard here, so with a stored maximum of 0 a tick at 0 is
			// relabelled. The cast expects a boxed double.
			if (CommonUtils.NearlyEqual(ScichartData.MaxValueForResistanceGraph, (double)dataValue))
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
