namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Selmetra.Thermography.IRAccess;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

    /// <summary>
    /// Scale reactangle down height converter
    /// </summary>
    public class ScaleReactangleDownHeightConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">The array of values that the source bindings in the MultiBinding produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to be passed to the converter.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values are matched by type, not by position, so the alarm objects may sit anywhere
            // in the MultiBinding.
            var temperatureAlarm = values.OfType<TemperatureAlarm>().FirstOrDefault();
            var temperatureAlarmRange = values.OfType<TemperatureAlarmRange>().FirstOrDefault();
            // Indices below count the double bindings in binding order, skipping non-double
            // values, and at least five are needed.
            var valueList = values.OfType<double>().ToList();
            double val = 0;
            // With fewer than five doubles or without either alarm object the height is zero, which hides the bar.
            if (valueList.Count >= 5 && temperatureAlarm != null && temperatureAlarmRange != null)
            {
                // Only the negative range draws this lower bar; every other range keeps height
                // zero.
                if (temperatureAlarmRange.Range == ColorAlarmRangeSelection.ALARM_RANGE_NEGATIVE)
                {
                    // Scale span times the span of doubles 1 to 2 over the range of doubles 3 to
                    // 4, for example 200 / (40 - 0) * (15 - 5) = 50. Equal doubles 3 and 4 divide
                    // by zero.
                    val = (valueList[0] / (valueList[4] - valueList[3])) * (valueList[2] - valueList[1]);
                }
            }

            return val;
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to be passed to the converter.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
