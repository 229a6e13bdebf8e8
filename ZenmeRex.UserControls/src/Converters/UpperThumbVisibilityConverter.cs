/*
 * Decides whether the upper threshold thumb of a temperature alarm control is shown. It is hidden
 * for a bandpass alarm whose range is Above or Below and visible otherwise. If either the alarm or
 * the range is missing from the multi-binding, it collapses.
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
	/// Upper threshold visibility
	/// </summary>
	public class UpperThumbVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Values are matched by type, and the first of each type decides. Unlike the lower
			// thumb, a bandpass range set to Off leaves this thumb visible.
			var alarm = values.OfType<TemperatureAlarm>().FirstOrDefault();
			var range = values.OfType<TemperatureAlarmRange>().FirstOrDefault();
			if (range == null || alarm == null)
			{
				return Visibility.Collapsed;
			}

			return alarm.Mode == Selmetra.Thermography.IRAccess.ColorAlarmMode.Bandpass &&
								(range.Range == Selmetra.Thermography.IRAccess.ColorAlarmRangeSelection.Above ||
								range.Range == Selmetra.Thermography.IRAccess.ColorAlarmRangeSelection.Below) ? Visibility.Hidden : Visibility.Visible;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
