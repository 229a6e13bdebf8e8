using System;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    /// <summary>
    /// Measurement section of a round being created.
    /// </summary>
    public interface ICreateInspectionRoundMeasurementInfoViewModel : IInspectionRoundBaseMeasurementInfoViewModel, IDisposable
    {
    }
}
