/*
 * Holds the left pane's menu entries and funnels clicks on them into one OnItemSelected event.
 * Plain and measurement menu items are created, subscribed only when visible, and added through
 * the UI dispatcher unless the test flag is set. Item selections are forwarded with their original
 * sender, and measurement selections send their detail id string as sender, which the preview view
 * model reads as a page id.
 */
using ZenmeRex.Base.Default;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels
{
    public class ReportSettingsBaseViewModel : ZenmeRexViewModelBase
    {
        public ObservableCollection<ThermalReportMenuViewModel> ViewModels { get; set; }
        public ReportSettingsBaseViewModel()
        {
            ViewModels = new ObservableCollection<ThermalReportMenuViewModel>();
        }

        /// <summary>
        /// Hidden items are added but never subscribed, so they cannot raise a selection. The
        /// dispatcher Invoke is synchronous, so the item is already in ViewModels when this
        /// returns.
        /// </summary>
        public void CreateMenuViewModel(string Id, string title, bool isVisible)
        {
            var menuViewModel = new ThermalReportMenuViewModel(Id, title);
            menuViewModel.IsVisible = isVisible;
            if (isVisible)
            {
                menuViewModel.OnItemSelected += ThermalReportMenuViewModel_OnItemSelected;
            }
            if (_isForTestProcess)
                ViewModels.Add(menuViewModel);
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ViewModels.Add(menuViewModel);
                });
            }
        }

        public void CreateMeasurementMenuViewModel(string id, string title, bool isVisible)
        {
            CreateMeasurementMenu(id, title, isVisible);
        }

        protected bool _isForTestProcess = false;

        /// <summary>
        /// Unsubscribes every item, including hidden ones that were never subscribed; removing a
        /// handler that was never added has no effect on a C# event.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            foreach (var vm in ViewModels)
                vm.OnItemSelected -= ThermalReportMenuViewModel_OnItemSelected;
        }

        public event EventHandler OnItemSelected;

        protected virtual void ThermalReportMenuViewModel_OnItemSelected(object sender, EventArgs e)
        {
            OnItemSelected?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Raises OnItemSelected with the measurement detail id as sender, the string form that the
        /// preview's handler turns into a page id.
        /// </summary>
        protected virtual void OnMeasurementSelectedEvent(string measurementDetailId)
        {
            if (OnItemSelected != null)
            {
                OnItemSelected.Invoke(measurementDetailId, EventArgs.Empty);
            }
        }

        /// <summary>
        /// HandleCollpaseVisibility runs before the subscription and before the item is added, so
        /// an override sees the item first.
        /// </summary>
        protected virtual void CreateMeasurementMenu(string id, string title, bool isVisible)
        {
            var measurementMenuViewModel = new ThermalReportMeasurementMenuViewModel(id, title);
            measurementMenuViewModel.IsVisible = isVisible;
            HandleCollpaseVisibility(measurementMenuViewModel);
            if (isVisible)
            {
                measurementMenuViewModel.OnItemSelected += ThermalReportMenuViewModel_OnItemSelected;
            }
            if (_isForTestProcess)
                ViewModels.Add(measurementMenuViewModel);
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ViewModels.Add(measurementMenuViewModel);
                });
            }
        }

        /// <summary>
        /// An empty hook for derived classes to override.
        /// </summary>
        protected virtual void HandleCollpaseVisibility(ThermalReportMeasurementMenuViewModel measVm)
        {
           
        }
    }
}
