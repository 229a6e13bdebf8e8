/*
 * Has no state or behavior of its own beyond its base class; it fills the measurement slot of the
 * inspection round CRUD view model.
 */
using System;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class InspectionRoundBaseMeasurementInfoViewModel : ZenmeRexViewModelBase, IInspectionRoundBaseMeasurementInfoViewModel, IDisposable
    {
        public InspectionRoundBaseMeasurementInfoViewModel()
        {
        }
    }
}
