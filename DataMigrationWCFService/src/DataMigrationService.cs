/*
 * Runs one-time file migrations over the user folders under the directory from
 * GetSelmetraDirectoryPath and pushes progress to WCF clients. The constructor starts
 * PerformDataMigration on a background task. Clients register a callback by guid and receive one
 * shared DataMigrationCallBackEntity, which is updated in place after each step. DMv1 moves assets
 * out and measurements into each user's FC Cloud folder. DMv3 builds measurement details for each
 * file and, on a later run, retries only the files that failed before.
 */
using Catel.Collections;
using Catel.IoC;
using DataMigrationWCFService.CallBack;
using DataMigrationWCFService.CallBack.Interface;
using DataMigrationWCFService.ErrorHandler;
using ZenmeRex.Logger;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace DataMigrationWCFService
{
	/// <summary>
	/// Single instance mode gives every client the same callback dictionary, and it runs the
	/// constructor, and so the migration, once per host.
	/// </summary>
	[ErrorHandler(typeof(DataMigrationServiceErrorHandler))]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class DataMigrationService : IDataMigrationService
	{
		readonly IMeasurementService _measurementService;
		/// <summary>
		/// Client callback channels keyed by the guid the client sends; every access locks the
		/// dictionary itself.
		/// </summary>
		readonly Dictionary<string, IDataMigrationServiceCallBack> _clientCallbackList;
		readonly IFileUtilInstance _fileUtilInstance;
		/// <summary>
		/// Serializes PerformDataMigration, so the run started by the constructor and a run invoked
		/// by a client never overlap.
		/// </summary>
		readonly object lockObj = new object();

		const int MIN_DB_VERSION_FOR_DMV3 = 110;
		/// <summary>
		/// Once the stored RetryCount reaches this value, files that still fail DMv3 are moved
		/// aside instead of being retried.
		/// </summary>
		const int MAX_RETRIEVAL = 3;
		const string UNMIGRATED_FILES = "Unmigrated Files";
		/// <summary>
		/// Marks DMv1 as not finished before any work, then marks it finished even after partial
		/// failure; the third argument is true only if some step set Failed. Step methods catch
		/// their own exceptions and only set Failed, so the outer catch covers errors outside them,
		/// such as listing folders.
		/// </summary>
		void PerformDMVersion1()
		{
			try
			{
				FileUtils.RemoveDMDatFile();
				_fileUtilInstance.SetDMConfig(false, 1, false);

				var userFolders = _fileUtilInstance.GetDirectories(_fileUtilInstance.GetSelmetraDirectoryPath());
				// This total also counts files inside FC Cloud, which MigrateUserFolder never
				// counts, so the final step forces CurrentCount up to TotalCount.
				var allFiles = userFolders.SelectMany(userFolder => _fileUtilInstance.GetFiles(userFolder, "*.*", SearchOption.AllDirectories));
				var entity = new DataMigrationCallBackEntity { TotalCount = allFiles.Count(), OperationStatus = OperationStatus.InProgress };
				ZenmeRexLogger.Logger.LogDebug($"DMv1 started - {entity.TotalCount} files");

				BroadCastCallBack(entity);

				string assetLocationBasePath = FileUtils.GetAssetLocation("");
				if (!_fileUtilInstance.DirectoryExists(assetLocationBasePath))
				{
					_fileUtilInstance.CreateDirectory(assetLocationBasePath);
				}

				userFolders.ForEach(userFolder => MigrateUserFolder(userFolder, entity));

				if (entity.OperationStatus == OperationStatus.Failed)
				{
					_fileUtilInstance.SetDMConfig(true, 1, true);
					ZenmeRexLogger.Logger.LogDebug("DMv1 Failed.");
				}
				else
				{
					_fileUtilInstance.SetDMConfig(true, 1, false);
					ZenmeRexLogger.Logger.LogDebug("DMv1 Completed.");
				}

				entity.CurrentCount = entity.TotalCount;
				entity.OperationStatus = OperationStatus.Idle;
				BroadCastCallBack(entity);
			}
			catch (Exception e)
			{
				ZenmeRexLogger.Logger.LogException("Exception in PerformDMVersion1 ", e);
				_fileUtilInstance.SetDMConfig(true, 1, true);
				// A fresh entity reads Idle with zero counts, so clients stop showing progress.
				BroadCastCallBack(new DataMigrationCallBackEntity());
			}
		}

		/// <summary>
		/// Get all subfolders of a user folder.
		/// Create "FC Cloud" folder
		/// </summary>
		void MigrateUserFolder(string userFolderPath, DataMigrationCallBackEntity entity)
		{
			// Routes each direct subfolder by name: Assets goes to MigrateAssets, sampleData or
			// any name that parses as a Guid goes to MigrateMeasurements, FC Cloud is skipped, and
			// anything else is only counted. Example: Assets with 5 files, a Guid folder with 3
			// and a folder Notes with 2 add 5, then 3 (one per file), then 2.
			string cloudFolderPath = Path.Combine(userFolderPath, "FC Cloud");
			if (!_fileUtilInstance.DirectoryExists(cloudFolderPath))
			{
				_fileUtilInstance.CreateDirectory(cloudFolderPath);
			}

			string userFolderName = Path.GetFileName(userFolderPath);
			var subFolders = _fileUtilInstance.GetDirectories(userFolderPath);
			foreach (var folder in subFolders)
			{
				string subFolderName = Path.GetFileName(folder);
				bool condition = Guid.TryParse(subFolderName, out _);
				if (subFolderName == "Assets")
				{
					MigrateAssets(entity, folder, userFolderName);
				}
				else if (subFolderName == "sampleData" || condition)
				{
					MigrateMeasurements(entity, folder, cloudFolderPath);
				}
				else if (subFolderName != "FC Cloud")
				{
					entity.CurrentCount += _fileUtilInstance.GetFiles(folder, "*.*", SearchOption.AllDirectories).Count();
					BroadCastCallBack(entity);
				}
			}
		}

		void MigrateAssets(DataMigrationCallBackEntity entity, string sourceDirName, string userFolderName)
		{
			try
			{
				// Existing assets at the destination are replaced as a whole; files are counted
				// before the move because the source folder is gone after it.
				string destDirName = FileUtils.GetAssetLocation(userFolderName);
				if (_fileUtilInstance.DirectoryExists(destDirName))
				{
					// Delete existing assets
					_fileUtilInstance.DirectoryDelete(destDirName, true);
				}

				entity.CurrentCount += _fileUtilInstance.GetFiles(sourceDirName, "*.*", SearchOption.AllDirectories).Count();
				BroadCastCallBack(entity);

				_fileUtilInstance.DirectoryMove(sourceDirName, destDirName);
			}
			catch (Exception e)
			{
				ZenmeRexLogger.Logger.LogException("Ex in MigrateAssets", e);
				entity.OperationStatus = OperationStatus.Failed;
			}
		}

		void MigrateMeasurements(DataMigrationCallBackEntity entity, string subFolderPath, string cloudFolderPath)
		{
			try
			{
				var subFolderFiles = _fileUtilInstance.GetFiles(subFolderPath, "*.*", SearchOption.AllDirectories);
				foreach (var sourceFilePath in subFolderFiles)
				{
					MoveToFolder(entity, cloudFolderPath, sourceFilePath);
				}

				// Check if directory is empty; if yes, delete the directory
				if (!_fileUtilInstance.GetFiles(subFolderPath, "*.*", SearchOption.AllDirectories).Any())
				{
					_fileUtilInstance.DirectoryDelete(subFolderPath, true);
				}
			}
			catch (Exception e)
			{
				ZenmeRexLogger.Logger.LogException("Ex in MigrateMeasurements", e);
				entity.OperationStatus = OperationStatus.Failed;
			}
		}

		/// <summary>
		/// A file without measurement details is deleted. Otherwise it is moved, and its stored
		/// details are repointed to the new path. If the move fails, the details keep the old path
		/// and the run is marked Failed. CurrentCount rises by one on both branches, but not when
		/// an exception is thrown.
		/// </summary>
		void MoveToFolder(DataMigrationCallBackEntity entity, string folderPath, string sourceFilePath)
		{
			try
			{
				if (!_fileUtilInstance.DirectoryExists(folderPath))
				{
					_fileUtilInstance.CreateDirectory(folderPath);
				}

				if (!_measurementService.IsMeasurementDetailAvailable(sourceFilePath))
				{
					_fileUtilInstance.DeleteFile(sourceFilePath);
				}
				else
				{
					string fileName = Path.GetFileName(sourceFilePath);
					var destPath = Path.Combine(folderPath, fileName);
					if (_fileUtilInstance.FileExists(destPath))
					{
						destPath = FileUtils.ChangeNameForDuplicateFile(folderPath, fileName, 2);
					}

					if (_fileUtilInstance.Move(sourceFilePath, destPath))
					{
						_measurementService.UpdateMeasurementDetails(sourceFilePath, destPath);
					}
					else
					{
						_measurementService.UpdateMeasurementDetails(sourceFilePath, sourceFilePath);
						entity.OperationStatus = OperationStatus.Failed;
					}
				}

				entity.CurrentCount++;
				BroadCastCallBack(entity);
			}
			catch (Exception e)
			{
				ZenmeRexLogger.Logger.LogException("Ex in MoveToFCCloud, file path: " + sourceFilePath, e);
				entity.OperationStatus = OperationStatus.Failed;
			}
		}

		/// <summary>
		/// Copies the dictionary under the lock and calls clients outside it, so calls never hold
		/// up RegisterCallack or RemoveClientEntry. An exception from one client is logged and the
		/// rest are still called.
		/// </summary>
		void BroadCastCallBack(DataMigrationCallBackEntity entity)
		{
			List<KeyValuePair<string, IDataMigrationServiceCallBack>> callbacks;
			lock (_clientCallbackList)
			{
				callbacks = _clientCallbackList.ToList();
			}

			foreach (KeyValuePair<string, IDataMigrationServiceCallBack> pair in callbacks)
			{
				try
				{
					pair.Value.OnCallback(entity);
				}
				catch (Exception ex)
				{
					ZenmeRexLogger.Logger.LogException("Exception in sending callback", ex);
				}
			}
		}

		bool IsDataMigrationCompleted(int dmVersion)
		{
			if (_fileUtilInstance.IsDMCompleted(_fileUtilInstance.GetSelmetraDirectoryPath(), dmVersion))
			{
				ZenmeRexLogger.Logger.LogDebug($"DM version {dmVersion} already completed.");
				return true;
			}

			return false;
		}

#region DMv3

		/// <summary>
		/// Same start and finish pattern as DMv1, but a failed run also stores the failed paths,
		/// which the next run reads back through GetDMUserInfo.
		/// </summary>
		void PerformDMVersion3()
		{
			try
			{
				_fileUtilInstance.SetDMConfig(false, (int)DMVersion.DMv3, false);

				var userFolders = _fileUtilInstance.GetDirectories(_fileUtilInstance.GetSelmetraDirectoryPath());
				var userInfo = _fileUtilInstance.GetDMUserInfo();
				var entity = new DataMigrationCallBackEntity { TotalCount = GetRequiredFilesCount(userFolders, userInfo), OperationStatus = OperationStatus.InProgress };
				ZenmeRexLogger.Logger.LogDebug($"DMv3 started - {entity.TotalCount} files");

				BroadCastCallBack(entity);

				List<string> failedMeas = new List<string>();
				userFolders.ForEach(userFolder =>
				{
					IList<string> failedMeasDuringCurrentDM =  UpdateThermalImageDetails(userFolder, entity, userInfo);
					if (failedMeasDuringCurrentDM.Any())
					{
						failedMeas.AddRange(failedMeasDuringCurrentDM);
					}
				});

				if (entity.OperationStatus == OperationStatus.Failed)
				{
					_fileUtilInstance.SetDMConfig(true, (int)DMVersion.DMv3, true, failedMeas);
					ZenmeRexLogger.Logger.LogDebug("DMv3 Failed.");
				}
				else
				{
					_fileUtilInstance.SetDMConfig(true, (int)DMVersion.DMv3, false);
					ZenmeRexLogger.Logger.LogDebug("DMv3 Completed.");
				}

				// Have to do this after setting config
				CheckForMaxRetrieval(userFolders, entity, failedMeas);

				entity.CurrentCount = entity.TotalCount;
				entity.OperationStatus = OperationStatus.Idle;
				BroadCastCallBack(entity);
			}
			catch (Exception e)
			{
				ZenmeRexLogger.Logger.LogException("Exception in PerformDMVersion3 ", e);
				_fileUtilInstance.SetDMConfig(true, (int)DMVersion.NONE, true);
				BroadCastCallBack(new DataMigrationCallBackEntity());
			}
		}

		/// <summary>
		/// On a retry the total is the number of files that failed last time; otherwise it is every
		/// file in every user folder. Example: a stored list of 4 paths gives 4 even if the folders
		/// hold 200 files.
		/// </summary>
		int GetRequiredFilesCount(string[] userFolders, WindowsUserInfo dmUserInfo)
		{
			bool failedMeasListExists = dmUserInfo.FailedMeas?.Any() ?? false;
			if (!failedMeasListExists)
			{
				return userFolders.SelectMany(userFolder => _fileUtilInstance.GetFiles(userFolder, "*.*", SearchOption.AllDirectories)).Count();
			}
			else
			{
				return dmUserInfo.FailedMeas.Count;
			}
		}

		/// <summary>
		/// With no stored failure list every file is handled; otherwise only paths in that list,
		/// matched exactly. A file that gets details is either moved into FC Cloud, when it sits
		/// under LF (prefix match ignoring case), or only counted. A file that fails is returned
		/// and sets Failed without raising CurrentCount.
		/// </summary>
		IList<string> UpdateThermalImageDetails(string userFolderPath, DataMigrationCallBackEntity entity, WindowsUserInfo userInfo)
		{
			List<string> failedMeasDuringCurrentDM = new List<string>();
			IList<string> failedMeasDuringLastDM = userInfo.FailedMeas;
			string cloudFolderPath = Path.Combine(userFolderPath, "FC Cloud");
			if (!_fileUtilInstance.DirectoryExists(cloudFolderPath))
			{
				_fileUtilInstance.CreateDirectory(cloudFolderPath);
			}

			var userFolderFiles = _fileUtilInstance.GetFiles(userFolderPath, "*.*", SearchOption.AllDirectories);
			string lfFolderPath = Path.Combine(userFolderPath, "LF");
			foreach (var sourceFilePath in userFolderFiles)
			{
				try
				{
					if (failedMeasDuringLastDM == null || !failedMeasDuringLastDM.Any() || failedMeasDuringLastDM.Contains(sourceFilePath))
					{
						if (_measurementService.CreateMeasurementDetailsBasedOnPath(sourceFilePath))
						{
							if (sourceFilePath.StartsWith(lfFolderPath, true, CultureInfo.InvariantCulture))
							{
								MoveToFolder(entity, cloudFolderPath, sourceFilePath);
							}
							else
							{
								entity.CurrentCount++;
							}
						}
						else
						{
							// File is missing or image is corrupted, 
							// do not move
							// update files failed
							// Survive data migration and keep current status 
							failedMeasDuringCurrentDM.Add(sourceFilePath);
							entity.OperationStatus = OperationStatus.Failed;
						}

						BroadCastCallBack(entity);
					}
				}
				catch (Exception e)
				{
					ZenmeRexLogger.Logger.LogException("Ex in UpdateThermalImageDetails, file name: " + sourceFilePath, e);
					failedMeasDuringCurrentDM.Add(sourceFilePath);
					entity.OperationStatus = OperationStatus.Failed;
				}
			}

			// Delete LF folder only if empty
			var innerFolders = _fileUtilInstance.GetDirectories(userFolderPath);
			// Files that failed to get details stay in LF, so the folder survives for the next
			// retry.
			foreach (var subDirectory in innerFolders)
			{
				if (Path.GetFileName(subDirectory) == "LF" &&
					!_fileUtilInstance.GetFiles(subDirectory, "*.*", SearchOption.AllDirectories).Any())
				{
					_fileUtilInstance.DirectoryDelete(subDirectory, true);
				}
			}

			return failedMeasDuringCurrentDM;
		}

		/// <summary>
		/// Rereads the user info after PerformDMVersion3 has written its config. At RetryCount 3 of
		/// 3, failed files go into Unmigrated Files folders and DMv3 is marked finished with no
		/// failure flag. At 2, nothing happens here.
		/// </summary>
		void CheckForMaxRetrieval(string[] userFolders, DataMigrationCallBackEntity entity, List<string> failedMeas)
		{
			var userInfo = _fileUtilInstance.GetDMUserInfo();
			if (userInfo.RetryCount >= MAX_RETRIEVAL)
			{
				// Not perform DM again
				// Move these corrupted files to Unmigrated Files folder
				_fileUtilInstance.SetDMConfig(false, (int)DMVersion.DMv3, false);

				// CurrentCount is not reset and keeps rising as MoveToFolder handles each file.
				entity.TotalCount = GetRequiredFilesCount(userFolders, userInfo);
				entity.OperationStatus = OperationStatus.InProgress;

				userFolders.ForEach(userFolder => MoveToUnmigratedFiles(userFolder, entity, failedMeas));

				// Set DM complete
				_fileUtilInstance.SetDMConfig(true, (int)DMVersion.DMv3, false);
				ZenmeRexLogger.Logger.LogDebug("DMv3 Completed, after max retrieval.");
			}
		}

		/// <summary>
		/// Handles only failures whose path starts with this user folder, ignoring case. For
		/// example, u1\FC Cloud\a.jpg goes to u1\FC Cloud\Unmigrated Files, while any other failure
		/// goes to u1\Unmigrated Files.
		/// </summary>
		void MoveToUnmigratedFiles(string userFolder, DataMigrationCallBackEntity entity, List<string> failedMeas)
		{
			var cloudFolderPath = _fileUtilInstance.Combine(userFolder, "FC Cloud");
			foreach (var failedMeasPath in failedMeas)
			{
				if (failedMeasPath.StartsWith(userFolder, true, CultureInfo.InvariantCulture))
				{
					string destFolderPath = failedMeasPath.StartsWith(cloudFolderPath, true, CultureInfo.InvariantCulture) ?
						_fileUtilInstance.Combine(userFolder, "FC Cloud", UNMIGRATED_FILES) :
						_fileUtilInstance.Combine(userFolder, UNMIGRATED_FILES);
					MoveToFolder(entity, destFolderPath, failedMeasPath);
				}
			}
		}

#endregion

#region Interface methods

		public DataMigrationService() : this(FileUtilInstance.Instance)
		{
		}

		/// <summary>
		/// The dictionary must exist before ExecuteAsync, because the background run broadcasts to
		/// it at once.
		/// </summary>
		public DataMigrationService(IFileUtilInstance fileUtilInstance)
		{
			_fileUtilInstance = fileUtilInstance;
			_measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();
			_clientCallbackList = new Dictionary<string, IDataMigrationServiceCallBack>();
			AsyncUtilsSingleton.Instance.ExecuteAsync(PerformDataMigration);
		}

		public void RegisterCallack(string guid)
		{
			// Stores the channel of the calling client, or null outside a WCF call; a guid
			// registered twice makes Dictionary.Add throw.
			var callback = OperationContext.Current?.GetCallbackChannel<IDataMigrationServiceCallBack>();
			lock (_clientCallbackList)
			{
				_clientCallbackList.Add(guid, callback);
			}
		}

		public void RemoveClientEntry(string guid)
		{
			lock (_clientCallbackList)
			{
				if (_clientCallbackList.ContainsKey(guid))
				{
					_clientCallbackList.Remove(guid);
				}
			}

		}
		public void Dispose()
		{
		}

		/// <summary>
		/// Checks DMv1 again after running it, so DMv3 can follow in the same call, but only at the
		/// required database version. A caller that waits on the lock then repeats the same checks.
		/// </summary>
		public void PerformDataMigration()
		{
			lock (lockObj)
			{
				if (!IsDataMigrationCompleted((int)DMVersion.DMv1))
				{
					PerformDMVersion1();
				}

				if (IsDataMigrationCompleted((int)DMVersion.DMv1) &&
					!IsDataMigrationCompleted((int)DMVersion.DMv3) &&
					_measurementService.GetDbVersion() >= MIN_DB_VERSION_FOR_DMV3)
				{
					PerformDMVersion3();
				}
			}
		}

#endregion

	}
}
