/*
 * Picks an icon path for a connected tool from its model and name. Only tools matched as the
 * RSE600 or RSE300 model get an icon, and the rest get null.
 */
namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Catel.MVVM.Converters;
    using ZenmeRex.Services.Tools;

    public class ConnectedToolModelIconPathConverter : Catel.MVVM.Converters.IValueConverter
    {
        /// <summary>
        /// The single icon file shared by both matched models.
        /// </summary>
        private const string RSE600 = "RSE600_1.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string filename = string.Empty;
            var tool = (ITool)value;

            // Upper-casing makes the model match case-insensitive, so "rse300" matches "RSE300".
            string model = tool.Model.ToUpperInvariant();
            // The name test is case-sensitive. It overrides the model, so a tool named "RSE-X"
            // with model "ABC" still gets the icon.
            if (tool.Name.StartsWith("RSE"))
            {
                model = "RSE600";
            }

            // Both models map to the same file.
            if (model == "RSE600" || model == "RSE300")
            {
                filename = RSE600;
            }

            // An unmatched model leaves filename empty and returns null.
            if (String.IsNullOrEmpty(filename))
            {
                return null;
            }

            return $"/ZenmeRex.UserControls;component/Themes/Icons/Tools/{filename}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
