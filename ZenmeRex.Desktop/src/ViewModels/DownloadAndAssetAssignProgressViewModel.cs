namespace ZenmeRex.Desktop.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Catel.IoC;
    using ZenmeRex.Desktop.Services;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
    using ZenmeRex.Services.Tools;
    using JetBrains.Annotations;
    using ZenmeRex.Base.Default;
    using ZenmeRex.Services.Messages;
    using ZenmeRex.Services.Factory.Interface;
    using Language;
    using System.Diagnostics;

    /// <summary>
    /// View model for the measurement download and asset assignment progress.
    /// </summary>
    public class DownloadAndAssetAssignProgressViewModel : ZenmeRexCatelViewModelBase
    {
        #region fields
        /// <summary>
        /// The same import service carries out both the deletion from the tool and the asset
        /// assignment, so both steps act on whatever the download left in that instance.
        /// </summary>
        private readonly IImportService _importService;
        private readonly IInternetConnectivityService _internetConnectivityService;
        private bool _isConnectivityCheckProcess;
        /// <summary>
        /// The screen opens on the download step with the download shown as running. The other step
        /// flags start false, so only one step panel is active at first.
        /// </summary>
        private bool _isMeasurementDownloadProcess = true;
        private bool _isDownloadProgress = true;
        private bool _isAssetAssignmentProcess;
        private int _currentDownloadIndex;
        private int _totalDownloadCount;
        private bool _isDeleteMeasurements;
        private bool _showCloseButton = true;
        private bool _isAssignmentInProgress;
        private ITool _tool;
        private IEnumerable<IToolFile> _files;
        private string _measurementDownloadLocation;
        private bool _zenmeRex;
        private bool _localDrive;
        private string _downloadMessage;
        private bool _isDownloadMeasurementsCancelled;
        private bool _cancelDownlLoadMeasurements;
        private bool _showContinueCancel;
        /// <summary>
        /// This starts true, so the assigned state reads as true until something else in the flow
        /// sets it false.
        /// </summary>
        private bool _isAssetsAssigned = true;
        private string _assetsAssignedMessage;
        private bool _isDownloadProcessCompleted;
        private bool _isConnectivityCheckProcessCompleted;
        private bool _isDeleteMeasurementProcess;
        private int _measurementsAssigngedToAssets;
        private bool _showAssetAssignMessage;
        /// <summary>
        /// Application message srvice.
        /// </summary>
        [NotNull]
        protected readonly IApplicationMessageService _appMessageService;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadAndAssetAssignProgressViewModel"/> class.
        /// </summary>
        public DownloadAndAssetAssignProgressViewModel(CancellationTokenSource cancellationTokenSource,
            IImportService importService, ITool tool, IEnumerable<IToolFile> files, string measurementDownloadLocation,
            bool zenmeRex, bool localDrive)
        {
            //Commands initialization
            DownloadMeasurementsCancelCommand = new RelayCommand(param => DownloadMeasurementsCancelCommandMethod());
            DownloadMeasurementContinueCommand = new RelayCommand(param => DownloadMeasurementContinueCommandMethod());
            ConnectivityContinueCommand = new RelayCommand(param => ConnectivityContinueCommandMethod());
            DoneCommand = new RelayCommand(param => DoneCommandMethod());
            CancelDownloadContinueCommand = new RelayCommand(param => CancelDownloadContinueCommandMethod());
            IsConnectivityCheckCancelCommand = new RelayCommand(param => IsConnectivityCheckCancelCommandMethod());
            CloseCommand = new RelayCommand(param => CloseCommandMethod());

            // The connectivity service is obtained through the services factory, while the message
            // service is resolved straight from the service locator.
            var factory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            _internetConnectivityService = factory.GetFcService<IInternetConnectivityService>();
            _appMessageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _importService = importService;
            _tool = tool;
            _files = files;
            _measurementDownloadLocation = measurementDownloadLocation;
            _zenmeRex = zenmeRex;
            _localDrive = localDrive;
            // The token source comes from the caller, so cancelling it here signals the same
            // download the caller started with it.
            TokenSource = cancellationTokenSource;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the connectivity check process.
        /// </summary>
        /// <value>The connectivity check process.</value>
        public bool IsConnectivityCheckProcess
        {
            get { return _isConnectivityCheckProcess; }
            set
            {
                _isConnectivityCheckProcess = value;
                RaisePropertyChanged("IsConnectivityCheckProcess");
            }
        }

        /// <summary>
        /// Gets or sets the asset assignment process.
        /// </summary>
        /// <value>The asset assignment process.</value>
        public bool IsAssetAssignmentProcess
        {
            get { return _isAssetAssignmentProcess; }
            set
            {
                _isAssetAssignmentProcess = value;
                RaisePropertyChanged("IsAssetAssignmentProcess");
            }
        }

        /// <summary>
        /// Gets or sets the measurement download process.
        /// </summary>
        /// <value>The measurement download process.</value>
        public bool IsMeasurementDownloadProcess
        {
            get { return _isMeasurementDownloadProcess; }
            set
            {
                _isMeasurementDownloadProcess = value;
                RaisePropertyChanged("IsMeasurementDownloadProcess");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the download is in progress.
        /// </summary>
        /// <value>The download progress.</value>
        public bool IsDownloadProgress
        {
            get { return _isDownloadProgress; }
            set
            {
                _isDownloadProgress = value;
                RaisePropertyChanged("IsDownloadProgress");
            }
        }

        /// <summary>
        /// Gets or sets the current download index.
        /// </summary>
        /// <value>The current download index.</value>
        public int CurrentDownloadIndex
        {
            get { return _currentDownloadIndex; }
            set
            {
                _currentDownloadIndex = value;
                RaisePropertyChanged("CurrentDownloadIndex");
            }
        }

        /// <summary>
        /// Gets or sets the total download count.
        /// </summary>
        /// <value>The total download count.</value>
        public int TotalDownloadCount
        {
            get { return _totalDownloadCount; }
            set
            {
                _totalDownloadCount = value;
                RaisePropertyChanged("TotalDownloadCount");
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is delete measurements.
        /// </summary>
        /// <value><c>true</c> if this instance is delete measurements; otherwise, <c>false</c>.</value>
        public bool IsDeleteMeasurements
        {
            get { return _isDeleteMeasurements; }
            set
            {
                _isDeleteMeasurements = value;
                RaisePropertyChanged("IsDeleteMeasurements");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is assignment in progress.
        /// </summary>
        /// <value><c>true</c> if this instance is assignment in progress; otherwise, <c>false</c>.</value>
        public bool IsAssignmentInProgress
        {
            get { return _isAssignmentInProgress; }
            set
            {
                _isAssignmentInProgress = value;
                RaisePropertyChanged("IsAssignmentInProgress");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [cancel download measurements].
        /// </summary>
        /// <value><c>true</c> if [cancel download measurements]; otherwise, <c>false</c>.</value>
        public bool CancelDownlLoadMeasurements
        {
            get { return _cancelDownlLoadMeasurements; }
            set
            {
                _cancelDownlLoadMeasurements = value;
                RaisePropertyChanged("CancelDownlLoadMeasurements");
                // This flag alone decides the close button: false hides it and true shows it.
                if (!CancelDownlLoadMeasurements)
                {
                    ShowCloseButton = false;
                }
                else
                {
                    ShowCloseButton = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the download message.
        /// </summary>
        /// <value>The download message.</value>
        public string DownloadMessage
        {
            get { return _downloadMessage; }
            set
            {
                _downloadMessage = value;
                RaisePropertyChanged("DownloadMessage");
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the close button is shown.
        /// </summary>
        public bool ShowCloseButton
        {
            get { return _showCloseButton; }
            set
            {
                _showCloseButton = value;
                RaisePropertyChanged("ShowCloseButton");
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether [show continue cancel buttons].
        /// </summary>
        public bool ShowContinueCancel
        {
            get { return _showContinueCancel; }
            set
            {
                _showContinueCancel = value;
                RaisePropertyChanged("ShowContinueCancel");
            }
        }

        /// <summary>
        /// Gets or sets a assets Assigned message.
        /// </summary>
        public string AssetsAssignedMessage
        {
            get { return _assetsAssignedMessage; }
            set
            {
                _assetsAssignedMessage = value;
                RaisePropertyChanged("AssetsAssignedMessage");
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether assets are assigned.
        /// </summary>
        public bool IsAssetsAssigned
        {
            get { return _isAssetsAssigned; }
            set
            {
                _isAssetsAssigned = value;
                RaisePropertyChanged("IsAssetsAssigned");
            }
        }

        /// <summary>
        /// Gets or sets  a value indicating whether download process is completed.
        /// </summary>
        public bool IsDownloadProcessCompleted
        {
            get { return _isDownloadProcessCompleted; }
            set
            {
                _isDownloadProcessCompleted = value;
                RaisePropertyChanged("IsDownloadProcessCompleted");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether connectivity check process is completed.
        /// </summary>
        /// <value><c>true</c> if [is connectivity check process completed] [the specified is connectivity check progress completed]; otherwise, <c>false</c>.</value>
        public bool IsConnectivityCheckProcessCompleted
        {
            get { return _isConnectivityCheckProcessCompleted; }
            set
            {
                _isConnectivityCheckProcessCompleted = value;
                RaisePropertyChanged("IsConnectivityCheckProcessCompleted");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is delete measurement progerssing.
        /// </summary>
        /// <value><c>true</c> if this instance is delete measurement progerssing; otherwise, <c>false</c>.</value>
        public bool IsDeleteMeasurementProcess
        {
            get { return _isDeleteMeasurementProcess; }
            set
            {
                _isDeleteMeasurementProcess = value;
                RaisePropertyChanged("IsDeleteMeasurementProcess");
            }
        }

        /// <summary>
        /// Gets or sets the measurements asigngedto assets.
        /// </summary>
        /// <value>The measurements asigngedto assets.</value>
        public int MeasurementsAssigngedToAssets
        {
            get { return _measurementsAssigngedToAssets; }
            set
            {
                _measurementsAssigngedToAssets = value;
                RaisePropertyChanged("MeasurementsAssigngedToAssets");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is show asset assign message.
        /// </summary>
        /// <value><c>true</c> if this instance is show asset assign message; otherwise, <c>false</c>.</value>
        public bool ShowAssetAssignMessage
        {
            get { return _showAssetAssignMessage; }
            set
            {
                _showAssetAssignMessage = value;
                RaisePropertyChanged("ShowAssetAssignMessage");
            }
        }

        /// <summary>
        /// Gets or sets the token source.
        /// </summary>
        /// <value>The token source.</value>
        public CancellationTokenSource TokenSource { get; set; }
        #endregion

        #region commands

        /// <summary>
        /// Command for Close button.
        /// </summary>
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Gets or sets a Command for Connectivity Check Cancel button.
        /// </summary>
        public ICommand IsConnectivityCheckCancelCommand { get; }

        /// <summary>
        /// Gets or sets a command for Cancel Downlaod Continue Button.
        /// </summary>
        /// <value>Command for cancel Download Continue button.</value>
        public ICommand CancelDownloadContinueCommand { get; }

        /// <summary>
        /// Gets or sets a command for Done Button.
        /// </summary>
        /// <value>Command for Done button.</value>
        public ICommand DoneCommand { get; }

        /// <summary>
        /// Gets a download measurements cancel command.
        /// </summary>
        /// <value>Command for download measurements cancel.</value>
        public ICommand DownloadMeasurementsCancelCommand { get; }

        /// <summary>
        /// Gets  or sets a download Measurements Continue command.
        /// </summary>
        /// <value>Command for download Measurements Continue</value>
        public ICommand DownloadMeasurementContinueCommand { get; }

        /// <summary>
        /// Gets or sets the connectivity continue command.
        /// </summary>
        /// <value>Command for connectivity continue</value>
        public ICommand ConnectivityContinueCommand { get; }

        #endregion

        #region private methods

        /// <summary>
        /// Method is used to cancel download measurements.
        /// </summary>
        private void DownloadMeasurementsCancelCommandMethod()
        {
            // The flag makes cancelling one-shot, so repeated Cancel or Close clicks call Cancel
            // on the source at most once. With a null source the flag is still set and nothing is
            // signalled.
            if (!_isDownloadMeasurementsCancelled)
            {
                _isDownloadMeasurementsCancelled = true;
                TokenSource?.Cancel();
            }
        }

        /// <summary>
        /// Method is used to continue after the measurements were downloaded.
        /// </summary>
        private async void DownloadMeasurementContinueCommandMethod()
        {
            // Continue only acts once the download has stopped running and at least one file was
            // counted. With a count of zero the click does nothing and the dialog stays on the
            // download step.
            if (!IsDownloadProgress && TotalDownloadCount > 0)
            {
                IsDownloadProcessCompleted = true;
                IsMeasurementDownloadProcess = false;
                IsAssetAssignmentProcess = false;

                // The connectivity step is shown before any deletion starts, so the delete runs
                // while that panel is visible. IsDeleteMeasurementProcess marks exactly that
                // window.
                IsConnectivityCheckProcess = true;
                if (IsDeleteMeasurements)
                {
                    IsDeleteMeasurementProcess = true;
                    // Deletion only happens when the user asked for it, and it finishes before the
                    // delete flag is cleared.
                    try
                    {
                        await DeleteFilesFromTool();
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex);
                    }
                    finally
                    {
                        IsDeleteMeasurementProcess = false;
                    }
                }
            }
        }

        /// <summary>
        ///  Deletes tool files.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task DeleteFilesFromTool()
        {
            // This forwards the tool, files, download location and the two target flags exactly as
            // they were given to the constructor.
            await _importService.DeleteFromTool(_tool, _files, true,
                _measurementDownloadLocation, _zenmeRex, _localDrive);
        }

        /// <summary>
        /// Creates and Assigns downloaded measurement to assets.
        /// </summary>
        private async void ConnectivityContinueCommandMethod()
        {
            // Connectivity is checked at click time on the calling thread. On failure no step flag
            // changes, so the user can press Continue again.
            if (IsDeleteMeasurementProcess)
            {
                return;
            }
            if (_internetConnectivityService.CheckForInternetConnection())
            {
                // The step flags switch before assignment starts, so the view shows the assignment
                // step immediately.
                IsConnectivityCheckProcessCompleted = true;
                IsMeasurementDownloadProcess = false;
                IsConnectivityCheckProcess = false;
                IsAssetAssignmentProcess = true;
                // Assignment runs on the thread pool. A failure clears the assigned flag, and the
                // message is shown once it ends either way.
                try
                {
                    await Task.Run(() =>
                      {
                          _importService.AssignDownloadedMesurementToAssets();
                      });
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex);
                    IsAssetsAssigned = false;
                    AssetsAssignedMessage = LanguageLookup.GetString("ERROR_IN_ASSIGNING_ASSETS");
                }
                ShowAssetAssignMessage = true;
            }
            else
            {
                _appMessageService.ShowError(LanguageLookup.GetString("ERROR_IN_ASSIGNING_ASSETS"), LanguageLookup.GetString("INTERNET_CONNECTION_ERROR"));
            }
        }

        /// <summary>
        /// Closes the current window.
        /// </summary>
        private void DoneCommandMethod()
        {
            // Done, cancel-after-download and connectivity cancel all close the view with the same
            // result value.
            CloseViewModel(true);
        }

        /// <summary>
        /// Cancel Download Process.
        /// </summary>
        private void CancelDownloadContinueCommandMethod()
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// Cancel connectivity check process.
        /// </summary>
        private void IsConnectivityCheckCancelCommandMethod()
        {
            CloseViewModel(true);
        }

        private bool CanExecuteIsConnectivityCheckCancelCommand()
        {
            return !IsDeleteMeasurementProcess;
        }

        /// <summary>
        /// Cancel downlaod measurements task.
        /// </summary>
        private void CloseCommandMethod()
        {
            // While the download step is active, Close means cancelling the download, not closing
            // the window. The window stays open until a later action closes it.
            if (IsMeasurementDownloadProcess)
            {
                DownloadMeasurementsCancelCommandMethod();
            }
            else
            {
                CloseViewModel(true);
            }
           
        }
        #endregion
        

    }
}
