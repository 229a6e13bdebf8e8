namespace ZenmeRex.Desktop.ViewModels.Assets
{
    /// <summary>
    /// Marks the view model of the add-asset screen.
    /// </summary>
    public interface IAddAssetViewModel
    {
    }
}
