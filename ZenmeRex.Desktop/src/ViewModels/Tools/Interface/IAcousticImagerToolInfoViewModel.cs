namespace ZenmeRex.Desktop.ViewModels.Tools.Interface
{
    /// <summary>
    /// Information shown for a connected acoustic imager.
    /// </summary>
    public interface IAcousticImagerToolInfoViewModel
    {
    }
}
