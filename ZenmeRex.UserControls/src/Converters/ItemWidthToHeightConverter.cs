/*
 * Derives an item height as 85 percent of the bound width. Null gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenmeRex.UserControls.Converters
{
    public class ItemWidthToHeightConverter : IValueConverter
    {
        private const int PERCENT_HEIGHT = 15;
        private const int PERCENTAGE = 100;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double height = 0;
            if (value != null)
            {
                var width = (double)value;
                // Fifteen percent of the width is taken off. For example, a width of 200 gives 30,
                // and the height is 170.
                var dividend = (width * PERCENT_HEIGHT) / PERCENTAGE;
                height = width - dividend;
            }

            return height;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
