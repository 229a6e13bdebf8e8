/*
 * Sets the add-mode defaults for the asset status control: an empty status description, an empty
 * modified-by value, the colour for Good severity, and the Good status item as the selection.
 */
using Catel.Data;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System.Linq;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddAssetInfoOverviewAssetStatusControlViewModel : AssetInfoOverviewAssetStatusControlBaseViewModel
    {
        #region Private Methods

        /// <summary>
        /// Runs before the severity defaults are applied, so a new asset starts with blank text
        /// fields.
        /// </summary>
        private void InitialiseVariables()
        {
            _assetStatusDescription = string.Empty;
            _modifedBy = string.Empty;
        }

        #endregion

        #region Constructor

        public AddAssetInfoOverviewAssetStatusControlViewModel(IAsyncUtilsSingleton asyncUtilsSingleton, IAssetsViewModelCreator assetsViewModelCreator)
            : base(asyncUtilsSingleton, assetsViewModelCreator)
        {
            InitialiseVariables();
            // The colour takes two lookups: Good is mapped to its severity id, and that id is then
            // mapped to a colour.
            _severityColor = _enumMappingService.GetAssetSeverityColorFromId(_enumMappingService.GetAssetSeverityIdFromAssetSeverityStatus(AssetSeverityStatus.Good));
            // FirstOrDefault leaves the selection null if the base list has no Good item.
            // AssetAddControlViewModel reads SeverityStatus from this selection when it builds the
            // severity record.
            AssetStatusSelectedItem = _assetStatusItems.FirstOrDefault(x => x.SeverityStatus == AssetSeverityStatus.Good);

        }

        #endregion
    }
}
