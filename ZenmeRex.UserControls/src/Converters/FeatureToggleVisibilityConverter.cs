/*
 * Shows or hides an element from a list of feature toggles. It looks only for the "ColorAlarm"
 * entry and hides the element when that entry exists and is disabled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Catel.MVVM.Converters;
using ZenmeRex.ModelEntities.FeatureToggle.Default;

namespace ZenmeRex.UserControls.Converters
{
    public class FeatureToggleVisibilityConverter : Catel.MVVM.Converters.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var features = (List<Feature>)value;
            // The description match is exact and case-sensitive. The first match wins when there
            // are duplicates. The value must be a List<Feature>.
            var colorAlarmFeature = features.Where(x => string.Equals(x.FeatureDescription, "ColorAlarm")).FirstOrDefault();
            // A list without a ColorAlarm entry leaves the element visible, so only an explicit
            // disabled toggle collapses it.
            if(colorAlarmFeature != null && !colorAlarmFeature.IsEnable)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
