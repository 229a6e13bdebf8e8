/*
 * Extends the date tooltip with a Y value and a compensated Y value, both held as preformatted
 * text, each raising change notification on every set.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class CnxAssetAnalysisGraphToolTipViewModel : BaseToolTipViewModel
    {
        private string _yValue { get; set; }
        public string YValue
        {
            get => _yValue;
            set
            {
                _yValue = value;
                RaisePropertyChanged(nameof(YValue));
            }
        }

        private string _yCompensatedValue { get; set; }
        public string YCompensatedValue
        {
            get => _yCompensatedValue;
            set
            {
                _yCompensatedValue = value;
                RaisePropertyChanged(nameof(YCompensatedValue));
            }
        }
    }
}
