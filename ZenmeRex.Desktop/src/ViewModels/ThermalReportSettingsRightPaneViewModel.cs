/*
 * Right settings pane that only holds one optional child view model and notifies bindings when it
 * changes; no code in this file sets the child, and the constructor ignores its id.
 */
using ZenmeRex.Base.Default;
namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportSettingsRightPaneViewModel : ZenmeRexViewModelBase
    {
        
        #region InitializationMethods
        /// <summary>
        /// Only base cleanup runs here; the held child view model is not disposed by this pane.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
        #region Constructor

        /// <summary>
        /// The id argument is accepted but never stored or used.
        /// </summary>
        public ThermalReportSettingsRightPaneViewModel(string id)
        {           
        }
        #endregion
        #endregion
        #region PorpertyChangeHandlers
        #endregion
        #region PrivateData
       
        private ZenmeRexViewModelBase _viewModel;
        #endregion

        
        #region PublicData
       
        public ZenmeRexViewModelBase ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                RaisePropertyChanged("ViewModel");
            }
        }
        #endregion

    }
}
