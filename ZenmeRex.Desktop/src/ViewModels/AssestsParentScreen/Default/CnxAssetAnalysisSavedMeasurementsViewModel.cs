/*
 * Pages through an asset's saved Cnx measurements four at a time, using a virtualization framework
 * view model whose VirtualizationCollection is bound as SelectedMeasurements.
 * FetchMeasurementsOnSelectionChange must run first. It stores the asset id that later left and
 * right clicks pass to RetrieveData, loads the count and caption, requests the initial selection
 * and sets the button states. Each click then asks for the previous or next page and uses the
 * returned Page value to disable the button at that end. Changing SelectedItem raises
 * MeasurementSelectionChanageNotificationEvent.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using System.Collections.ObjectModel;
using System.Linq;
using VirtualizationFramework.Default;
using VirtualizationFramework.Interface;
using ZenmeRex.Desktop.ViewModels.Assets;
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default
{
    public class CnxAssetAnalysisSavedMeasurementsViewModel :
        BaseAssetAnalysisSavedMeasurementsViewModel,
        ICnxAssetAnalysisSavedMeasurementsViewModel
    {
        #region Private Members
        private readonly IOptimalFrameworkViewModel<IAssetAnalysisSavedCnxMeasurementData, IAssetAnalysisSavedCnxMeasurementViewModel> _optimalFrameworkViewModel;
        /// <summary>
        /// This one value is used both for the framework model and for the framework view model's
        /// PageSize.
        /// </summary>
        const int _pageSize = 4;
        private readonly IAssetService _assetService;
        private ObservableCollection<IAssetAnalysisSavedCnxMeasurementViewModel> _savedMeasurements;
        private string _assetId;
        private AssetAnalysisSavedCnxMeasurementViewModel _selectedItem;
        #endregion

        #region Button click area
        /// <summary>
        /// Moving back always leaves a later page behind, so right is re-enabled first; left is
        /// disabled only when the framework reports that the page it returned is the first one.
        /// </summary>
        protected override void ProcessLeftButtonClick()
        {
            IsRightButtonEnable = true;
            if (_optimalFrameworkViewModel.RetrieveData(_assetId, DataSelection.Previous) == Page.First)
            {
                IsLeftButtonEnable = false;
            }
        }

        /// <summary>
        /// Mirrors the left click: left is re-enabled, and right is disabled when the retrieved
        /// page is reported as the last one.
        /// </summary>
        protected override void ProcessRightButtonClick()
        {
            IsLeftButtonEnable = true;
            if (_optimalFrameworkViewModel.RetrieveData(_assetId, DataSelection.Next) == Page.Last)
            {
                IsRightButtonEnable = false;
            }
        }
        #endregion

        #region Constructor
        public CnxAssetAnalysisSavedMeasurementsViewModel()
        {
            _assetService = CatelServiceLocator.ResolveType<IAssetService>();

            IOptimalFrameworkModel<IAssetAnalysisSavedCnxMeasurementData> optimalFrameworkModel =
                    new OptimalFrameworkModel<IAssetAnalysisSavedCnxMeasurementData>(_pageSize, 1, DALEnum.Asset);

            _optimalFrameworkViewModel =
                new OptimalFrameworkViewModel<IAssetAnalysisSavedCnxMeasurementData, IAssetAnalysisSavedCnxMeasurementViewModel>(
                    optimalFrameworkModel, AsyncUtilsSingleton.Instance);

            _optimalFrameworkViewModel.PageSize = _pageSize;

            // The bound list is the framework's own collection, assigned once here; later paging
            // does not reassign this property.
            SelectedMeasurements = _optimalFrameworkViewModel.VirtualizationCollection;

        }

        /// <summary>
        /// Uses the supplied framework view model instead of building one, but applies the same
        /// page size and collection binding as the parameterless constructor.
        /// </summary>
        public CnxAssetAnalysisSavedMeasurementsViewModel(IOptimalFrameworkViewModel<IAssetAnalysisSavedCnxMeasurementData, IAssetAnalysisSavedCnxMeasurementViewModel> optimalFrameworkViewModel)
        {
            _optimalFrameworkViewModel = optimalFrameworkViewModel;
            _assetService = CatelServiceLocator.ResolveType<IAssetService>();

            _optimalFrameworkViewModel.PageSize = _pageSize;

            SelectedMeasurements = _optimalFrameworkViewModel.VirtualizationCollection;
        }

        #endregion Constructor

        #region Public Members
        public event NotifyMeasurementSelectionChangeDelegate MeasurementSelectionChanageNotificationEvent;
        public AssetAnalysisSavedCnxMeasurementViewModel SelectedItem
        {
            get { return _selectedItem; }
            // The notification event fires only when the reference changes, while PropertyChanged
            // is raised on every assignment, including assignment of the same item.
            set {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    if (MeasurementSelectionChanageNotificationEvent != null)
                    {
                        MeasurementSelectionChanageNotificationEvent();
                    }
                }
                RaisePropertyChanged("SelectedItem"); 
            }
        }
        /// <summary>
        /// Saved Measurements Items
        /// </summary>
        public ObservableCollection<IAssetAnalysisSavedCnxMeasurementViewModel> SelectedMeasurements
        {
            get { return _savedMeasurements; }
            set
            {
                _savedMeasurements = value;
                RaisePropertyChanged("SelectedMeasurements");
            }
        }
        public void FetchMeasurementsOnSelectionChange(string assetId)
        {    
            // The id is stored first because RetrieveData reads it here and again in every later
            // paging click.
            _assetId = assetId;
            
            SavedMeasurementsCount = _assetService.RetrieveMeasurementCount(assetId).ToString();
            SavedMeasurementsText = LanguageLookup.GetString("SAVED_MEASUREMENTS");

            Page tempPage = _optimalFrameworkViewModel.RetrieveData(_assetId, DataSelection.Select);
            IsLeftButtonEnable = false;

            // When the initial selection already reports Page.Last there is no next page, so right
            // is disabled; otherwise right is re-enabled, which clears a disabled state left over
            // from the previous asset.
            if (tempPage == Page.Last)
            {
                IsRightButtonEnable = false;
            }
            else
            {
                IsRightButtonEnable = true;
            }
        }

        #endregion
    }
}
