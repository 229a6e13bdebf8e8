/*
 * Formats an axis value counted in seconds as a compact duration such as "1h2m5s", leaving out any
 * part that is zero. Cursor labels keep the raw number.
 */
using System;
using ZenmeRex.Utils;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Scichart custom label for time
	/// </summary>
	public class ScichartCustomLabelForSeconds : LabelProviderBase
	{
		private const string SECONDS = "s";
		private const string MINUTES = "m";
		private const string HOURS = "h";
		public override string FormatLabel(IComparable dataValue)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds((double)dataValue);
			// Zero is handled first because every part below would be skipped, which would leave
			// an empty label.
			if (CommonUtils.NearlyEqual((double)dataValue, 0))
			{
				return 0.ToString() + SECONDS;
			}
			string strToReturn = string.Empty;
			// Only the Hours component is used, so whole days drop out: 90061 seconds (1 day, 1h,
			// 1m, 1s) gives "1h1m1s". A positive value under one second that is not near zero, or
			// any negative value, gives an empty string.
			if (timeSpan.Hours > 0)
			{
				strToReturn = strToReturn + timeSpan.Hours.ToString() + HOURS;
			}
			if (timeSpan.Minutes > 0)
			{
				strToReturn = strToReturn + timeSpan.Minutes.ToString() + MINUTES;
			}
			if (timeSpan.Seconds > 0)
			{
				strToReturn = strToReturn + timeSpan.Seconds.ToString() + SECONDS;
			}
			return strToReturn;
		}

		public override String FormatCursorLabel(IComparable dataValue)
		{
			return dataValue.ToString();
		}
	}
}
