/*
 * Divides a bound width by six for one of six previews per page, returning 0 for null. For
 * example, 1200 gives 200.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

namespace ZenmeRex.UserControls.Converters
{
	public class SixMeasurementsWidthConverter : Catel.MVVM.Converters.IValueConverter
	{
		private const int PREVIEW_PER_PAGE = 6;
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double width = 0;
			if (value != null)
			{
				// The unboxing cast needs a boxed double; a boxed int would throw.
				width = (double)value;
				width /= PREVIEW_PER_PAGE;
			}
			return width;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
