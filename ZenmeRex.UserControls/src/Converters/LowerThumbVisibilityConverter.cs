/*
 * Decides whether the lower threshold thumb of a temperature alarm control is shown. It reads a
 * multi-binding that carries a TemperatureAlarm and a TemperatureAlarmRange in any order. The
 * thumb is hidden only for a bandpass alarm whose range selection is Off.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Lower threshold visibility
	/// </summary>
	public class LowerThumbVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Values are matched by type, not position, so extra or unset binding values are
			// ignored and only the first of each type counts.
			var alarms = values.OfType<TemperatureAlarm>().ToArray();
			var ranges = values.OfType<TemperatureAlarmRange>().ToArray();
			// If either input is missing the thumb collapses, giving up its layout space, while
			// the bandpass case below returns Hidden, which keeps the space.
			if (!alarms.Any() || !ranges.Any())
			{
				return Visibility.Collapsed;
			}
			var alarm = alarms.First();
			var range = ranges.First();
			Visibility visible = Visibility.Visible;
			if (alarm.Mode == Selmetra.Thermography.IRAccess.ColorAlarmMode.Bandpass &&
				range.Range == Selmetra.Thermography.IRAccess.ColorAlarmRangeSelection.Off)
			{
				visible = Visibility.Hidden;
			}
			return visible;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
