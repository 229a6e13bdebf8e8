using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Base.Default;
    using Catel;
    using Catel.Logging;
    using ZenmeRex.Language;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.Services.Messages;

    using ConnectedToolType = ZenmeRex.Utils.ConnectedToolType;
    using IToolFile = ZenmeRex.Services.Tools.IToolFile;
    using ITool = ZenmeRex.Services.Tools.ITool;
    using ZenmeRex.UserControls.Containers;
    using Catel.IoC;

    public class ToolFilesViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        #region Initialization

        /// <summary>
        /// The file extension types supported
        /// </summary>
         private readonly Dictionary<string, string> _supportedTypes = new Dictionary<string, string>
        {
           { "IRImages", ".IS2" },
            { "IRVideos", ".IS3" },
            { "NonIRImages", ".JPG;.JPEG;.BMP;.PNG" },
            { "NonThermalVideo", ".MP4;.AVI" },
            { "AcousticMeasurements", ".AS2" }
            
        };

        /// <summary>
        /// The message service.
        /// </summary>
        private readonly IApplicationMessageService _messageService;

        /// <summary>
        /// The <see cref="ITool"/> instance associated with this tool.
        /// </summary>
        private readonly ITool _tool;

        /// <summary>
        /// The show thumbs view.
        /// </summary>
        private bool _showThumbsView;

        /// <summary>
        /// Represents the state of the file row collection for the <see cref="ITool"/> instance.
        /// </summary>
        private RowCollection<IToolFile> _files;

        /// <summary>
        /// The is loading flag.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Measurement file sort type
        /// </summary>
        private SortByDate _sortType;

        /// <summary>
        /// The _all files.
        /// </summary>
        private IEnumerable<IToolFile> _directoryContents;

        private Dictionary<string, object> _availableFilterValues = new Dictionary<string, object>();

        private Dictionary<string, object> _selectedFilterValues = new Dictionary<string, object>();

        /// <summary>
        /// Gets the number of item(s) selected in the list view.
        /// </summary>
        private int _selectedMeasurementCount;

        private List<IToolFile> _filteredFiles;

        /// <summary>
        /// Gets all files from selected location in device.
        /// </summary>
        /// <returns></returns>
        private void GetAllFiles()
        {
            // When every supported type is selected (the thermal default adds five entries,
            // including View All), no filtering is done and all contents are shown.
            if (_selectedFilterValues.Count < _supportedTypes.Count)
            {
                // Get the extensions enabled
                var extensionsToAllow = _selectedFilterValues.Where(item => _supportedTypes.ContainsKey(item.Value.ToString())).Select(item => _supportedTypes[item.Value.ToString()]);

                _filteredFiles = new List<IToolFile>();
                foreach (var file in _directoryContents)
                {
                    // Upper-casing lets ".as2" and ".AS2" match the same filter entry.
                    var fileExtension = Path.GetExtension(file.FileName).ToUpperInvariant();

                    // Verify if file should be included
                    if (fileExtension.Contains("AS2") || fileExtension.Contains("JPG") ||
                        fileExtension.Contains("PNG") ||
                        fileExtension.Contains("MP4") || fileExtension.Contains("IS2") ||
                        fileExtension.Contains("IS3") || fileExtension.Contains("BMP") ||
                        fileExtension.Contains("AVI") || fileExtension.Contains("JPEG")
                            ? ShouldInclude(extensionsToAllow, fileExtension)
                            : true)
                    {
                        _filteredFiles.Add(file);
                    }
                }
            }
            else
            {
                _filteredFiles = _directoryContents?.ToList();
            }

            SortFiles();

            if (Files != null)
            {
                foreach (var file in Files)
                {
                    if (_selectedFiles.Contains(file.RowDataItem.FileName))
                    {
                        file.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if any selected type's extension list contains the file's extension; an
        /// empty filter list excludes every known media file.
        /// </summary>
        private bool ShouldInclude(IEnumerable<string> selectedFilters, string fileExtension)
        {
            var include = false;
            foreach (var type in selectedFilters)
            {
                var splitfileExtensions = type.Split(';');
                foreach (var ext in splitfileExtensions)
                {
                    // Substring match, so ".JPG" also matches inside ".JPEG".
                    if (ext.Contains(fileExtension))
                    {
                        include = true;
                        break;
                    }
                }
            }

            return include;
        }

        /// <summary>
        /// Sort files by date created
        /// </summary>
        private void SortFiles()
        {
            // Falls back to the unfiltered contents when no filter pass has run yet.
            var filesSorted = _filteredFiles ?? _directoryContents?.ToList();

            if (Files != null)
            {
                // Unhooks the old collection first so selection events from the discarded rows no
                // longer reach _selectedFiles.
                Files.OnSelectionCountChanged -= OnFiles_CollectionChanged;

                Files = null;
            }

            if (filesSorted != null)
            {
                // Order the files by their modified date in the selected direction
                Files = (_sortType == SortByDate.NewestToOldest) ? new RowCollection<IToolFile>(filesSorted.OrderByDescending(f => f.ModifiedDate)) : new RowCollection<IToolFile>(filesSorted.OrderBy(f => f.ModifiedDate));

                Files.OnSelectionCountChanged += OnFiles_CollectionChanged;
            }

            // The count is reset here but _selectedFiles is kept; callers re-mark rows, which
            // raises the selection event and restores the count.
            SelectedMeasurementCount = 0;
        }

        /// <summary>
        /// Sort files when the sort type changes
        /// </summary>
        private void SortRowCollection()
        {
            IsLoading = true;

            // Skips sorting when there are no files, leaving Files null.
            if (_directoryContents != null && _directoryContents.Any())
            {
                SortFiles();
            }

            IsLoading = false;
        }

        /// <summary>
        /// Collection changed event handler for Files.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFiles_CollectionChanged(object sender, EventArgs e)
        {
            var file = sender as RowViewModel<IToolFile>;

            var fileInfo = sender as RowViewModel<IToolFile>;

            // Selection is tracked by file name, so two rows with the same name share one entry.
            var pathName = sender is RowViewModel<IToolFile> ? fileInfo.RowDataItem.FileName : null;

            // The sender must be a RowViewModel; any other sender makes file null and this line
            // throws.
            if (!file.IsSelected)
            {
                _selectedFiles.Remove(pathName);
            }
            else
            {
                // HashSet.Add ignores a name that is already present, so repeated selection events
                // leave the count unchanged.
                _selectedFiles.Add(pathName);
            }

            SelectedMeasurementCount = _selectedFiles.Count;
        }

        /// <summary>
        /// Gets all available filter options for device.
        /// </summary>
        /// <returns></returns>
        private void GetAvailableFilterValues()
        {
            AvailableFilterValues.Add(LanguageLookup.GetString("IR_IMAGES"), FilterType.IRImages);
            AvailableFilterValues.Add(LanguageLookup.GetString("IR_VIDEOS"), FilterType.IRVideos);
            AvailableFilterValues.Add(LanguageLookup.GetString("NON_IR_IMAGES"), FilterType.NonIRImages);
            AvailableFilterValues.Add(LanguageLookup.GetString("NONTHERMALVIDEO"), FilterType.NonThermalVideo);
            AvailableFilterValues.Add(LanguageLookup.GetString("ACOUSTICMEASUREMENTS"), FilterType.AcousticMeasurements);
        }

        /// <summary>
        /// Whether the download command can execute.
        /// </summary>
        /// <returns></returns>
        private bool CanDownloadExecute()
        {
            // Download is enabled whenever rows exist, even if none are selected.
            return Files != null && Files.Any();
        }

        #endregion
        #region Constructor

        private bool _isDirectorySelected = true;

        private ICommand _directoryDoubleClickCommand;

        private List<IToolFile> _filesFromSelectedDirectory;

        /// <summary>
        /// base receives null; the message service is still resolved through ServiceLocator.
        /// </summary>
        public ToolFilesViewModel(ITool tool, IEnumerable<IToolFile> files) : base(null)
        {
            Argument.IsNotNull(() => tool);

            _tool = tool;

            // Create files list of selected items
            _selectedFiles = new HashSet<string>();

            // Actions to take when buttons are pressed
            Download = new RelayCommand(param => OnDownloadExecuted(), param => CanDownloadExecute());
            CancelDownload = new RelayCommand(param => OnCancelDownloadExecuted());
            SwitchToListView = new RelayCommand(param => OnSwitchToListViewExecuted());
            SwitchToThumbsView = new RelayCommand(param => OnSwitchToThumbsViewExecuted());

            // Get connected tool files collection and sort by time
            _directoryContents = files;

            _messageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();

            // Sorting runs before any filter is selected, so the first list shows all contents
            // unfiltered.
            SortRowCollection();

            GetAvailableFilterValues();

            // Sound tools start filtered to acoustic measurements only; other tools get every
            // filter including View All, which takes the no-filter branch on the next refresh.
            if (_tool.ConnectedToolType == ConnectedToolType.Acoustic)
            {
                _selectedFilterValues.Add(LanguageLookup.GetString("ACOUSTICMEASUREMENTS"), FilterType.AcousticMeasurements);

                GetAllFiles();
            }
            else
            {
                _selectedFilterValues.Add(LanguageLookup.GetString("IR_IMAGES"), FilterType.IRImages);
                _selectedFilterValues.Add(LanguageLookup.GetString("IR_VIDEOS"), FilterType.IRVideos);
                _selectedFilterValues.Add(LanguageLookup.GetString("NON_IR_IMAGES"), FilterType.NonIRImages);
                _selectedFilterValues.Add(LanguageLookup.GetString("NONTHERMALVIDEO"), FilterType.NonThermalVideo);
                _selectedFilterValues.Add(LanguageLookup.GetString("VIEW_ALL"), FilterType.ViewAll);
            }
        }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// Gets the tool model.
        /// </summary>
        public string Model => _tool.Model;

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool ShowThumbsView
        {
            get => _showThumbsView;

            set
            {
                _showThumbsView = value;

                RaisePropertyChanged(nameof(ShowThumbsView));
            }
        }

        /// <summary>
        /// Gets or sets the thermal file names.
        /// </summary>
        public RowCollection<IToolFile> Files
        {
            get => _files;

            set
            {
                _files = value;

                RaisePropertyChanged(nameof(Files));
            }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        private RowViewModel<IToolFile> _selectedFile;

        public RowViewModel<IToolFile> SelectedFile
        {
            get => _selectedFile;

            set
            {
                _selectedFile = value;

                RaisePropertyChanged(nameof(SelectedFile));
            }
        }

        /// <summary>
        /// Gets or sets list of selected file paths.
        /// </summary>
        private HashSet<string> _selectedFiles;

        /// <summary>
        /// Gets selected files.
        /// </summary>
        public IEnumerable<IToolFile> SelectedFiles { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is loading; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoading
        {
            get => _isLoading;

            set
            {
                _isLoading = value;

                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        /// <summary>
        /// Gets or sets all the available values to filter.
        /// </summary>
        public Dictionary<string, object> AvailableFilterValues
        {
            get => _availableFilterValues;

            set
            {
                _availableFilterValues = value;

                RaisePropertyChanged(nameof(AvailableFilterValues));
            }
        }

        /// <summary>
        /// Gets or sets to hold the filter options selected.
        /// </summary>
        public Dictionary<string, object> SelectedFilterValues
        {
            get => _selectedFilterValues;

            set
            {
                _selectedFilterValues = value;

                RaisePropertyChanged(nameof(SelectedFilterValues));

                // Setting the filters refreshes the list only once directory contents exist.
                if (_directoryContents != null)
                {
                    GetAllFiles();
                }
            }
        }

        /// <summary>
        /// Gets the number of item(s) selected in the list view.
        /// </summary>
        public int SelectedMeasurementCount
        {
            get => _selectedMeasurementCount;

            set
            {
                _selectedMeasurementCount = value;

                RaisePropertyChanged(nameof(SelectedMeasurementCount));
            }
        }

        /// <summary>
        /// Gets or sets the date sort order of the files.
        /// </summary>
        public SortByDate SelectedSortItem
        {
            get => _sortType;

            set
            {
                _sortType = value;

                // Re-sorting creates new rows with cleared selection, so selected names are
                // re-applied below.
                SortFiles();

                // Reset selection after reordering elements
                if (Files != null)
                {
                    foreach (var file in Files)
                    {
                        if (_selectedFiles.Contains(file.RowDataItem.FileName))
                        {
                            file.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or checks if directory was clicked
        /// </summary>
        public bool IsDirectorySelected => _isDirectorySelected;

        #endregion

        #region Commands

        /// <summary>
        /// Gets the download command.
        /// </summary>
        public ICommand Download { get; private set; }

        /// <summary>
        /// Handles the OnDownload command.
        /// </summary>
        private async void OnDownloadExecuted()
        {
            // Deferred query over Files; it is evaluated when SelectedFiles is read, so it
            // reflects Files at that time.
            SelectedFiles = (
                from x in Files
                where x.IsSelected
                select x.RowDataItem);

            // true marks the dialog as confirmed; cancel closes with false.
            await CloseViewModel(true);
        }

        /// <summary>
        /// Gets the cancel download command.
        /// </summary>
        public ICommand CancelDownload { get; private set; }

        /// <summary>
        /// Handles the OnCancelDownload command.
        /// </summary>
        private async void OnCancelDownloadExecuted()
        {
            await CloseViewModel(false);
        }

        #region View Management Commands
        /// <summary>
        /// Gets the SwitchToListView command.
        /// </summary>
        public ICommand SwitchToListView { get; private set; }

        /// <summary>
        /// Handles the SwitchToListView command.
        /// </summary>
        private void OnSwitchToListViewExecuted()
        {
            ShowThumbsView = false;
        }

        /// <summary>
        /// Gets the SwitchToThumbsView command.
        /// </summary>
        public ICommand SwitchToThumbsView { get; private set; }

        public ICommand DirectoryDoubleClickCommand
        {
            get
            {
                // Created lazily on first access and reused afterwards.
                if (this._directoryDoubleClickCommand == null)
                {
                    this._directoryDoubleClickCommand = new RelayCommand(param => OnDirectoryDoubleClickCommandExecuted(param));
                }

                return this._directoryDoubleClickCommand;
            }
        }

        /// <summary>
        /// Handles the SwitchToThumbsView command.
        /// </summary>
        private void OnSwitchToThumbsViewExecuted()
        {
            ShowThumbsView = true;
        }

        #endregion

        /// <summary>
        /// Opens the directory
        /// </summary>
        public async void OnDirectoryDoubleClickCommandExecuted(object param)
        {
            // Check if tool is connected and if file is a directory to open
            if (_tool.ConnectedToolType == ConnectedToolType.Acoustic && SelectedFile != null)
            {
                var directoryPath = SelectedFile.RowDataItem.Tag;
                var fileExtension = Path.GetExtension(directoryPath.ToString().ToUpperInvariant());

                // An entry with none of these media extensions is treated as a directory and
                // opened.
                if (!fileExtension.Contains("AS2") && !fileExtension.Contains("JPG") && !fileExtension.Contains("PNG") && !fileExtension.Contains("MP4"))
                {
                    _messageService.ShowPleaseWaitHelper(LanguageLookup.GetString("FETCHING_MEASUREMENTS"));
                    var allFiles = await _tool.GetDirectoryContentsAsync(directoryPath.ToString());
                    _messageService.HidePleaseWaitHelper();

                    // An empty folder keeps the current listing and shows an empty-memory message
                    // instead.
                    if (allFiles.Any())
                    {
                        // Once a folder has been opened the view no longer counts as the directory
                        // level.
                        _isDirectorySelected = false;

                        _directoryContents = allFiles;
                        GetAllFiles();
                    }
                    else
                    {
                        await _messageService.Show(LanguageLookup.GetString("CAMERA_MEMORY_EMPTY"), LanguageLookup.GetString("DOWNLOAD"));
                    }
                }
            }
        }

        /// <summary>
        /// Gets files from the list of selected directories
        /// </summary>
        public async Task<IEnumerable<IToolFile>> GetFilesFromSelectedDirectories()
        {
            _filesFromSelectedDirectory = new List<IToolFile>();
            var allFilesList = new List<IToolFile>();

            if (SelectedFiles != null)
            {
                foreach (var item in SelectedFiles)
                {
                    var directoryPath = item.Tag;
                    var allFiles = await _tool.GetDirectoryContentsAsync(directoryPath.ToString());

                    if (allFiles != null && allFiles.Any())
                    {
                        allFilesList.AddRange(allFiles);
                    }
                }
                // Case check covers only all-lower or all-upper ".as2".
                _filesFromSelectedDirectory = allFilesList.FindAll(x => x.FileName.Contains(".as2") || x.FileName.Contains(".AS2"));
            }

            return _filesFromSelectedDirectory;
        }

        #endregion

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            // Remove any selection tracking and remove handler
            _selectedFiles.Clear();
            if (Files != null)
            {
                Files.OnSelectionCountChanged -= OnFiles_CollectionChanged;
            }
        }
    }
}
