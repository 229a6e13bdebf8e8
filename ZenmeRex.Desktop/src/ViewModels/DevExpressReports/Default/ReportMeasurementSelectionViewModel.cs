/*
 * Keeps the editable list of measurement data for one report and exposes commands to add, remove,
 * edit, reorder, group and sort it. Measurements starts as the report's own collection. For
 * comparison reports it is replaced by a flat list built from each pair's first and second
 * comparison entries. Each command updates the local list, pushes the change into the report and
 * recomputes asset trend visibility through the report's data manager, then raises
 * MeasurementsChangedEvent so a parent can refresh. Grouping and sorting use helpers obtained from
 * the report's services and rewrite the list contents in place.
 */
namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    using ZenmeRex.Base.Default;

    using ZenmeRex.Desktop.Services;
    using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
    using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
    using ZenmeRex.DevExpressTemplates.Common;
    using ZenmeRex.Logger;

    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
    using ZenmeRex.ModelEntities.ReportGeneration;

    using ZenmeRex.Language;
    using ZenmeRex.Services.DevExpressReports.Interface;
    using ZenmeRex.Services.DevExpressReports.Reports;
    using ZenmeRex.Services.Messages;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Catel.IoC;
    using DevExpress.Data.Utils;
    using DevExpress.Xpf.CodeView;

    public class ReportMeasurementSelectionViewModel : ZenmeRexCatelViewModelBase, IReportMeasurementSelectionViewModel, IDisposable
    {
        private IDevExpressReport _devExpressReport;

        private ReportType _reportType;

        private bool _isPreviewAvailable;

        /// <summary>
        /// Null when the report supplies no grouping service; IsAnyGroupingAvailable and
        /// GroupByOptions then report nothing available.
        /// </summary>
        private readonly IReportGrouping _reportGrouping;

        private readonly IReportSorting _reportSorting;

        private readonly IApplicationMessageService _messageService;

        /// <summary>
        /// Option lists are read once in the constructor and are not refreshed afterwards.
        /// </summary>
        private IList<string> _groupOptions;

        private IList<string> _sortByOptions;

        private bool _canEditMeasurement;

        private bool _allowItemMoving;

        /// <summary>
        /// Created for each edit and disposed when that edit finishes.
        /// </summary>
        private IMeasurementEditViewModel _measurementEditViewModelInstance;

        /// <summary>
        /// The wait cursor is set first and reset before every return. A null, empty or non-string
        /// parameter returns without sorting. The result replaces the contents of the existing
        /// collection through Clear and AddRange rather than assigning a new one, so bindings to it
        /// stay attached. A null or empty result leaves the list as it was and raises no event.
        /// </summary>
        private void OnSortMeasurements(object param)
        {
            _messageService.SetCursor(Cursors.Wait);
            var sortByOption = param as string;
            if (string.IsNullOrEmpty(sortByOption))
            {
                _messageService.SetCursor(null);
                return;
            }

            var newList = _reportSorting.DoSorting(sortByOption, Measurements);
            if (newList != null && newList.Any())
            {
                Measurements.Clear();
                Measurements.AddRange(newList);
                MeasurementsChangedEvent?.Invoke();
            }

            _messageService.SetCursor(null);
        }

        /// <summary>
        /// Works like OnSortMeasurements, but passes the option to the grouping helper instead of
        /// the sorting helper.
        /// </summary>
        private void OnGroupMeasurements(object param)
        {
            _messageService.SetCursor(Cursors.Wait);
            var groupByOption = param as string;
            if (string.IsNullOrEmpty(groupByOption))
            {
                _messageService.SetCursor(null);
                return;
            }

            var newList = _reportGrouping.DoGrouping(groupByOption, Measurements);
            if (newList != null && newList.Any())
            {
                Measurements.Clear();
                Measurements.AddRange(newList);
                MeasurementsChangedEvent?.Invoke();
            }

            _messageService.SetCursor(null);
        }

        private void OnAddMeasurement()
        {
            var devExpressReportsViewModelCreator = ServiceLocator.ResolveType<IViewModelCreatorFactory>()
                .GetService<IDevExpressReportsViewModelCreator>();
            // The selection manager receives the ids already in the list and the report type, and
            // returns the ids the user chose; an empty result ends the command without any change
            // or event.
            var newMeasurements = devExpressReportsViewModelCreator.CreateImageSelectionManger()
                .GetThermalMeasurementsFromUser(
                    Measurements.Select(x => x.MeasurementId).ToList(),
                    _reportType);

            if (!newMeasurements.Any())
            {
                return;
            }

            // For comparison reports, the returned ids are treated as the full wanted selection.
            // Items whose id is absent are removed without per-item events, then only ids not yet
            // present are loaded as THERMAL_IMAGING data and appended. Example: the list holds A
            // and B and the user returns B and C; A is removed and C is added.
            if (_reportType == ReportType.DevExpress_COMPARISON_REPORT)
            {
                // ToList takes a snapshot first, because OnRemoveMeasurement removes from
                // Measurements while this loop runs.
                foreach (var item in Measurements.Where(x => !newMeasurements.Contains(x.MeasurementId)).ToList())
                {
                    OnRemoveMeasurement(item, false);
                }

                var addedMeasurements =
                    newMeasurements.Except(Measurements.Select(x => x.MeasurementId)).ToList();

                if (addedMeasurements.Any())
                {
                    var measurementDataForReport =
                        _devExpressReport.GetService<IDevExpressReportDataManger>().GetMeasurementsDataForReport(
                            ReportType.THERMAL_IMAGING,
                            addedMeasurements).ToList();

                    Measurements.AddRange(measurementDataForReport);

                    var mngr = _devExpressReport.GetService<IDevExpressReportDataManger>();
                    mngr.UpdateAssetTrendVisibilityDetails(_reportType, Measurements);

                    // add new item to existing measurement collection
                    _devExpressReport.AddMeasurements(addedMeasurements, measurementDataForReport);
                }
            }
            else
            {
                // For other report types, the report receives every chosen id together with a
                // copied list of the current data, and Measurements is not changed here.
                _devExpressReport.UpdateMeasurements(newMeasurements, Measurements.ToList());
            }

            // Raised once at the end even when the comparison path added or removed nothing.
            MeasurementsChangedEvent?.Invoke();
        }

        /// <summary>
        /// The move itself is applied to the collection by the view; this only notifies listeners.
        /// </summary>
        private void OnMeasurementMoved()
        {
            MeasurementsChangedEvent?.Invoke();
        }

        /// <summary>
        /// The item is removed from the local list first, so trend visibility is recomputed over
        /// the remaining items before the report deletes the measurement by id. OnAddMeasurement
        /// passes false for refreshRequired so that it can raise a single event after a bulk
        /// removal.
        /// </summary>
        private void OnRemoveMeasurement(object thermalMeasurementData, bool refreshRequired)
        {
            var measurementData = thermalMeasurementData as IMeasurementData;
            Measurements.Remove(measurementData);

            var mngr = _devExpressReport.GetService<IDevExpressReportDataManger>();
            mngr.UpdateAssetTrendVisibilityDetails(_reportType, Measurements);
            _devExpressReport.DeleteMeasurement(measurementData.MeasurementId);

            if (refreshRequired)
            {
                MeasurementsChangedEvent?.Invoke();
            }
        }

        private void OnEditMeasurement(object thermalMeasurementData)
        {
            try
            {
                var measurementData = thermalMeasurementData as IMeasurementData;
                // The creator is looked up on each edit; the edit view model's flags are read only
                // after EditMeasurement returns.
                _measurementEditViewModelInstance = this.GetServiceLocator().ResolveType<IViewModelCreatorFactory>()
                    .GetService(typeof(IDevExpressReportsViewModelCreator)) is IDevExpressReportsViewModelCreator
                    devExpressReportsViewModelCreator
                    ? devExpressReportsViewModelCreator.CreateReportMeasurementEditViewModel()
                    : null;

                _measurementEditViewModelInstance.EditMeasurement(measurementData);
                // When the asset changed and no save was requested, trend visibility is updated
                // and listeners are notified here. When a save was also requested, the save branch
                // below does this, so the event is raised once.
                if (_measurementEditViewModelInstance.IsMeasurementAssetModified)
                {
                    _devExpressReport.UpdateAssetInformationOnAssetModified(measurementData, Measurements);
                    if (!_measurementEditViewModelInstance.IsSaveRequested)
                    {
                        var mngr = _devExpressReport.GetService<IDevExpressReportDataManger>();
                        mngr.UpdateAssetTrendVisibilityDetails(_reportType, Measurements);
                        MeasurementsChangedEvent?.Invoke();
                    }
                }

                if (_measurementEditViewModelInstance.IsSaveRequested)
                {
                    IMeasurementData newData;
                    // For comparison reports, the old entry is disposed and replaced at the same
                    // index with freshly loaded THERMAL_IMAGING data, which keeps the list order.
                    // Example: an item at index 2 is removed, and the new data is inserted back at
                    // 2.
                    if (_reportType == ReportType.DevExpress_COMPARISON_REPORT)
                    {
                        var measurementDataForReport = Measurements.FirstOrDefault(x =>
                            x.MeasurementId.Equals(measurementData.MeasurementId));
                        var index = Measurements.IndexOf(measurementDataForReport);
                        Measurements.Remove(measurementDataForReport);
                        measurementDataForReport?.Dispose();
                        newData = _devExpressReport.GetService<IDevExpressReportDataManger>()
                            .GetMeasurementsDataForReport(ReportType.THERMAL_IMAGING,
                                new List<string> { measurementData.MeasurementId }).FirstOrDefault();
                        Measurements.Insert(index, newData);
                    }
                    else
                    {
                        // For other report types, fresh data is loaded with the report's own type
                        // and handed only to the report; the local list is left as it is.
                        newData = _devExpressReport.GetService<IDevExpressReportDataManger>()
                            .GetMeasurementsDataForReport(_reportType,
                                new List<string> { measurementData.MeasurementId }).FirstOrDefault();
                    }

                    _devExpressReport.EditMeasurement(measurementData.MeasurementId, newData);
                    var mngr = _devExpressReport.GetService<IDevExpressReportDataManger>();
                    mngr.UpdateAssetTrendVisibilityDetails(_reportType, Measurements);
                    MeasurementsChangedEvent?.Invoke();
                }

                _measurementEditViewModelInstance.Dispose();
                _measurementEditViewModelInstance = null;
            }
            catch (Exception ex)
            {
                // Any failure during the edit is logged, and the user sees a generic localized
                // error instead of an exception.
                ZenmeRexLogger.Logger.LogException("Failed to edit report measurement", ex);
                _messageService.ShowError(LanguageLookup.GetString("SOMETHING_WENT_WRONG_TRY_AGAIN"),
                    LanguageLookup.GetString("STR_ERROR"));
            }
        }

        /// <summary>
        /// Every item is expected to implement IComparisonMeasurementData. For each pair, it takes
        /// the first element of the first side when that side is non-empty, and the first element
        /// of the second side when that side is non-null and non-empty. Example: two complete pairs
        /// A and B give A1, A2, B1, B2. Assigning a new collection means Measurements no longer
        /// refers to the report's own collection.
        /// </summary>
        private void GetIndividualMeasurementListIfComparisonReport(IDevExpressReport devExpressReport)
        {
            if (devExpressReport.ReportType == ReportType.DevExpress_COMPARISON_REPORT)
            {
                var cmpMeasurementList = new List<IMeasurementData>();
                foreach (var data in Measurements)
                {
                    if ((data as IComparisonMeasurementData).FirstComparisonMeasurement.Count>0)
                    {
                        cmpMeasurementList.Add(
                            (data as IComparisonMeasurementData).FirstComparisonMeasurement.FirstOrDefault());
                    }
                    if ((data as IComparisonMeasurementData).SecondComparisonMeasurement!=null&&(data as IComparisonMeasurementData).SecondComparisonMeasurement?.Count>0)
                    {
                        cmpMeasurementList.Add(
                            (data as IComparisonMeasurementData).SecondComparisonMeasurement.FirstOrDefault());
                    }
                }
                Measurements = new ObservableTypedList<IMeasurementData>(cmpMeasurementList);
            }
        }

        public ReportMeasurementSelectionViewModel(IDevExpressReport devExpressReport) : base(null)
        {
            // Preview is turned off only for CustomTemplateFromFile reports, and item moving only
            // for comparison reports.
            IsPreviewAvailable = devExpressReport.ReportType != ReportType.CustomTemplateFromFile;
            CanEditMeasurement = true;
            AllowItemMoving = devExpressReport.ReportType != ReportType.DevExpress_COMPARISON_REPORT;
            _devExpressReport = devExpressReport;
            // Measurements must be assigned before the flattening call, because that call reads
            // it; the flattening call takes the type from the report, since _reportType is set
            // afterwards.
            Measurements = devExpressReport.Measurements;
            GetIndividualMeasurementListIfComparisonReport(_devExpressReport);
            _reportType = devExpressReport.ReportType;
            // The null-conditional calls leave the helpers, and so the option lists, null when a
            // service is absent.
            _reportGrouping = _devExpressReport.GetService<IReportGroupingService>()?.GetReportGrouping();
            _reportSorting = _devExpressReport.GetService<IReportSortingService>()?.GetReportSorting();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _groupOptions = _reportGrouping?.GetGroupingOptions();
            _sortByOptions = _reportSorting?.GetSortingOptions();
            // The command passes true, so each single removal notifies listeners.
            this.RemoveMeasurement = new RelayCommand((param) => this.OnRemoveMeasurement(param, true));
            this.EditMeasurement = new RelayCommand(this.OnEditMeasurement);
            this.AddMeasurements = new RelayCommand(param => this.OnAddMeasurement());
            this.MeasurementMoved = new RelayCommand(param => this.OnMeasurementMoved());
            this.OnGrouping = new RelayCommand(OnGroupMeasurements);
            this.OnSorting = new RelayCommand(OnSortMeasurements);
        }

        public  event MeasurementsChanged MeasurementsChangedEvent;

        public ICommand RemoveMeasurement { get; }

        public ICommand EditMeasurement { get; }

        public ICommand AddMeasurements { get; }

        public ICommand MeasurementMoved { get; }

        public ICommand OnGrouping { get; }

        public ICommand OnSorting { get; }

        /// <summary>
        /// A plain auto-property, so reassigning it raises no property change notification.
        /// </summary>
        public ObservableCollection<IMeasurementData> Measurements { get; set; }

        public bool AllowItemMoving
        {
            get => _allowItemMoving;
            set
            {
                _allowItemMoving = value;
                RaisePropertyChanged("AllowItemMoving");
            }
        }

        public bool CanEditMeasurement
        {
            get => _canEditMeasurement;
            set
            {
                _canEditMeasurement = value;
                RaisePropertyChanged("CanEditMeasurement");
            }
        }

        public bool IsPreviewAvailable
        {
            get => _isPreviewAvailable;
            set
            {
                _isPreviewAvailable = value;
                RaisePropertyChanged("IsPreviewAvailable");
            }
        }

        public bool IsAnyGroupingAvailable
        {
            get
            {
                // True only when the option list exists and holds at least one entry.
                if (_groupOptions == null || _groupOptions.Count == 0)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsAnySortingAvailable
        {
            get
            {
                if (_sortByOptions == null || _sortByOptions.Count == 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// A new list is built on each read, with a null entry inserted after each option and the
        /// trailing null removed. Example: options X and Y give [X, null, Y], and no options give
        /// an empty list.
        /// </summary>
        public IList<MenuViewModel> SortByOptions
        {
            get
            {
                IList<MenuViewModel> listOfSortByMenuVievModels = new List<MenuViewModel>();

                if (_sortByOptions == null)
                {
                    return listOfSortByMenuVievModels;
                }

                foreach (var option in _sortByOptions)
                {
                    var viewModel = new MenuViewModel()
                    {
                        HeaderKey = option
                    };
                    listOfSortByMenuVievModels.Add(viewModel);
                    listOfSortByMenuVievModels.Add(null);
                }

                var count = listOfSortByMenuVievModels.Count;
                if (count > 0)
                {
                    listOfSortByMenuVievModels.RemoveAt(count - 1);
                }

                return listOfSortByMenuVievModels;
            }
        }

        /// <summary>
        /// Built the same way as SortByOptions, from the grouping options.
        /// </summary>
        public IList<MenuViewModel> GroupByOptions
        {
            get
            {
                IList<MenuViewModel> listOfGroupByMenuVievModels = new List<MenuViewModel>();
                if (_groupOptions == null)
                {
                    return listOfGroupByMenuVievModels;
                }

                foreach (var option in _groupOptions)
                {
                    var viewModel = new MenuViewModel()
                    {
                        HeaderKey = option
                    };
                    listOfGroupByMenuVievModels.Add(viewModel);
                    listOfGroupByMenuVievModels.Add(null);
                }

                var count = listOfGroupByMenuVievModels.Count;
                if (count > 0)
                {
                    listOfGroupByMenuVievModels.RemoveAt(count - 1);
                }

                return listOfGroupByMenuVievModels;
            }
        }

        /// <summary>
        /// This only drops references and closes the view model; the report and its measurements
        /// are not disposed here.
        /// </summary>
        public void Dispose()
        {
            _devExpressReport = null;
            Measurements = null;
            CloseViewModel(null);
        }
    }
}
