using ZenmeRex.Utils;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Axes;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Custom tick provider for scichart.
	/// </summary>
	public class SciChartTickProviderForLiveDataConverter : NumericTickProvider
	{
		/// <summary>
		/// No members are overridden, so ticks come from the base NumericTickProvider.
		/// </summary>
		private const int _majorTickCount = 4;
	}
}
