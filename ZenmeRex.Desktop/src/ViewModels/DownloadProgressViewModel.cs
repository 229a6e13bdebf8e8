/*
 * Holds the bindable state of a progress dialog: current and total counts, a status message, and
 * the visibility of the cancel and close buttons. The caller passes in a CancellationTokenSource.
 * The CancelDownload command cancels it once, and the code holding its token decides how to stop.
 * Assigning CancelVisibility also decides ShowCloseButton.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class DownloadProgressViewModel : ZenmeRexCatelViewModelBase
    {
        private int _currentDownloadIndex;
        private int _totalDownloadCount;
        private string _downloadMessage;
        private ICommand _cancelDownload;

        private bool _showDownloadCount;
        /// <summary>
        /// _isCancelled is never reset after it is set, so later presses of the cancel command
        /// return without calling Cancel again.
        /// </summary>
        private bool _isCancelled;

        /// <summary>
        /// Field initializers bypass the CancelVisibility setter, so the view model starts with
        /// cancel collapsed yet ShowCloseButton true until CancelVisibility is first assigned.
        /// </summary>
        private Visibility _cancelVisibility = Visibility.Collapsed;

        private bool _showCloseButton = true;

        /// <summary>
        /// Download Progress ViewModel
        /// </summary>
        public DownloadProgressViewModel(CancellationTokenSource cancellationTokenSource)
            : base(null)
        {
            // The initial status text is looked up by key at construction; callers can replace it
            // through DownloadMessage.
            DownloadMessage = LanguageLookup.GetString("Analysing_Measurements");
            // The caller's own token source is kept here, so cancelling from the dialog reaches
            // whatever code holds its token.
            TokenSource = cancellationTokenSource;
        }

        /// <summary>
        /// Cancel Token Source
        /// </summary>
        public CancellationTokenSource TokenSource { get; set; }

        /// <summary>
        /// Cancel Download
        /// </summary>
        public ICommand CancelDownload
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards, so bindings always see one command object.
                if (_cancelDownload == null)
                {
                    _cancelDownload = new ModelEntities.RelayCommand(param => OnCancelDownloadProgressExecute());
                }

                return _cancelDownload;
            }
        }

        /// <summary>
        /// Current Download Index
        /// </summary>
        public int CurrentDownloadIndex
        {
            get
            {
                return _currentDownloadIndex;
            }
            set
            {
                _currentDownloadIndex = value;
                RaisePropertyChanged(nameof(CurrentDownloadIndex));
            }
        }

        /// <summary>
        /// Total Download Count
        /// </summary>
        public int TotalDownloadCount
        {
            get
            {
                return _totalDownloadCount;
            }

            set
            {
                _totalDownloadCount = value;
                RaisePropertyChanged(nameof(TotalDownloadCount));
            }
        }

        /// <summary>
        /// DownloadMessage
        /// </summary>
        public string DownloadMessage
        {
            get
            {
                return _downloadMessage;
            }

            set
            {
                _downloadMessage = value;
                RaisePropertyChanged(nameof(DownloadMessage));
            }
        }

        /// <summary>
        /// Cancel Button Visibility
        /// </summary>
        public Visibility CancelVisibility
        {
            get
            {
                return _cancelVisibility;
            }

            set
            {
                _cancelVisibility = value;
                RaisePropertyChanged(nameof(CancelVisibility));

                // The close button follows the cancel button: Collapsed hides it, while Visible
                // and Hidden both show it. Example: CancelVisibility = Visibility.Hidden sets
                // ShowCloseButton to true.
                if (CancelVisibility == Visibility.Collapsed)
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
        /// Is Close Button Visible.
        /// </summary>
        public bool ShowCloseButton
        {
            get
            {
                return _showCloseButton;
            }

            set
            {
                _showCloseButton = value;
                RaisePropertyChanged(nameof(ShowCloseButton));
            }
        }

        /// <summary>
        /// Check download count is visible or not
        /// </summary>
        public bool ShowDownloadCount
        {
            get
            {
                return _showDownloadCount;
            }

            set
            {
                _showDownloadCount = value;
                RaisePropertyChanged(nameof(ShowDownloadCount));
            }
        }

        private void OnCancelDownloadProgressExecute()
        {
            // _isCancelled is a check to prevent having to deal with locks around this synchronization area.
            //  It will end up possibly calling cancel multiple times but that's ok.
            if (!_isCancelled)
            {
                _isCancelled = true;
                // With no token source the flag is still set, so the command does nothing from
                // then on.
                TokenSource?.Cancel();
            }
        }
    }
}
