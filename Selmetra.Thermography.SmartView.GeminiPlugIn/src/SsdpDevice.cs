/*
 * Describes a camera found on the network: where it is, its serial, its channel, when it was last
 * seen, plus version info and flags. AvailableWifiCameras keeps one process-wide list of such
 * devices. Every one of its methods locks on the collection itself, so each scan or change
 * finishes before another starts. Add keeps at most one entry per serial, and UpdateTimeStamp
 * refreshes that entry. getAvailableWifiCameras returns a snapshot that callers can walk without
 * holding the lock.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BriviFen.Models.Default;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public class SsdpDevice
    {
        public SsdpDevice()
        { }

        public string Location { get; set; }
        public string CameraSerial { get; set; }
        public CameraCommChannel CommChannel { get; set; }
        /// <summary>
        /// Refreshed by AvailableWifiCameras.UpdateTimeStamp for the entry with a matching serial.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        public JsonCameraInfo_Rev3 CamInfo { get; set; }
        public CameraVersionInfo CameraFirmwareVersion { get; set; }
        public Dictionary<string, string> EnabledRadioFlags { get; set; }
        public bool SourceCodeFileExistsInCamera { get; set; }
        public bool SourceCodeFileExistenceIsKnown { get; set; }
        public bool CalCertFileExistsInCamera { get; set; }
        public bool CalCertFileExistenceIsKnown { get; set; }
        public bool UpdateAvailable { get; set; }
        public bool UpdateAvailableKnown { get; set; }
    }

    public class AvailableWifiCameras
    {
        /// <summary>
        /// Static, so every caller in the process shares this list; it is also the lock object for
        /// all access.
        /// </summary>
        static Collection<SsdpDevice> _availableWiFiInfrastructureCameras = new Collection<SsdpDevice>();
        /// <summary>
        /// Matches serials with ==, so a later device with an existing serial is dropped and the
        /// first entry, including its Location, is kept.
        /// </summary>
        public static void Add(SsdpDevice addSsdpDevice)
        {
            lock (_availableWiFiInfrastructureCameras)
            {
                bool exists = false;
                foreach (SsdpDevice knownDevice in _availableWiFiInfrastructureCameras)
                {
                    if (knownDevice.CameraSerial == addSsdpDevice.CameraSerial)
                    {
                        exists = true;
                        break;
                    }
                }
                if (exists == false)
                {
                    _availableWiFiInfrastructureCameras.Add(addSsdpDevice);
                }
            }
        }
        /// <summary>
        /// SsdpDevice does not override Equals, so this removes only the same instance held in the
        /// list, such as one from getAvailableWifiCameras. Otherwise it does nothing.
        /// </summary>
        public static void Remove(SsdpDevice ssdpDevice)
        {
            lock (_availableWiFiInfrastructureCameras)
            {
                _availableWiFiInfrastructureCameras.Remove(ssdpDevice);
            }
        }

        /// <summary>
        /// Add allows at most one entry per serial, so stopping at the first match loses nothing;
        /// an unknown serial is ignored.
        /// </summary>
        public static void UpdateTimeStamp(string cameraSerial, DateTime timeStamp)
        {
            lock (_availableWiFiInfrastructureCameras)
            {
                foreach (SsdpDevice knownDevice in _availableWiFiInfrastructureCameras)
                {
                    if (knownDevice.CameraSerial == cameraSerial)
                    {
                        knownDevice.TimeStamp = timeStamp;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Calls CompareTo on each stored serial, so every stored device needs a non-null
        /// CameraSerial.
        /// </summary>
        public static bool cameraSerialExists(string cameraSerial)
        {
            bool returnBool = false;
            lock (_availableWiFiInfrastructureCameras)
            {
                foreach (SsdpDevice knownDevice in _availableWiFiInfrastructureCameras)
                {
                    if (knownDevice.CameraSerial.CompareTo(cameraSerial) == 0)
                    {
                        returnBool = true;
                        break;
                    }
                }
            }
            return returnBool;
        }

        /// <summary>
        /// Same scan keyed on Location, so every stored device needs a non-null Location.
        /// </summary>
        public static bool locationExists(string location)
        {
            bool returnBool = false;
            lock (_availableWiFiInfrastructureCameras)
            {
                foreach (SsdpDevice knownDevice in _availableWiFiInfrastructureCameras)
                {
                    if (knownDevice.Location.CompareTo(location) == 0)
                    {
                        returnBool = true;
                        break;
                    }
                }
            }
            return returnBool;
        }

        /// <summary>
        /// The new collection holds the same device objects, so property changes made through
        /// either are seen by both. Adding to or removing from the copy does not change the shared
        /// list.
        /// </summary>
        public static Collection<SsdpDevice> getAvailableWifiCameras()
        {
            Collection<SsdpDevice> copyOfCameras = new Collection<SsdpDevice>();
            lock (_availableWiFiInfrastructureCameras)
            {
                foreach (SsdpDevice knownDevice in _availableWiFiInfrastructureCameras)
                {
                    copyOfCameras.Add(knownDevice);
                }
            }
            return copyOfCameras;
        }
    }
}
