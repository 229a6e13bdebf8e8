/*
 * Defines a callback type that passes an inspection name when client details are edited.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public delegate void OnEditInspectionClientDetails(string inspectionName);
}
