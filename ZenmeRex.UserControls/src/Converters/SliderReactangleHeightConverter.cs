namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Selmetra.Thermography.IRAccess;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

    /// <summary>
    /// Slider reactangle down height converter
    /// </summary>
    public class SliderReactangleHeightConverter : IMultiValueConverter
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
            // Rounding to two decimals keeps small float noise from moving the bar; a list shorter
            // than five doubles gives zero.
            var valueList = values.OfType<double>().Select(d => Math.Round(d, 2)).ToList();
            double val = 0;
            // The range object is optional here; it only picks the branch under ALARM_ABOVE.
            if (valueList.Count >= 5 && temperatureAlarm != null)
            {
                double MaxLevel = valueList[0];
                // When doubles 3 and 4 are equal this is zero, and the division below yields
                // infinity or NaN.
                double MinMaxRange = valueList[4] - valueList[3];
                // Modes other than the two handled keep height zero.
                switch (temperatureAlarm.Mode)
                {
                    case ColorAlarmMode.ALARM_BELOW:
                        // Band height in pixels, for example (30 - 20) * 200 / (40 - 0) = 50.
                        val = (valueList[2] - valueList[1]) * MaxLevel / MinMaxRange;
                        break;
                    case ColorAlarmMode.ALARM_ABOVE:
                        if (temperatureAlarmRange != null && temperatureAlarmRange.Range == ColorAlarmRangeSelection.ALARM_RANGE_NEGATIVE)
                        {
                            // The negative range spans from double 2 up to double 4, the top of
                            // the range.
                            val = (valueList[4] - valueList[2]) * MaxLevel / MinMaxRange;
                        }
                        else
                        {
                            val = (valueList[2] - valueList[1]) * MaxLevel / MinMaxRange;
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
