/*
 * Builds the fill brush for an alarm rectangle from a multi-binding that holds a TemperatureAlarm
 * and, for isotherm mode, a Color. Iso mode paints with the bound Color and bandpass paints white.
 * A missing alarm or any other mode returns a SolidColorBrush built without a color.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

namespace ZenmeRex.UserControls.Converters
{
	public class ReactangleColorConverter : IMultiValueConverter
	{
		#region IValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var temperatureAlarm = values.OfType<TemperatureAlarm>().FirstOrDefault();
			var brush = values.OfType<BitmapImage>().FirstOrDefault();
			// This colorless brush stays the result when no alarm is bound or its mode matches
			// neither case below.
			Brush defaultBrush = new SolidColorBrush();

			if (null != temperatureAlarm)
			{
				switch (temperatureAlarm.Mode)
				{
					case Selmetra.Thermography.IRAccess.ColorAlarmMode.Iso:
						// First() throws if Iso mode is set but the binding carries no Color
						// value, unlike the FirstOrDefault lookups above.
						var mediaColor = values.OfType<Color>().First();
						defaultBrush = new SolidColorBrush(mediaColor);
						break;
					case Selmetra.Thermography.IRAccess.ColorAlarmMode.Bandpass:
						defaultBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
						break;
				}
			}
			return defaultBrush;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

	}
}
