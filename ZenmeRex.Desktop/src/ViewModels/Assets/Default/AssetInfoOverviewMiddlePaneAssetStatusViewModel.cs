/*
 * Holds one asset status option: the display text is resolved once from the helper at construction
 * and kept together with the colour and status.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
  public class AssetInfoOverviewMiddlePaneAssetStatusViewModel : ZenmeRexViewModelBase
  {
    #region CLASS LEVEL VARIABLES

    private string _assetStatus;
    private AssetSeverityColor _severityColor;

    #endregion CLASS LEVEL VARIABLES

    #region CONSTRUCTOR

    public AssetInfoOverviewMiddlePaneAssetStatusViewModel(AssetSeverityStatus assetStatus, AssetSeverityColor severityColor, IAssetHelper assetHelper)
    {
      _assetStatus = assetHelper.GetResourceStringForAssetStatus(assetStatus);
      _severityColor = severityColor;
      // SeverityStatus can be set later, but AssetStatus keeps the text resolved here.
      SeverityStatus = assetStatus;
    }

    #endregion CONSTRUCTOR

    #region PUBLIC PROPERTIES

    public string AssetStatus
    {
      get { return _assetStatus; }
    }

    public AssetSeverityColor SeverityColor
    {
      get { return _severityColor; }
    }

    public AssetSeverityStatus SeverityStatus { get; set; }

    #endregion PUBLIC PROPERTIES
  }
}
