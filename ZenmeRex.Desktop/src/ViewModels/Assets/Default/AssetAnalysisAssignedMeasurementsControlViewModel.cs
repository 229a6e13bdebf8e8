/*
 * Shows an asset's saved measurements six at a time as preview view models, with left and right
 * paging buttons and a full-screen image dialog. NotifyMeasurementCollection stores the full list,
 * resets to the first page and builds it. The paging handlers move _pageIndex and rebuild from
 * that stored list, and SelectedGraphChanged rebuilds the current page with a new graph type.
 * Every rebuild disposes and clears the current page items before creating new ones. The selected
 * index and graph type are shared state, read when items or the image dialog are created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetAnalysisAssignedMeasurementsControlViewModel : BaseAssetAnalysisSavedMeasurementsViewModel,
        IAssetAnalysisAssignedMeasurementsControl
    {
        private const int MINIMUM_MEASUERMENT_SELECTION = 0;
        /// <summary>
        /// Page size: both page slicing and the paging-button rules divide or multiply by this.
        /// </summary>
        private const int MAX_MEASUREMENT_PER_PAGE = 6;

        /// <summary>
        /// Items of the current page only; rebuilt by PopulateItemSource and disposed by
        /// DisposeCollection.
        /// </summary>
        private ObservableCollection<AssetSelectedMeasurementViewModel> _selectedMeasurements;

        public AssetAnalysisAssignedMeasurementsControlViewModel()
        {
            _selectedMeasurements = new ObservableCollection<AssetSelectedMeasurementViewModel>();
            AssetImageClick = new RelayCommand(OnAssetImageClick);
        }

        #region Public Properties
        private int _pageIndex;
        /// <summary>
        /// Full list from the last NotifyMeasurementCollection call; every page is sliced from it.
        /// </summary>
        private IList<ISelectedMeasurement> _totalMeasurementsSelected;
        private AssetSelectedGraphType _selectedGraphType;
        private int _selectedIndex;
        /// <summary>
        /// Last non-negative SelectedIndex, used to restore the index for the image dialog after
        /// the selection is cleared to -1.
        /// </summary>
        private int _previouslySelectedIndex;

        public ObservableCollection<AssetSelectedMeasurementViewModel> SelectedMeasurements
        {
            get => _selectedMeasurements;
            set
            {
                _selectedMeasurements = value;
                RaisePropertyChanged(nameof(SelectedMeasurements));
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                // -1 means no selection; it is stored but does not overwrite the remembered index.
                if (_selectedIndex > -1)
                {
                    _previouslySelectedIndex = _selectedIndex;
                }
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }

        private AssetSelectedMeasurementViewModel _selectedItem;
        public AssetSelectedMeasurementViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The selection-change event fires only for a different item, while the property
                // change is raised on every set.
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    MeasurementSelectionChanageNotificationEvent?.Invoke();
                }
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public event NotifyMeasurementSelectionChangeDelegate MeasurementSelectionChanageNotificationEvent;
        #endregion 

        #region Disposable

        protected override void OnDispose(bool disposing)
        {
            DisposeCollection();
            base.OnDispose(disposing);
        }

        #endregion 

        #region Public Methods
        public void NotifyMeasurementCollection(IList<ISelectedMeasurement> measurements)
        {
            // Counts the whole list, not the current page.
            SavedMeasurementsCount = measurements.Count.ToString();
            SavedMeasurementsText = LanguageLookup.GetString("SAVED_MEASUREMENTS");
            _totalMeasurementsSelected = measurements;
            // Frees the previous page's items before the page index is reset; with an empty list
            // nothing is rebuilt and the page stays empty.
            DisposeCollection();
            _pageIndex = 0;
            // Page 0 has nothing to its left; the right button is set by PopulateItemSource from
            // the list size.
            IsLeftButtonEnable = false;
            if (measurements.Count > 0)
            {
                PopulateItemSource(measurements);
            }
        }

        public void UpdateGrpahTypeToCenterPointOnSelectionChange()
        {
            // Only records the type; existing items keep their graph type until the next rebuild.
            _selectedGraphType = AssetSelectedGraphType.CenterPoint;
        }
        
        public void SelectedGraphChanged(AssetSelectedGraphType grapahType)
        {
            _selectedGraphType = grapahType;

            // Rebuilds the current page so each item is recreated with the new graph type; before
            // any list arrives this only stores the type.
            if (_totalMeasurementsSelected != null && _totalMeasurementsSelected.Count > 0)
            {
                PopulateItemSource(_totalMeasurementsSelected);
            }
        }

        #endregion

        #region Command Methods

        public ICommand AssetImageClick { get; set; }
        private void OnAssetImageClick(object obj)
        {
            if (obj == null)
            {
                // A null argument means the click came without a current selection, so the last
                // valid index is used; the field is set directly, without a change notification.
                _selectedIndex = _previouslySelectedIndex;
            }
            ShowAssetImage();
        }

        private void ShowAssetImage()
        {
            IList<System.Windows.Media.Imaging.BitmapSource> assetMeasurementList =
                new List<System.Windows.Media.Imaging.BitmapSource>();

            // Collects previews of the current page only, so the dialog's starting index is
            // relative to this page of at most six images.
            foreach (var assetSelectedMeasurementViewModel in _selectedMeasurements)
            {
                assetMeasurementList.Add(assetSelectedMeasurementViewModel.MeasurementPreview);
            }

            var fullScreenImageVM = new AssetFullScreenImageViewModel(_selectedIndex, assetMeasurementList);
            var uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();
            // Shows the dialog modally through Catel's visualizer service.
            uiVisualizerService.ShowDialog(fullScreenImageVM);
        }

        #endregion

        #region TopoContainer Button Event

        protected override void ProcessLeftButtonClick()
        {
            // Moving left always leaves a page to the right.
            IsRightButtonEnable = true;
            if (_pageIndex > 0)
            {
                --_pageIndex;
                PopulateItemSource(_totalMeasurementsSelected);
            }

            if (_pageIndex == 0)
            {
                IsLeftButtonEnable = false;
            }
        }

        #endregion

        private void DisposeCollection()
        {
            foreach (var measurement in SelectedMeasurements)
            {
                // Each page item is disposed before the list is cleared, so previews are released
                // as soon as a page is replaced.
                measurement.Dispose();
            }
            SelectedMeasurements.Clear();
        }

        protected override void ProcessRightButtonClick()
        {
            int totalCount = _totalMeasurementsSelected.Count;
            IsLeftButtonEnable = true;
            // Integer division: with 14 items this gives 2, the index of the last page (items 12
            // and 13).
            int total_pages = totalCount / MAX_MEASUREMENT_PER_PAGE;

          
            if (_pageIndex < total_pages)
            {
                ++_pageIndex;
                PopulateItemSource(_totalMeasurementsSelected);
            }
            
            // Trace for 12 items on page 1: the page ends at 12 and lastIndex is 0, so the right
            // button is disabled although total_pages is 2; for 14 items on page 2, _pageIndex
            // equals total_pages instead.
            var nextIncrementPageEnd = MAX_MEASUREMENT_PER_PAGE * (_pageIndex + 1);
            var lastIndex = totalCount - nextIncrementPageEnd;          

            if (_pageIndex == total_pages || lastIndex == 0)
            {
                IsRightButtonEnable = false;
            }
        }

        private void PopulateItemSource(IList<ISelectedMeasurement> list)
        {
            int maxShow = MAX_MEASUREMENT_PER_PAGE;
            // Only lists longer than one page need a right button; this resets it on every
            // rebuild, which is why ProcessRightButtonClick sets it again after calling this
            // method.
            if(list.Count <= MAX_MEASUREMENT_PER_PAGE)
            {
                IsRightButtonEnable = false;
            }
            else
            {
                IsRightButtonEnable = true;
            }

            // Page start and the count remaining from it; e.g. 14 items on page 2 give indx 12 and
            // last 2, so only two items are shown.
            int indx = maxShow * _pageIndex;
            int last = list.Count() - indx;

            if (last < MAX_MEASUREMENT_PER_PAGE)
            {
                maxShow = last;
            }
            else
            {
               maxShow = MAX_MEASUREMENT_PER_PAGE;
            }

            // maxShow is at most the count remaining from indx, and the slice is taken from a copy
            // of the list.
            List<ISelectedMeasurement> newList = list.ToList().GetRange(indx, maxShow);
           
            // Old items are disposed only after the new slice has been taken.
            DisposeCollection();
            foreach (ISelectedMeasurement el in newList)
            {
                // Each item is built with the current _selectedGraphType.
                AssetSelectedMeasurementViewModel selectedMeasurementsVM = new AssetSelectedMeasurementViewModel(el, _selectedGraphType);
                _selectedMeasurements.Add(selectedMeasurementsVM);
            }
        }
    }
}
