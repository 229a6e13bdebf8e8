/*
 * Serializable style holder that ReportCanvasViewModel fills from text metadata or defaults, then
 * flattens into string-based TextStyles when it exports a page.
 */
using System;
using System.Windows;
using System.Windows.Media;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    [Serializable]
    public class GraphicTextDecorator : ITextDecorator
    {
        public FontStyle TextFontStyle { get; set; }
        public FontWeight TextFontWeight { get; set; }
        public String TextFontFamilyName { get; set; }
        public Color ObjectColor { get; set; }
        public Double TextFontSize { get; set; }
        public TextDecorationCollection TextDecorator { get; set; }
        public TextAlignment Alignment { get; set; }
    }
}
