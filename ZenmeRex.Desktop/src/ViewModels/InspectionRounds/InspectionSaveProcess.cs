/*
 * Defines a void callback type that carries an inspection id and its client detail.
 */
using ZenmeRex.ModelEntities.InspectionRounds;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public delegate void InspectionSaveProcess(string inspectionId, IInspectionClientDetail inspectionClientDetail);
}
