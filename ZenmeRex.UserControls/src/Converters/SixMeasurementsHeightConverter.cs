/*
 * Splits a bound height into six equal preview rows. Once a row reaches 100, 12 is subtracted from
 * it; a null value gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

namespace ZenmeRex.UserControls.Converters
{
	public class SixMeasurementsHeightConverter : Catel.MVVM.Converters.IValueConverter
	{
		private const int PREVIEW_PER_PAGE_HEIGHT = 6;
		private const int HEIGHT = 12;
		private const int HUNDRED = 100;
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double height = 0;
			if (value != null)
			{
				// The value must be a boxed double. For example, 900 / 6 = 150, which is at least
				// 100, so the result is 138. 540 / 6 = 90, which is kept unchanged.
				var newHeight = (double)value / PREVIEW_PER_PAGE_HEIGHT;
				var CONST_HEIGHT = HEIGHT;
				height = newHeight >= HUNDRED ? (newHeight - CONST_HEIGHT) : (newHeight);
			}
			return height;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
