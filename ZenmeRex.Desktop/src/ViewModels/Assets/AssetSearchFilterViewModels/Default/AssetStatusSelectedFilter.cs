/*
 * Selected-filter entry for a severity status; it adds the enum value to the name and category
 * kept by the base class.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default
{
    public class AssetStatusSelectedFilter : AssetSelectedFilterViewModel
    {
        #region Constructor
        public AssetStatusSelectedFilter(string selectedFilterName, AssetFilterTypes selectedFilterType, AssetSeverityStatus status) : base(selectedFilterName,selectedFilterType)
        {
            // Stored next to the display name given to the base, not derived from it.
            AssetStatus = status;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Asset status for selected asset status filter
        /// </summary>
        public AssetSeverityStatus AssetStatus { get; set; }
        #endregion
    }
}
