/*
 * Like EnumResourceConverter, it turns an enum value into its resource text or member name, then
 * upper-cases the result. Any failure gives null, and one shared instance is handed out as a
 * markup extension.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Catel.MVVM.Converters;
    using ZenmeRex.Utils;

    public class EnumToUpperConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter
    {
        private static readonly EnumToUpperConverter _converter = new EnumToUpperConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter;
        }

        /// <summary>
        /// Get string resource
        /// </summary>
        /// <param name="enumObj">enum object</param>
        private string GetEnumResource(Enum enumObj)
        {
            // Takes the first attribute of the member's field, or the member name when there is
            // none. An undefined or combined value has no field, and the exception that follows
            // becomes null in Convert.
            object[] attributes = enumObj.GetType().GetField(enumObj.ToString()).GetCustomAttributes(false);

            return attributes.Length == 0 ? enumObj.ToString() : (attributes[0] as ResourceValueAttribute).Value;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                Enum enumObj = (Enum)value;
                // ToUpper uses the current culture's casing rules. For example, a member named
                // Active with no attributes becomes "ACTIVE".
                return GetEnumResource(enumObj).ToUpper();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source property unchanged when the target
            // is edited.
            return Binding.DoNothing;
        }
    }
}
