/*
 * Adds ActualTag, which CreateGraphic sets equal to Tag and page export reads.
 */
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class GraphicObjectEx : GraphicObject
    {
        public string ActualTag { get; set; }
    }
}
