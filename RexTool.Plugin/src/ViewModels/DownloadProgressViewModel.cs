/*
 * View model for a download progress dialog: CurrentValue is set by the caller and raises change
 * notification, and the CancelDownload command closes the view model.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using System.Windows.Input;

namespace RexTool.Plugin.ViewModels
{
    public class DownloadProgressViewModel : ZenmeRexCatelViewModelBase
    {
        public ICommand CancelDownload { get; }

        private int _currentValue;

        public int CurrentValue
        {
            get
            {
                return _currentValue;
            }

            set
            {
                _currentValue = value;
                RaisePropertyChanged(nameof(CurrentValue));
            }
        }

        /// <summary>
        /// Passes true to CloseViewModel, the same flag used for a confirmed close.
        /// </summary>
        void CancelCommandMethod()
        {
            CloseViewModel(true);
        }

        /// <summary>
        /// The base constructor receives null, so no model is supplied to it.
        /// </summary>
        public DownloadProgressViewModel() : base(null)
        {
            CancelDownload = new RelayCommand((param) => CancelCommandMethod());
        }
    }
}
