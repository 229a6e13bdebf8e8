/*
 * Holds the state of a download progress dialog. CurrentValue and Information each raise change
 * notification when set, and a cancel command closes the view model with a true result.
 */
using Catel;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.ProgressViewModels
{
    public class DownloadProgressViewModel : ZenmeRexCatelViewModelBase
    {
        public DownloadProgressViewModel()
        {
            // The cancel command ignores its parameter and closes at once.
            CancelDownload = new RelayCommand(o => { CancelCommandMethod(); });
        }

        public ICommand CancelDownload { get; }
        private int _currentValue;

        public int CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = value;
                RaisePropertyChanged(nameof(CurrentValue));
            }
        }

        private string _information;

        public string Information
        {
            get { return _information; }
            set
            {
                _information = value;
                RaisePropertyChanged(nameof(Information));
            }
        }
        private void CancelCommandMethod()
        {
            CloseViewModel(true);
        }
    }
}
