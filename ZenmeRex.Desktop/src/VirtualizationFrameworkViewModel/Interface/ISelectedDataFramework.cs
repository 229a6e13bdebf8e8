using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface
{
    /// <summary>
    /// Interface for the framework selected view items.
    /// </summary>
    public interface ISelectedDataFrameworkViewModel : IDisposable
    {
        /// <summary>
        /// Contains the next page data.
        /// </summary>
        /// <value>
        /// The next virutalization collection.
        /// </value>
        List<ISelectedDataFrameworkBaseItemViewModel> NextVirtualizationCollection { get; }

        /// <summary>
        /// Contains the previous page data.
        /// </summary>
        /// <value>
        /// The previous virtualization collection.
        /// </value>
        List<ISelectedDataFrameworkBaseItemViewModel> PreviousVirtualizationCollection { get; }

        /// <summary>
        /// This contains the main virutalization collection and is currently selected by the user.
        /// </summary>
        /// <value>
        /// The virtualization collection.
        /// </value>
        ObservableCollection<ISelectedDataFrameworkBaseItemViewModel> VirtualizationCollection { get; }

        /// <summary>
        /// Indicates whether this is the last page.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is last page; otherwise, <c>false</c>.
        /// </value>
        bool IsLastPage { get; set; }

        /// <summary>
        /// Indicates whether this is the first page.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is first page; otherwise, <c>false</c>.
        /// </value>
        bool IsFirstPage { get; set; }

        /// <summary>
        /// Retrives the first pagenation data from the given framework view model.
        /// </summary>
        /// <param name="dataSelection">The data selection.</param>
        void RetriveData(DataSelection dataSelection);

        /// <summary>
        /// Updates the name of view model.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        void UpdateSelectedItemData(string id, string name);
    }

    /// <summary>
    /// Interface for framework selected view items.
    /// </summary>
    /// <typeparam name="T1">Currently selected item data model.</typeparam>
    /// <typeparam name="T2">Currently selected item view model.</typeparam>
    public interface ISelectedDataFrameworkViewModelFactory<T1, T2> : IDisposable where T1 : ISelectedDataFrameworkBaseModel
        where T2 : ISelectedDataFrameworkBaseItemViewModel
    {
        /// <summary>
        /// This contains the main virutalization collection and is currently selected by the user.
        /// And in the future if any other locad or navigation click happends createted them in SelectedDataFrameworkViewModel class.
        /// </summary>
        /// <value>
        /// The selected data framework view model.
        /// </value>
        ISelectedDataFrameworkViewModel SelectedDataFrameworkViewModel { get; }
    }

    /// <summary>
    /// One selected item, shown by name and keyed by an id that cannot be changed.
    /// </summary>
    public interface ISelectedDataFrameworkBaseItemViewModel : IDisposable
    {
        string SelectedItemId { get; }

        /// <summary>
        /// Settable so renames can be shown without reloading.
        /// </summary>
        string SelectedItemName { get; set; }
    }
}
