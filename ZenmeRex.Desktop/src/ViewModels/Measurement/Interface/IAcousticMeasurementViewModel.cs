namespace ZenmeRex.Desktop.ViewModels.Measurement.Interface
{
    /// <summary>
    /// An acoustic measurement shown in the measurement list.
    /// </summary>
    public interface IAcousticMeasurementViewModel
    {
    }
}
