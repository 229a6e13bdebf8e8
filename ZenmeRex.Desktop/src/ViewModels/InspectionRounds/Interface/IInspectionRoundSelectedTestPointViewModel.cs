namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    /// <summary>
    /// A test point selected for an inspection round.
    /// </summary>
    public interface IInspectionRoundSelectedTestPointViewModel
    {
    }
}
