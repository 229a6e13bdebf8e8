/*
 * Shows a screen only when the bound SoftwareUpdateStatus equals the status named by the converter
 * parameter, and hides it otherwise. Used from markup, it returns one shared static instance
 * rather than a new converter each time.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using ModelEntities;

    public class WebUpdateVisibleScreenConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter, IValueConverter
    {
        private static readonly WebUpdateVisibleScreenConverter _converter = new WebUpdateVisibleScreenConverter();
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (SoftwareUpdateStatus)value;
            // The parameter text must exactly match an enum member name: Enum.Parse throws on any
            // other text, and a null parameter fails at ToString.
            var layoutEnum = (SoftwareUpdateStatus)Enum.Parse(typeof(SoftwareUpdateStatus), parameter.ToString());
            // Hidden still reserves layout space, unlike Collapsed.
            return val != layoutEnum
                ? Visibility.Hidden
                : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
