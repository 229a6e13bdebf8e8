/*
 * Turns an enum value into display text. It reads the first custom attribute on the enum member
 * and falls back to the member name when there are no attributes. As a markup extension it hands
 * out one shared instance, and any failure during conversion gives null.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Catel.MVVM.Converters;
    using ZenmeRex.Utils;

    public class EnumResourceConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter
    {
        /// <summary>
        /// The single instance returned by ProvideValue to every XAML use.
        /// </summary>
        private static readonly EnumResourceConverter _converter = new EnumResourceConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter;
        }

        /// <summary>
        /// Get string resource
        /// If has no resource specified, return the enum item itself
        /// </summary>
        /// <param name="enumObj">enum object</param>
        private string GetEnumResource(Enum enumObj)
        {
            // Looks up the member field by its ToString name. A combined flags value such as "A,
            // B", or an undefined value such as 99, has no such field, so GetField returns null.
            // The call that follows then throws, and Convert turns that into null.
            object[] attributes = enumObj.GetType().GetField(enumObj.ToString()).GetCustomAttributes(false);

            // Only the first attribute is read. When it is not a ResourceValueAttribute, the
            // as-cast gives null and reading Value throws, which again ends in null from Convert.
            return attributes.Length == 0 ? enumObj.ToString() : (attributes[0] as ResourceValueAttribute).Value;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Catching every exception also covers a null input or one that is not an enum: the
            // cast or the reflection throws, and null is returned.
            try
            {
                Enum enumObj = (Enum)value;
                return GetEnumResource(enumObj);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Writing back always supplies an empty string rather than an enum value.
            return string.Empty;
        }
    }
}
