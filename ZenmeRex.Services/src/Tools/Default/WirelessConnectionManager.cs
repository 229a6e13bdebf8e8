/*
 * Lists, reads, joins and leaves Wi-Fi networks through the NativeWifi WlanClient, turning each
 * network into a WirelessDevice whose Id is the SSID text and whose Name is the profile name. The
 * query and disconnect methods get their client from GetWlanClient, which yields null when no
 * wireless adapter exists; joining goes through ConnectToProfile, which builds its own client.
 * Query methods log and swallow exceptions, while Connect and Disconnect open the InteropHelper
 * shell location when something throws.
 */
namespace ZenmeRex.Services.Tools.Default
{
    using System;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Text;
    using NativeWifi;

    using ZenmeRex.Language;
    using ZenmeRex.Logger;
    using ZenmeRex.ModelEntities;

    /// <summary>
    /// Supports connecting to various devices via Windows "Wireless Zero Configuration
    /// Service."
    /// </summary>
    public class WirelessConnectionManager : IWirelessConnectionManager
  {
    #region Methods

    bool hasWifi()
    {
            // Counts any adapter of type Wireless80211, whether it is up or down.
            return NetworkInterface.GetAllNetworkInterfaces().Any(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211);
        }

    WlanClient GetWlanClient()
    {
      // Returning null lets callers skip WLAN work on machines with no Wi-Fi adapter; each caller
      // checks for null.
      if (!hasWifi())
        return null;
      return new WlanClient();
    }
    
    public IWirelessDevice GetCurrentConnectedDevice()
    {
            IWirelessDevice foundDevice = null;
      try
      {
        var client = this.GetWlanClient();
                if (client != null)
                {
                    foreach (WlanClient.WlanInterface wlanIface in client.Interfaces)
                    {
                        // Both the interface and its current connection must report Connected;
                        // foundDevice is overwritten without breaking, so with two connected
                        // interfaces the last one wins.
                        if (wlanIface.InterfaceState == Wlan.WlanInterfaceState.Connected && wlanIface.CurrentConnection.isState == Wlan.WlanInterfaceState.Connected)
                        {  
                            foundDevice = new WirelessDevice
                            {
                                Id = GetStringForSsid(wlanIface.CurrentConnection.wlanAssociationAttributes.dot11Ssid),
                                Name = wlanIface.CurrentConnection.profileName,
                                Channel = CommunicationChannel.WiFi_AccessPoint
                            };
                        }
        }
                }
      }
            catch (Exception ex)
      {
                // Errors are only logged; the caller gets null, the same as when nothing is
                // connected.
                ZenmeRexLogger.Logger.LogException("GetCurrentConnectedDevice", ex);           
      }

      return foundDevice;
    }

    public System.Collections.Generic.IEnumerable<IWirelessDevice> GetDevicesInRange()
    {
    var lstDevices = new System.Collections.Generic.List<IWirelessDevice>();
    try
    {
        var client = this.GetWlanClient();
            if (client != null)
            {
                foreach (WlanClient.WlanInterface wlanIface in client.Interfaces)
                {
                    // Entries from every interface are collected into the one list.
                    Wlan.WlanAvailableNetwork[] networks = wlanIface.GetAvailableNetworkList(0);
                    foreach (Wlan.WlanAvailableNetwork network in networks)
                    {
                            var ssid = GetStringForSsid(network.dot11Ssid);

                            var device = new WirelessDevice
                            {
                                Id = (ssid), 
                                Name = network.profileName, 
                                Channel = CommunicationChannel.WiFi_AccessPoint
                                        };                            
                            lstDevices.Add(device);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ZenmeRexLogger.Logger.LogException("GetDevicesInRange", ex);           
        }

        // Keeps the first device per Id. All blank SSIDs map to the same localized label, so three
        // hidden networks plus "CamA" listed twice come back as two devices. If an interface
        // throws, devices gathered before it are still returned.
        return lstDevices.GroupBy(x => x.Id).Select(x => x.First()).ToArray();
    }

    public void Connect(IWirelessDevice device, bool defaultToWizard)
    {
      if (device.Channel != CommunicationChannel.WiFi_AccessPoint)
        return;

      try
      {
        // A false result, meaning no interface has a profile with this name, opens the shell
        // location only when defaultToWizard is set.
        if (!this.ConnectToProfile(device.Name) && defaultToWizard)
        {
          InteropHelper.LaunchWindowsConnectionWizard();
        }
      }
      catch
      {
          // Failed to connect, open the wireless connection wizard..
          InteropHelper.LaunchWindowsConnectionWizard();
      }
    }

    public void Disconnect(IWirelessDevice device)
    {
            // A null device opens the shell location instead of disconnecting anything.
            if (device == null)
            {
                InteropHelper.LaunchWindowsConnectionWizard();
                return;
            }
      if (device != null && device.Channel != CommunicationChannel.WiFi_AccessPoint)
        return;

      try
            {
        var client = this.GetWlanClient();
                if (client != null)
                {
                    foreach (WlanClient.WlanInterface wlanIface in client.Interfaces)
                    {
                        var profiles = wlanIface.GetProfiles();
                        foreach (Wlan.WlanProfileInfo profileInfo in profiles)
                        {
                            // Matches by profile name, disconnects that interface and stops at the
                            // first match; if no interface has the profile, nothing happens.
                            if (profileInfo.profileName == device.Name)
                            {
                                InteropHelper.Disconnect(client, wlanIface.InterfaceGuid);
                                return;
                            }
        }
                    }
                }
      }
            catch
      {
          // Failed to disconnect, open the wireless connection wizard..
          InteropHelper.LaunchWindowsConnectionWizard();
      }
    }

    #endregion

    #region private
    bool ConnectToProfile(string profileName)
            {
        // Built without the hasWifi check; any exception thrown here or below reaches Connect's
        // catch, which opens the shell location.
        var client = new WlanClient();
          foreach (WlanClient.WlanInterface wlanIface in client.Interfaces)
                {
                    var profiles = wlanIface.GetProfiles();
                    foreach (Wlan.WlanProfileInfo profileInfo in profiles)
                    {
                        if (profileInfo.profileName == profileName)
                        {
              string profileXml = wlanIface.GetProfileXml(profileInfo.profileName);
              // Re-saves the profile's own XML for all users, overwriting the stored copy, and
              // then connects with it in profile mode on any BSS type.
              wlanIface.SetProfile(Wlan.WlanProfileFlags.AllUser, profileXml, true);
              wlanIface.Connect(Wlan.WlanConnectionMode.Profile, Wlan.Dot11BssType.Any, profileInfo.profileName);
              // True means the connect request was issued; the method neither waits for nor checks
              // the resulting connection.
              return true;
            }
          }
        }
        return false;
    }

        private static string GetStringForSsid(Wlan.Dot11Ssid ssid)
        {
            // Decodes only the first SSIDLength bytes as ASCII, so non-ASCII bytes become '?'.
            string ssidString = Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
            if (string.IsNullOrWhiteSpace(ssidString))
            {
                // Empty or whitespace SSIDs all get this one localized label, which is why they
                // share an Id in GetDevicesInRange.
                return LanguageLookup.GetString("HIDDEN_NETWORK");
            }
            else
            {
                return ssidString;
            }
        }
        #endregion
    }
}
