namespace VirtualizationFramework.Interface
{
    /// <summary>
    /// Pages through the selected assets' data.
    /// </summary>
    public interface ISelectedAssetDataFrameworkModel : ISelectedDataFrameworkModel
    {
    }
}
