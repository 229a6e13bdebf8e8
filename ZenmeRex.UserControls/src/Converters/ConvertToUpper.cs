/*
 * Formats a bound DateTime as full month name, two-digit day and four-digit year, using the
 * current thread culture. Null passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenmeRex.UserControls.Converters
{
    public class ConvertToUpper : IValueConverter
    {
        public object Convert(object textToConvert, Type targetType, object parameter, CultureInfo culture)
        {
            if (textToConvert != null)
            {
                // The value must be a boxed DateTime. With the "MMMM dd, yyyy" pattern, the fifth
                // of March 2021 renders as "March 05, 2021" in an English culture.
                return ((DateTime)textToConvert).ToString("MMMM dd, yyyy");
            }
            else
            {
                return textToConvert;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
