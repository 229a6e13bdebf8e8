/*
 * Declares an internal settings contract. It exposes a widget group manager plus events for
 * collection items being moved or added.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Template_Creation;

namespace ZenmeRex.Desktop.Services
{
    interface IThermalReportSettingsViewModel
    {
        IWidgetGroupManger WidgetSettingsViewModel { get; }
        event OnCollectionItemsMoved OnCollectionItemsMovedEvent;
        event OnCollectionItemsAdded OnCollectionItemsAddedEvent;    
    }
}
