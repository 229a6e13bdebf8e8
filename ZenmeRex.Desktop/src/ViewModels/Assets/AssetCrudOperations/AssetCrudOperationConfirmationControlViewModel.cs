/*
 * Shows a confirmation message and hides it once a timer fires or the close command runs. The
 * constructor stores the text and starts a 3000 ms timer. The timer handler and the close command
 * both set WindowVisibility to false, which stops the timer. Setting WindowVisibility back to true
 * starts the timer again, so the message can be shown again with the same countdown.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations
{
    /// <summary>
    /// After asset basic info update , the opeartion performed is displayed on the on the view . This operation updates the display every time
    /// and after 3 seconds , the window gets closed automatically and performs the next operation
    /// </summary>
    public class AssetCrudOperationConfirmationControlViewModel : ZenmeRexViewModelBase, IAssetCrudOperationConfirmationControlViewModel
    {
        #region private members

        /// <summary>
        /// Starts true so the view is visible as soon as it is created, matching the timer that the
        /// constructor starts.
        /// </summary>
        private bool _windowVisibility = true;
        private string _confirmationText = string.Empty;

        /// <summary>
        /// Created once in the constructor and only enabled or disabled afterwards, never replaced.
        /// </summary>
        private readonly System.Timers.Timer _closeTimer;

        #endregion private members

        #region Public Methods

        /// <summary>
        /// Takes the message to show and starts the auto-close countdown right away, so a caller
        /// only has to create the instance.
        /// </summary>
        public AssetCrudOperationConfirmationControlViewModel(string confirmationText)
        {
            ConfirmationText = confirmationText;
            CloseWindowCommand = new RelayCommand(OnCloseWindowClicked);
            _closeTimer = new System.Timers.Timer();
            _closeTimer.Elapsed += CloseTimer_Elapsed;
            // Interval is in milliseconds, so the message hides after 3 seconds.
            _closeTimer.Interval = 3000;
            _closeTimer.Enabled = true;
            _closeTimer.Start();
        }

        #endregion Public Methods

        #region Presetation Members

        public bool WindowVisibility
        {
            get { return _windowVisibility; }
            set
            {
                _windowVisibility = value;
                if (value)
                {
                    // Turning visibility on starts the countdown again, so a re-shown message also
                    // hides itself after another 3 seconds.
                    _closeTimer.Enabled = true;
                    _closeTimer.Start();
                }
                else
                {
                    // Disabling here stops further Elapsed events from the timer, which would
                    // otherwise keep firing every interval.
                    _closeTimer.Enabled = false;
                }
                RaisePropertyChanged(nameof(WindowVisibility));
            }
        }

        public string ConfirmationText
        {
            get { return _confirmationText; }
            set
            {
                _confirmationText = value;
                RaisePropertyChanged(nameof(ConfirmationText));
            }
        }

        public ICommand CloseWindowCommand { get; }

        #endregion Presentation Members

        #region Private Methods

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this visibility change
        /// and its notification are raised from that thread.
        /// </summary>
        private void CloseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            WindowVisibility = false;
        }

        /// <summary>
        /// Does the same as the timer path, so the user can dismiss the message before the 3
        /// seconds are up.
        /// </summary>
        private void OnCloseWindowClicked(object obj)
        {
            WindowVisibility = false;
        }

        #endregion Private Methods

    }
}
