/*
 * Asset version of SelectedDataFrameworkModel: the base class cuts the selected id list into
 * pages, and this override hands each slice of ids to the asset data access layer.
 */
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using System.Collections.Generic;
using VirtualizationFramework.Interface;

namespace VirtualizationFramework.Default
{
    public class SelectedAssetDataFrameworkModel : SelectedDataFrameworkModel, ISelectedAssetDataFrameworkModel
    {
        private readonly IAssetDataAccessLayer _assetDataAccessLayer;

        protected override IList<ISelectedDataFrameworkBaseModel> RetrieveData(List<string> assets)
        {
            return _assetDataAccessLayer.RetriveSelectedAssetData(assets);
        }

        /// <summary>
        /// The base constructor runs first, so _databaseAccessFactory is already resolved here. The
        /// base constructor performs no retrieval, so the layer is set before RetrieveData can use
        /// it.
        /// </summary>
        public SelectedAssetDataFrameworkModel(int pageSize, int maxPagesToMaintainInMemory, List<string> selectedDataIds) : base(pageSize, maxPagesToMaintainInMemory, selectedDataIds)
        {
            _assetDataAccessLayer = _databaseAccessFactory.GetDataAccessLayer<IAssetDataAccessLayer>();
        }
    }
}
