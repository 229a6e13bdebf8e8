/*
 * Recognizes a Rover status reply and maps its parsed fields into a RoverDevice, with the firmware
 * text cut to its first line; any failure yields null.
 */
using System;
using BriviFen.Model.DeviceSpecific;
using BriviFen.Models;
using BriviFen.Models.Response;

namespace BriviFen.Plugins.Default
{
	class RoverPlugin : SelmetraPluginBase<ISelmetraDevice>
	{
		public void LoadSupportedPlugnsIfAny()
		{
		}

		#region ISelmetraPlugin implementation

		/// <summary>
		/// Expects a numeric code 200, written without quotes in the JSON text.
		/// </summary>
		public override bool IsValidResponse(string response) => (!string.IsNullOrEmpty(response) && response.Contains("\"code\":200"));

		public override ISelmetraDevice GetObject(string response, string address, ConnectionType type, ISelmetraDeviceConfiguration config)
		{
			RoverDevice result = null;
			try
			{
				RoverResponse roverResponse = RoverResponse.FromJson(response);

				if (roverResponse != null)
				{
					// Firmware "2.1\nbuild 7" becomes "2.1"; a null firmware version throws, and
					// the catch returns null.
					result = new RoverDevice
					{
						DeviceId = roverResponse.Id,
						SerialNumber = roverResponse.Serial,
						FirmwareVersion = (roverResponse.FirmwareVersion.Contains("\n"))? roverResponse.FirmwareVersion.Substring(0, roverResponse.FirmwareVersion.IndexOf('\n')) : roverResponse.FirmwareVersion,
						Model = roverResponse.Model,
						Protocol = roverResponse.Protocol,
						Address = address,
						ConnectionType = type,
						Config = config,
						LocalDrivePath = roverResponse.LocalPath
					};
				}
			}
			catch (Exception )
			{
				result = null;
			}
			return result;
		}
		#endregion
	}
}
