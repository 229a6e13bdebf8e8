/*
 * Holds the state shown by a firmware download progress dialog: a current index and a total count,
 * a message looked up from the language table, and a close-button flag that starts as true. Each
 * setter raises a change notification so bound views refresh. The cancel command signals one
 * cancellation token source, and code running the download can watch for that through Token.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using System.Threading;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Firmware download progress view model.
    /// </summary>
    public class FirmwareDownloadProgressViewModel : ZenmeRexCatelViewModelBase
    {
        public FirmwareDownloadProgressViewModel(IZenmeRexModel model) : base(model)
        {
            DownloadMessage = LanguageLookup.GetString("DOWNLOAD_PROGRESS");
        }

        /// <summary>
        /// Passes a null model to the base constructor; the download message is still set by the
        /// other constructor.
        /// </summary>
        public FirmwareDownloadProgressViewModel() : this(null)
        {
        }

        private int _currentDownloadIndex;
        private bool _showCloseButton = true;

        /// <summary>
        /// One source lasts for the view model's lifetime, and it cannot be reset, so once
        /// cancelled every later token read reports cancellation.
        /// </summary>
        private readonly CancellationTokenSource _tokneSource = new CancellationTokenSource();

        private int _totalDownloadCount;
        private string _downloadMessage;
        private ICommand _cancelDownload;

        public ICommand CancelDownload
        {
            get
            {
                // Built on first read and then reused, so bindings always get the same command
                // instance.
                if (_cancelDownload == null)
                {
                    _cancelDownload = new RelayCommand(param =>OnCancelDownloadProgressExecute());
                }
                return _cancelDownload;
            }
        }
        private void OnCancelDownloadProgressExecute()
        {
            _tokneSource.Cancel();
        }

        /// <summary>
        /// Every read returns a token from the same source, so one cancel reaches all tokens handed
        /// out.
        /// </summary>
        public CancellationToken Token => _tokneSource.Token;

        public int CurrentDownloadIndex
        {
            get { return _currentDownloadIndex; }
            set
            {
                _currentDownloadIndex = value;
                RaisePropertyChanged("CurrentDownloadIndex");
            }
        }

        public int TotalDownloadCount
        {
            get { return _totalDownloadCount; }
            set
            {
                _totalDownloadCount = value;
                RaisePropertyChanged("TotalDownloadCount");
            }
        }

        public string DownloadMessage
        {
            get { return _downloadMessage; }
            set
            {
                _downloadMessage = value;
                RaisePropertyChanged("DownloadMessage");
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
    }
}
