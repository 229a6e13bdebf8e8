/*
 * Gives every CNX tool type a default ICnxToolType in which nearly every operation does nothing
 * and returns false, null or an empty string, so subclasses override only the virtual members they
 * support. Subclasses raise the public events through the protected helpers below. They hook
 * scanning and cleanup through StartScan, StopScan and Dispose(bool), which
 * StartToolScanAndNotify, PauseNotifyToolScanData, Unload and Dispose call in turn.
 */
using CnxTool.Plugin.Interface;
using CnxTool.Plugin.ToolTypes.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using BriviFen.Models.Response;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CnxTool.Plugin.ToolTypes.Default
{
	public abstract partial class BaseCnxToolType : ICnxToolType
	{
		#region Protected methods

		/// <summary>
		/// Reached from PauseNotifyToolScanData; the base body is empty, so pausing has no effect
		/// unless a subclass overrides it.
		/// </summary>
		protected virtual void StopScan() { }

		/// <summary>
		/// Cleanup hook reached through Dispose() and so through Unload; on those paths disposing
		/// is always true.
		/// </summary>
		protected virtual void Dispose(bool disposing) { }

		#endregion Protected methods

		#region Events

		public event FirmwareAvailable OnFirmwareAvailable;

		public event EventHandler<KeyValuePair<int, int>> OnFirmwareUpdateStart;

		public event EventHandler<KeyValuePair<int, string>> OnFirmwareUpdateComplete;

		public event EventHandler<Tuple<long, long, int>> OnFirmwareUpdateInProgress;

		public event ToolsConnect OnToolsConnect;

		public event ToolsDisconnect OnToolsDisconnect;

		#endregion Events

		#region Public methods

		public bool CheckingForFirmware { get; set; }
		public virtual bool EnableUpdateFromMenu => false;
		/// <summary>
		/// Has no setter and always yields an empty string, whatever the subclass.
		/// </summary>
		public string Firmware { get { return string.Empty; } }
		public string Name { get; }

		public bool SupportsDelete => false;

		public bool ActivateTool(ITool tool, string authCode, EnableType feature = EnableType.None)
		{
			return false;
		}

		public virtual void CheckForFirmwareUpdates(object device)
		{
		}

		public void CheckForFirmwareUpdates(object device, CancellationToken token)
		{
		}

		public void DeleteFile(ITool tool, string fileName)
		{
		}

		public virtual string DownloadFile(ITool tool, string fileName, string newMeasDetailFolderId)
		{
			return string.Empty;
		}

		/// <summary>
		/// The default returns null rather than an empty list, so callers must check for null
		/// unless a subclass overrides it.
		/// </summary>
		public virtual List<string> DownloadFile_Ex(
			ITool tool,
			List<string> fileName,
			string newMeasDetailFolderId,
			Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
			CancellationTokenSource cancellationToken,
			Action<int, int, string> onDownloadExecute,
			string cusomMessage = null
			)
		{
			return null;
		}

		public virtual IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
		{
			return null;
		}

		public IEnumerable<EnableType> GetRadioTypes(ITool tool)
		{
			return null;
		}

		public string GetRegistrationLink(ITool tool, string baseUrl, string language, EnableType feature = EnableType.None)
		{
			return string.Empty;
		}

		public bool IsConnected()
		{
			return false;
		}

		/// <summary>
		/// Reports memory as empty, the one default in this class that answers true.
		/// </summary>
		public bool IsMemoryEmpty(ITool tool)
		{
			return true;
		}

		public bool SupportsRegistration(ITool tool)
		{
			return false;
		}

		/// <summary>
		/// Unload is only Dispose, so it also runs any subclass override of Dispose(bool).
		/// </summary>
		public void Unload()
		{
			Dispose();
		}

		public bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature = EnableType.None)
		{
			return false;
		}
		#region Protected	methods

		protected void FirmwareUpdateStart(KeyValuePair<int, int> param)
		{
			OnFirmwareUpdateStart?.Invoke(this, param);
		}

		protected void FirmwareDownloadInProgress(Tuple<long, long, int> param)
		{
			OnFirmwareUpdateInProgress?.Invoke(this, param);
		}

		protected void FirmwareUpdateComplete(KeyValuePair<int, string> param)
		{
			OnFirmwareUpdateComplete?.Invoke(this, param);
		}

		/// <summary>
		/// Handlers receive the tool list as the first argument and null as the second.
		/// </summary>
		protected void RaiseOnToolsConnect(IList<ITool> tools)
		{
			OnToolsConnect?.Invoke(tools, null);
		}

		/// <summary>
		/// Disconnect handlers receive the identifiers as their only argument.
		/// </summary>
		protected void RaiseOnToolsDisconnect(IEnumerable<string> tools)
		{
			OnToolsDisconnect?.Invoke(tools);
		}

		protected BaseCnxToolType()
		{
		}

		#endregion Protected	methods

		#region IDisposable Support

		public void Dispose()
		{
			Dispose(true);
			// The runtime then skips finalizing this object, since cleanup has already run.
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable Support

		#endregion Public methods

		/// <summary>
		/// This member is not virtual, so it returns null even in subclasses.
		/// </summary>
		public List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
		{
			return null;
		}

		public virtual string GetCnxLiveDataFromTool(ITool tool, CancellationTokenSource cancellationToken)
		{
			return string.Empty;
		}

		public bool ActivateRadio(ITool tool, bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable)
		{
			return false;
		}

		public bool GetWifiActiveRadioStatus()
		{
			return false;
		}

		/// <summary>
		/// Forwards to the StartScan hook; with the empty base hook nothing is scanned.
		/// </summary>
		public void StartToolScanAndNotify()
		{
			StartScan();
		}

		protected virtual void StartScan()
		{
		}

		public void PauseNotifyToolScanData()
		{
			StopScan();
		}

		public bool IsPINCodeRequired { get; set; }

		public void DeleteFiles(ITool tool,
			IList<IToolFile> files,
			Action<int, int> progressUpdate,
			CancellationTokenSource cancellationToken)
		{
		}

		public void StopRefreshingAvailableCamera()
		{
		}

		public void StartRefreshingAvailableCamera()
		{
		}

		/// <summary>
		/// Meters hold no directories and need no PIN, so both give null.
		/// </summary>
		public IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null)
		{
			return null;
		}

		/// <summary>
		/// Returns null, so callers get no authentication response from the base type.
		/// </summary>
		public AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin)
		{
			return null;
		}
	}
}
