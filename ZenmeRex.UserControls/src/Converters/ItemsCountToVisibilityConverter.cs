/*
 * Shows an element only when a bound count is greater than one. It is also a markup extension that
 * returns one shared instance.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Catel.MVVM.Converters;

    public class ItemsCountToVisibilityConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter
    {
        /// <summary>
        /// The single instance returned by ProvideValue to every XAML use.
        /// </summary>
        private static readonly ItemsCountToVisibilityConverter _converter = new ItemsCountToVisibilityConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A count of 0 or 1 gives Hidden, which keeps the element's layout space, unlike
            // Collapsed. The value must be a boxed int.
            return (int)value > 1 ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
