/*
 * Contract for asset-tag database work: processing an image's tag, assigning an asset to a
 * measurement with an optional name, type and category, and creating tag entries in bulk.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace AssetWcfService
{
	public interface IAssetDbService
	{
		bool AssetTagProcess(IImageAssetInfo imageAssetInfo);

		bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetName = "", string assetType = "", MeasurementCategory measurementCategory = MeasurementCategory.All);

		void CreateAssetTagEntries(List<IAssetTagDetail> imageAssetInfoList);
	}
}
