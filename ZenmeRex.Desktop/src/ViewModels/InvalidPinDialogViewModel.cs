/*
 * Drives the cooldown dialog shown after an invalid PIN and reopens PIN entry when the cooldown
 * ends. StartCountdown replaces any running DispatcherTimer with a one-second one. Each tick
 * publishes the remaining seconds as CoolDownTime and decrements them. Once the count falls below
 * zero, the timer stops, RequestClose is raised, and the PIN entry dialog reopens through the
 * EnterCameraPinViewModel if the tool is still listed. Dismissing early marks the ToolViewModel
 * and hands it this instance without stopping the timer. After Dispose, the timer is gone, the
 * references are cleared and further starts or ticks do nothing.
 */
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services;
using ZenmeRex.Services.Membership;
using ZenmeRex.Language;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;


namespace ZenmeRex.Desktop.ViewModels
{
    public class InvalidPinDialogViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        /// <summary>
        /// Optional. When it is null, dismiss skips marking a tool and the end of the countdown
        /// never reopens the PIN dialog, because there is no serial to match.
        /// </summary>
        private ToolViewModel _toolViewModel;
        private string _invalidPinMessage;
        private int _attemptNumber;
        private int _lockoutDuration;
        private EnterCameraPinViewModel _enterCameraPinViewModel;
        /// <summary>
        /// Initial defaults only: StartCountdown overwrites both counters and Dispose restores
        /// these values.
        /// </summary>
        private int _maximumSeconds = 100;
        private int _remainingSeconds = 60;
        private string _coolDownTime = "00";
        /// <summary>
        /// Null whenever no countdown is running; StopTimer relies on this to make repeated calls
        /// harmless.
        /// </summary>
        private DispatcherTimer _timer;
        private bool _isPinDialogDismissed = true;
        private bool _disposed = false;

        /// <summary>
        /// The timer keeps running here, so the end of the countdown can still close the dialog and
        /// reopen PIN entry later.
        /// </summary>
        private void OnDismissViewExecute()
        {
            if (_toolViewModel != null)
            {
                _toolViewModel.IsPinDialogDismissed = false;
                _toolViewModel.InvalidPinDialogViewModelInstance = this;
            }

            RequestClose?.Invoke(this, EventArgs.Empty);
        }
        public string CoolDownTime
        {
            get => _coolDownTime;
            set
            {
                _coolDownTime = value;
                RaisePropertyChanged(nameof(CoolDownTime));
            }
        }

        public int AttemptNumber
        {
            get { return _attemptNumber; }
            set
            {
                _attemptNumber = value;
                RaisePropertyChanged(nameof(AttemptNumber));
                // Rebuilds the message text from the current _coolDownTime by writing the field
                // directly, so no InvalidPinMessage notification is raised.
                _invalidPinMessage = string.Format(LanguageLookup.GetString("INVALID_PIN_CONTROL_DESCRIPTION"), _coolDownTime);
            }
        }

        public int LockoutDuration
        {
            get { return _lockoutDuration; }
            set
            {
                _lockoutDuration = value;
                RaisePropertyChanged(nameof(LockoutDuration));
            }
        }

        public int RemainingSeconds
        {
            get { return _remainingSeconds; }
            set
            {
                _remainingSeconds = value;
                RaisePropertyChanged(nameof(RemainingSeconds));
            }
        }
        public int MaximumSeconds
        {
            get { return _maximumSeconds; }
            set

            {
                _maximumSeconds = value;
                RaisePropertyChanged(nameof(MaximumSeconds));
                _invalidPinMessage = string.Format(LanguageLookup.GetString("INVALID_PIN_CONTROL_DESCRIPTION"), _coolDownTime);
            }
        }

        public string InvalidPinMessage
        {
            get { return _invalidPinMessage; }
            set
            {
                _invalidPinMessage = value;
                RaisePropertyChanged(nameof(InvalidPinMessage));
            }
        }
        public bool IsPinDialogDismissed
        {
            get { return _isPinDialogDismissed; }
            set
            {
                _isPinDialogDismissed = value;
                RaisePropertyChanged(nameof(IsPinDialogDismissed));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidPinDialogViewModel"/> class.
        /// </summary>
        public InvalidPinDialogViewModel(EnterCameraPinViewModel enterCameraPinViewModel, ToolViewModel toolViewModel = null) : base()
        {
            _toolViewModel = toolViewModel;
            _enterCameraPinViewModel = enterCameraPinViewModel;
            DismissCommand = new Command(OnDismissViewExecute);
            ShowInvalidPinDialogCommand = new RelayCommand(OnShowInvalidPinDialog);
            // Built while _coolDownTime is still "00".
            _invalidPinMessage = string.Format(LanguageLookup.GetString("INVALID_PIN_CONTROL_DESCRIPTION"), _coolDownTime);
        }


        private void OnShowInvalidPinDialog(object obj)
        {
            // Disposal clears _enterCameraPinViewModel, so this check also covers use after
            // Dispose.
            if (!_disposed && _enterCameraPinViewModel != null)
            {
                _enterCameraPinViewModel.ShowInvalidPinDialog();
            }
        }

        // Events and Methods for the view to close itself.
        public event EventHandler RequestClose;

        public ICommand ShowInvalidPinDialogCommand { get; }
        public ICommand DismissCommand { get; set; }

        /// <summary>
        /// Example: StartCountdown(3) shows 3, 2, 1 and 0 on the first four ticks and leaves the
        /// count at -1. The fifth tick closes the dialog, roughly five seconds after the start.
        /// </summary>
        public void StartCountdown(int totalSeconds)
        {
            if (_disposed)
            {
                ZenmeRexLogger.Logger.LogWarning("InvalidPinDialogViewModel: Cannot start countdown, object is disposed");
                return;
            }

            // Without this, a restart would leave the old timer ticking and decrementing the same
            // counter.
            StopTimer(); // Stop the previous execution of the timer
            // The backing fields are set directly, so RemainingSeconds and MaximumSeconds raise no
            // notification until the first tick decrements RemainingSeconds.
            _remainingSeconds = totalSeconds;
            _maximumSeconds = totalSeconds;
            // A DispatcherTimer raises Tick on its Dispatcher's thread, so the property changes
            // below happen there.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timer.Tick += OnTimerTick;
            _timer.Start();

            ZenmeRexLogger.Logger.LogDebug($"InvalidPinDialogViewModel: Started countdown for {totalSeconds} seconds");
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Stops a timer that is still running after disposal.
            if (_disposed)
            {
                StopTimer();
                return;
            }

            // The count includes zero, so "0" is shown for one full tick before completion.
            if (_remainingSeconds >= 0)
            {
                CoolDownTime = $"{_remainingSeconds}"; // Set Update View
                RemainingSeconds--;
            }
            else
            {
                ZenmeRexLogger.Logger.LogDebug("InvalidPinDialogViewModel: Countdown completed, stopping timer and showing pin dialog");
                StopTimer();

                // The dialog is asked to close before the PIN dialog is reopened.
                RequestClose?.Invoke(this, EventArgs.Empty);
                var vm = _enterCameraPinViewModel.ToolsTabViewModel;
                var toolSerial = _toolViewModel?.Tool;
                if (vm?.Tools != null && toolSerial != null)
                {
                    // Compares serial numbers so that the PIN dialog reopens only for a tool that
                    // is still in the tools tab list; otherwise the disconnect is just logged.
                    if (vm.Tools.Any(tv => tv?.Tool?.SerialNumber == toolSerial.SerialNumber))
                    {
                        _enterCameraPinViewModel.ShowEnterCameraPinDialog(_enterCameraPinViewModel);
                    }
                    else
                    {
                        ZenmeRexLogger.Logger.LogDebug($"InvalidPinDialogViewModel: Tool {toolSerial.SerialNumber} disconnected, not showing pin dialog");
                    }
                }
            }
        }

        private void StopTimer()
        {
            if (_timer != null)
            {
                ZenmeRexLogger.Logger.LogDebug("InvalidPinDialogViewModel: Stopping and disposing timer");
                // Unhooking before stopping and then nulling the field makes later calls no-ops
                // and releases the handler reference.
                _timer.Tick -= OnTimerTick;
                _timer.Stop();
                _timer = null;
            }
        }

        // Properly dispose of resources
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once because of the _disposed flag. From the finalizer (disposing false), only the
        /// flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    ZenmeRexLogger.Logger.LogDebug("InvalidPinDialogViewModel: Disposing resources");
                    
                    // Clean up timer
                    StopTimer();
                    
                    // Clear other references
                    _toolViewModel = null;
                    _enterCameraPinViewModel = null;
                    
                    // Clear field values
                    _remainingSeconds = 60;
                    _maximumSeconds = 100;
                    _coolDownTime = "00";
                    _attemptNumber = 0;
                    _lockoutDuration = 0;
                    _isPinDialogDismissed = true;
                    
                    ZenmeRexLogger.Logger.LogDebug("InvalidPinDialogViewModel: Disposal completed");
                }
                _disposed = true;
            }
        }
        ~InvalidPinDialogViewModel()
        {
            Dispose(false);
        }
    }
}
