/*
 * Defines a parameterless void callback type for a create-inspection click.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public delegate void CreateInspectionClick();
}
