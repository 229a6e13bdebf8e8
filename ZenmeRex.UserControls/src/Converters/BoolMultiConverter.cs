/*
 * Combines several bound values into one bool for a multi-binding. It keeps only the values that
 * are bool and returns true when at least one exists and every one of them is true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace ZenmeRex.UserControls.Converters
{
    public class BoolMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Entries that are not bool, such as null or an unset binding value, are dropped here
            // and take no part in the result.
            var allBools = values.OfType<bool>().ToList();
            // Any() comes first because Aggregate with no seed throws on an empty list. With no
            // bool inputs the result is false: [true, null, true] gives true, and [null] gives
            // false.
            return allBools.Any() && allBools.Aggregate((x, y) => x & y);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
