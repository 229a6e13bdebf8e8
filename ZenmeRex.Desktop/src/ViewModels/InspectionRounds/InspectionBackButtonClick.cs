/*
 * Defines a parameterless void callback type for the inspection back-button click.
 */
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public delegate void InspectionBackButtonClick();
}
