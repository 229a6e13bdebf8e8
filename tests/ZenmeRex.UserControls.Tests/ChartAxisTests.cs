/*
 * Checks the SciChart label and tick providers. Seconds become hour, minute and second text. Dates
 * gain a time only when not at midnight. The resistance graph's ticks and maximum label are drawn
 * from the static ScichartData bounds.
 */
using System;
using System.Linq;
using Xunit;
using ZenmeRex.UserControls.Converters;
using ZenmeRex.UserControls.CustomControls;
using ZenmeRex.Utils;

// The chart axes read the shared ScichartData bounds, so these tests run in one class, in turn.
public class ChartAxisTests
{
    /// <summary>
    /// 3725 s is 1 h 2 min 5 s and zero parts are left out; 90000 s, a day and an hour, shows as
    /// "1h".
    /// </summary>
    [Theory]
    [InlineData(3725.0, "1h2m5s")]
    [InlineData(0.0, "0s")]
    [InlineData(90000.0, "1h")]
    public void SecondsAxisLabelsInHoursMinutesSeconds(double seconds, string label)
    {
        Assert.Equal(label, new ScichartCustomLabelForSeconds().FormatLabel(seconds));
    }

    [Fact]
    public void DateAxisShowsTheTimeOnlyOffMidnight()
    {
        var provider = new SciChartCustomDateTimeLabelProvider();

        // Month comes before day; the time line keeps two fractional digits, so 120 ms shows as
        // ".12".
        Assert.Equal("03.05.2024", provider.FormatLabel(new DateTime(2024, 3, 5)));
        Assert.Equal("03.05.2024\r\n14:05:09.12", provider.FormatLabel(new DateTime(2024, 3, 5, 14, 5, 9, 120)));
    }

    [Fact]
    public void ResistanceGraphTicksAndMaxLabelFollowTheSharedBounds()
    {
        ScichartData.MinValueForResistanceGraph = 10;
        ScichartData.MaxValueForResistanceGraph = 50;
        ScichartData.GraphLabelForMaxValue = "MAX";
        ScichartData.MinTimeForResistanceGraph = new DateTime(2024, 1, 1);
        ScichartData.MaxTimeForResistanceGraph = new DateTime(2024, 1, 1, 0, 2, 0);

        // Ticks start at 0, not at the minimum of 10, and step by 10 up to the maximum.
        Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50 }, new ScichartCustomTickProviderForResistanceValues().GetMajorTicks(null));
        var timeTicks = new SciChartCustomDateTimeTickProvider().GetMajorTicks(null).Cast<DateTime>().ToList();
        Assert.Equal(7, timeTicks.Count);
        // The two-minute span gets 30-second ticks from 30 s before the minimum to 30 s after the
        // maximum, seven in all.
        Assert.Equal(new DateTime(2023, 12, 31, 23, 59, 30), timeTicks[0]);
        Assert.Equal(new DateTime(2024, 1, 1, 0, 2, 30), timeTicks[6]);
        Assert.Equal("MAX", new ScichartCustomLabelForResistanceValues().FormatLabel(50.0));
        Assert.Equal("MAX", new SciChartLabelProviderForLiveDataConverter().FormatLabel(50.0));

        // A maximum of zero counts as unset for the live graph only.
        ScichartData.MaxValueForResistanceGraph = 0;
        // With the maximum set to 0 the live label prints the plain number, while the resistance
        // label still treats 0 as the maximum.
        Assert.Equal("0", new SciChartLabelProviderForLiveDataConverter().FormatLabel(0.0));
        Assert.Equal("MAX", new ScichartCustomLabelForResistanceValues().FormatLabel(0.0));
    }
}
