/*
 * Drives the software update dialog. The constructor wires the commands, resolves the update
 * manager and settings, subscribes to status changes and starts a background version check. Each
 * status event copies the manager's version, size, notes, type and release notes onto bindable
 * properties on the UI thread. The exception is a finished download of a forced update, which goes
 * straight to installation. CheckCancle both decides whether cancelling is allowed and sets
 * ShowCloseButton, and OnClosed uses it to override the close result during a forced update.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using Catel.IoC;

using ZenmeRex.Base.Default;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.ViewModels
{
    public class WebUpdateViewModel : ZenmeRexCatelViewModelBase
    {
        #region Private Fields

        private int _progress;
        private SoftwareUpdateStatus _updateStatus;
        private String _fileSize;
        private String _version;
        private String _notes;
        private bool _showCloseButton;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly ISettingsManager _settingManager;
        private UpdateType _updateType;
        private List<string> _releaseNotes;

        private string _releaseNotesURL;

        private IProcessExecutor _processExecutor;


        #endregion Private Fields

        public WebUpdateViewModel(IProcessExecutor processExecutor) : base(null)
        {
            // CanCancel is evaluated each time the command is queried, and through CheckCancle it
            // also updates ShowCloseButton.
            CancelCommand = new RelayCommand(param => OnCancel(), CanCancel);
            Download = new RelayCommand(param => OnDownload());
            Install = new RelayCommand(param => OnInstall());
            CloseCommand = new RelayCommand(param => OnClose());
            CloseKeyCommand = new RelayCommand(param => OnCloseByKey());
            _softwareUpdateManager = ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _settingManager = ServiceLocator.ResolveType<ISettingsManager>();
            _processExecutor = processExecutor;

            _softwareUpdateManager.OnWebUpdateStatusChanged += _softwareUpdateManager_OnWebUpdateStatusChanged;

            // ContinueWith runs whether the check completed, faulted or was cancelled. So
            // LastAutomaticUpdate is stamped in UTC on every attempt, and UpdateType is then
            // copied from the manager.
            AsyncUtils.ExecuteAsync(() => _softwareUpdateManager.CheckIfNewerVersionExistsAsync().ContinueWith(t =>
            {
               
                _settingManager.LastAutomaticUpdate = DateTime.UtcNow;
                UpdateType = _softwareUpdateManager.UpdateType;
            }));
            
            OpenReleaseNotesCommand = new RelayCommand(param => OpenReleaseNotesCommandMethod(param));


        }
        #region Public Properties

        /// <summary>
        /// THis property will identify when the user downloading the web update
        /// </summary>
        public bool IsDownloadPressed { get; set; }
        public List<string> ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                _releaseNotes = value;
                RaisePropertyChanged("ReleaseNotes");
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                RaisePropertyChanged("Notes");
            }
        }
        public UpdateType UpdateType
        {
            get { return _updateType; }
            set
            {
                _updateType = value;
                RaisePropertyChanged("UpdateType");
                // IsForceUpdate is derived from UpdateType, so its change notification is raised
                // here as well.
                RaisePropertyChanged("IsForceUpdate");
            }
        }

        public String Version
        {
            get { return _version; }
            set
            {
                _version = value;
                RaisePropertyChanged("Version");
            }
        }
        public String FileSize
        {
            get { return _fileSize; }
            set
            {
                _fileSize = value;
                RaisePropertyChanged("FileSize");
            }
        }

        public SoftwareUpdateStatus UpdateStatus
        {
            get { return _updateStatus; }
            set
            {
                _updateStatus = value;
                RaisePropertyChanged("UpdateStatus");
            }
        }


        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }


        public bool ShowCloseButton
        {
            get { return _showCloseButton; }
            set
            {
                _showCloseButton = value;
                RaisePropertyChanged("ShowCloseButton");
            }
        }

        public ICommand OpenReleaseNotesCommand { get; }

        #endregion

        #region Commands

        public ICommand CancelCommand { get; set; }

        public void OnCancel()
        {
            _softwareUpdateManager.CancelDownload();
            CloseViewModel(false);
        }

        private bool CanCancel(object param)
        {
            return CheckCancle();
        }

        /// <summary>
        /// Three cases. ForceUpdate while DownloadingUpdate or Installing shows the close button
        /// and forbids cancel. ForceUpdate in any other status hides the button and forbids cancel.
        /// Any other update type shows the button and allows cancel. The assignment expressions
        /// return the value assigned.
        /// </summary>
        private bool CheckCancle()
        {
            if (UpdateType == UpdateType.ForceUpdate)
            {
                if (UpdateStatus == SoftwareUpdateStatus.DownloadingUpdate ||
                    UpdateStatus == SoftwareUpdateStatus.Installing)
                {
                    ShowCloseButton = true;
                    return false;
                }

                return ShowCloseButton = false;
            }

            return ShowCloseButton = true;
        }

        public ICommand Download { get; set; }

        public void OnDownload()
        {
            IsDownloadPressed = true;
            AsyncUtils.ExecuteAsync(() => _softwareUpdateManager.DownloadLatestUpdate());
        }

        public ICommand Install { get; set; }

        /// <summary>
        /// Installation is started asynchronously, and the dialog closes without waiting for it.
        /// UpdateType is reset to None first, so IsForceUpdate turns false and any later
        /// CheckCancle returns true.
        /// </summary>
        public void OnInstall()
        {
            AsyncUtils.ExecuteAsync(() => _softwareUpdateManager.StartInstalation());
            ShowCloseButton = true;
            UpdateType = UpdateType.None;
            CloseViewModel(true);
        }

        public ICommand CloseCommand { get; set; }
        public ICommand CloseKeyCommand { get; set; }

        public bool IsForceUpdate { get { return UpdateType == UpdateType.ForceUpdate; } }

        public string ReleaseNotesURL
        {
            get { return _releaseNotesURL; }
            set
            {
                _releaseNotesURL = value;
                RaisePropertyChanged("ReleaseNotesURL");
            }
        }


        public void OnClose()
        {
            CloseViewModel(false);
        }

        /// <summary>
        /// Event should handle key down event
        /// </summary>
        private void OnCloseByKey()
        {

        }


        #endregion

        #region Event Handlers

        private void _softwareUpdateManager_OnWebUpdateStatusChanged(SoftwareUpdateStatus status, int progress = 0)
        {

            // A forced update installs as soon as its download finishes. Returning here skips the
            // property refresh, because OnInstall closes the dialog.
            if (status == SoftwareUpdateStatus.UpdateDownloaded && UpdateType == UpdateType.ForceUpdate)
            {
                AsyncUtils.ExecuteOnUIThread(() => OnInstall());
                return;
            }



            // The assignments raise PropertyChanged, so they are marshalled onto the UI thread.
            // Each value is read from the manager at that moment, not passed in with the event.
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                UpdateStatus = status;
                Progress = progress;
                Version = this._softwareUpdateManager.RequiredVersion;
                FileSize = this._softwareUpdateManager.Size;
                Notes = this._softwareUpdateManager.Notes;
                UpdateType = this._softwareUpdateManager.UpdateType;
                ReleaseNotes = this._softwareUpdateManager.ReleaseNotes;
                ReleaseNotesURL = this._softwareUpdateManager.ReleaseNotesURL;
            });
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Any running download is cancelled first. When CheckCancle returns false, which happens
        /// only during a forced update, the close result is replaced with true. For example, a
        /// forced update closed while downloading reports true.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            _softwareUpdateManager.CancelDownload();
            if (CheckCancle())
                base.OnClosed(result);
            else
                base.OnClosed(true);
        }

        #endregion

        #region Private Methods

        private void OpenReleaseNotesCommandMethod(object param)
        {
            // Convert.ToString returns an empty string for null, so a null parameter is ignored.
            if (!string.IsNullOrEmpty(System.Convert.ToString(param)))
            {
                string param1 = System.Convert.ToString(param);
                
                // Validate URL before opening
                if (!SecurityValidationUtils.IsValidReleaseNotesUrl(param1))
                {
                    ZenmeRexLogger.Logger.LogDebug("OpenReleaseNotesCommandMethod - Invalid release notes URL: " + param1);
                    return;
                }
                
                // Only a URL that passed SecurityValidationUtils gets here. It becomes the process
                // file name, and the injected executor starts it.
                ProcessStartInfo sInfo = new ProcessStartInfo(param1);
                _processExecutor.StartProcess(sInfo);
            }

        }
        #endregion
    }
}
