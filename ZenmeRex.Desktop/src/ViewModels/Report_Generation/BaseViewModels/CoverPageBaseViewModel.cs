/*
 * A right-pane view model for a report cover page that adds one settable flag,
 * CompanyLogoAddButtonVisibility, to RightPaneViewModel and ICoverPageBaseViewModel.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels
{
    public class CoverPageBaseViewModel : RightPaneViewModel, ICoverPageBaseViewModel
    {
        #region Constructor
        public CoverPageBaseViewModel() : base()
        {

        }
        #endregion

        #region Fields
        public bool CompanyLogoAddButtonVisibility { get; set; }
        #endregion
    }
}
