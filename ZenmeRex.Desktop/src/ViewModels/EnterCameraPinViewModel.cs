using Catel.Collections;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Membership;
using System;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using Catel.MVVM;
using System.Collections.Specialized;
using BriviFen.Models.Response;
using ZenmeRex.Services.Tools;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// View model for entering the camera PIN.
    /// </summary>
    public class EnterCameraPinViewModel : ZenmeRexCatelViewModelBase
    {
        #region feilds

        /// <summary>
        /// Backing field for the CameraPin property.
        /// </summary>
        private string _cameraPin;
        
        /// <summary>
        /// Backing field for ShowErrorMessage property.
        /// </summary>
        private bool _showErrorMessage;
        
        /// <summary>
        /// Backing field for IsPasswordVisible property.
        /// </summary>
        private bool _isPasswordVisible;
        
        /// <summary>
        /// Backing field for ShowForgotPinInfo property.
        /// </summary>
        private bool _showForgotPinInfo;
        
        /// <summary>
        /// Tool view model instance.
        /// </summary>
        private ToolViewModel _toolViewModel;
       
        /// <summary>
        /// Tools tab view model instance with list of tools.
        /// </summary>
        private ToolsTabViewModel _toolsTabViewModel;
        
        /// <summary>
        /// Backing field for Tool property.
        /// </summary>
        private ITool _tool;
       
        /// <summary>
        /// UI visualizer service to show dialogs.
        /// </summary>
        private readonly IUIVisualizerService _uiVisualizerService;
       
        /// <summary>
        /// Tool interface instance.
        /// </summary>
        private readonly ITool _iTool;
       
        /// <summary>
        /// Invalid PIN dialog view model instance.
        /// </summary>
        private InvalidPinDialogViewModel _invalidPinDialogViewModel;
        
        /// <summary>
        /// Membership service for user-related operations.
        /// </summary>
        private IMembershipService _membershipService;
        
        /// <summary>
        /// Application authentication provider.
        /// </summary>
        private IApplicationAuthenticationProvider _authenticationProvider;

        /// <summary>
        /// Number of authentication attempts that got no response.
        /// </summary>
        private int _nullResponseCount = 0;
       
        /// <summary>
        /// Time of the last failed attempt.
        /// </summary>
        private DateTime? _lastFailedAttemptTime = null;
        #endregion

        #region Methods

        /// <summary>
        /// Checks if the submit command can execute.
        /// </summary>
        /// <param name="obj">Command parameter.</param>
        /// <returns>True if CameraPin is not null or empty.</returns>
        private bool CanSubmit(object obj)
        {
            return !String.IsNullOrEmpty(CameraPin);
        }

        /// <summary>
        /// Handles the submit command execution.
        /// </summary>
        /// <param name="obj">Command parameter.</param>
        private void OnSubmit(object obj)
        {
            // Without a tools tab or a tool there is nothing to authenticate against, so the
            // dialog just closes.
            if (_toolsTabViewModel == null || _tool == null)
            {
                RequestClose?.Invoke(this, EventArgs.Empty);
                return;
            }
            // The tool may have been removed from the list while the dialog was open; a missing
            // tool closes the dialog instead of authenticating.
            bool toolExists = _toolsTabViewModel.Tools?
                .Any(tv => tv?.Tool?.SerialNumber == _tool?.SerialNumber) ?? false;

            if (!toolExists)
            {
                RequestClose?.Invoke(this, EventArgs.Empty);
                return;
            }

            if (string.IsNullOrEmpty(CameraPin))
            {
                ShowErrorMessage = true;
                return;
            }

            // Set before the authentication call, so the tool view model treats the dialog as
            // dismissed whatever the outcome is.
            _toolViewModel.IsPinDialogDismissed = true;
            var response = _toolsTabViewModel.ToolAuthenticate(_tool, CameraPin);
            if (response == null) 
            {
                // A null response only counts toward the local lockout for Wi-Fi tools of this
                // kind that require a PIN; every other null response opens the invalid PIN dialog
                // at once.
                if (_tool.Channel == CommunicationChannel.WiFi_Infrastructure && _toolViewModel.IsGeminiTool() && _tool.ToolType.IsPINCodeRequired)
                {
                    _nullResponseCount++;
                    _lastFailedAttemptTime = DateTime.Now;
                    // The third unanswered attempt in a row triggers the lockout dialog; the first
                    // two only show the inline error.
                    if (_nullResponseCount >= 3)
                    {
                        ShowErrorMessage = false;
                        OpenInvalidPinDialog();
                        return;
                    }
                    ShowErrorMessage = true;
                    return;
                }
                else
                {
                    ShowErrorMessage = false;
                    OpenInvalidPinDialog();
                    return;
                }
               
            }

            // Any status other than 200 falls through to the failure branch; the null case has
            // already returned above.
            if (response != null && response.StatusCode == 200)
            {
                // A successful login resets the local counter, so later unanswered attempts start
                // again from zero.
                _nullResponseCount = 0;
                _lastFailedAttemptTime = null;

                ShowErrorMessage = false;
                RequestClose?.Invoke(this, EventArgs.Empty);
                // ExpiresAt.Value throws if a 200 response comes without an expiry time.
                _membershipService.CreateToolAuthenticationData(_tool.SerialNumber, response.Token, response.ExpiresAt.Value, CameraPin, _authenticationProvider.CurrentUser.UserId);
                ZenmeRexLogger.Logger.LogDebug($" Tool authentication successful for Tool SerialNumber: {_tool.SerialNumber}, User: {_authenticationProvider.CurrentUser.UserId}");
            }
            else
            {
                ZenmeRexLogger.Logger.LogDebug($" Tool authentication failed for Tool SerialNumber: {_tool.SerialNumber}, User: {_authenticationProvider.CurrentUser.UserId}, FailedAttempts: {response?.FailedAttempts}");
                // The lockout threshold of three matches the local count used for unanswered
                // attempts.
                if (response?.FailedAttempts >= 3)
                {
                    ShowErrorMessage = false;
                    OpenInvalidPinDialog(response);
                }
                else
                {
                    ShowErrorMessage = true;
                }
            }
        }

        /// <summary>
        /// Opens the invalid PIN dialog.
        /// </summary>
        /// <param name="response">Authentication response.</param>
        private void OpenInvalidPinDialog(AuthenticateResponse response = null)
        {
            _invalidPinDialogViewModel = new InvalidPinDialogViewModel(this, _toolViewModel);
            GetLockStatusData(response);
            // Lock status has to be loaded first, because the countdown starts from the
            // MaximumSeconds it sets.
            _invalidPinDialogViewModel.StartCountdown(_invalidPinDialogViewModel.MaximumSeconds);
            _uiVisualizerService.ShowDialog(_invalidPinDialogViewModel);
            // ShowDialog blocks until the lockout dialog closes, so the PIN dialog closes only
            // after it.
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles collection changes in Tools observable collection.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void Tools_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any collection change clears the suppression that OnCancel sets before it removes a
            // tool.
            SuppressToolAdd = false;
            try
            {
                if (_toolsTabViewModel?.Tools == null || _tool == null)
                {
                    RequestClose?.Invoke(this, EventArgs.Empty);
                    return;
                }

                bool toolExists = _toolsTabViewModel.Tools
                    .Any(tv => tv?.Tool?.SerialNumber == _tool?.SerialNumber);

                if (!toolExists)
                {
                    RequestClose?.Invoke(this, EventArgs.Empty);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the invalid PIN dialog.
        /// </summary>
        public void ShowInvalidPinDialog()
        {
            _uiVisualizerService.ShowDialog(_invalidPinDialogViewModel);
        }

        /// <summary>
        /// Shows the enter camera PIN dialog.
        /// </summary>
        /// <param name="pinViewModel">Camera PIN view model.</param>
        public void ShowEnterCameraPinDialog(EnterCameraPinViewModel pinViewModel)
        {
            _uiVisualizerService.ShowDialog(pinViewModel);
        }

        /// <summary>
        /// Handles the forgot PIN command execution.
        /// </summary>
        /// <param name="obj">Command parameter.</param>
        private void OnForgotPin(object obj)
        {
            ShowForgotPinInfo = true;

        }

        /// <summary>
        /// Handles the password lost focus event.
        /// </summary>
        /// <param name="obj">Command parameter.</param>
        private void OnPasswordLostFocus(object obj)
        {
            ValidateViewModel(true, true);
        }

        /// <summary>
        /// Handles the password got focus event.
        /// </summary>
        /// <param name="obj">Command parameter.</param>
        private void OnPasswordGotFocus(object obj)
        {
            ValidateViewModel(true, true);
        }

        /// <summary>
        /// Gets the major version number from a firmware version string.
        /// </summary>
        /// <param name="firmwareVersion">Firmware version, optionally prefixed with "v".</param>
        /// <returns>The major version, or 0 if it cannot be read.</returns>
        private int GetMajorVersion(string firmwareVersion)
        {
            int majorVersion = 0;
            if (!string.IsNullOrEmpty(firmwareVersion))
            {
                string[] parts = firmwareVersion.TrimStart('v', 'V').Split('.');
                if (parts.Length > 0 && int.TryParse(parts[0], out int parsedVersion))
                {
                    majorVersion = parsedVersion;
                }
            }
            return majorVersion;
        }

        /// <summary>
        /// Handles the cancel command execution.
        /// </summary>
        /// <param name="obj">Command parameter.</param>
        private void OnCancel(object obj)
        {
            SuppressToolAdd = true;

            // A tool on Bluetooth and Wi-Fi is removed before a Wi-Fi-only one; only the first
            // match of either kind goes.
            var toolToRemove = _toolsTabViewModel.Tools
                 .FirstOrDefault(x => x.Tool.Channel == CommunicationChannel.BluetoothAndWifi);
            if (toolToRemove != null)
            {
                _toolsTabViewModel.Tools.Remove(toolToRemove);

            }
            else
            {
                var toolToRemoves = _toolsTabViewModel.Tools
                 .FirstOrDefault(x => x.Tool.Channel == CommunicationChannel.WiFi_Infrastructure);
                // If no Wi-Fi tool exists this removes null, which leaves the list unchanged.
                _toolsTabViewModel.Tools.Remove(toolToRemoves);
            }

            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets lock status data from either authentication response or service call.
        /// </summary>
        /// <param name="response">Authentication response.</param>
        private void GetLockStatusData(AuthenticateResponse response)
        {
            if (_toolViewModel.IsGeminiTool() && _tool.ToolType.IsPINCodeRequired)
            {
                // For PIN-required tools of this kind the lock status is built locally rather than
                // fetched from the tool.
                var mockResponse = CreateLockStatusResponse(response);
                if (mockResponse != null)
                {
                    _invalidPinDialogViewModel.AttemptNumber = mockResponse.FailedAttempts;

                    if (mockResponse.RetryAfter.HasValue)
                    {
                        int seconds = mockResponse.RetryAfter.Value;
                        _invalidPinDialogViewModel.CoolDownTime = $"{seconds}";
                    }

                    if (mockResponse.RetryAfter.HasValue)
                    {
                        var timeSpan = TimeSpan.FromSeconds(mockResponse.RetryAfter.Value);
                        _invalidPinDialogViewModel.MaximumSeconds = (int)timeSpan.TotalSeconds;
                    }
                }
            }
            else
            {
                var lockStatusResponse = _toolsTabViewModel.LockStatus(_tool);
                if (lockStatusResponse != null)
                {
                    // FailedAttempts.Value throws when the fetched lock status has no attempt
                    // count.
                    _invalidPinDialogViewModel.AttemptNumber = lockStatusResponse.Result.FailedAttempts.Value;
                  
                    if (lockStatusResponse.Result.RetryAfter.HasValue)
                    {
                        int seconds =  lockStatusResponse.Result.RetryAfter.Value;
                        _invalidPinDialogViewModel.CoolDownTime = $"{seconds}";
                    }

                    if (lockStatusResponse.Result.RetryAfter.HasValue)
                    {
                        var timeSpan = TimeSpan.FromSeconds(lockStatusResponse.Result.RetryAfter.Value);
                        _invalidPinDialogViewModel.MaximumSeconds = (int)timeSpan.TotalSeconds;
                    }
                }
            }
        }

        /// <summary>
        /// Creates lock status data from the authentication response or from the count of unanswered attempts.
        /// </summary>
        /// <param name="response">Authentication response.</param>
        /// <returns>Lock status data.</returns>
        private MockLockStatusData CreateLockStatusResponse(AuthenticateResponse response)
        {
            // Starts from the local unanswered-attempt count; a real response replaces all four
            // values.
            var failedAttempts = _nullResponseCount;
            int retryAfter = 0;
            int statusCode = 401;
            string error = "Invalid PIN. Please try again.";

            if (response != null)
            {
                // Both Value calls throw if the response leaves the attempt count or the retry
                // delay empty.
                failedAttempts = response.FailedAttempts.Value;
                retryAfter = response.RetryAfter.Value;
                statusCode = response.StatusCode;
                error = response.Error;
            }
            else if(failedAttempts >= 5)
            {
                retryAfter = 30;
                statusCode = 429;
                error = $"Too many authentication attempts. Please wait before retrying authentication.";
            }
            else if (failedAttempts >= 4)
            {
                retryAfter = 15;
                statusCode = 429;
                error = $"Too many authentication attempts. Please wait before retrying authentication.";
            }
            else if (failedAttempts >= 3)
            {
                retryAfter = 5;
                statusCode = 429;
                error = $"Too many authentication attempts. Please wait before retrying authentication.";
            }
            return new MockLockStatusData
            {
                StatusCode = statusCode,
                Error = error,
                RetryAfter = retryAfter,
                FailedAttempts = failedAttempts
            };
        }

        #endregion
        #region Properties
        /// <summary>
        /// Event raised to request closing the view model.
        /// </summary>
        public event EventHandler RequestClose;
        
        /// <summary>
        /// The camera PIN entered by the user.
        /// </summary>
        public string CameraPin
        {
            get { return _cameraPin; }
            set
            {
                if (_cameraPin != value)
                {
                    _cameraPin = value;
                    RaisePropertyChanged(nameof(CameraPin));
                }
            }
        }
        
        /// <summary>
        /// Indicates whether to show error message.
        /// </summary>
        public bool ShowErrorMessage
        {
            get { return _showErrorMessage; }
            set
            {
                if (_showErrorMessage != value)
                {
                    _showErrorMessage = value;
                    RaisePropertyChanged(nameof(ShowErrorMessage));
                }
            }
        }

        /// <summary>
        /// Indicates whether the password should be visible.
        /// </summary>
        public bool IsPasswordVisible
        {
            get { return _isPasswordVisible; }
            set
            {
                if (_isPasswordVisible != value)
                {
                    _isPasswordVisible = value;
                    RaisePropertyChanged(nameof(IsPasswordVisible));
                }
            }
        }

        /// <summary>
        /// Indicates whether to show forgot PIN information.
        /// </summary>
        public bool ShowForgotPinInfo
        {
            get { return _showForgotPinInfo; }
            set
            {
                if (_showForgotPinInfo != value)
                {
                    _showForgotPinInfo = value;
                    RaisePropertyChanged(nameof(ShowForgotPinInfo));
                }
            }
        }

        /// <summary>
        /// Command to submit the PIN.
        /// </summary>
        public ICommand SubmitCommand { get; }
        
        /// <summary>
        /// Command to cancel the operation.
        /// </summary>
        public ICommand CancelCommand { get; }
        
        /// <summary>
        /// Command to handle forgot PIN action.
        /// </summary>
        public ICommand ForgotPinCommand { get; }
        
        /// <summary>
        /// Command to show password.
        /// </summary>
        public ICommand ShowPassword { get; }
        
        /// <summary>
        /// Command to hide password.
        /// </summary>
        public ICommand HidePassword { get; }
        
        /// <summary>
        /// Command to handle password lost focus.
        /// </summary>
        public ICommand PasswordLostFocus { get; }
        
        /// <summary>
        /// Command to handle password got focus.
        /// </summary>
        public ICommand PasswordGotFocus { get; }

        /// <summary>
        /// Gets or sets the tools tab view model.
        /// </summary>
        public ToolsTabViewModel ToolsTabViewModel { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether to suppress tool addition.
        /// </summary>
        public bool SuppressToolAdd { get; private set; }
        #endregion

        #region RequestClose

        /// <summary>
        /// Unsubscribes from tool-related events to prevent memory leaks.
        /// </summary>
        private void UnsubscribeToolEvents()
        {
            // Errors during unsubscription are ignored so closing never fails on this step.
            try
            {
                if (_toolsTabViewModel?.Tools != null)
                {
                    _toolsTabViewModel.Tools.CollectionChanged -= Tools_CollectionChanged;
                }
            }
            catch
            {
                // ignore
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the EnterCameraPinViewModel class.
        /// </summary>
        /// <param name="toolViewModel">Tool view model.</param>
        /// <param name="uiVisualizerService">UI visualizer service.</param>
        /// <param name="toolsTabViewModel">Tools tab view model.</param>
        /// <param name="tool">Tool instance.</param>
        /// <param name="authenticationProvider">Application authentication provider.</param>
        public EnterCameraPinViewModel(ToolViewModel toolViewModel, IUIVisualizerService uiVisualizerService, ToolsTabViewModel toolsTabViewModel, ITool tool, IApplicationAuthenticationProvider authenticationProvider)
            : base(null)
        {
            _toolViewModel = toolViewModel;
            _uiVisualizerService = uiVisualizerService;
            _membershipService = ServiceLocator.ResolveType<IMembershipService>();
            _toolsTabViewModel = toolsTabViewModel;
            _tool = tool;
            _authenticationProvider = authenticationProvider;
            SubmitCommand = new RelayCommand(OnSubmit, CanSubmit);
            CancelCommand = new RelayCommand(OnCancel);
            ForgotPinCommand = new RelayCommand(OnForgotPin);
            ShowPassword = new RelayCommand(obj => IsPasswordVisible = true);
            HidePassword = new RelayCommand(obj => IsPasswordVisible = false);
            PasswordLostFocus = new RelayCommand(OnPasswordLostFocus);
            PasswordGotFocus = new RelayCommand(OnPasswordGotFocus);
            // The subscription lets the dialog close itself when its tool leaves the list;
            // UnsubscribeToolEvents undoes it.
            if (_toolsTabViewModel?.Tools != null)
            {
                _toolsTabViewModel.Tools.CollectionChanged += Tools_CollectionChanged;
            }
        }

        /// <summary>
        /// Lock status data built locally when the tool gives no lock status of its own.
        /// </summary>
        private class MockLockStatusData
        {
            public int StatusCode { get; set; }
            public string Error { get; set; }
            public int? RetryAfter { get; set; }
            public int FailedAttempts { get; set; }
        }
    }
}
