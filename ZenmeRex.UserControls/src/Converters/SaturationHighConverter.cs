namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Media;
    using Selmetra.Thermography.SmartView.Components;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;

    /// <summary>
    /// Saturation high converter
    /// </summary>
    /// <seealso cref="IMultiValueConverter" />
    public class SaturationHighConverter : IMultiValueConverter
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
            // Values are matched by type, so binding order does not matter; only the first of each
            // is used.
            var saturations = values.OfType<Saturation>().ToArray();
            var imageSourcePaletteModel = values.OfType<ImageSourcePaletteModel>().ToArray();
            // Without a saturation or palette model the brush is transparent, hiding the swatch.
            if (!saturations.Any() || !imageSourcePaletteModel.Any())
            {
                return new SolidColorBrush(Colors.Transparent);
            }

            var selected = saturations.First();
            var selectedPaletteModel = imageSourcePaletteModel.First();
            // Unknown saturation types fall back to the palette's hot color, same as
            // SATURATION_DE.
            var brushColor = selected.Type switch
            {
                PaletteSaturationType.SATURATION_DE => selectedPaletteModel.HotColor,
                PaletteSaturationType.SATURATION_STD => selectedPaletteModel.StandardSaturationHighColor,
                PaletteSaturationType.SATURATION_16BIT => Colors.White,
                PaletteSaturationType.SATURATION_OTGC => Colors.Red,
                _ => selectedPaletteModel.HotColor
            };
            // A new brush is built on every conversion.
            return new SolidColorBrush(brushColor);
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
