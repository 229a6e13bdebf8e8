/*
 * Builds and tracks a checkbox filter panel for assets, with one list of severity-status options
 * and one list of asset-type options. Each list holds one option per enum value, named by the
 * asset helper and sorted by that name. The view binds the check, uncheck and clear-all commands;
 * these update the IsChecked flags, keep the clear-all button state in step and raise
 * AssetFilterSelectionChangeEvent with ReadFiltersSet's output. ReadFiltersSet turns the checked
 * options into id strings through the enum mapping service. The search box narrows only the
 * asset-type list, by name prefix, and callers can uncheck single entries or all of them without
 * raising the event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default
{

    public class AssetFilterControlViewModel : ZenmeRexViewModelBase, IAssetFilterControlViewModel
    {
        #region Member

        /// <summary>
        /// Resolved from the Catel service locator in the constructor, after the filter lists are
        /// built; it is only needed when ids are read.
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;
        /// <summary>
        /// Supplies the display name for every option, so it must be assigned before
        /// CreateFilterModels runs.
        /// </summary>
        private readonly IAssetHelper _assetHelper;

        private string _searchText;
        /// <summary>
        /// Full asset-type option list in name order. The filtered view shares these same option
        /// objects, so a box checked while a search is active still counts in ReadFiltersSet.
        /// </summary>
        private List<AssetTypeFilterViewModel> _assetTypes;
        private bool _isSearchFilter;
        /// <summary>
        /// Turned on by any check and turned off by clear-all or when both lists are found fully
        /// unchecked.
        /// </summary>
        private bool _isClearAllEnabled;

        #endregion



        /// <summary>
        /// uncheck the tick
        /// </summary>
        /// <param name="obj">AssetFilterViewModel</param>
        private void OnCheckBoxUnChecked(object obj)
        {
            // Any other argument, such as a status option, gives null here, so only the asset-type
            // list is updated below.
            var selectedModel = obj as AssetTypeFilterViewModel;

            if(selectedModel != null)
            {
                // Finds the entry by enum value rather than by reference, and expects a match
                // because the result is dereferenced directly.
                _assetTypes.FirstOrDefault(x => x.AssetTypes == selectedModel.AssetTypes).IsChecked = false;
            }

            // Clear-all is switched off only when no type and no status option is checked;
            // otherwise it keeps its current value.
            if (_assetTypes.TrueForAll(x => !x.IsChecked))
            {
                if(Status.TrueForAll(x => !x.IsChecked))
                {
                    IsClearAllEnabled = false;
                }
                
            }

            // Subscribers always get the full status-and-type pair, even when both id lists are
            // empty.
            AssetFilterSelectionChangeEvent?.Invoke(ReadFiltersSet());
        }


        private string GetStatusFilterIds(AssetStatusFilterViewModel viewModel)
        {
            // Maps the option's severity enum to the id string that goes into the filter
            // properties.
            return _enumMappingService.GetAssetSeverityIdFromAssetSeverityStatus(viewModel.AssetStatus);
        }

        private string GetAssetTypeFilterIds(AssetTypeFilterViewModel viewModel)
        {
            return _enumMappingService.GetAssetTypeIdFromAssetTypeStatus(viewModel.AssetTypes);  
        }

        /// <summary>
        /// tick the checkbox
        /// </summary>
        /// <param name="obj">AssetFilterViewModel</param>
        private void OnCheckedBoxChecked(object obj)
        {
            // Asset-type options are also AssetFilterViewModel instances, so the type test below
            // picks them out; status options pass through unchanged here.
            var selectedModel = obj as AssetFilterViewModel;

            if(selectedModel is AssetTypeFilterViewModel)
            {
                _assetTypes.FirstOrDefault(x => x.AssetTypes == (selectedModel as AssetTypeFilterViewModel).AssetTypes).IsChecked = true;
            }

            // A check of either kind enables clear-all.
            IsClearAllEnabled = true;
            AssetFilterSelectionChangeEvent?.Invoke(ReadFiltersSet());
        }

        /// <summary>
        /// Searches for assetTypes filter and returns the list
        /// </summary>
        /// <returns>list assetTypes</returns>
        private List<AssetTypeFilterViewModel> GetFilteredAssetTypes()
        {
            // Null or empty text returns the full list itself, not a copy.
            if (string.IsNullOrEmpty(SearchText))
            {
                return _assetTypes;
            }
            // Case-insensitive prefix match on the display name under the current culture. With
            // the text "mo", an option named "Motor" stays, but one named "Electric motor" does
            // not.
            return _assetTypes.Where(x => x.FilterName.StartsWith(SearchText, System.StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Creates a collection of assetstatus and asset types for the filter
        /// </summary>
        private void CreateFilterModels()
        {
            // Status is rebuilt from scratch, so any earlier check state is dropped.
            Status = new List<AssetStatusFilterViewModel>();

            // One option per defined enum value, so a new enum member appears in the panel with no
            // change here.
            foreach(AssetSeverityStatus res in System.Enum.GetValues(typeof(AssetSeverityStatus)))
            {
                AssetStatusFilterViewModel model = new AssetStatusFilterViewModel();
                model.FilterName = _assetHelper.GetResourceStringForAssetStatus(res); 
                model.AssetStatus = res;
                Status.Add(model);
                // Re-sorting after each add leaves the list in FilterName order once the loop
                // ends.
                Status = Status.OrderBy(x => x.FilterName).ToList();

            }

            _assetTypes = new List<AssetTypeFilterViewModel>();

            // Asset types are built the same way but kept in the private list rather than a public
            // property.
            foreach (AssetType res in System.Enum.GetValues(typeof(AssetType)))
            {
                AssetTypeFilterViewModel model = new AssetTypeFilterViewModel();
                model.FilterName = _assetHelper.GetResourceStringForAssetType(res);
                model.AssetTypes = res;
                _assetTypes.Add(model);
                _assetTypes = _assetTypes.OrderBy(x => x.FilterName).ToList();

            }
        }

        /// <summary>
        /// Unchecks all the filter
        /// </summary>
        /// <param name="obj"></param>
        private void OnClearAllClicked(object obj)
        {
            // Clears every flag in both lists, then reports the now empty selection to
            // subscribers.
            IsClearAllEnabled = false;
            _assetTypes.ForEach(x => { x.IsChecked = false;});
            Status.ForEach(x => { x.IsChecked = false; });
            AssetFilterSelectionChangeEvent?.Invoke(ReadFiltersSet());
        }

        #region Constructor

        public AssetFilterControlViewModel(IAssetHelper assetHelper)
        {
            _assetHelper = assetHelper;
            // Runs before the enum mapping service is resolved, because it needs only the asset
            // helper assigned just above.
            CreateFilterModels();
            _enumMappingService = CatelServiceLocator.ResolveType<IEnumMappingService>();

            // Each command receives the bound option view model as its parameter.
            CheckBoxChecked = new RelayCommand(OnCheckedBoxChecked);
            CheckBoxUnChecked = new RelayCommand(OnCheckBoxUnChecked);
            ClearAllClick = new RelayCommand(OnClearAllClicked);
        }

        #endregion

        #region Properties

        /// <summary>
        /// is clear all enabled
        /// </summary>
        public bool IsClearAllEnabled
        {
            get
            {
                return _isClearAllEnabled;
            }

            set
            {
                _isClearAllEnabled = value;
                RaisePropertyChanged(nameof(IsClearAllEnabled));
            }
        }

        /// <summary>
        /// List of filtered asset types
        /// </summary>
        public List<AssetTypeFilterViewModel> FilteredAssetTypes => GetFilteredAssetTypes();

        /// <summary>
        /// list asset status
        /// </summary>
        public List<AssetStatusFilterViewModel> Status 
        {
            // Plain auto-property, so replacing the list raises no change notification.
            get; set; 
        }

        /// <summary>
        /// search text is used to search and bind result in search box
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
                // FilteredAssetTypes is computed on every read, so this extra notification makes
                // the bound list query again with the new text.
                RaisePropertyChanged(nameof(FilteredAssetTypes));
            }
        }

        /// <summary>
        /// Is the filter for search
        /// </summary>
        public bool IsSearchFilter
        {
            get
            {
                return _isSearchFilter;
            }
            set
            {
                _isSearchFilter = value;
                RaisePropertyChanged(nameof(IsSearchFilter));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// reads the current checked filter set
        /// </summary>
        /// <returns>list(AssetStatus,AssetType)</returns>
        public List<FrameworkVmAssetFilterProperties> ReadFiltersSet()
        {
            // Always returns exactly two entries, status first and asset type second, and each may
            // carry an empty id list.
            List<FrameworkVmAssetFilterProperties> assetProperties = new List<FrameworkVmAssetFilterProperties>();
            FrameworkVmAssetFilterProperties assetStatus = new FrameworkVmAssetFilterProperties(AssetFilterTypes.AssetSeverityStatus, new List<string>());
            FrameworkVmAssetFilterProperties assetType = new FrameworkVmAssetFilterProperties(AssetFilterTypes.AssetType, new List<string>());

            Status.ForEach(x => { 
                if(x.IsChecked)
                {
                    // Ids are added in the order of the sorted option list.
                    assetStatus.FilterIds.Add(GetStatusFilterIds(x));
                }});

            _assetTypes.ForEach(x => {
                if (x.IsChecked)
                {
                    assetType.FilterIds.Add(GetAssetTypeFilterIds(x));
                }
            });

            assetProperties.Add(assetStatus);
            assetProperties.Add(assetType);
            return assetProperties;
        }

        /// <summary>
        /// clears search text
        /// </summary>
        public void ClearSearchText()
        {
            // Goes through the property so that SearchText and FilteredAssetTypes both notify and
            // the type list returns to full.
            SearchText = string.Empty;
        }

        /// <summary>
        /// updates filter
        /// </summary>
        /// <param name="model">AssetSelectedFilterViewModel</param>
        public void UpdateFilterList(AssetSelectedFilterViewModel model)
        {
             // Matches on FilterName, the display string, so the model must carry exactly the name
             // shown in this panel. A filter type of neither kind changes nothing.
             if(model.SelectedFilterType == AssetFilterTypes.AssetSeverityStatus)
             {
                // Expects the name to be present, since the result of FirstOrDefault is
                // dereferenced directly.
                Status.FirstOrDefault(x => x.FilterName == model.SelectedFilterName).IsChecked = false;
             }
             else if(model.SelectedFilterType == AssetFilterTypes.AssetType)
             {
                _assetTypes.FirstOrDefault(x => x.FilterName == model.SelectedFilterName).IsChecked = false;
             }

            // Applies the same clear-all rule as unchecking a box, but no selection change event
            // is raised here.
            if (_assetTypes.TrueForAll(x => !x.IsChecked))
            {
                if (Status.TrueForAll(x => !x.IsChecked))
                {
                    IsClearAllEnabled = false;
                }

            }
        }

        /// <summary>
        /// Uncheck all the filter
        /// </summary>
        public void UncheckFilterSetOnRefresh()
        {
            // Resets the check flags only; IsClearAllEnabled and the event are left untouched.
            Status.ForEach(x => { x.IsChecked = false; });
            _assetTypes.ForEach(x => { x.IsChecked = false; });
        }

        #endregion

        #region Command
        public ICommand CheckBoxChecked { get; }
        public ICommand CheckBoxUnChecked { get; }
        public ICommand ClearAllClick { get; }

        #endregion

        #region Event

        /// <summary>
        /// Raised by the check, uncheck and clear-all commands with the output of ReadFiltersSet.
        /// </summary>
        public event FilterSelectionChangeDelegate AssetFilterSelectionChangeEvent;

        #endregion
    }
}
