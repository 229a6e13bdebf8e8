/*
 * Internal table-of-contents view model that holds one ExcludeFooter flag and raises a change
 * notification on every set, even when the value is unchanged.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels
{
    internal class ThermalReportTableOfContentsViewModel : ZenmeRexViewModelBase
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
