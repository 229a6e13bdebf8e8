/*
 * Base for the right pane of the asset overview; disposal passes through to the base class.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels
{
    public class AssetInfoOverviewRightPaneControlBaseViewModel : ZenmeRexViewModelBase
    {
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
    }
}
