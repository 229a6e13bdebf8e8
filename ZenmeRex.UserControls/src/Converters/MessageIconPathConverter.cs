using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using Catel.MVVM.Converters;
using Catel.Services;

namespace ZenmeRex.UserControls.Converters
{
    /// <summary>
    /// Converts between image and message image enum and the location of the path in a resource dictionary.
    /// </summary>
    /// <seealso cref="MarkupExtension" />
    /// <seealso cref="IValueConverter" />
    public class MessageIconPathConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// One shared instance serves every XAML use of the markup extension, so this converter
        /// must stay stateless.
        /// </summary>
        private static readonly MessageIconPathConverter Converter = new MessageIconPathConverter();

        /// <summary>
        /// When implemented in a derived class, returns an object that is set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns the shared static instance rather than this, so every XAML use gets the same
            // object.
            return Converter;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A direct cast, so a null or non-MessageImage value throws instead of falling through
            // to the null result.
            var messageImage = (MessageImage)value;

            // Stays empty for any MessageImage member not listed below, which then yields null.
            string imagePath = string.Empty;
            switch (messageImage)
            {
                // Error and Stop share one icon, as do Warning and Exclamation further down.
                case MessageImage.Error:
                case MessageImage.Stop:
                    imagePath = "SELMETRA_desktop_icon_error.png";
                    break;
                case MessageImage.Information:
                    imagePath = "SELMETRA_desktop_icon_information.png";
                    break;
                case MessageImage.Question:
                    imagePath = "SELMETRA_desktop_icon_question.png";
                    break;
                case MessageImage.Warning:
                case MessageImage.Exclamation:
                    imagePath = "SELMETRA_desktop_icon_warning.png";
                    break;
            }

            // With no icon matched, the binding gets null rather than a path to a file that does
            // not exist.
            if (string.IsNullOrEmpty(imagePath))
            {
                return null;
            }
            // Pack URI into this assembly's Themes/Icons folder; each file name above must be
            // present there as a resource.
            return string.Format("/ZenmeRex.UserControls;component/Themes/Icons/{0}", imagePath);
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException">MessageIconPathConverter does not support conversion back.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; a TwoWay binding that writes back will throw.
            throw new NotImplementedException();
        }
    }
}
