/*
 * Used as a XAML markup extension, it yields one shared converter that ANDs the bool values of a
 * multi-binding. Values that are not bool are ignored, so the result is false only when some input
 * is a bool false.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class BooleanAndConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Returned by every ProvideValue call, so each XAML use shares this one instance. It holds
        /// no per-instance state.
        /// </summary>
        private static readonly BooleanAndConverter _converter = new BooleanAndConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stops at the first bool false. Inputs that are not bool are skipped, so [true, null]
            // gives true.
            foreach (object value in values)
            {
                if ((value is bool) && (bool)value == false)
                {
                    return false;
                }
            }

            // Reached when no input is a bool false, and also for an empty array or one holding no
            // bools. This is unlike BoolMultiConverter, which returns false in those cases.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
