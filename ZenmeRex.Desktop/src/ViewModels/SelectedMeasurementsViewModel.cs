/*
 * Shows a scrolling, paged window of the measurements chosen for a report, loading them in pages
 * of PageSize ids from the shared thermal id list and letting the user delete, reorder, add and
 * click them. The full order lives in _measurementDetailIds, while MeasurementList holds only the
 * loaded slice, at most two pages, with _prevIndex and _nextIndex marking where the next upward
 * and downward loads start. The first page is fetched on a BackgroundWorker and marshalled to the
 * UI dispatcher, or directly in the constructor when isForTestProcess is set. Edits update the id
 * lists and are reported to listeners through the four events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using GalaSoft.MvvmLight;
using ZenmeRex.ModelEntities;
using ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Services.Reports;
using ZenmeRex.ModelEntities.ReportGeneration.Default;

namespace ZenmeRex.Desktop.ViewModels
{
    // OnCollectionItemsMoved, OnCollectionItemsDeleted, OnCollectionItemsAdded and OnMeasurementSelected
    // stood here a second time; they are declared once, in ViewModelDelegates.cs.
    public class SelectedMeasurementsViewModel : ZenmeRexViewModelBase
    {
        private readonly IMeasurementService _measurementService;
        private ObservableCollection<SelectedReportMeasurements> _selectedMeasurements;
        private IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Kept by reference through the `as` cast, so deletes, moves and replacements here change
        /// the caller's list; a non-List argument leaves this field null.
        /// </summary>
        private List<string> _measurementDetailIds;
        private List<string> _nonThermalMeasurementDetailIds;
        private int _pageSize = 115;
        /// <summary>
        /// Start index in _measurementDetailIds of the page just above the loaded window; it goes
        /// negative when fewer than a full page precede the window.
        /// </summary>
        private int _prevIndex;
        /// <summary>
        /// Index in _measurementDetailIds of the first id below the loaded window, where the next
        /// downward load begins.
        /// </summary>
        private int _nextIndex;
        private bool _firstPage = true;
        private bool _lastPage = false;
        private BackgroundWorker _initializeDataBgworker;
        private bool _selectedMeasurementsVisibility = true;
        private bool _isForTestProcess;
        private readonly ReportType _reportType;

        public event OnCollectionItemsMoved OnCollectionItemsMovedEvent;
        public event OnCollectionItemsDeleted OnCollectionItemsDeletedEvent;
        public event OnCollectionItemsAdded OnCollectionItemsAddedEvent;
        public event OnMeasurementSelected OnMeasurementSelectedEvent;

        public SelectedMeasurementsViewModel(IList<string> thermalMeasurementDetailIds, IList<string> nonThermalMeasurementDetailIds, string templateSelected, ReportType reportType, bool isForTestProcess = false)
        {
            _reportType = reportType;
            _measurementDetailIds = thermalMeasurementDetailIds as List<string>;
            _nonThermalMeasurementDetailIds = nonThermalMeasurementDetailIds as List<string>;
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            _measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();
            _selectedMeasurements = new ObservableCollection<SelectedReportMeasurements>();
            _isForTestProcess = isForTestProcess;
            if (_isForTestProcess)
                RetrieveInitialData();
            else
                InitializeData();

            // A trending template hides the measurement list, whatever reportType was passed in.
            var reportType1 = ServiceLocator.Default.ResolveType<IReportService>().GetReportTypeOnTemplateId(templateSelected);
            if (reportType1 == ReportType.Trending)
                SelectedMeasurementsVisibility = false;

            DeleteCommand = new ZenmeRex.ModelEntities.RelayCommand(OnItemDeleted);
            AddCommand = new ZenmeRex.ModelEntities.RelayCommand(OnItemsAdded);
            LoadCommand = new ZenmeRex.ModelEntities.RelayCommand(OnLoadMore);
            MeasurementClick = new ZenmeRex.ModelEntities.RelayCommand(OnMeasurementClick);
            MovedCommand = new ZenmeRex.ModelEntities.RelayCommand(OnItemMoved);
            IsFirstPage = true;
            IsLastPage = false;
        }

        public bool SelectedMeasurementsVisibility
        {
            get => _selectedMeasurementsVisibility;
            set
            {
                _selectedMeasurementsVisibility = value;
                this.RaisePropertyChanged(nameof(SelectedMeasurementsVisibility));
            }
        }
        public ObservableCollection<SelectedReportMeasurements> MeasurementList => _selectedMeasurements;

        public bool IsLastPage
        {
            get => _lastPage;
            set
            {
                _lastPage = value;
                this.RaisePropertyChanged(nameof(IsLastPage));
            }
        }

        public bool IsFirstPage
        {
            get => _firstPage;
            set
            {
                _firstPage = value;
                this.RaisePropertyChanged(nameof(IsFirstPage));
            }
        }

        public ICommand MovedCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand LoadCommand { get; set; }
        public ICommand MeasurementClick { get; private set; }

        public int PageSize
        {
            get => _pageSize;

            set => _pageSize = value;
        }

        private void OnItemDeleted(object obj)
        {
            string itemDeleted = obj as string;

            if (string.IsNullOrEmpty(itemDeleted))
                return;

            SelectedReportMeasurements itemToDelete =
                _selectedMeasurements.Where(item => item.Id.Equals(itemDeleted)).FirstOrDefault();

            if (itemToDelete != null)
            {
                itemToDelete.Dispose();
                _selectedMeasurements.Remove(itemToDelete);
            }

            // The position is taken before removal so that, when the deleted id lay inside or
            // above the loaded window, _nextIndex moves back by one and the next downward load
            // starts at the right id.
            int oldPosition = _measurementDetailIds.IndexOf(itemDeleted);

            if (oldPosition >= 0 && oldPosition < _nextIndex)
                _nextIndex--;

            // The id is removed from whichever list holds it, trying the thermal list first.
            if (!_measurementDetailIds.Remove(itemDeleted))
                _nonThermalMeasurementDetailIds.Remove(itemDeleted);

            OnCollectionItemsDeletedEvent?.Invoke(itemDeleted, oldPosition);
            // With ten or fewer items left visible, the window is refilled downward first and then
            // upward, so scrolling still has content.
            if (_selectedMeasurements.Count <= 10)
            {
                RetrieveNextData();
                if (_selectedMeasurements.Count <= 10)
                    RetrievePreviousData();
            }
        }

        private void OnItemsAdded(object obj)
        {
            // ShowDialog is modal, so the selection is read only after the user closes the dialog.
            ThermalImageSelectionViewModel imageCollectionViewModel = new ThermalImageSelectionViewModel(_measurementDetailIds, _nonThermalMeasurementDetailIds, _reportType, null);
            _uiVisualizerService.ShowDialog(imageCollectionViewModel, null);

            if (imageCollectionViewModel.ShouldCreateReport)
            {
                imageCollectionViewModel.Dispose();
                // At most the first 100 selected ids replace the whole thermal list, and paging
                // restarts from the top with every loaded item disposed.
                var selectedMeasurements = (imageCollectionViewModel.SelectedMeasurements).Take(100).ToList();
                _measurementDetailIds.Clear();
                _measurementDetailIds.AddRange(selectedMeasurements);
                IsFirstPage = true;
                IsLastPage = false;
                _prevIndex = 0;
                _nextIndex = 0;
                foreach (var item in _selectedMeasurements)
                {
                    item.Dispose();
                }
                _selectedMeasurements.Clear();

                // Called here on the UI thread; the Dispatcher.Invoke inside then runs its
                // delegate at once on that thread.
                RetrieveInitialData();

                OnCollectionItemsAddedEvent?.Invoke();
            }
        }

        private void OnItemMoved(object obj)
        {
            // The argument carries visible positions in MeasurementList, source as Key and
            // destination as Value, which are translated to ids and then to positions in the full
            // list.
            var pair = (KeyValuePair<int, int>)obj;
            var src = pair.Key;
            var dest = pair.Value;
            if (src < 0 || src >= MeasurementList.Count || dest >= MeasurementList.Count) return;

            var srcId = _selectedMeasurements[src].Id;
            var destId = _selectedMeasurements[dest].Id;

            var insertIndex = _measurementDetailIds.IndexOf(destId);

            // Removing first and inserting at the destination's old index places the source after
            // the destination when moving down: [a,b,c,d] moving a onto c gives [b,c,a,d], so
            // changeDestinationId is 2.
            _measurementDetailIds.Remove(srcId);
            _measurementDetailIds.Insert(insertIndex, srcId);

            var changeDestinationId = _measurementDetailIds.IndexOf(srcId);

            if (src != dest)
                OnCollectionItemsMovedEvent?.Invoke(changeDestinationId);
        }

        private void OnLoadMore(object obj)
        {
            string loadDirection = obj as string;

            // "DOWN" loads the page below the window, "UP" the page above; any other value does
            // nothing.
            if (loadDirection == "DOWN")
                RetrieveNextData();

            else if (loadDirection == "UP")
                RetrievePreviousData();
        }
        private void OnMeasurementClick(object obj)
        {
            string measurementDetailId = obj as string;

            if (!string.IsNullOrEmpty(measurementDetailId))
            {
                OnMeasurementSelectedEvent.Invoke(measurementDetailId);
            }
        }

        private void RetrievePreviousData()
        {
            if (_firstPage)
                return;

            // A negative _prevIndex means fewer than a page remains above the window, so only up
            // to the window start is fetched: with PageSize 115 and _prevIndex -100, ids 0 to 14
            // are loaded.
            int prevCount = _prevIndex >= 0 ? _pageSize : _prevIndex + _pageSize;
            int prevIndex = _prevIndex >= 0 ? _prevIndex : 0;
            var prevIDs = _measurementDetailIds.GetRange(prevIndex, prevCount);
            var prev = _measurementService.RetrieveLimitedMeasurementDetailsByDetailIds(prevIDs) as List<IThermalReportMeasurementData>;
            int count = prev.Count;
            if (count > 0)
            {
                _nextIndex -= count;
                _prevIndex -= count;
                if (count < _pageSize)
                {
                    IsFirstPage = true;
                }
                // Reversing and inserting each at position 0 keeps the fetched page in list order
                // at the top.
                prev.Reverse();
                foreach (var detail in prev)
                {
                    var selectedMeasurementData = new SelectedReportMeasurements(detail);
                    _selectedMeasurements.Insert(0, selectedMeasurementData);
                }

                count = _selectedMeasurements.Count;
                // The window is capped at two pages: items past index 2*PageSize are disposed and
                // dropped from the bottom, which makes the page below loadable again.
                if (count > _pageSize * 2)
                {
                    IsLastPage = false;

                    for (int i = count - 1; i >= _pageSize * 2; i--)
                    {
                        _selectedMeasurements[i].Dispose();
                        _selectedMeasurements.RemoveAt(i);
                    }
                }
            }
            else
            {
                IsFirstPage = true;
            }
        }

        private void RetrieveNextData()
        {
            if (_lastPage)
                return;

            int count = _measurementDetailIds.Count;
            // The page is shortened to what remains: with 300 ids and _nextIndex 230, 70 ids are
            // fetched and IsLastPage is set.
            int nextCount = (_nextIndex + _pageSize) <= count ? _pageSize : count - _nextIndex;
            var nextIDs = _measurementDetailIds.GetRange(_nextIndex, nextCount);
            IList<IThermalReportMeasurementData> next = _measurementService.RetrieveLimitedMeasurementDetailsByDetailIds(nextIDs);
            count = next.Count;
            if (count > 0)
            {
                _nextIndex += count;
                // The page above the window starts three pages back, because the window keeps at
                // most two pages ending at _nextIndex: with _nextIndex 230 and PageSize 115 it is
                // -115.
                _prevIndex = _nextIndex - (_pageSize * 3);
                foreach (var detail in next)
                {
                    var selectedMeasurementData = new SelectedReportMeasurements(detail);
                    _selectedMeasurements.Add(selectedMeasurementData);
                }
                count = _selectedMeasurements.Count;
                // Once more than two pages are loaded, the oldest items are disposed and removed
                // from the top, so scrolling up becomes possible.
                if (count > _pageSize * 2)
                {
                    IsFirstPage = false;
                    for (int i = 0; i < count - (_pageSize * 2); i++)
                    {
                        _selectedMeasurements[0].Dispose();
                        _selectedMeasurements.RemoveAt(0);
                    }

                }
                if (nextCount < _pageSize)
                {
                    IsLastPage = true;
                }
            }
            else
            {
                IsLastPage = true;
            }
        }

        private void RetrieveInitialData()
        {
            int count = _measurementDetailIds.Count;
            // Starts from _nextIndex, which callers reset to 0 before the first page; a list
            // shorter than PageSize yields a single short page marked as last.
            int nextCount = (_nextIndex + _pageSize) <= count ? _pageSize : count - _nextIndex;
            var nextIDs = _measurementDetailIds.GetRange(_nextIndex, nextCount);
            IList<IThermalReportMeasurementData> next = _measurementService.RetrieveLimitedMeasurementDetailsByDetailIds(nextIDs);
            count = next.Count;

            IList<SelectedReportMeasurements> tempMeasurements = new List<SelectedReportMeasurements>();
            if (count > 0)
            {
                _nextIndex += count;
                _prevIndex = _nextIndex - (_pageSize * 3);
                // Every id of the fetched page gets an entry here, in list order; ids the
                // service did not return get an entry built from null.
                foreach (string item in nextIDs)
                {
                    var measurementCollectionData = new SelectedReportMeasurements(next.FirstOrDefault(x => x.MeasurementDetailId.Equals(item)));
                    tempMeasurements.Add(measurementCollectionData);
                }

                if (nextCount < _pageSize)
                {
                    IsLastPage = true;
                }
            }
            else
            {
                IsLastPage = true;
            }

            // In normal use this runs on the BackgroundWorker, so items are added through the UI
            // dispatcher because MeasurementList is bound to the view.
            if (tempMeasurements.Count > 0)
            {
                if (_isForTestProcess)
                {
                    foreach (var item in tempMeasurements)
                    {
                        _selectedMeasurements.Add(item);
                    }
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // If disposal cancelled the worker meanwhile, the built items are disposed
                        // and the collection is left untouched.
                        if (_initializeDataBgworker.CancellationPending)
                        {
                            foreach (var item in tempMeasurements)
                            {
                                item.Dispose();
                            }
                            return;
                        }
                        foreach (var item in tempMeasurements)
                        {
                            _selectedMeasurements.Add(item);
                        }
                    }));
                }
            }


        }

        private void InitializeData()
        {
            // Cancellation support is what lets OnDispose stop a load still running.
            _initializeDataBgworker = new BackgroundWorker();
            _initializeDataBgworker.WorkerSupportsCancellation = true;
            _initializeDataBgworker.DoWork += (s, e) =>
            {
                RetrieveInitialData();
            };
            _initializeDataBgworker.RunWorkerAsync();
        }

        protected override void OnDispose(bool disposing)
        {
            // In test mode no worker was created, since the first page was loaded synchronously.
            if(!_isForTestProcess)
            {
                // Cancels the background load so it does not fill the collection after disposal.
                _initializeDataBgworker.CancelAsync();
            }

            // Commands are cleared so the view no longer holds delegates into this disposed view
            // model.
            DeleteCommand = null;
            AddCommand = null;
            LoadCommand = null;
            MeasurementClick = null;
            MovedCommand = null;

            base.OnDispose(disposing);
        }
    }
}
