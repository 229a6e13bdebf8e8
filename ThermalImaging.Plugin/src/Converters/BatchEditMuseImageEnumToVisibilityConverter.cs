/*
 * One-way WPF converter that collapses the bound element when the ImageCombinations value is
 * MuseImage and shows it for any other value; the value must be an ImageCombinations, or the cast
 * throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ThermalImaging.Plugin.Converters
{
    public class BatchEditMuseImageEnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageCombinations x = (ImageCombinations)value;
            return ImageCombinations.MuseImage == x ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
