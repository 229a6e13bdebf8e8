/*
 * A single settable flag that marks unsaved edits.
 */
namespace ThermalImaging.Plugin.ViewModels.Interface
{
    public interface IPendingChanges
    {
        bool HasPendingChanges { get; set; }
    }
}
