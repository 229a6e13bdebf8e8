/*
 * Defines a parameterless void callback type for the header save-button click.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public delegate void CreateInspectionRoundHeaderSaveButtonClick();
}
