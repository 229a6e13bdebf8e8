/*
 * Holds the bindable state of a progress dialog: a message, current and total counts, and flags
 * for showing counts, remaining work, an indeterminate bar and a cancel option. Each setter stores
 * its value and raises a change notification under the property's name, so bound views refresh
 * when progress is updated. Cancellation runs from the DoCancel command to the
 * CancellationTokenSource; this only signals the token, and stopping depends on code observing it.
 */
namespace ZenmeRex.UserControls.ViewModels
{
    using ModelEntities;
    using System.Threading;
    using System.Windows.Input;
    using Base.Default;

    public class ProgressDialogViewModel: ZenmeRexCatelViewModelBase
    {
        private int _currentCount;
        private int _totalCount;
        private string _message;
        private bool _isCancelable;
        private ICommand _doCancel;
        private bool _showCount;
        private bool _isCancelled;
        private bool _showRemaining;
        private bool _isIndeterminate;

        /// <summary>
        /// Runs the message-only constructor first, then stores the token source and sets the
        /// cancel and count flags, which both default to true.
        /// </summary>
        public ProgressDialogViewModel(CancellationTokenSource cancellationTokenSource, string message = "", bool isCalcelable = true, bool showCount = true) : this(message)
        {
            this.TokenSource = cancellationTokenSource;
            this.IsCancelable = isCalcelable;
            this.ShowCount = showCount;
        }

        /// <summary>
        /// Sets only the message, leaving TokenSource null, so a cancel through this path only sets
        /// the cancelled flag.
        /// </summary>
        public ProgressDialogViewModel(string message): base()
        {
            this.Message = message;
        }

        /// <summary>
        /// The _isCancelled guard cancels the token source at most once, and no shown code resets
        /// it.
        /// </summary>
        private void OnCancelProgressExecute()
        {
            if (!_isCancelled)
            {
                _isCancelled = true;
                this.TokenSource?.Cancel();
            }
        }

        public CancellationTokenSource TokenSource { get; set; }

        public ICommand DoCancel
        {
            // Created on first access and cached, so every binding shares one command, and its
            // parameter is ignored.
            get { return _doCancel ?? (_doCancel = new RelayCommand(param => OnCancelProgressExecute())); }
        }

        public int CurrentCount
        {
            get { return _currentCount; }
            set
            {
                _currentCount = value;
                // Raises a notification even when the value is unchanged.
                RaisePropertyChanged("CurrentCount");
            }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                RaisePropertyChanged("TotalCount");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        public bool IsCancelable
        {
            get { return _isCancelable; }
            set
            {
                _isCancelable = value;
                RaisePropertyChanged("IsCancelable");
            }
        }

        public bool ShowCount
        {
            get { return _showCount; }
            set
            {
                _showCount = value;
                RaisePropertyChanged("ShowCount");
            }
        }

        public bool ShowRemaining
        {
            get { return _showRemaining; }
            set
            {
                _showRemaining = value;
                RaisePropertyChanged("ShowRemaining");
            }
        }

        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            set
            {
                _isIndeterminate = value;
                RaisePropertyChanged("IsIndeterminate");
            }
        }
    }
}
