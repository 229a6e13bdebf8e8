/*
 * Splits a bound width into seven equal parts to size each item. Null gives 0.
 */
using System;
using System.Windows.Data;

namespace ZenmeRex.UserControls.Converters
{
    public class ItemWidthConverter : IValueConverter
    {
        private const int PREVIEW_PER_PAGE = 7;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double itemWidth = 0;
            if (value != null)
            {
                itemWidth = (double)value;
                // For example, 700 gives 100. The value must be a boxed double.
                itemWidth /= PREVIEW_PER_PAGE;
            }

            return itemWidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
