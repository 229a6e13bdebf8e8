/*
 * Derives an item height from a bound length by splitting it into sevenths. It takes a further 12
 * units off when the share reaches 100 or more. Null gives 0.
 */
using System;
using System.Windows.Data;

namespace ZenmeRex.UserControls.Converters
{
    public class ItemHeightConverter : IValueConverter
    {
        private const int PREVIEW_PER_PAGE_HEIGHT = 7;
        private const int HEIGHT = 12;
        private const int HUNDRED = 100;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double height = 0;
            if (value != null)
            {
                // The value must be a boxed double.
                var size = (double)value / PREVIEW_PER_PAGE_HEIGHT;
                var scrollBarHeight = HEIGHT;
                // There is a step at 100: an input of 700 gives 100 − 12 = 88, while an input of
                // 693 gives 99, with nothing taken off.
                height = (size >= HUNDRED) ? size - scrollBarHeight : size;
            }

            return height;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
