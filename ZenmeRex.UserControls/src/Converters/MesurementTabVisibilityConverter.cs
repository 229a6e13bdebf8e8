namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Catel.MVVM.Converters;
    using ZenmeRex.ModelEntities.FeatureToggle.Default;

    /// <summary>
    /// Class to convert the feature list to the visibility of the measurement tab
    /// </summary>
    public class MesurementTabVisibilityConverter : IValueConverter
    {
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
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // The cast needs a List of Feature; null or any other collection type throws. Only the
            // first entry whose description is exactly "Measurement" (ordinal, case-sensitive)
            // counts.
            var rightHT = ((List<Feature>)value!).Where(x => string.Equals(x.FeatureDescription, "Measurement")).FirstOrDefault();

            // The tab is hidden only when that feature exists and is disabled; an absent feature
            // leaves the tab visible.
            if (rightHT != null && !rightHT.IsEnable)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException">MesurementTabVisibilityConverter does not support conversion back.</exception>
        public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            throw new NotImplementedException();
        }
    }
}
