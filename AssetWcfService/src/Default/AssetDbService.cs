/*
 * Links an image's asset tag to a measurement through the data access layers. AssetTagProcess
 * looks up the asset by organization and serial number, then picks a path by model name: the
 * listed models update the asset's name and type and are assigned as Thermometer, and all others
 * are assigned with the All category. The boolean it returns means a retry is needed, not success.
 * Dependencies come from Catel's service locator or from the test constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace AssetWcfService.Default
{
	public class AssetDbService : IAssetDbService
	{
		#region Private Fields

		private readonly IApplicationAuthenticationProvider _authenticationProvider;
		private readonly IAssetDataAccessLayer _assetDataAccessLayer;
		private readonly IDataAccessLayer _dataAccessLayer;

		#endregion

		#region Private methods

		/// <summary>
		/// Assigns the asset to measurement based on model name
		/// </summary>
		/// <param name="imageAssetInfo"></param>
		/// <returns></returns>
		private bool AssignAssetToMeasurement(IImageAssetInfo imageAssetInfo)
		{
			// Starts as true, so a missing asset or a failed assignment both leave the result as
			// retry.
			bool retry = true;
			// Item1 of the result is used as the asset id below; a null result returns true
			// (retry) without assigning anything.
			var assets = _assetDataAccessLayer.GetAssetDetailsBasedOnSerialNumber(_authenticationProvider.CurrentUser.OrganizationId, imageAssetInfo.SerialNumber);
			if (assets != null)
			{
				string modelName = imageAssetInfo.ModelName;
				bool isSuccess = false;

				// The match ignores case, so "ii910" takes the Thermometer branch; a null
				// ModelName throws here.
				if (modelName.Equals("II900",
						StringComparison.InvariantCultureIgnoreCase)
				|| modelName.Equals("II910",
						StringComparison.InvariantCultureIgnoreCase)
				|| modelName.Equals("II905",
						StringComparison.InvariantCultureIgnoreCase)
				|| modelName.Equals("II915",
						StringComparison.InvariantCultureIgnoreCase)
				|| modelName.Equals("II500",
						StringComparison.InvariantCultureIgnoreCase)
				|| modelName.Equals("II1030",
						StringComparison.InvariantCultureIgnoreCase)
				|| modelName.Equals("II1050",
						StringComparison.InvariantCultureIgnoreCase))
				{
					isSuccess = AssignAssetToMeasurement(imageAssetInfo.MeasurementId, assets.Item1, imageAssetInfo.AssetName, imageAssetInfo.AssetType, MeasurementCategory.Thermometer);
				}
				else
				{
					// Other models build a one-item list that pairs the measurement id with
					// MeasurementCategory.All.
					var measurementAssetDetails = new List<KeyValuePair<string, MeasurementCategory>>
					{
						new KeyValuePair<string, MeasurementCategory> (imageAssetInfo.MeasurementId, MeasurementCategory.All)
					};

					isSuccess = _dataAccessLayer.AssignAssetToMeasurementList(measurementAssetDetails, assets.Item1, string.Empty, string.Empty, DateTime.UtcNow);
				}

				if (isSuccess)
				{
					retry = false;
				}

			}

			return retry;
		}
		#endregion

		#region Constructor

		public AssetDbService()
		{
			// Resolves its dependencies from the Catel default service locator at construction, so
			// they must be registered before the service is created.
			_authenticationProvider = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>();
			_assetDataAccessLayer = ServiceLocator.Default.ResolveType<IAssetDataAccessLayer>();
			_dataAccessLayer = ServiceLocator.Default.ResolveType<IDataAccessLayer>();
		}

		//Constructor for unit test cases
		public AssetDbService(IApplicationAuthenticationProvider authProvider, IAssetDataAccessLayer assetDataAccessLayer,
			IDataAccessLayer dataAccessLayer)
		{
			_authenticationProvider = authProvider;
			_assetDataAccessLayer = assetDataAccessLayer;
			_dataAccessLayer = dataAccessLayer;
		}

		#endregion

		#region Public methods

		public bool AssetTagProcess(IImageAssetInfo imageAssetInfo)
		{
			// Null input returns false, the same value that a successful assignment returns.
			if (imageAssetInfo == null)
			{
				return false;
			}

			return AssignAssetToMeasurement(imageAssetInfo);
		}

		/// <summary>
		/// Common method to assign an asset to a measurement
		/// </summary>
		/// <param name="measurementDetailId"></param>
		/// <param name="assetId"></param>
		/// <param name="measurementCategory"></param>
		public bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetName = "", string assetType = "", MeasurementCategory measurementCategory = MeasurementCategory.All)
		{
			// Thermometer: the asset type name is mapped to an id, the asset's name and type are
			// updated, and then the overload without a category assigns it. The result of the
			// update is ignored.
			if (measurementCategory == MeasurementCategory.Thermometer)
			{
				var enumMappingService = ServiceLocator.Default.ResolveType<IEnumMappingService>();
				var assetTypeId = enumMappingService.RetrieveAssetTypeId(assetType);
				_assetDataAccessLayer.UpdateAssetNameAndType(assetName, assetTypeId, assetId);
				return _dataAccessLayer.AssignAssetToMeasurement(measurementDetailId, assetId, string.Empty, DateTime.UtcNow);
			}

			// Any other category is passed as MeasurementCategory.All, whatever value was given.
			return _dataAccessLayer.AssignAssetToMeasurement(measurementDetailId, assetId, string.Empty, string.Empty, DateTime.UtcNow, MeasurementCategory.All);
		}

		public void CreateAssetTagEntries(List<IAssetTagDetail> imageAssetInfoList)
		{
			// An empty list skips the call; a null list throws.
			if (imageAssetInfoList.Any())
			{
				_assetDataAccessLayer.CreateAssetTag(imageAssetInfoList, _authenticationProvider.CurrentUser.OrganizationId, false);
			}
		}

		#endregion
	}
}
