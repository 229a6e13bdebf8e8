/*
 * Right-pane summary view model that holds one ExcludeFooter flag and raises a change notification
 * on every set, even when the value is unchanged.
 */
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportSummaryDetailsViewModel : RightPaneViewModel
    {
        #region PrivateData
        private bool _excludeFooter;
        #endregion
        #region PublicData
        /// <summary>
        /// The ExcludeFooter
        /// </summary>
        public bool ExcludeFooter
        {
            get
            {
                return _excludeFooter;
            }
            set
            {
                _excludeFooter = value;
                RaisePropertyChanged("ExcludeFooter");
            }
        }
        #endregion
    }
}
