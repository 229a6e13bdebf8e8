namespace ZenmeRex.UserControls.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using DevExpress.Diagram.Core;
    using DevExpress.Xpf.Reports.UserDesigner.Toolbox;
    using DevExpress.XtraReports.UI;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

    /// <summary>
    /// Report Designer Tool Icons Visibility Converter
    /// </summary>
    public class ReportDesignerToolIconsVisibilityConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// When implemented in a derived class, returns an object that is set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each XAML use creates its own instance, unlike the shared instance of the icon
            // converter.
            return this;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Requires a ReadOnlyCollection of ToolViewModel; null or another type throws. Copying
            // into a new list leaves the source untouched.
            List<ToolViewModel>? matchingTools = ((System.Collections.ObjectModel.ReadOnlyCollection<ToolViewModel>)value!).ToList();

            // Names are matched exactly and case-sensitively against ToolName; unlisted tools stay
            // in the designer toolbox.
            foreach (string? tool in new List<string>
            {
                "Gauge",
                "Barcode",
                "Shape",
                "Character Comb",
                "Cross-band Line",
                "Cross-band Box",
                "Sub-Report",
                "PDF Content",
                "Pointer",
                "Check Box",
                "Sparkline",
            })
            {
                // A tool with a null Tool or ToolName throws here.
                ToolViewModel? itemRemove = matchingTools.FirstOrDefault(x => x.Tool!.ToolName!.Equals(tool));
                // Only the first match is removed; when no tool matches, Remove with null changes
                // nothing.
                matchingTools.Remove(itemRemove!);
            }

            // Returns a new list, so the bound control gets the trimmed copy.
            return matchingTools;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            // Returns null instead of throwing, so a write-back simply pushes null.
            return null;
        }
    }
}
