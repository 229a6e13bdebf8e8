/*
 * Report-content settings panel of the thermal report preview. It wraps a
 * SelectedMeasurementsViewModel built from the measurement ids and re-raises that model's add,
 * delete and move notifications as its own events. It creates menu entries for report sections
 * and, when a section or a measurement is selected, switches which widget group the
 * TemplateEditorWidgetsViewModel shows. Menu entries are added directly during a test process and
 * through the WPF dispatcher otherwise. Disposal disposes the measurements, menu entries and
 * widget model and detaches the handlers subscribed in the constructor.
 */
using Catel.MVVM;
using DevExpress.Mvvm;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Template_Creation;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportSettingsViewModel : ReportSettingsBaseViewModel, IThermalReportSettingsViewModel
    {
        #region Event
        public event OnCollectionItemsMoved OnCollectionItemsMovedEvent;
        public event OnCollectionItemsAdded OnCollectionItemsAddedEvent;
        public event EventHandler OnItemDeleted;
        #endregion
        #region InitializationMethods
        /// <summary>
        /// The measurement id is dropped; subscribers receive the deleted index as the sender and
        /// null event data.
        /// </summary>
        private void OnDeleteMeasurement(string measurementId, int index)
        {
            OnItemDeleted?.Invoke(index, null);
        }

        /// <summary>
        /// Each collapse request flips the selected measurements list between shown and hidden.
        /// </summary>
        private void ThermalReportMenuViewModel4_CollapseSelected(object sender, EventArgs e)
        {
            _selectedMeasurementsViewModel.SelectedMeasurementsVisibility = !_selectedMeasurementsViewModel.SelectedMeasurementsVisibility;
        }

        private void AddedNewMeasurements()
        {
            OnCollectionItemsAddedEvent?.Invoke();
        }

        /// <summary>
        /// Creates the measurement menu.
        /// </summary>
        protected override void CreateMeasurementMenu(string id, string title, bool isVisible)
        {
            // Only visible entries get selection and collapse handlers, so selecting a hidden
            // entry never loads widgets here.
            ThermalReportMeasurementMenuViewModel vm = new ThermalReportMeasurementMenuViewModel(id, title);
            vm.IsVisible = isVisible;
            if (isVisible)
            {
                vm.OnItemSelected += ThermalReportMenuViewModel_OnItemSelected;
                vm.CollapseSelected += ThermalReportMenuViewModel4_CollapseSelected;
            }
            // During a test process the entry is added on the calling thread. Otherwise
            // Dispatcher.Invoke runs the add on the UI thread and blocks until it is done.
            if (_isForTestProcess)
            {
                ViewModels.Add(vm);
            }
            else
            {
                Application.Current.Dispatcher.Invoke((() =>
                {
                    ViewModels.Add(vm);
                }));
            }
        }
        /// <summary>
        /// Selecting any measurement always shows the "Measurements" widget group before the base
        /// handling runs.
        /// </summary>
        protected override void OnMeasurementSelectedEvent(string measurementDetailId)
        {
            LoadWidgets("Measurements");
            base.OnMeasurementSelectedEvent(measurementDetailId);
            
        }
        protected override void ThermalReportMenuViewModel_OnItemSelected(object sender, EventArgs e)
        {
            // The sender's string form is used as the page id; for example, a sender of "Cover
            // Page" selects the group "CoverPageId". The base handler then receives null event
            // data.
            LoadWidgets(Convert.ToString(sender));
            base.ThermalReportMenuViewModel_OnItemSelected(sender, null);
        }
        /// <summary>
        ///     Invoked when the view model is disposing.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c>, the view model is disposing.</param>
        protected override void OnDispose(bool disposing)
        {
            _selectedMeasurementsViewModel.Dispose();
            // MeasurementList is the collection taken from the selection model in the constructor,
            // so clearing it after disposing its items empties that shared collection.
            foreach (var item in MeasurementList)
            {
                item.Dispose();
            }
            MeasurementList.Clear();
            foreach (var item in ViewModels)
            {
                item.OnItemSelected -= ThermalReportMenuViewModel_OnItemSelected;
                if (item is ThermalReportMeasurementMenuViewModel)
                {
                    (item as ThermalReportMeasurementMenuViewModel).OnItemSelected -= ThermalReportMenuViewModel_OnItemSelected;
                    (item as ThermalReportMeasurementMenuViewModel).CollapseSelected -= ThermalReportMenuViewModel4_CollapseSelected;
                }                     
                item.Dispose();
            }
            // These four unsubscriptions mirror the four subscriptions made in the constructor.
            _selectedMeasurementsViewModel.OnCollectionItemsAddedEvent -= AddedNewMeasurements;
            _selectedMeasurementsViewModel.OnMeasurementSelectedEvent -= OnMeasurementSelectedEvent;
            _selectedMeasurementsViewModel.OnCollectionItemsDeletedEvent -= OnDeleteMeasurement;
            _selectedMeasurementsViewModel.OnCollectionItemsMovedEvent -= OnMovedMeasurement;
            AddMeasurementcommand = null;
            // The widget model may already be null, so the null check guards the dispose, and the
            // field is then cleared.
            _widgetSettingsViewModel?.Dispose();
            _widgetSettingsViewModel = null;
           
            base.OnDispose(disposing);
        }
        private void OnMovedMeasurement(int movedIndex)
        {
            OnCollectionItemsMovedEvent?.Invoke(movedIndex);
        }
        #region Constructor

        public ThermalReportSettingsViewModel(string title, IList<string> thermalMeasurementDetailIds, IList<string> nonThermalMeasurementDetailIds, string templateSelected, ReportType reportType, bool isForTestProcess = false)
        {
            Title = title;
            _isForTestProcess = isForTestProcess;
            // The test-process flag is passed on, so the selection model can be created for tests
            // as well.
            _selectedMeasurementsViewModel = new SelectedMeasurementsViewModel(thermalMeasurementDetailIds, nonThermalMeasurementDetailIds, templateSelected, reportType, _isForTestProcess);
            _selectedMeasurementsViewModel.OnCollectionItemsAddedEvent += AddedNewMeasurements;
            _selectedMeasurementsViewModel.OnMeasurementSelectedEvent += OnMeasurementSelectedEvent;
            _selectedMeasurementsViewModel.OnCollectionItemsDeletedEvent += OnDeleteMeasurement;
            _selectedMeasurementsViewModel.OnCollectionItemsMovedEvent += OnMovedMeasurement;
            // The measurement list reference is cached once; MeasurementList returns this same
            // collection instead of asking the selection model again.
            _selectedMeasurements = _selectedMeasurementsViewModel.MeasurementList;
            // The widget manager is always a TemplateEditorWidgetsViewModel, which LoadWidgets
            // depends on when it casts it.
            _widgetSettingsViewModel = new TemplateEditorWidgetsViewModel("WidgetsModule", LanguageLookup.GetString("REPORT_WIDGETS"));
        }
        #endregion
        #endregion
        #region PorpertyChangeHandlers
        #endregion
        #region PrivateData

        private ObservableCollection<SelectedReportMeasurements> _selectedMeasurements;
        private SelectedMeasurementsViewModel _selectedMeasurementsViewModel;
        private IWidgetGroupManger _widgetSettingsViewModel;

        #endregion

        
        #region PublicData
        public IWidgetGroupManger WidgetSettingsViewModel
        {
            get
            {
                return _widgetSettingsViewModel;
            }
        }        

        /// <summary>
        /// Nothing in this class assigns the command; OnDispose only sets it to null.
        /// </summary>
        public System.Windows.Input.ICommand AddMeasurementcommand { get; set; }

        public SelectedMeasurementsViewModel SelectedMeasurementsViewModel
        {
            get { return _selectedMeasurementsViewModel; }
        }

        public ObservableCollection<SelectedReportMeasurements> MeasurementList
        {
            get { return _selectedMeasurements; }
        }
        #endregion

        #region IThermalReportSettingsViewModel Implemention

        /// <summary>
        /// Translates a page id into a widget group id. "Table Of Contents" and "Table Of
        /// Contents1" both map to "Table Of Contents", and any id not listed is passed through
        /// unchanged.
        /// </summary>
        public void LoadWidgets(string pageId)
        {
            switch (pageId)
            {
                case "Cover Page":
                    _widgetSettingsViewModel.SetWidgetGroup("CoverPageId");
                    break;
                case "Table Of Contents":
                case "Table Of Contents1":
                    _widgetSettingsViewModel.SetWidgetGroup("Table Of Contents");
                    break;
                case "Report Summary":
                    _widgetSettingsViewModel.SetWidgetGroup("SummaryPageID");
                    break;
                case "Measurements":
                    _widgetSettingsViewModel.SetWidgetGroup("Measurements");
                    // When the Measurements group has no widget view models, a localized
                    // no-widgets message is set for display instead.
                    if ((_widgetSettingsViewModel as TemplateEditorWidgetsViewModel).ViewModels == null)
                        (_widgetSettingsViewModel as TemplateEditorWidgetsViewModel).WidgetsNotAvailable = LanguageLookup.GetString("NO_WIDGETS_AVAILABLE_MEASUREMENT");
                    break;
                default:
                    _widgetSettingsViewModel.SetWidgetGroup(pageId);
                    break;
            }

        }

        #endregion
    }
}
