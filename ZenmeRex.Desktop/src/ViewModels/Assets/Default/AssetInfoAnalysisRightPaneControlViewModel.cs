/*
 * Decides which measurement tabs the analysis pane shows for the current selection. It keeps one
 * thermal tab view model and one other tab view model, created or supplied once and reused. On
 * each selection the shown-tab collection is cleared and refilled with only the tabs the asset
 * service reports measurements for, and each added tab is then asked to fetch. When no tab
 * applies, NoMeasurementVisibility is set so the view can show an empty-state message.
 */
#region

using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Services.Assets;
using System.Collections.ObjectModel;

#endregion

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetInfoAnalysisRightPaneControlViewModel : ZenmeRexViewModelBase
    {
        #region Constructor & variable's

        private readonly IAssetService _assetService;
        /// <summary>
        /// The collection object is readonly and never replaced, so bindings keep the same instance
        /// while its contents are cleared and refilled.
        /// </summary>
        private readonly ObservableCollection<IAssetAnalysisRightPaneTabViewModel> _assetAnalysisTabViewModels = new ObservableCollection<IAssetAnalysisRightPaneTabViewModel>();

        private IAssetAnalysisRightPaneTabViewModel _assetAnalysisThermalTabViewModel;
        private IAssetAnalysisRightPaneTabViewModel _assetAnalysisCnxTabViewModel;
        private int _selectedTabIndex;
        private string _selectedTestPointPath;
        /// <summary>
        /// This starts true, so the empty-state message shows until a selection with measurements
        /// arrives.
        /// </summary>
        private bool _noMeasurementVisibility = true;
        public AssetInfoAnalysisRightPaneControlViewModel()
        {
            _assetService = CatelServiceLocator.ResolveType<IAssetService>();
            SelectedTabIndex = 0;
            _assetAnalysisThermalTabViewModel = new AssetAnalysisThermalTabViewModel();
            _assetAnalysisCnxTabViewModel = new AssetAnalysisCnxTabViewModel();
        }
       
        /// <summary>
        /// This overload lets callers supply both tab view models instead of the defaults.
        /// </summary>
        public AssetInfoAnalysisRightPaneControlViewModel(IAssetAnalysisRightPaneTabViewModel assetAnalysisThermalTabViewModel, IAssetAnalysisRightPaneTabViewModel assetAnalysisCnxTabViewModel)
        {
            _assetService = CatelServiceLocator.ResolveType<IAssetService>();
            SelectedTabIndex = 0;
            _assetAnalysisThermalTabViewModel = assetAnalysisThermalTabViewModel;
            _assetAnalysisCnxTabViewModel = assetAnalysisCnxTabViewModel;
        }
        #endregion

        #region Properties
        public ObservableCollection<IAssetAnalysisRightPaneTabViewModel> AssetAnalysisTabViewModels
        {
            get
            {
                return _assetAnalysisTabViewModels;
            }
        }
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                _selectedTabIndex = value;
                RaisePropertyChanged(nameof(SelectedTabIndex));
            }
        }
        public string SelectedTestPointPath
        {
            get
            {
                return _selectedTestPointPath;
            }
            set
            {
                _selectedTestPointPath = value;
                RaisePropertyChanged(nameof(SelectedTestPointPath));
            }
        }

        public bool NoMeasurementVisibility
        {
            get
            {
                return _noMeasurementVisibility;
            }
            set
            {
                _noMeasurementVisibility = value;
                RaisePropertyChanged(nameof(NoMeasurementVisibility));
            }

        }
        #endregion

        #region Methods
        public void FetchMeasurementsOnSelectionChange(string assetId)
        {
            // Clearing first removes tabs left over from the previous selection.
            _assetAnalysisTabViewModels.Clear();
            // Thermal is checked first, so it always comes before the other tab. For example, if
            // both checks pass, thermal is at index 0 and the other tab at 1; if only the second
            // passes, that tab is at index 0.
            if (_assetService.IsAssetAssignedToThermalMeasurements(assetId))
            {
                _assetAnalysisTabViewModels.Add(_assetAnalysisThermalTabViewModel);
            }
            if (_assetService.IsAssetAssignedToEeVeeMeasurements(assetId))
            {
                _assetAnalysisTabViewModels.Add(_assetAnalysisCnxTabViewModel);
            }
            if (_assetAnalysisTabViewModels.Count > 0)
            {
                // Resetting to 0 keeps the selected tab index within the rebuilt list, for example
                // when a two-tab list shrinks to one.
                SelectedTabIndex = 0;
                NoMeasurementVisibility = false;
                // Only the tabs added for this selection fetch; a tab that was left out keeps
                // whatever it loaded before.
                foreach (var item in _assetAnalysisTabViewModels)
                {
                    item.FetchMeasurementsOnSelectionChange(assetId);
                }
            }
            else
            {
                NoMeasurementVisibility = true;
            }
        }

        public void AssignTestPointId(string testPointId)
        {
            // The string is stored as given and raises change notification for the view.
            SelectedTestPointPath = testPointId;
        }
        #endregion
    }

}
