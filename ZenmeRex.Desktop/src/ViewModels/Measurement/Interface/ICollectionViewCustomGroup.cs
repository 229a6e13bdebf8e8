using System;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels.Measurement.Interface
{
    /// <summary>
    /// A group of measurements in a grouped list, with a check state for the whole group.
    /// </summary>
    public interface ICollectionViewCustomGroup
    {
        /// <summary>
        /// Gets the group by.
        /// </summary>
        /// <value>
        /// The group by.
        /// </value>
        string GroupBy { get; set; }

        /// <summary>
        /// Gets the date of the grouping.
        /// </summary>
        /// <value>
        /// The date of the grouping.
        /// </value>
        DateTime GroupingDate { get; }

        /// <summary>
        /// Gets the groups.
        /// </summary>
        /// <value>
        /// The groups.
        /// </value>
        ObservableCollection<BaseMeasurementViewModel> Groups { get; }

        /// <summary>
        /// Adds the item to group.
        /// </summary>
        /// <param name="baseMeasurementViewModel">The base measurement view model.</param>
        void AddItemToGroup(BaseMeasurementViewModel baseMeasurementViewModel);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is group checked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is group checked; otherwise, <c>false</c>.
        /// </value>
        bool IsGroupChecked { get; set; }

        /// <summary>
        /// Inserts the item to group.
        /// </summary>
        /// <param name="baseMeasurementViewModel">The base measurement view model.</param>
        void InsertItemToGroup(BaseMeasurementViewModel baseMeasurementViewModel);

        /// <summary>
        /// Notifies the group check.
        /// </summary>
        /// <param name="group">The group.</param>
        void NotifyGroupCheck(ICollectionViewCustomGroup group);

        /// <summary>
        /// Removes the item from group.
        /// </summary>
        /// <param name="baseMeasurementViewModel">The base measurement view model.</param>
        void RemoveItemFromGroup(BaseMeasurementViewModel baseMeasurementViewModel);

        /// <summary>
        /// Gets or sets the group name.
        /// </summary>
        /// <value>
        /// The group name.
        /// </value>
        string GroupName { get; set; }
    }
}
