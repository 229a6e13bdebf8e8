/*
 * One-way WPF converter that maps an ImageCombinations value to true only when it is None and to
 * false for any other value; ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ThermalImaging.Plugin.Converters
{
    public class BatchEditMuseImageEnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageCombinations x = (ImageCombinations)value;
            return ImageCombinations.None == x ? true : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
