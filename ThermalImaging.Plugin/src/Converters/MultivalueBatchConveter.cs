/*
 * Multi-binding converter that passes the bound values on as a shallow copy of the array: a
 * separate array object holding the same element references.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace ThermalImaging.Plugin.Converters
{
    public class MultivalueBatchConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
