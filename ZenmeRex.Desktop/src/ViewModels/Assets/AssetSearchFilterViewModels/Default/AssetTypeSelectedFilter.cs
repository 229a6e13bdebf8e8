/*
 * Selected-filter entry for an asset type; it keeps the enum value next to the base class's
 * display name and category.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default
{
    public class AssetTypeSelectedFilter : AssetSelectedFilterViewModel
    {
        #region Constructor
        public AssetTypeSelectedFilter(string selectedFilterName, AssetFilterTypes selectedFilterType, AssetType type) : base(selectedFilterName,selectedFilterType)
        {
            // Stored as given, separately from the name and category passed to the base.
            AssetTypes = type;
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
