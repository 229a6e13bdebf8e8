/*
 * Maps a communication channel value to the relative path of its icon image. It acts as a markup
 * extension that hands out one shared instance. Channels without an icon produce null, and the
 * binding can take that as having no image.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Catel.MVVM.Converters;
    using ZenmeRex.ModelEntities;

    public class ChannelTypeIconPathConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter
    {
        /// <summary>
        /// The single instance returned by ProvideValue to every XAML use.
        /// </summary>
        private static readonly ChannelTypeIconPathConverter _converter = new ChannelTypeIconPathConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxes directly, so the bound value must be a CommunicationChannel.
            var communicationChannel = (CommunicationChannel)value;
            var filename = string.Empty;

            switch (communicationChannel)
            {
                case CommunicationChannel.USB:
                    filename = "SELMETRA_desktop_icon_usb.png";
                    break;
                // Both Wi-Fi modes share one icon.
                case CommunicationChannel.WiFi_AccessPoint: case CommunicationChannel.WiFi_Infrastructure:
                    filename = "SELMETRA_desktop_icon_wifi.png";
                    break;
                case CommunicationChannel.Ethernet:
                    filename = "SELMETRA_desktop_icon_ethernet.png";
                    break;
                case CommunicationChannel.Bluetooth:
                    filename = "SELMETRA_desktop_icon_bluetooth.png";
                    break;
            }

            // Any channel not listed in the switch leaves filename empty and ends here with null.
            if (String.IsNullOrEmpty(filename))
            {
                return null;
            }

            // For example, Ethernet yields "/Themes/Icons/" followed by the Ethernet icon file
            // name.
            return $"/Themes/Icons/{filename}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
