// Stand-in for the Native Wifi wrapper's WlanClient (not served): on Windows it opens the WLAN
// service through wlanapi.dll; this machine has no such service, so the client lists no
// interfaces. An interface keeps the profiles set on it and connects only to a profile it holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NativeWifi
{
    public class WlanClient
    {
        // Read by name through reflection by the callers (InteropHelper.Disconnect).
        private IntPtr clientHandle = IntPtr.Zero;

        private readonly List<WlanInterface> interfaces = new List<WlanInterface>();

        public WlanInterface[] Interfaces
        {
            get { return interfaces.ToArray(); }
        }

        public class WlanInterface
        {
            private readonly Dictionary<string, string> profiles = new Dictionary<string, string>();

            public Guid InterfaceGuid { get; } = Guid.NewGuid();

            public Wlan.WlanInterfaceState InterfaceState { get; private set; } = Wlan.WlanInterfaceState.Disconnected;

            public Wlan.WlanConnectionAttributes CurrentConnection { get; private set; }

            public Wlan.WlanAvailableNetwork[] GetAvailableNetworkList(Wlan.WlanGetAvailableNetworkFlags flags)
            {
                return new Wlan.WlanAvailableNetwork[0];
            }

            public Wlan.WlanProfileInfo[] GetProfiles()
            {
                return profiles.Keys.Select(name => new Wlan.WlanProfileInfo { profileName = name }).ToArray();
            }

            public string GetProfileXml(string profileName)
            {
                return profiles[profileName];
            }

            public void SetProfile(Wlan.WlanProfileFlags flags, string profileXml, bool overwrite)
            {
                var start = profileXml.IndexOf("<name>", StringComparison.Ordinal) + 6;
                var name = profileXml.Substring(start, profileXml.IndexOf("</name>", start, StringComparison.Ordinal) - start);
                if (overwrite || !profiles.ContainsKey(name))
                {
                    profiles[name] = profileXml;
                }
            }

            public void Connect(Wlan.WlanConnectionMode connectionMode, Wlan.Dot11BssType bssType, string profile)
            {
                if (!profiles.ContainsKey(profile))
                {
                    throw new InvalidOperationException("No profile named " + profile);
                }
                var ssid = System.Text.Encoding.ASCII.GetBytes(profile);
                InterfaceState = Wlan.WlanInterfaceState.Connected;
                CurrentConnection = new Wlan.WlanConnectionAttributes
                {
                    isState = Wlan.WlanInterfaceState.Connected,
                    profileName = profile,
                    wlanAssociationAttributes = new Wlan.WlanAssociationAttributes { dot11Ssid = new Wlan.Dot11Ssid { SSID = ssid, SSIDLength = (uint)ssid.Length } }
                };
            }
        }
    }
}
