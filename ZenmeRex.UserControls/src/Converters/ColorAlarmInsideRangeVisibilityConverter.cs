/*
 * Decides whether a range control for a colour alarm is shown. It looks through the multi-binding
 * inputs for the first alarm and the first range, in whatever order they are bound. The control is
 * visible only when the alarm is in WarmCold mode and the range is set to Inside.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.UserControls.Converters
{
    public class ColorAlarmInsideRangeVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both lookups go by type, so the binding order does not matter. Extra or null inputs
            // are ignored.
            var alarm = values.OfType<TemperatureAlarm>().FirstOrDefault();
            var range = values.OfType<TemperatureAlarmRange>().FirstOrDefault();
            // A missing alarm or range, or any mode other than WarmCold, collapses the element so
            // it takes no layout space.
            if (alarm == null || range == null || alarm.Mode != ColorAlarmMode.WarmCold)
            {
                return Visibility.Collapsed;
            }
            return range.Range == ColorAlarmRangeSelection.Inside ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
