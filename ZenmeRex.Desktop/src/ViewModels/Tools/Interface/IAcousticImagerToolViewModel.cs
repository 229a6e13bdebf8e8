namespace ZenmeRex.Desktop.ViewModels.Tools.Interface
{
    /// <summary>
    /// A connected acoustic imager.
    /// </summary>
    public interface IAcousticImagerToolViewModel
    {
    }
}
