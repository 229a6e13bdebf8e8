/*
 * Defines a void callback type that carries an inspection id for an edit click.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public delegate void EditInspectionClick(string inspectionId);
}
