/*
 * Read-only WPF text formatting for a report element: font style, weight, family given by name,
 * size, color, decorations and alignment.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration.Template
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    public interface ITextMetaData
    {
        FontStyle TextFontStyle { get; }

        FontWeight TextFontWeight { get; }

        string TextFontFamilyName { get; }

        Color ObjectColor { get; }

        Double TextFontSize { get; }

        TextDecorationCollection TextDecorator { get; }

        TextAlignment Alignment { get; }
    }
}
