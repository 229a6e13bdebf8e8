namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface
{
    /// <summary>
    /// The assets chosen for an inspection round, paged.
    /// </summary>
    public interface ISelectedAssetDataFrameworkViewModel : ISelectedDataFrameworkViewModel
    {
    }
}
