/*
 * Cover-page right-pane view model adding nothing to RightPaneViewModel.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels
{
    public class CoverPageViewModel : RightPaneViewModel
    {
        public CoverPageViewModel()
        {
        }
    }
}
