/*
 * Holds an info widget's InfoType label and its list of key/value rows, and raises change
 * notification when the whole list is replaced.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    class ReportInfoAdditionalViewModel : ReportTemplateUtilizationViewModelBase
    {
      
        private ObservableCollection<KeyValueViewModel> _imageInfoViewModels;

        protected override void OnDispose(bool disposing)
        {
            // Clear only empties the list; the KeyValueViewModel entries themselves are not
            // disposed here.
            _imageInfoViewModels.Clear();
            base.OnDispose(disposing);
        }

        public ReportInfoAdditionalViewModel()
        {
            _imageInfoViewModels = new ObservableCollection<KeyValueViewModel>();
        }

        /// <summary>
        /// InfoType is a plain auto-property, so bindings are not told when it changes.
        /// </summary>
        public string InfoType { get; set; }

        public ObservableCollection<KeyValueViewModel> ImageInfoViewModels
        {
            get
            {
                return _imageInfoViewModels;
            }
            set
            {
                _imageInfoViewModels = value;
                RaisePropertyChanged();
            }
        }

    }

}
