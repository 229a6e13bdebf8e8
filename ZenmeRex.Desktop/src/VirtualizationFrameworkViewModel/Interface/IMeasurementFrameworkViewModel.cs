using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.Desktop.ViewModels.Measurement.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface
{
    /// <summary>
    /// Paged, grouped measurement source; pages are loaded into VirtualizationCollection.
    /// </summary>
    public interface IMeasurementFrameworkViewModel : IDisposable
    {
        /// <summary>
        /// Retrieves the data based on the given parameters
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        /// <param name="dataSelection">The data selection.</param>
        /// <param name="sortType">Type of the sort.</param>
        /// <param name="searchText">The search text.</param>
        /// <param name="measTypes">The meas types.</param>
        /// <param name="temparatureUnit">The temperature unit</param>
        void RetrieveData(string userAccountId, DataSelection dataSelection, SortType sortType,
            string searchText, List<string> measTypes, TemparatureUnit temparatureUnit);

        /// <summary>
        /// Runs the next data retrival task.
        /// Note: Can be used to first local load then acess over network to retrive items so that
        /// local items can be immidiately displayed while other taks can be excuted to get network items.
        /// </summary>
        void RunNextDataRetrivalTask();   
        
        /// <summary>
        /// Same as the query above but limited to the dates between startDate and endDate.
        /// </summary>
        void RetrieveData(string userAccountId, DataSelection dataSelection, SortType sortType,
            string searchText, List<string> measTypes, TemparatureUnit temparatureUnit, string startDate,string endDate);

        /// <summary>
        /// Gets the virtualization collection.
        /// </summary>
        /// <value>
        /// The virtualization collection.
        /// </value>
        ObservableCollection<ICollectionViewCustomGroup> VirtualizationCollection { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is last page.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is last page; otherwise, <c>false</c>.
        /// </value>
        bool IsLastPage { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is first page.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is first page; otherwise, <c>false</c>.
        /// </value>
        bool IsFirstPage { get; set; }
        
        /// <summary>
        /// Gets the max measurement count allowed to be in cache memory
        /// </summary>
        int MaxMeasurementsToBeInMemory { get; }
    }
}
