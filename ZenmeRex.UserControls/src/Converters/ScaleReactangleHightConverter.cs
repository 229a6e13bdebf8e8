namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Selmetra.Thermography.IRAccess;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

    /// <summary>
    /// Scale reactangle height converter
    /// </summary>
    public class ScaleReactangleHightConverter : IMultiValueConverter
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
            var temperatureAlarm = values.OfType<TemperatureAlarm>().FirstOrDefault();
            var temperatureAlarmRange = values.OfType<TemperatureAlarmRange>().FirstOrDefault();
            // Doubles are rounded to two decimals; six are needed for the indices below.
            var valueList = values.OfType<double>().Select(d => Math.Round(d, 2)).ToList();
            double val = 0;
            if (valueList.Count >= 6 && temperatureAlarm != null)
            {
                // Pixels per degree, for example 200 / (40 - 0) = 5; equal doubles 1 and 2 give
                // infinity.
                double MaxLevel = valueList[0] / (valueList[2] - valueList[1]);
                // Modes other than below or above leave the height at zero.
                switch (temperatureAlarm.Mode)
                {
                    // Height covers doubles 4 to 5, for example 5 * (30 - 20) = 50.
                    case ColorAlarmMode.ALARM_BELOW:
                        val = MaxLevel * (valueList[5] - valueList[4]);

                        break;
                    case ColorAlarmMode.ALARM_ABOVE:
                        if (temperatureAlarmRange != null && temperatureAlarmRange.Range == ColorAlarmRangeSelection.ALARM_RANGE_NEGATIVE)
                        {
                            // The negative range runs from double 5 up to the top at double 3.
                            val = MaxLevel * (valueList[3] - valueList[5]);
                        }
                        else
                        {
                            val = MaxLevel * (valueList[5] - valueList[4]);
                        }

                        break;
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
