/*
 * Adapts a CNX tool-detection helper to the base tool-type contract. Scanning, firmware-update,
 * measurement-download and live-data calls are forwarded to the helper, and the helper's connect,
 * disconnect and firmware events are re-raised through the base class events in the shapes those
 * events carry. Both constructors subscribe to the helper's events, and Dispose(true) unsubscribes
 * them and then disposes the helper. The default constructor builds its own helper from this
 * instance, the shared async helper and the value 3000.
 */
using CnxTool.Plugin.Default;
using CnxTool.Plugin.ToolTypes.Interface;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System.Collections.Generic;
using System.Threading;
using CnxTool.Plugin.Delegates;
using ZenmeRex.ModelEntities;
using System;
using CnxTool.Plugin.Interface;
using BriviFen.Models.Response;

namespace CnxTool.Plugin.ToolTypes.Default
{
	public class CnxToolType : BaseCnxToolType
	{
		#region Private variables

		/// <summary>
		/// Assigned once in a constructor; it is the source of every re-raised event and the target
		/// of every forwarded call.
		/// </summary>
		private readonly ICnxToolDetectHelper _cnxToolDetectHelper;

		#endregion

		#region Private methods

		protected override void StopScan()
		{
			_cnxToolDetectHelper.PauseNotifyToolScan();
		}

		protected override void Dispose(bool disposing)
		{
			// Acts only when disposing is true; the base Dispose() always passes true.
			if (disposing)
			{
				_cnxToolDetectHelper.OnToolConnect -= CnxToolDetectHelper_OnToolsConnect;
				_cnxToolDetectHelper.OnToolDisconnect -= CnxToolDetectHelper_OnToolsDisconnect;
				_cnxToolDetectHelper.OnFirmwareUpdateStart -= CnxToolDetectHelper_OnFirmwareUpdateStart;
				_cnxToolDetectHelper.OnFirmwareUpdateInProgress -= CnxToolDetectHelper_OnFirmwareUpdateInProgress;
				_cnxToolDetectHelper.OnFirmwareUpdateComplete -= CnxToolDetectHelper_OnFirmwareUpdateComplete;

				// Handlers are removed first so that none of this object's handlers stay attached
				// to the disposed helper.
				_cnxToolDetectHelper.Dispose();
				base.Dispose(true);
			}
		}

		private void CnxToolDetectHelper_OnFirmwareUpdateComplete(object sender, bool e)
		{
			// The bool argument is ignored; the key is fixed at 0 and the value is the sender when
			// it is a string, otherwise null.
			FirmwareUpdateComplete(new KeyValuePair<int, string>(0, sender as string));
		}

		private void CnxToolDetectHelper_OnFirmwareUpdateInProgress(object sender, Tuple<string, int> e)
		{
			// Only the int from Item2 is kept; both long fields are set to 0 and the string in
			// Item1 is dropped.
			FirmwareDownloadInProgress(new Tuple<long, long, int>(0, 0, e.Item2));
		}

		private void CnxToolDetectHelper_OnFirmwareUpdateStart(object sender, EventArgs e)
		{
			// Start is raised with a default pair, so both key and value are 0.
			FirmwareUpdateStart(new KeyValuePair<int, int>());
		}

		private void CnxToolDetectHelper_OnToolsConnect(ITool tool)
		{
			// The single tool is wrapped in a one-item list because the base event carries a
			// collection.
			RaiseOnToolsConnect(new List<ITool>() { tool });
		}

		private void CnxToolDetectHelper_OnToolsDisconnect(string toolSerialNumber)
		{
			RaiseOnToolsDisconnect(new List<string>() { toolSerialNumber });
		}

		#endregion

		#region Protected methods

		protected override void StartScan()
		{
			_cnxToolDetectHelper.StartToolScanAndNotify();
		}

		private void AddEvents()
		{
			_cnxToolDetectHelper.OnFirmwareUpdateStart += CnxToolDetectHelper_OnFirmwareUpdateStart;
			_cnxToolDetectHelper.OnFirmwareUpdateInProgress += CnxToolDetectHelper_OnFirmwareUpdateInProgress;
			_cnxToolDetectHelper.OnFirmwareUpdateComplete += CnxToolDetectHelper_OnFirmwareUpdateComplete;
			_cnxToolDetectHelper.OnToolConnect += CnxToolDetectHelper_OnToolsConnect;
			_cnxToolDetectHelper.OnToolDisconnect += CnxToolDetectHelper_OnToolsDisconnect;
		}

		#endregion

		#region Constructor

		public CnxToolType()
		{
			_cnxToolDetectHelper = new CnxToolDetectHelper(this, AsyncUtilsSingleton.Instance, 3000d);
			AddEvents();
		}

		public CnxToolType(ICnxToolDetectHelper cnxToolDetectHelper)
		{
			// The supplied helper becomes owned by this instance, since Dispose disposes it.
			_cnxToolDetectHelper = cnxToolDetectHelper;
			AddEvents();
		}
		#endregion

		#region IToolType Implementation
		
		public override void CheckForFirmwareUpdates(
			object device)
		{
			// A null device, or one that is not an ITool, is ignored without any notice.
			var tool = device as ITool;
			if (tool != null)
			{
				_cnxToolDetectHelper.UpdateDeviceFirmware(tool);
			}
		}

		public override List<string> DownloadFile_Ex(
			ITool tool,
			List<string> fileName,
			string newMeasDetailFolderId,
			Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
			CancellationTokenSource cancellationToken,
			Action<int, int, string> onDownloadExecute,
			string cusomMessage = null
			)
		{
			// Only the tool and the token reach the helper; the file names, folder id, failure
			// map, progress callback and message are ignored.
			return _cnxToolDetectHelper.DownloadMeasurementData(tool, cancellationToken);
		}
		public override string GetCnxLiveDataFromTool(ITool tool, CancellationTokenSource cancellationToken)
		{
			return _cnxToolDetectHelper.GetCnxLiveDataFromTool(tool, cancellationToken);
		}
		#endregion
	}
}
