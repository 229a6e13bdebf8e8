/*
 * Keeps a bounded, scrollable window of view models over data that an IFrameworkModel<T1> returns
 * page by page, turning each T1 model item into a T2 view model. Both public RetrieveData
 * overloads build a filter entity, for reports or for assets, and pass it to RetrieveModelData.
 * That method asks the model for a page and, by the DataSelection, rebuilds the collection,
 * appends a page at the end or inserts one at the front. After appending or inserting, the
 * opposite end is trimmed: assets keep 150 items, while reports and asset feeds keep two pages
 * tracked by _viewingPage. The view model to build is picked by comparing typeof(T2) with three
 * concrete types, and the last sort and search text are remembered so that a change forces a fresh
 * first page.
 */
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VirtualizationFramework.Interface;
using ZenmeRex.Utils.Interface;
using ZenmeRex.Services.Settings;
using Catel.IoC;
using ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using VirtualizationFramework.Default;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
    /// <summary>
    /// T1 is the item type the framework model returns. T2 is the view model type held in
    /// VirtualizationCollection, and items are only ever added when it is exactly
    /// ReportSelectionBaseViewModel, AssetViewModel or AssetFeedViewModel.
    /// </summary>
    public class FrameworkViewModel<T1, T2> : IFrameworkViewModel<T1, T2>
        where T1 : class
        where T2 : class
    {
        private readonly IFrameworkModel<T1> _frameworkModel;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// Measurement detail ids: report selection view models whose MeasurementDetailId is in
        /// this list are created with IsSelected set.
        /// </summary>
        private IList<string> _selectedItems;
        private ObservableCollection<T2> _virtualizationCollection;
        /// <summary>
        /// Sort and search used by the last retrieval; UpdateSearchAndSortType compares each new
        /// request against these two fields.
        /// </summary>
        private SortType _sortType;
        private string _searchText;
        /// <summary>
        /// Tracks which of the two in-memory pages is in view, for report and asset-feed
        /// collections only. A fresh load sets it to 1, and RemovePreviousData and RemoveLastData
        /// move it. Once two pages are loaded, both Next and Previous leave it at 2 and trim.
        /// </summary>
        private int _viewingPage;
        /// <summary>
        /// Items per page: 30 unless a supplied framework model gives its own. It is also the unit
        /// of the two-page trim limit.
        /// </summary>
        private int _pageSize;
        private int _maxPagesInMemory;

        #region [Ctor]
        /// <summary>
        /// When no model is supplied, a measurement-or-report model with the 30-item page size is
        /// built. The settings manager comes from the Catel service locator and supplies the
        /// temperature unit for report queries.
        /// </summary>
        public FrameworkViewModel(IFrameworkModel<T1> frameworkModel, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _selectedItems = new List<string>();
            _virtualizationCollection = new ObservableCollection<T2>();
            _searchText = string.Empty;
            _pageSize = 30;
            _maxPagesInMemory = 3;
            _settingsManager = ServiceLocator.Default.ResolveType<ISettingsManager>();

            if (frameworkModel == null)
            {
                this._frameworkModel = new FrameworkModel<T1>(_pageSize, DALEnum.MeasurementsOrReport);
            }
            else
            {
                this._frameworkModel = frameworkModel;
                // A supplied model sets the page size.
                _pageSize = _frameworkModel.PageSize;
            }
            _asyncUtilsSingleton = asyncUtilsSingleton;
        }
        /// <summary>
        /// Same as the first constructor, but the caller chooses the data source handed to a newly
        /// created model.
        /// </summary>
        public FrameworkViewModel(IFrameworkModel<T1> frameworkModel, DALEnum dALEnum, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _selectedItems = new List<string>();
            _virtualizationCollection = new ObservableCollection<T2>();
            _searchText = string.Empty;
            _pageSize = 30;
            _maxPagesInMemory = 3;
            _settingsManager = ServiceLocator.Default.ResolveType<ISettingsManager>();

            if (frameworkModel == null)
            {
                this._frameworkModel = new FrameworkModel<T1>(_pageSize, dALEnum);
            }
            else
            {
                this._frameworkModel = frameworkModel;
                _pageSize = _frameworkModel.PageSize;
            }

            _asyncUtilsSingleton = asyncUtilsSingleton;
        }

        /// <summary>
        /// Also passes maxPagesInMemory to a newly created model and stores it in place of the
        /// default of 3.
        /// </summary>
        public FrameworkViewModel(IFrameworkModel<T1> frameworkModel, DALEnum dALEnum, IAsyncUtilsSingleton asyncUtilsSingleton, int maxPagesInMemory)
        {
            _selectedItems = new List<string>();
            _virtualizationCollection = new ObservableCollection<T2>();
            _searchText = string.Empty;
            _pageSize = 30;
            _maxPagesInMemory = 3;
            _settingsManager = ServiceLocator.Default.ResolveType<ISettingsManager>();

            if (frameworkModel == null)
            {
                this._frameworkModel = new FrameworkModel<T1>(_pageSize, dALEnum, maxPagesInMemory);
            }
            else
            {
                this._frameworkModel = frameworkModel;
                _pageSize = _frameworkModel.PageSize;
            }

            _asyncUtilsSingleton = asyncUtilsSingleton;
            _maxPagesInMemory = maxPagesInMemory;

        }
        #endregion

        /// <summary>
        /// Setting SortType or SearchText here updates the remembered values. A later RetrieveData
        /// with those same values is then not seen as a change and does not force a first-page
        /// reload.
        /// </summary>
        public SortType SortType { get { return _sortType; } set { _sortType = value; } }

        public string SearchText { get { return _searchText; } set { _searchText = value; } }

        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
                // Pushed to the model as well, so each fetched page and the two-page trim limit
                // use the same size.
                _frameworkModel.PageSize = value;
            }
        }

        public ObservableCollection<T2> VirtualizationCollection
        {
            get
            {
                return _virtualizationCollection;
            }
        }

        /// <summary>
        /// Replacing the list only affects view models created afterwards; items already in the
        /// collection keep their IsSelected state.
        /// </summary>
        public IList<string> SelectedItems
        {
            get
            {
                return _selectedItems;
            }

            set
            {
                _selectedItems = value;
            }
        }

        /// <summary>
        /// Appends view models for one page at the end of the collection. Asset and asset-feed
        /// items are added inside ExecuteOnUIThread, and OfType skips model items that lack the
        /// expected interface.
        /// </summary>
        private void PopulateViewModelData(IList<T1> modelData)
        {
            if (typeof(T2) == typeof(ReportSelectionBaseViewModel))
            {
                PopulateMeasurementsOfReportSelection(modelData);
            }
            else if (typeof(T2) == typeof(AssetViewModel))
            {
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    foreach (var model in modelData.OfType<IAsset>())
                    {
                        AssetViewModel assetViewModel = new AssetViewModel(model);
                        _virtualizationCollection.Add(assetViewModel as T2);
                    }
                });
            }
            else if (typeof(T2) == typeof(AssetFeedViewModel))
            {
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    foreach (var model in modelData.OfType<IAssetFeedModel>())
                    {
                        AssetFeedViewModel assetFeedViewModel = new AssetFeedViewModel(model);
                        _virtualizationCollection.Add(assetFeedViewModel as T2);
                    }
                });
            }
        }

        /// <summary>
        /// Only Thermal and Cnx measurements yield a view model; other measurement types are
        /// dropped. Selection is set before each item is queued, and each add goes onto the UI
        /// thread as its own call.
        /// </summary>
        private void PopulateMeasurementsOfReportSelection(IList<T1> modelData)
        {
            foreach (var reportMeasurementsBaseData in modelData.OfType<IReportMeasurementsBaseData>())
            {
                if (reportMeasurementsBaseData.MeasurementType == MeasurementTypeVariants.Thermal)
                {
                    var thermalReportVm = new ThermalReportSelectionViewModel(reportMeasurementsBaseData as IThermalReportMeasurementData);
                    if (_selectedItems.Contains(thermalReportVm.MeasurementDetailId))
                    {
                        thermalReportVm.IsSelected = true;
                    }
                    _asyncUtilsSingleton.ExecuteOnUIThread(() => _virtualizationCollection.Add(thermalReportVm as T2));
                }
                else if (reportMeasurementsBaseData.MeasurementType == MeasurementTypeVariants.Cnx)
                {
                    var eeveeReportVm = new EeveeReportSelectionViewModel(reportMeasurementsBaseData as IEeveeReportMeasurementData);
                    if (_selectedItems.Contains(eeveeReportVm.MeasurementDetailId))
                    {
                        eeveeReportVm.IsSelected = true;
                    }
                    _asyncUtilsSingleton.ExecuteOnUIThread(() => _virtualizationCollection.Add(eeveeReportVm as T2));
                }
            }
        }

        /// <summary>
        /// Handles a Previous page. With data, the page is inserted at the front and the tail is
        /// trimmed, giving Loaded. An empty page gives Initial and leaves the collection as it is.
        /// </summary>
        private Page PreparePreviousData(List<T1> modelData)
        {
            var dataRerieveStatus = Page.Initial;
            if (modelData.Count > 0)
            {
                AddPreviousData(modelData);
                RemoveLastData();

                dataRerieveStatus = Page.Loaded;
            }
            else
            {
                dataRerieveStatus = Page.Initial;
            }
            return dataRerieveStatus;

        }

        /// <summary>
        /// Reverses modelData in place, then inserts each item at index 0, so the page ends up
        /// ahead of the existing items in its original order. Example: [a, b, c] becomes [c, b, a],
        /// and inserting c, then b, then a yields a, b, c. These inserts are made directly, not
        /// through ExecuteOnUIThread.
        /// </summary>
        private void AddPreviousData(List<T1> modelData)
        {
            modelData.Reverse();
            if (typeof(T2) == typeof(ReportSelectionBaseViewModel))
            {
                AddPreviuosMeasurementOfReportSelection(modelData);
            }
            else if (typeof(T2) == typeof(AssetViewModel))
            {
                foreach (var model in modelData.OfType<IAsset>())
                {
                    AssetViewModel assetViewModel = new AssetViewModel(model);
                    _virtualizationCollection.Insert(0, assetViewModel as T2);
                }
            }
            else if (typeof(T2) == typeof(AssetFeedViewModel))
            {
                foreach (var model in modelData.OfType<IAssetFeedModel>())
                {
                    AssetFeedViewModel assetFeedViewModel = new AssetFeedViewModel(model);
                    _virtualizationCollection.Insert(0, assetFeedViewModel as T2);
                }
            }
        }

        /// <summary>
        /// Mirrors PopulateMeasurementsOfReportSelection but inserts at the front, relying on
        /// AddPreviousData having already reversed the list.
        /// </summary>
        private void AddPreviuosMeasurementOfReportSelection(List<T1> modelData)
        {
            foreach (var reportMeasurementsBaseData in modelData.OfType<IReportMeasurementsBaseData>())
            {
                if (reportMeasurementsBaseData.MeasurementType == MeasurementTypeVariants.Thermal)
                {
                    var thermalReportVm = new ThermalReportSelectionViewModel(reportMeasurementsBaseData as IThermalReportMeasurementData);
                    if (_selectedItems.Contains(thermalReportVm.MeasurementDetailId))
                    {
                        thermalReportVm.IsSelected = true;
                    }
                    _virtualizationCollection.Insert(0, thermalReportVm as T2);
                }
                else if (reportMeasurementsBaseData.MeasurementType == MeasurementTypeVariants.Cnx)
                {
                    var eeveeReportVm = new EeveeReportSelectionViewModel(reportMeasurementsBaseData as IEeveeReportMeasurementData);
                    if (_selectedItems.Contains(eeveeReportVm.MeasurementDetailId))
                    {
                        eeveeReportVm.IsSelected = true;
                    }
                    _virtualizationCollection.Insert(0, eeveeReportVm as T2);
                }
            }
        }

        /// <summary>
        /// Trims the end of the collection after a Previous page. Assets are cut back to 150 items
        /// with CleanUp called on each one removed; 180 items lose indexes 179 down to 150. Other
        /// types step _viewingPage back, and only when it lands on 1 is it restored to 2 and
        /// everything past two pages disposed and removed.
        /// </summary>
        private void RemoveLastData()
        {
            int itemCountInCache = _virtualizationCollection.Count;

            if (typeof(T2) == typeof(AssetViewModel))
            {
                if (itemCountInCache > 150)
                {
                    // Removing from the highest index down keeps the indexes still to be visited
                    // valid.
                    for (int i = itemCountInCache - 1; i >= (150); i--)
                    {
                        (_virtualizationCollection[i] as AssetViewModel)?.CleanUp();
                        _virtualizationCollection.RemoveAt(i);
                    }
                }
            }
            else
            {
                _viewingPage = _viewingPage - 1;

                if (_viewingPage == 1)
                {
                    _viewingPage = _viewingPage + 1;

                    // Example: with a page size of 30 and 90 items after an insert, indexes 89
                    // down to 60 are removed, leaving 60.
                    if (itemCountInCache > (_pageSize * 2))
                    {
                        if (typeof(T2) == typeof(ReportSelectionBaseViewModel))
                        {
                            for (int i = itemCountInCache - 1; i >= (_pageSize * 2); i--)
                            {
                                ReportSelectionBaseViewModel reportSelectionBaseViewModel = _virtualizationCollection[i] as ReportSelectionBaseViewModel;
                                reportSelectionBaseViewModel?.Dispose();
                                reportSelectionBaseViewModel = null;
                                _virtualizationCollection.RemoveAt(i);
                            }
                        }
                        else if (typeof(T2) == typeof(AssetFeedViewModel))
                        {
                            for (int i = itemCountInCache - 1; i >= (_pageSize * 2); i--)
                            {
                                (_virtualizationCollection[i] as AssetFeedViewModel)?.Dispose();
                                _virtualizationCollection.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a Next page. Data is appended and the front trimmed, giving Loaded. An empty
        /// page gives Declined, which lets callers tell the end of the data apart from a first
        /// load.
        /// </summary>
        private Page PrepareNextData(IList<T1> modelData)
        {
            if (modelData.Count > 0)
            {
                PopulateViewModelData(modelData);
                RemovePreviousData();
                return Page.Loaded;
            }
            else
            {
                return Page.Declined;
            }
        }

        /// <summary>
        /// Trims the start of the collection after a Next page. Assets keep the last 150, so 180
        /// items mean 30 removals at index 0. Other types advance _viewingPage, and reaching 3
        /// means a third page was appended, so it drops back to 2 and the front is cut to two pages
        /// (page size 30 with 90 items removes the first 30).
        /// </summary>
        private void RemovePreviousData()
        {
            int itemCountInCache = _virtualizationCollection.Count;

            if (typeof(T2) == typeof(AssetViewModel))
            {
                if (itemCountInCache > 150)
                {
                    // The number of removals is fixed from the count taken before the loop, since
                    // each RemoveAt(0) shifts the rest down.
                    for (int i = 0; i < (itemCountInCache - 150); i++)
                    {
                        if (_virtualizationCollection[0] is AssetViewModel assetViemModel)
                        {
                            assetViemModel?.CleanUp();
                        }
                        _virtualizationCollection.RemoveAt(0);
                    }
                }
            }
            else
            {
                _viewingPage = _viewingPage + 1;

                if (_viewingPage == 3)
                {
                    _viewingPage = _viewingPage - 1;

                    if (itemCountInCache > (_pageSize * 2))
                    {
                        if (typeof(T2) == typeof(ReportSelectionBaseViewModel))
                        {

                            for (int i = 0; i < (itemCountInCache - (_pageSize * 2)); i++)
                            {
                                ReportSelectionBaseViewModel reportBaseViewModel = (_virtualizationCollection[0] as ReportSelectionBaseViewModel);
                                reportBaseViewModel?.Dispose();
                                reportBaseViewModel = null;
                                _virtualizationCollection.RemoveAt(0);
                            }
                        }
                        else if (typeof(T2) == typeof(AssetFeedViewModel))
                        {
                            for (int i = 0; i < (itemCountInCache - (_pageSize * 2)); i++)
                            {
                                var assetFeedViewModel = (_virtualizationCollection[0] as AssetFeedViewModel);
                                assetFeedViewModel?.Dispose();
                                _virtualizationCollection.RemoveAt(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a sort or search change. It clears the whole collection, disposing or
        /// cleaning up each item, then appends the new first page and resets _viewingPage to 1. For
        /// assets and asset feeds, the clear is queued on the UI thread before the new items are
        /// queued.
        /// </summary>
        private void RetrieveInitialData(IList<T1> modelData)
        {
            if (_virtualizationCollection.Count > 0)
            {

                if (typeof(T2) == typeof(ReportSelectionBaseViewModel))
                {
                    for (int i = _virtualizationCollection.Count - 1; i >= 0; i--)
                    {
                        ReportSelectionBaseViewModel reportBaseViewModel = (_virtualizationCollection[i] as ReportSelectionBaseViewModel);
                        reportBaseViewModel?.Dispose();
                        reportBaseViewModel = null;
                        _virtualizationCollection.RemoveAt(i);
                    }
                }
                else if (typeof(T2) == typeof(AssetViewModel))
                {
                    _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                    {
                        for (int i = _virtualizationCollection.Count - 1; i >= 0; i--)
                        {
                            if (_virtualizationCollection[i] is AssetViewModel assetViemModel)
                            {
                                assetViemModel?.CleanUp();
                            }
                            _virtualizationCollection.RemoveAt(i);
                        }
                    });
                }
                else if (typeof(T2) == typeof(AssetFeedViewModel))
                {
                    _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                    {
                        for (int i = _virtualizationCollection.Count - 1; i >= 0; i--)
                        {
                            var assetFeedViewModel = (_virtualizationCollection[i] as AssetFeedViewModel);
                            assetFeedViewModel?.Dispose();
                            _virtualizationCollection.RemoveAt(i);
                        }
                    });
                }
            }

            PopulateViewModelData(modelData);
            _viewingPage = 1;
        }

        /// <summary>
        /// A change in sort or search text turns the requested selection into Sort and stores the
        /// new values. The collection is then rebuilt from the first page instead of being extended
        /// with pages fetched under other criteria.
        /// </summary>
        private DataSelection UpdateSearchAndSortType(DataSelection dataSelection, SortType sortType, string searchText)
        {
            if (_sortType != sortType || _searchText != searchText)
            {
                _sortType = sortType;
                _searchText = searchText;
                dataSelection = DataSelection.Sort;
            }
            return dataSelection;
        }

        /// <summary>
        /// Shared by both public overloads. The selection may first become Sort, then the model
        /// fetches data for the filter entity and the result is routed by selection. Sort returns
        /// Initial after a full reload, and any other unhandled selection only logs and returns
        /// Initial without touching the collection.
        /// </summary>
        private Page RetrieveModelData(DataSelection dataSelection, SortType sortType, string searchText, IBaseVirtualizationFrameworkModelEntity model)
        {
            dataSelection = UpdateSearchAndSortType(dataSelection, sortType, searchText);
            // The data is read as a List<T1> because PreparePreviousData reverses it in place.
            var modelData = _frameworkModel.RetrieveData(model, dataSelection) as List<T1>;

            switch (dataSelection)
            {
                case DataSelection.Sort:
                    RetrieveInitialData(modelData);
                    return Page.Initial;

                case DataSelection.Next:
                    return PrepareNextData(modelData);

                case DataSelection.Previous:
                    return PreparePreviousData(modelData);

                default:
                    ZenmeRexLogger.Logger.LogDebug("RetrieveData  End");
                    return Page.Initial;
            }
        }

        /// <summary>
        /// Report-generation query: the filter entity carries the user, search text, sort,
        /// measurement types and the temperature unit from settings.
        /// </summary>
        public Page RetrieveData(string userAccountId, DataSelection dataSelection, SortType sortType, string searchText, List<string> measTypes)    //Report Generation
        {
            MeasurementReportVirtualizationFrameworkModelEntity modelEntity =
                new MeasurementReportVirtualizationFrameworkModelEntity(userAccountId, searchText, sortType, measTypes,
                                                                        _settingsManager.SpecifiedTemparatureUnit);
            return RetrieveModelData(dataSelection, sortType, searchText, modelEntity);
        }

        /// <summary>
        /// Asset query: the filter entity carries the user, search text, sort, filter properties,
        /// search mode and organization.
        /// </summary>
        public Page RetrieveData(string userAccountId, DataSelection dataSelection, SortType sortType, string searchText, List<FrameworkVmAssetFilterProperties> filterProperties, SearchByType searchByType, string organizationId)   //Asset
        {
            AssetVirtualizationFrameworkModelEntity filters =
                new AssetVirtualizationFrameworkModelEntity(userAccountId, searchText, sortType, filterProperties, searchByType, organizationId);
            return RetrieveModelData(dataSelection, sortType, searchText, filters);
        }
    }
}
