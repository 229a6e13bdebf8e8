namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    /// <summary>
    /// Measurement section of an inspection round.
    /// </summary>
    public interface IInspectionRoundBaseMeasurementInfoViewModel
    {
    }
}
