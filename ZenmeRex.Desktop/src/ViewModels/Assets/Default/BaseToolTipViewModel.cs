/*
 * Holds the X-axis date of a hovered chart point as a bindable property that raises change
 * notification on each set, for tooltip view models to extend.
 */
using ZenmeRex.Base.Default;
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class BaseToolTipViewModel : ZenmeRexViewModelBase
    {
        #region Public Properties
        private DateTime _xValue { get; set; }
        public DateTime XValue
        {
            get => _xValue;
            set
            {
                _xValue = value;
                RaisePropertyChanged(nameof(XValue));
            }
        }
        #endregion
    }
}
