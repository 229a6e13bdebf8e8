/*
 * Chooses an icon for each kind of history feed entry. It switches on the entry type and returns
 * the matching icon path from the fixed set below.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Windows.Data;
    using Catel.MVVM.Converters;
    using ZenmeRex.Utils;

    public class MeasurementTypeToImageConverter : Catel.MVVM.Converters.IValueConverter
    {
        /// <summary>
        /// These six constants are the only results besides the empty string.
        /// </summary>
        private const string AUDIT_TRAIL_MEAS_ICON = "/ZenmeRex.UserControls;component/Themes/Icons/audit-trail-measurement@2x.png";
        private const string AUDIT_TRAIL_ALARM_ICON = "/ZenmeRex.UserControls;component/Themes/Icons/audit-trail-alarm@2x.png";
        private const string AUDIT_TRAIL_INFO_ICON = "/ZenmeRex.UserControls;component/Themes/Icons/audit-trail-info@2x.png";
        private const string AUDIT_TRAIL_TP_ICON = "/ZenmeRex.UserControls;component/Themes/Icons/audit-trail-testpoint@2x.png";
        private const string AUDIT_TRAIL_IMAGE_ICON = "/ZenmeRex.UserControls;component/Themes/Icons/audit-trail-image@2x.png";
        private const string AUDIT_TRAIL_STATUS_ICON = "/ZenmeRex.UserControls;component/Themes/Icons/audit-trail-status@2x.png";

        /// <summary>
        /// Maps a history entry type to its icon pack path; every path names the
        /// ZenmeRex.UserControls assembly explicitly so it resolves from any hosting assembly.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string icon = string.Empty;
            // The value must be a boxed AssetFeedType.
            switch ((AssetFeedType)value)
            {
                case AssetFeedType.FeedMeasurement:
                    icon = AUDIT_TRAIL_MEAS_ICON;
                    break;
                case AssetFeedType.FeedAssetInfo:
                    icon = AUDIT_TRAIL_INFO_ICON;
                    break;
                case AssetFeedType.FeedAlarms:
                    icon = AUDIT_TRAIL_ALARM_ICON;
                    break;
                case AssetFeedType.FeedAssetStatus:
                    icon = AUDIT_TRAIL_STATUS_ICON;
                    break;
                case AssetFeedType.FeedTestpoint:
                    icon = AUDIT_TRAIL_TP_ICON;
                    break;
                case AssetFeedType.FeedAssetImage:
                    icon = AUDIT_TRAIL_IMAGE_ICON;
                    break;
            }

            // An entry type not covered by a case returns an empty string, not null.
            return icon;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Writing back supplies null to the source.
            return null;
        }
    }
}
