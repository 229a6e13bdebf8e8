/*
 * Base class for asset-tag processing. It deduplicates tag details into serial/model DTOs, checks
 * that the stored user is logged in with a current token, queries the cloud for matching assets
 * and passes them to an overridable hook. The base hook does nothing; derived classes can call
 * DownloadAssetAndContainerHeirarchy for each asset, which pulls the containers and then the asset
 * itself. Credentials come from the sync database, matched by the _currentUser id, and refreshed
 * tokens are written back there. Download and token errors are logged and swallowed, not thrown.
 */
using AssetWcfService.Assets.Base.Interface;
using AssetWcfService.AssetTag.Interface;
using AssetWcfService.AssetContainer.Base.Interface;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;

namespace AssetWcfService.AssetTag.Default
{
	public class AssetTagBase : IAssetTagBase
	{
		protected readonly IAssetSyncronizationHandlerFactory _syncronizationHandlerFactory;
		private IAssetContainerDownload _assetContainerDownload;
		private IAssetDownload _assetDownload;

		protected readonly IAssetZenmeRexServiceClient _zenmeRexClient;
		/// <summary>
		/// This field is never assigned in this class, so it stays default (never cancelled) unless
		/// a derived class sets it.
		/// </summary>
		protected CancellationToken _cancellationToken;
		protected ICloudSyncDatabaseControllor _cloudSyncDatabaseControllor;

		protected IUser _currentUser;

		protected List<AssetTagDto> GetAssetTagDtoDetails(List<IAssetTagDetail> assetTagDetails)
		{
			List<AssetTagDto> assetTagDtoList = new List<AssetTagDto>();

			// A null list throws here; an empty list returns an empty result.
			if (assetTagDetails.Any())
			{
				// Keeps the first detail for each serial number; details (S1, M1), (S1, M2) and
				// (S2, M3) give DTOs (M1, S1) and (M3, S2).
				var assetTagDistinctDetails = assetTagDetails.GroupBy(x => x.SerialNumber).Select(x => x.FirstOrDefault());
				foreach (var item in assetTagDistinctDetails)
				{
					assetTagDtoList.Add(new AssetTagDto
					{
						modelName = item.ModelName,
						serialNum = item.SerialNumber
					});
				}
			}
			return assetTagDtoList;
		}

		protected void DownloadAssetTagDetails(List<IAssetTagDetail> assetTagDetails, List<AssetTagDto> assetTagDtoList)
		{
			try
			{
				// Without a deployment match and a stored user record, nothing is queried.
				if (!EnsureValidToken())
				{
					return;
				}

				AssetListAPIResponse assetListResponseDto = _zenmeRexClient.GetAssetDetailsBasedonSerialNumberAndModelName(assetTagDtoList);

				// Assets that are found go to the hook. Otherwise, when the client is not logged
				// in, the login is tried again, but the query is not repeated.
				if (assetListResponseDto != null && assetListResponseDto.Asset.Any())
				{
					ProcessDownloadAssetAndContainerHeirarchy(assetListResponseDto.Asset, assetTagDetails);
				}
				else if (!_zenmeRexClient.IsLoggedIn)
				{
					if (!_zenmeRexClient.IsUserBelongsToHostDeployment(_currentUser.Deployment))
					{
						return;
					}

					var currentUserDetails = GetCurrentUserDetails(_currentUser.UserId);

					// Unlike EnsureValidToken, this compares against _currentUser and saves
					// _currentUser's token, not the stored record's token.
					if (_zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(currentUserDetails), _currentUser))
					{
						_zenmeRexClient.Login_SC(currentUserDetails.Item1);
						_cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_currentUser.UserId, _currentUser.Token, _currentUser.TokenTime);
					}
				}
			}
			catch (Exception ex)
			{
				ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException($"Exception in DownloadAssetTagDetails", ex);
			}
		}

		protected bool EnsureValidToken()
		{
			try
			{
				if (!_zenmeRexClient.IsUserBelongsToHostDeployment(_currentUser.Deployment))
				{
					return false;
				}

				// A missing record returns false before any login attempt.
				var currentUserDetails = GetCurrentUserDetails(_currentUser.UserId);
				if (currentUserDetails == null)
				{
					return false;
				}

				// The check runs before the login, so it compares against the stored token, and
				// the stored one is updated after the login when it was out of date.
				bool tokenUpdateRequired = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(currentUserDetails), currentUserDetails.Item1);
				_zenmeRexClient.Login_SC(currentUserDetails.Item1);

				if (tokenUpdateRequired)
				{
					_cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_currentUser.UserId, currentUserDetails.Item1.Token,
						currentUserDetails.Item1.TokenTime);
				}

				return true;
			}
			catch(Exception ex)
			{
				ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException($"EnsureValidToken Failed : ", ex);
				return false;
			}
		}

		protected virtual void ProcessDownloadAssetAndContainerHeirarchy(List<AssetDto> assetDto, List<IAssetTagDetail> assetTagDetails)
		{
		}

		protected void DownloadAssetAndContainerHeirarchy(AssetDto assetDto)
		{
			// The container downloader gets this instance's client before each call, so it queries
			// with the same organization and user ids.
			_assetContainerDownload.ZenmeRexClient = this._zenmeRexClient;
			// Containers are fetched before the asset. Both results are ignored, so a failed
			// container download does not stop the asset download.
			_assetContainerDownload.ProcessAssetContainerDownload(assetDto.assetId, _cancellationToken);
			_assetDownload.ProcessAssetDownload(assetDto, _cancellationToken);
		}

		private Tuple<IUser, string> GetCurrentUserDetails(string userId)
		{
			var currentUsers = _cloudSyncDatabaseControllor.GetAllUserDetails();
			// The list copy provides FindIndex. Null entries and null users never match a real id,
			// but a null userId matches the first such entry.
			int userIndex = currentUsers.ToList().FindIndex(x => x?.Item1?.UserId == userId);
			// Returns the stored user with its password in Item2 (which feeds LoginDto.password),
			// or null when no entry is found.
			return userIndex >= 0 ? currentUsers[userIndex] : null;
		}

		private LoginDto GetLoginDto(Tuple<IUser, string> user)
		{
			LoginDto loginDto = new LoginDto();
			// A null tuple or user gives a DTO with a null email and password instead of an
			// exception.
			loginDto.email = user?.Item1?.Email;
			loginDto.password = user?.Item2;
			return loginDto;

		}

		/// <summary>
		/// Only stores the dependencies; it makes no calls and leaves _cancellationToken unset.
		/// </summary>
		public AssetTagBase(IAssetSyncronizationHandlerFactory syncronizationHandlerFactory,
			IAssetContainerDownload assetContainerDownload,
		   IAssetDownload assetDownload,
			IAssetZenmeRexServiceClient zenmeRexClient,
			ICloudSyncDatabaseControllor cloudSyncDatabaseControllor,
			IUser currentUser)
		{
			_syncronizationHandlerFactory = syncronizationHandlerFactory;
			_assetContainerDownload = assetContainerDownload;
			_assetDownload = assetDownload;
			_zenmeRexClient = zenmeRexClient;
			_cloudSyncDatabaseControllor = cloudSyncDatabaseControllor;
			_currentUser = currentUser;
		}

		public void Dispose()
		{
			//NO resource cleanup required
		}
	}
}
