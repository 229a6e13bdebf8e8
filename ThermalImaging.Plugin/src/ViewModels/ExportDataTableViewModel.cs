/*
 * Backs a dialog that exports a graph data table to a CSV file. The constructor fills the format
 * list from a fixed map, preselects its first entry, and seeds the folder and base file name with
 * defaults. Browse replaces the folder only when the user picks one. Continue builds a file path,
 * passes it with the shared table and header to the export service, closes the dialog and then
 * reports the returned result through the message service.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.ExportMeasurement;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ThermalImaging.Plugin.Model;

namespace ThermalImaging.Plugin.ViewModels
{
    public class ExportDataTableViewModel : ThermalImagingPluginViewModelBase
    {
        /// <summary>
        /// Each value becomes one combo entry in dictionary order, so the list holds just the CSV
        /// label.
        /// </summary>
        Dictionary<DataFormatEnum, string> dataFormatKeys = new Dictionary<DataFormatEnum, string>
        {
            { DataFormatEnum.CSV, "Comma Separated (*csv)"},
        };

        private ObservableCollection<string> _dataFormatComboItems;

        readonly IApplicationMessageService _messageService;
        private string _selectedItem;
        private string _exportDataTableWindowTitle;
        private string _destinationPath;
        private string _userFileNameInput;
        private IExportMeasurement _exportMeasurement;

        public string DestinationPath
        {
            get => _destinationPath;
            set
            {
                _destinationPath = value;
                RaisePropertyChanged(nameof(DestinationPath));
            }
        }
        public string ExportDataTableWindowTitle
        {
            get => _exportDataTableWindowTitle;
            set
            {
                _exportDataTableWindowTitle = value;
                RaisePropertyChanged(nameof(ExportDataTableWindowTitle));
            }
        }
        public string UserFileNameInput
        {
            get => _userFileNameInput;
            set
            {
                _userFileNameInput = value;
                RaisePropertyChanged(nameof(UserFileNameInput));
            }
        }
        public string SelectedItem
        {
            get => _selectedItem;

            set
            {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public ObservableCollection<string> DataFormatComboItems
        {
            get => _dataFormatComboItems;
            set
            {
                _dataFormatComboItems = value;
                RaisePropertyChanged(nameof(DataFormatComboItems));
            }
        }

        public ICommand CancelClick { get; set; }

        public ICommand BrowseCommand { get; set; }

        public ICommand ContinueClick { get; set; }

        public ExportDataTableViewModel(IExportMeasurement exportMeasurement)
        {
            DataFormatComboItems = new ObservableCollection<string>();
            // These backing fields are set directly, so no change notification fires for title,
            // path or selection; UserFileNameInput goes through its setter instead.
            _exportDataTableWindowTitle = LanguageLookup.GetString("DATATABLE_WINDOW_TITLE");
            _destinationPath = FileUtils.GetDocumentSavePath(string.Empty);

            foreach (var item in dataFormatKeys)
            {
                DataFormatComboItems.Add(item.Value);

            }
            _selectedItem = DataFormatComboItems.FirstOrDefault();
            CancelClick = new Command(CancelClicked);
            BrowseCommand = new Command(BrowseClcked);
            ContinueClick = new Command(ContinueClicked);
            UserFileNameInput = LanguageLookup.GetString("DATATABLE_DATA");
            _exportMeasurement = exportMeasurement;
            // The message service is resolved from Catel's service locator rather than passed in;
            // both Continue and Browse use it.
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
        }

        private async void ContinueClicked()
        {
            // Folder C:\Out and name Data give C:\Out\Data_ plus a 17-digit local timestamp and
            // .csv, whatever SelectedItem holds; the millisecond part gives exports a second apart
            // distinct names.
            var filePath = _destinationPath + "\\" + _userFileNameInput + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".csv";
            // Table and header are read from the shared ExportDataTableModel instance, not from
            // this view model.
            var result = _exportMeasurement.ExportDataTable(filePath, ExportDataTableModel.ExportDataTableModelInstance.GraphTable, ExportDataTableModel.ExportDataTableModelInstance.GraphHeader);
            // The dialog closes before the result is checked, so every message below appears after
            // it is gone.
            await CloseViewModel(true);

            if (result == ExportDataTableResult.NoFileAvailableOK || result == ExportDataTableResult.Success)
            {
                await CloseViewModel(true);
                // NoFileAvailableOK shows an Ok button and Success shows a Continue button; both
                // pass the destination folder.
                _messageService.ShowContinueCancelMessage(result == ExportDataTableResult.NoFileAvailableOK ? SaveCancelMessageButton.Ok : SaveCancelMessageButton.Continue, _destinationPath);
            }

            // Each failure result maps to one localized text; any other result shows nothing.
            if (result == ExportDataTableResult.PathEmpty)
            {
                await _messageService.Show(LanguageLookup.GetString("PATH_EMPTY"), string.Empty);
            }
            if (result == ExportDataTableResult.PathInvalidExcpetion)
            {
                await _messageService.Show(LanguageLookup.GetString("PATH_INVALAID"), string.Empty);
            }

            if (result == ExportDataTableResult.UnAuthorizedExcpetion)
            {
                await _messageService.Show(LanguageLookup.GetString("ACCESS_DENIED"), string.Empty);
            }

            if (result == ExportDataTableResult.PathTooLongException)
            {
                await _messageService.Show(LanguageLookup.GetString("PATH_TOO_LONG"), string.Empty);

            }

        }

        private void BrowseClcked()
        {
            // The picker opens at the current folder; a null or empty return, as on cancel, leaves
            // DestinationPath unchanged.
            var result = _messageService.OpenFolderBrowserDialog(DestinationPath);
            if (!string.IsNullOrEmpty(result))
            {
                this.DestinationPath = result;
            }


        }

        private void CancelClicked()
        {
            // Closes with the same true result as Continue, but no export runs.
            CloseViewModel(true);
        }
        
    }
}
