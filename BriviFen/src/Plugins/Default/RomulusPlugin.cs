using System;
using BriviFen.Model.DeviceSpecific;
using BriviFen.Models;

namespace BriviFen.Plugins.Default
{
    class RomulusPlugin : SelmetraPluginBase<ISelmetraDevice>
    {
		public void LoadSupportedPlugnsIfAny()
		{
		}

		#region ISelmetraPlugin implementation

		/// <summary>
		/// Accepts any response containing "selmetra" or "flash", ignoring case.
		/// </summary>
		public override bool IsValidResponse(string response)
		{
			if (!string.IsNullOrEmpty(response) && (response.ToLowerInvariant().Contains("selmetra") || response.ToLowerInvariant().Contains("flash")))
			{
				return true;
			}
			return false;
		}

		public override ISelmetraDevice GetObject(string response, string address, ConnectionType type, ISelmetraDeviceConfiguration config)
		{
			RomulusDevice result = null;
			try
			{
				if (!string.IsNullOrEmpty(response))
				{
					// The raw response is used as both id and serial; names starting with
					// "selmetra_" are reported as model "Flash Air".
					result = new RomulusDevice
					{
						DeviceId = response,
						SerialNumber = response,
						Model = response.StartsWith("selmetra_") ? "Flash Air" : response,
						Address = address,
						ConnectionType = type,
						Config = config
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
