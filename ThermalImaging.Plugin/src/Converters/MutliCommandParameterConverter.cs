/*
 * Packs a two-value multi-binding into one MutliBindingParamter: values[0] becomes ImageSource
 * when it is an IrImageSourceViewModel, and values[1] becomes SelectedIndex.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ThermalImaging.Plugin.Model;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Converters
{
    public class MutliCommandParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            MutliBindingParamter convResult = new MutliBindingParamter();

            IrImageSourceViewModel imageSource = values[0] as IrImageSourceViewModel;
            if (imageSource != null)
                convResult.ImageSource = values[0] as IrImageSourceViewModel;

            // Unboxing requires values[1] to be an int; a null throws NullReferenceException, and
            // any other type throws InvalidCastException.
            convResult.SelectedIndex = (int)values[1];

            return convResult;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
