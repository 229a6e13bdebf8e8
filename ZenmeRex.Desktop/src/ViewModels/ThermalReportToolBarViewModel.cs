/*
 * Toolbar for the report preview. Each of its five commands reports the chosen action through the
 * ToolBarItemSelected event rather than doing the work itself. The event passes the command
 * parameter as an action string, a name or path argument, and an export format. Save and download
 * first show a modal dialog and raise the event only when the user confirms; email and print raise
 * it at once with PDF, and delete raises it with an empty name. Confirmed save, confirmed
 * download, email and print set IsLoading before raising the event, and nothing in this class
 * clears it.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using GalaSoft.MvvmLight;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportToolBarViewModel : ZenmeRexViewModelBase
    {
        private IUIVisualizerService _uiVisualizerService = default!;
        private bool _isLoading;
        /// <summary>
        /// Starts as the constructor argument and is updated after each confirmed save, so the next
        /// save dialog opens with the last saved name filled in.
        /// </summary>
        private string _reportName;
        private ThermalReportPreviewSaveViewModel? _thermalReportPreviewSaveViewModel;
        private ThermalReportPreviewDownloadViewModel? _thermalReportPreviewDownloadViewModel;

        #region Commands
        public ICommand SaveReport { get; set; }
        public ICommand DeleteReport { get; set; }
        public ICommand DownloadReport { get; set; }
        public ICommand EmailReport { get; set; }
        public ICommand PrintReport { get; set; }
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }
        #endregion

        #region Events
        public event ToolBarItemProcessed? ToolBarItemSelected;
        #endregion

        #region Constructor
        public ThermalReportToolBarViewModel(string reportName = "")
        {
            SaveReport = new RelayCommand(OnSaveReportExecute);
            DeleteReport = new RelayCommand(OnDeleteReportExecute);
            DownloadReport = new RelayCommand(OnDownloadReportExecute);
            EmailReport = new RelayCommand(OnEmailReportExecute);
            PrintReport = new RelayCommand(OnPrintReportExecute);

            // Resolved once here and used to show the save and download dialogs modally.
            _uiVisualizerService = (IUIVisualizerService)CatelServiceLocator.ResolveType(typeof(IUIVisualizerService))!;
            _reportName = reportName;
        }
        #endregion

        #region Methods
        private void OnSaveReportExecute(object action)
        {
            // This always creates a new dialog model, because the field is cleared at the end of
            // every call.
            _thermalReportPreviewSaveViewModel ??= new ThermalReportPreviewSaveViewModel(SaveReportTemplateOptions.CreateNew);
            _thermalReportPreviewSaveViewModel.ReportName = _reportName;
            _uiVisualizerService.ShowDialog(_thermalReportPreviewSaveViewModel);

            // Only a confirmed save raises the event, with the name from the dialog and PDF as the
            // format.
            if (_thermalReportPreviewSaveViewModel.SaveReport)
            {
                IsLoading = true;
                _reportName = _thermalReportPreviewSaveViewModel.ReportName;
                // The command parameter is passed with as string, so a parameter that is not a
                // string arrives as null.
                ToolBarItemSelected?.Invoke(action as string, _thermalReportPreviewSaveViewModel.ReportName, ReportExportOptions.PDF);
            }

            _thermalReportPreviewSaveViewModel = null;
        }
        private void OnDeleteReportExecute(object action)
        {
            // Delete passes an empty name and does not touch IsLoading.
            ToolBarItemSelected?.Invoke(action as string, "", ReportExportOptions.PDF);
        }
        private void OnDownloadReportExecute(object action)
        {
            _thermalReportPreviewDownloadViewModel ??= new ThermalReportPreviewDownloadViewModel(null);
            _uiVisualizerService.ShowDialog(_thermalReportPreviewDownloadViewModel);
            // A confirmed download passes the destination path and file format chosen in the
            // dialog.
            if (_thermalReportPreviewDownloadViewModel.IsProcessDownload)
            {
                IsLoading = true;
                ToolBarItemSelected?.Invoke(action as string, _thermalReportPreviewDownloadViewModel.DestinationPath, _thermalReportPreviewDownloadViewModel.SelectedFileFormat);
            }

            // Cleared so the next download starts with a new dialog model.
            _thermalReportPreviewDownloadViewModel = null;
        }
        private void OnEmailReportExecute(object action)
        {
            IsLoading = true;
            // Email and print pass null for the name or path argument.
            ToolBarItemSelected?.Invoke(action as string, null, ReportExportOptions.PDF);
        }
        private void OnPrintReportExecute(object action)
        {
            IsLoading = true;
            ToolBarItemSelected?.Invoke(action as string, null, ReportExportOptions.PDF);
        }
        protected override void OnDispose(bool disposing)
        {
            // Drops the command references on dispose, before the base cleanup runs.
            SaveReport = null!;
            DeleteReport = null!;
            DownloadReport = null!;
            EmailReport = null!;
            PrintReport = null!;
            base.OnDispose(disposing);
        }
        #endregion
    }
}
