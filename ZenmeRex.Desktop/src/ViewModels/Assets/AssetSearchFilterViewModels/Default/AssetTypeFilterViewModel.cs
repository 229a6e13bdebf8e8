using System;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default
{
    /// <summary>
    /// View model for Asset Type filter
    /// It inherits AssetFilterViewModel and adds Asset Type in it
    /// </summary>
    public class AssetTypeFilterViewModel : AssetFilterViewModel
    {
        #region Constructor
        public AssetTypeFilterViewModel()
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// Asset type for selected asset type filter
        /// </summary>
        public AssetType AssetTypes { get; set; }
        #endregion
    }
}
