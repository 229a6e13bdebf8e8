using System.Collections.Generic;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.VirtualizationFramework.Default
{
    #region Base Virtualization Framework Default Model Entity

    /// <summary>
    /// Base class for paged data requests, in the virtualization scroll bar pattern.
    /// </summary>
    public class BaseVirtualizationFrameworkModelEntity :
        IBaseVirtualizationFrameworkModelEntity
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the BaseVirtualizationFrameworkModelEntity class.
        /// </summary>
        /// <param name="id">Id of the asset or measurement or organization id</param>
        /// <param name="searchText">Text to apply to the search.</param>
        /// <param name="sortType">Sort type for the results.</param>
        public BaseVirtualizationFrameworkModelEntity(
            string id,
            string searchText,
            SortType sortType)
        {
            // This overload leaves StartDate and EndDate null, so the request carries no date
            // bounds.
            Id = id;
            SerachText = searchText;
            SortType = sortType;
        }

        /// <summary>
        /// Initializes a new instance of the BaseVirtualizationFrameworkModelEntity class.
        /// </summary>
        /// <param name="id">Id of the asset or measurement or organization id</param>
        /// <param name="searchText">Text to apply to the search.</param>
        /// <param name="sortType">Sort type for the results.</param>
        /// <param name="startDate">Start date of the records to load</param>
        /// <param name="endDate">End date of the records to load</param>
        public BaseVirtualizationFrameworkModelEntity(
            string id,
            string searchText,
            SortType sortType,
            string startDate,
            string endDate)
        {
            // Dates are stored exactly as given; their format is not checked here.
            Id = id;
            SerachText = searchText;
            SortType = sortType;
            StartDate = startDate;
            EndDate = endDate;
        }
        #endregion

        #region prop
        /// <summary>
        /// Gets or sets the Id of the asset or measurement or organization id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the text to apply to the search.
        /// </summary>
        public string SerachText { get; set; }

        /// <summary>
        /// Gets or sets the type of sorting to apply.
        /// </summary>
        public SortType SortType { get; set; }

        /// <summary>
        /// Gets or sets the start date which containes record to load
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date which containes record to load
        /// </summary>
        public string EndDate { get; set; }
        #endregion
    }

    #endregion

    #region Asset Virtualization Framework

    /// <summary>
    /// Asset model entity for paged queries, allowing text searching, filter selection and
    /// changing returned data sorting properties.
    /// </summary>
    public class AssetVirtualizationFrameworkModelEntity : 
        BaseVirtualizationFrameworkModelEntity,
        IAssetVirtualizationFrameworkModelEntity
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AssetVirtualizationFrameworkModelEntity class.
        /// </summary>
        /// <param name="id">Id of the asset</param>
        /// <param name="searchText">Text to apply to the search.</param>
        /// <param name="sortType">Sort type for the results.</param>
        /// <param name="filter">Filter properties for the query</param>
        /// <param name="searchByType">SearchByType, set as AssetId if we wpuld like 
        /// to fetch all asset details whose tags or serialNumber contains search text.Default is Tagandserialnumber</param>
        /// <param name="organizationId">Organization id for the search.</param>
        public AssetVirtualizationFrameworkModelEntity(
            string id, 
            string searchText,
            SortType sortType, 
            List<FrameworkVmAssetFilterProperties> filter, 
            SearchByType searchByType,
            string organizationId) :
            base(id, searchText, sortType)
        {
            // The filter list is stored by reference, so later changes to the caller's list show
            // up in this request.
            Filter = filter;
            SearchByType = searchByType;
            OrganizationId = organizationId;
        }
        #endregion

        #region prop
        /// <summary>
        /// Gets the filter for the request.
        /// </summary>
        public List<FrameworkVmAssetFilterProperties> Filter { get; }

        /// <summary>
        ///Gets the SearchByType 
        /// </summary>
        public SearchByType SearchByType { get; }

        /// <summary>
        ///Gets the organization id for the search.
        /// </summary>
        public string OrganizationId { get; }
        #endregion
    }

    /// <summary>
    /// Generic class holding the asset filter properties to apply in the pagination
    /// process.
    /// </summary>
    public class FrameworkVmAssetFilterProperties
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FrameworkVmAssetFilterProperties class.
        /// </summary>
        /// <param name="filterType">Type of filter to apply.</param>
        /// <param name="ids">Identifier list to apply to the filter type.</param>
        public FrameworkVmAssetFilterProperties(
            AssetFilterTypes filterType,
            List<string> ids)
        {
            // The id list is stored by reference and is not copied.
            FilterType = filterType;
            FilterIds = ids;
        }

        #endregion

        #region prop
        /// <summary>
        /// Gets or sets the asset filter type to apply.
        /// </summary>
        public AssetFilterTypes FilterType { get; set; }

        /// <summary>
        /// Gets or sets the filter identifiers to apply.
        /// </summary>
        public List<string> FilterIds { get; set; }
        #endregion
    }
    #endregion

    #region Measurement Virtualization Framework 

    /// <summary>
    /// Measurement model entity for paged queries, allowing text searching, filter selection and
    /// changing returned data sorting properties.
    /// </summary>
    public class MeasurementReportVirtualizationFrameworkModelEntity : 
        BaseVirtualizationFrameworkModelEntity,
        IMeasurementReportVirtualizationFrameworkModelEntity
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MeasurementReportVirtualizationFrameworkModelEntity class.
        /// </summary>
        /// <param name="id">Id of the asset</param>
        /// <param name="searchText">Text to apply to the search.</param>
        /// <param name="sortType">Sort type for the results.</param>
        /// <param name="measTypes">Measurement type for the result</param>
        /// <param name="temparatureUnit">Temperature unit for the result</param>
        public MeasurementReportVirtualizationFrameworkModelEntity(
            string id,
            string searchText,
            SortType sortType, 
            List<string> measTypes,
            TemparatureUnit temparatureUnit) :
            base(id, searchText, sortType)
        {
            // The type list is stored by reference and is read-only through the property; only the
            // temperature unit can be changed later.
            MeasurementTypes = measTypes;
            SpecifiedTemparatureUnit = temparatureUnit;
        }

        /// <summary>
        /// Initializes a new instance of the MeasurementReportVirtualizationFrameworkModelEntity class.
        /// </summary>
        /// <param name="id">Id of the asset</param>
        /// <param name="searchText">Text to apply to the search.</param>
        /// <param name="sortType">Sort type for the results.</param>
        /// <param name="measTypes">Measurement type for the result</param>
        /// <param name="temparatureUnit">Temperature unit for the result</param>
        /// <param name="startDate">start date from date</param>
        /// <param name="endDate">end date </param>

        public MeasurementReportVirtualizationFrameworkModelEntity(
            string id,
            string searchText,
            SortType sortType,
            List<string> measTypes,
            TemparatureUnit temparatureUnit,
            string startDate,
            string endDate) :
            base(id, searchText, sortType, startDate, endDate)
        {
            MeasurementTypes = measTypes;
            SpecifiedTemparatureUnit = temparatureUnit;
        }

        #endregion

        #region prop
        /// <summary>
        /// Gets the type of measurement to retrieve.
        /// </summary>
        public List<string> MeasurementTypes { get; }

        /// <summary>
        /// Gets or sets the temperature unit to apply to the data when returned.
        /// </summary>
        public TemparatureUnit SpecifiedTemparatureUnit { get; set; }
        #endregion
    }
    #endregion
}
