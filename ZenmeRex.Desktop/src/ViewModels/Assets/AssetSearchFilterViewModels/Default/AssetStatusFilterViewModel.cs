using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default
{
    /// <summary>
    /// View model for Status filter
    /// It inherits AssetFilterViewModel and adds Asset Status in it
    /// </summary>
    public class AssetStatusFilterViewModel : AssetFilterViewModel
    {
        #region Constructor
        public AssetStatusFilterViewModel()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Asset status e.g Normal, Caution, Alert
        /// </summary>
        public AssetSeverityStatus AssetStatus { get; set; }
        #endregion
    }
}
