/*
 * Lets the user compare two measurements side by side, chosen from a set loaded by id. The
 * constructor fetches the details and wraps each one in a MeasurementCompareDataViewModel, marking
 * the first two as selected. It then fills two display slots from a view of the collection
 * filtered to selected items. Each later selection change rebuilds that filtered view and refills
 * the slots, using a placeholder item for any slot that stays empty. Selection is switched off
 * while exactly two items are selected. Closing clears every IsSelected flag and then closes with
 * a false result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.Measurements;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementComparisonViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// This is the number of comparison slots. Reaching it fills both slots and turns selection
        /// off, and it also limits how many items start out selected.
        /// </summary>
        private const int MAX_MEASUERMENT_SELECTION = 2;

        private readonly IMeasurementService _measurementService;
        private ICommand _measuermentSelectionCommand;
        #region Properties
        public string SelectedMeasurementText { get; set; }

        public ObservableCollection<MeasurementCompareDataViewModel> Measurements { get; private set; }

        /// <summary>
        /// Selected Image1
        /// </summary>
        private MeasurementCompareDataViewModel _selectedMeasurement1;
        public MeasurementCompareDataViewModel SelectedMeasuerment1
        {
            get { return _selectedMeasurement1; }
            set
            {
                _selectedMeasurement1 = value;
                RaisePropertyChanged(nameof(SelectedMeasuerment1));
            }
        }
        /// <summary>
        /// Selected Image2
        /// </summary>
        private MeasurementCompareDataViewModel _selectedMeasurement2;
        public MeasurementCompareDataViewModel SelectedMeasuerment2
        {
            get { return _selectedMeasurement2; }
            set
            {
                _selectedMeasurement2 = value;
                RaisePropertyChanged(nameof(SelectedMeasuerment2));
            }
        }


        private bool _isEnableSellection;
        /// <summary>
        ///  Initial Enable selection to false
        ///  After selecting 2 images then pass 'false' then control will not work for images
        /// </summary>
        public bool IsEnableSelection
        {
            get => _isEnableSellection;
            private set
            {
                if (value == _isEnableSellection)
                    return;
                _isEnableSellection = value;
                RaisePropertyChanged(nameof(IsEnableSelection));
            }
        }
        #endregion

        #region Commands
        public ICommand CloseView { get; set; }
        public async void OnCloseViewExecute()
        {
            // Falling back to an empty sequence lets the view close even when Measurements was
            // never created.
            foreach (MeasurementCompareDataViewModel vm in (Measurements ?? Enumerable.Empty<MeasurementCompareDataViewModel>()).Where(x => x.IsSelected == true))
            {
                vm.IsSelected = false;
            }
            await CloseViewModel(false);
        }

        /// <summary>
        /// Filtered to items whose IsSelected is true. AssignSelectedImage reads its Count and the
        /// items at its first two positions.
        /// </summary>
        private ListCollectionView _selectedMeasuermentView;
        private void AssignSelectedImage()
        {
            try
            {
                // A placeholder with no measurement detail, shown in any slot that has no selected
                // measurement.
                MeasurementCompareDataViewModel dummayItem = new MeasurementCompareDataViewModel(null, false);
                
                // For example, one selected item goes into slot 1, the placeholder goes into slot
                // 2, and selection stays on. Two selected items fill both slots and turn selection
                // off. With zero, three or more selected, both slots get the placeholder and
                // selection stays on.
                switch (_selectedMeasuermentView.Count)
                {
                    // When 1 mesurement is selected by default
                    case 1:

                        SelectedMeasuerment1 = (MeasurementCompareDataViewModel)_selectedMeasuermentView.GetItemAt(0);
                        SelectedMeasuerment2 = dummayItem;
                        IsEnableSelection = true; 
                        break;
                    // When we get 2 mesurement
                    case MAX_MEASUERMENT_SELECTION:

                        SelectedMeasuerment1 = (MeasurementCompareDataViewModel)_selectedMeasuermentView.GetItemAt(0);
                        SelectedMeasuerment2 = (MeasurementCompareDataViewModel)_selectedMeasuermentView.GetItemAt(1);
                        IsEnableSelection = false;
                        break;
                    // default dummy mesurement  is selected by default
                    default:

                        SelectedMeasuerment1 = SelectedMeasuerment2 = dummayItem;
                        IsEnableSelection = true;
                        break;
                }                
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AssignSelectedImage", ex);
                // Rethrows after logging, so the caller still sees the failure.
                throw;
            }
        }


        private void MesuermentSelectionChanged(object param)
        {
            try
            {
                // A fresh view is built on every selection change, so the filter runs against the
                // IsSelected values as they are at this moment.
                _selectedMeasuermentView = new ListCollectionView(Measurements);
               
                _selectedMeasuermentView.Filter = item => ((MeasurementCompareDataViewModel)item).IsSelected;
                AssignSelectedImage();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("MesuermentSelectionChanged", ex);
                throw;
            }
        }

        /// <summary>
        /// Created on first access and reused on every later access.
        /// </summary>
        public ICommand MesuermentSelectionCommand => _measuermentSelectionCommand ?? (_measuermentSelectionCommand = new RelayCommand(MesuermentSelectionChanged));
        #endregion

        public MeasurementComparisonViewModel(IList< string > selectedItems) : base(null)
        {
            if (selectedItems == null)
                return;

            CloseView = new RelayCommand((param) => OnCloseViewExecute());

            _measurementService = this.ServiceLocator.ResolveType<IMeasurementService>();

            var details = _measurementService.GetMeasurementDetailWithPreviewByIds(selectedItems.ToList());
            if (details == null)
                return;

            // Combines the count with a localized label. For example, three details produce "3"
            // followed by the looked-up text.
            SelectedMeasurementText = $"{ details.Count()} {LanguageLookup.GetString("BATCHEDIT_SELECTED_MEASUREMENT")}";

            Measurements = new ObservableCollection<MeasurementCompareDataViewModel>();

            // The view is created over the still-empty collection. As LoadMeasurementDetails adds
            // items, the count of filtered items grows with them.
            _selectedMeasuermentView = new ListCollectionView(Measurements);
            
            _selectedMeasuermentView.Filter = item => ((MeasurementCompareDataViewModel)item).IsSelected;
            LoadMeasurementDetails(details);
        }

        
        private void LoadMeasurementDetails(IList<IMeasurementDetail> measurementDetails)
        {
            for (var index = 0; index < measurementDetails.Count; index++)
            {
                // Only indexes 0 and 1 start selected, so no more than two items are preselected.
                bool isSelected = (index < MAX_MEASUERMENT_SELECTION) ? true : false;

                var viewModel = new MeasurementCompareDataViewModel(measurementDetails[index], isSelected);
                Measurements.Add(viewModel);

                // Slots are filled once the second item is added, or once the only item is added
                // when there is a single detail.
                if (index == Math.Min(1, measurementDetails.Count - 1))
                {//Fetching new image after collection changed every time
                    // With three details, Math.Min(1, 2) is 1, so the slots are filled once, after
                    // the second add, and the third item adds no further fill. With one detail the
                    // check is Math.Min(1, 0), which is 0. With no details the loop never runs and
                    // both slots stay null.
                    AssignSelectedImage();
                }
            }
        }
        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }
    }
}
