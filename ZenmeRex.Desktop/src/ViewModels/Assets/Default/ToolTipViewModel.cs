/*
 * A tooltip view model that adds a Y value and raises a change notification on every set,
 * including when the value is unchanged.
 */
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class ToolTipViewModel : BaseToolTipViewModel
    {
        private double _yValue;

        public ToolTipViewModel()
        {

		}

        public double YValue
        {
            get { return _yValue; }
            set
            {
                _yValue = value;
                RaisePropertyChanged("YValue");
            }
        }
    }
}
