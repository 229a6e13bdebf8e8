using System;
using System.Windows;
using System.Windows.Media;

namespace ZenmeRex.ModelEntities.ReportGeneration.Template.Default
{
    /// <summary>
    /// Text styling for a graphic element of a report template. ObjectColor is the color used for
    /// the text.
    /// </summary>
    public class GraphicMetaData : Catel.Data.ModelBase, ITextMetaData
    {
        public GraphicMetaData()
        {

        }
        /// <summary>
        /// Gets or sets the Text FontStyle
        /// </summary>
        public FontStyle TextFontStyle { get; set; }

        /// <summary>
        /// Gets or sets the Text FontWeight
        /// </summary>
        public FontWeight TextFontWeight { get; set; }

        /// <summary>
        /// Gets or sets the the body FontFamily
        /// </summary>
        public string TextFontFamilyName { get; set; }

        /// <summary>
        /// Gets or sets the TextColor
        /// </summary>
        public System.Windows.Media.Color ObjectColor { get; set; }

        /// <summary>
        /// Gets or sets the Section Text Size
        /// </summary>
        public double TextFontSize { get; set; }

        /// <summary>
        /// Gets or sets the body Text Decorator
        /// </summary>
        public TextDecorationCollection TextDecorator { get; set; }

        /// <summary>
        /// Gets or sets the alignment.
        /// </summary>
        public TextAlignment Alignment
        {
            get;
            set;
        }

        /// <summary>
        /// Copy constructor that takes the font, color, size and decoration values from the source.
        /// TextDecorator is a reference type, so the copy shares the same collection, and a change
        /// made through one instance shows in the other.
        /// </summary>
        public GraphicMetaData(GraphicMetaData graphicMetaData)
        {
            if (graphicMetaData == null)
            {
                // Thrown without a parameter name.
                throw new ArgumentNullException();
            }
            TextFontStyle = graphicMetaData.TextFontStyle;
            TextFontWeight = graphicMetaData.TextFontWeight;
            TextFontFamilyName = graphicMetaData.TextFontFamilyName;
            ObjectColor = graphicMetaData.ObjectColor;
            TextFontSize = graphicMetaData.TextFontSize;
            TextDecorator = graphicMetaData.TextDecorator;
            Alignment = graphicMetaData.Alignment;
        }

    }
}
