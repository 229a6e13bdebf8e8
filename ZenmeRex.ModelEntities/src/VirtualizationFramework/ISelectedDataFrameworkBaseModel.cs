/*
 * Defines a disposable selection that holds the chosen item's id and name.
 */
namespace ZenmeRex.ModelEntities.VirtualizationFramework
{
    using System;

    public interface ISelectedDataFrameworkBaseModel : IDisposable
    {
        string SelectedItemId { get; set; }
        string SelectedItemName { get; set; }
    }
}
