// Stand-in for TemplateCreationLibrary (not served): the contracts of a graphic placed on a template
// page, of its text styling and of its size. The desktop's GraphicObject and GraphicTextDecorator
// implement them.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TemplateCreationLibrary
{
    /// <summary>Kind of graphic on a template page; the editor reads both spellings from stored tags.</summary>
    public enum GraphiType
    {
        TEXT,
        IMAGE,
        DIVIDER,
        COMBO_HEADER,
        COMBO_FOOTER,
        text,
        image
    }

    public partial interface IGraphicBase
    {
    }

    /// <summary>A graphic on a page: where it stands, its size, what it shows and how it is styled.</summary>
    public partial interface IGraphic : IGraphicBase
    {
        string Tag { get; set; }

        object Data { get; set; }

        int Flag { get; set; }

        Point Start { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        GraphiType Type { get; set; }

        bool CanResize { get; set; }

        bool CanMove { get; set; }

        IEnumerable<string> Attachment { get; set; }

        ITextDecorator GraphicDecorator { get; set; }
    }

    /// <summary>The text styling of a graphic.</summary>
    public partial interface ITextDecorator
    {
        FontStyle TextFontStyle { get; set; }

        FontWeight TextFontWeight { get; set; }

        string TextFontFamilyName { get; set; }

        Color ObjectColor { get; set; }

        double TextFontSize { get; set; }

        TextDecorationCollection TextDecorator { get; set; }

        TextAlignment Alignment { get; set; }
    }

    public partial interface IDimension
    {
    }
}
