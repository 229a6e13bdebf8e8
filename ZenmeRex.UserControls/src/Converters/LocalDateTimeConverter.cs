/*
 * Converts a bound DateTime to local time and passes it to the shared date formatter for display.
 * One instance is shared through the markup extension.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Catel.MVVM.Converters;
    using ZenmeRex.Utils;

    public class LocalDateTimeConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter
    {
        private static readonly LocalDateTimeConverter _converter = new LocalDateTimeConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ToLocalTime treats a value of Kind Utc or Unspecified as UTC and shifts it. A value
            // already of Kind Local is returned unchanged. The value must be a boxed DateTime.
            var dateTime = ((DateTime)value).ToLocalTime();
            // The output format is entirely up to CommonUtils.GetFormattedDateString.
            return CommonUtils.GetFormattedDateString(dateTime, null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
