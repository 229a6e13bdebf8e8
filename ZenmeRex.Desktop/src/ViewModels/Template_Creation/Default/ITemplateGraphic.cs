/*
 * Lists eleven kinds of template graphic, from text and dates to images, tables and insulation
 * tables. It extends the library graphic with property change notification and a read-only kind.
 */
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using System.ComponentModel;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public enum SelctionInfo
    {
        TEXT,
        DATE,
        IMAGE,
        CHECK,
        COMBO,
        OTHER,
        IR_IMAGE,
        DIVIDER,
        FLUKELOGO,
        TABLE,
        INSULATION_TABLES
    }

    public interface ITemplateGraphic : IGraphic, INotifyPropertyChanged
    {

        SelctionInfo Info { get; }

    }
}
