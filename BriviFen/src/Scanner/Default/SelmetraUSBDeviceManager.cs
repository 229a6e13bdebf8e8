/*
 * Tracks which configured cameras are attached over USB, and on which drive root, using WMI
 * queries on Win32_USBHub. Start first records the devices already present, then starts watchers
 * that report hub creation and deletion. Each handler updates the id-to-drive dictionary and
 * raises OnDeviceConnectionStatusChanged. FireEvnt and UnFireEvent change the same dictionary by
 * hand. Every raise passes the live dictionary rather than a copy, so handlers see later changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using BriviFen.Base;
using BriviFen.Configuration;

namespace BriviFen.Scanner.Default
{
    public class SelmetraUSBDeviceManager : ISelmetraUSBDeviceManager, IBaseLocator
    {
        readonly ManagementEventWatcher insertWatcher;
        readonly ManagementEventWatcher removeWatcher;
        public event EventHandler<Dictionary<string, string>> OnDeviceConnectionStatusChanged;
        /// <summary>
        /// Maps a matched interested device id to the drive root guessed for it; each id appears at
        /// most once.
        /// </summary>
        readonly Dictionary<string, string> _connectedDevDictinary = new Dictionary<string, string>();
        private const string DRIVE = @"C:\";
        private const string TARGETINSTANCE = "TargetInstance";

        private const string DRIVE_F = @"F:\";
        public SelmetraUSBDeviceManager()
        {
            // WITHIN 2 makes WMI poll for new hub instances every 2 seconds, so events can lag by
            // that much.
            WqlEventQuery insertQuery = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'");
            insertWatcher = new ManagementEventWatcher(insertQuery);

            WqlEventQuery removeQuery = new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'");
            removeWatcher = new ManagementEventWatcher(removeQuery);
        }

        public void Start()
        {
            // Scanning before the watchers start makes devices already plugged in appear without
            // an insertion event.
            GetAlreadyConnectedDevices();

            insertWatcher.EventArrived += DeviceInsertedEvent;
            insertWatcher.Start();

            removeWatcher.EventArrived += DeviceRemovedEvent;
            removeWatcher.Start();
        }

        public void Stop()
        {
            insertWatcher.EventArrived -= DeviceInsertedEvent;
            removeWatcher.EventArrived -= DeviceRemovedEvent;

            insertWatcher.Stop();
            removeWatcher.Stop();
        }

        /// <summary>
        /// Raised when a device has been inserted
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event</param>
        private void DeviceInsertedEvent(object sender, EventArrivedEventArgs e)
        {
            foreach (PropertyData item in ((ManagementBaseObject)e.NewEvent[TARGETINSTANCE]).Properties)
            {
                // Only the first configured interested id is tried, and only against the DeviceID
                // property; a device already recorded under that id is not added again.
                if (item.Name == null || (!item.Name.Equals("DeviceID") || item.Value == null) || !item.Value.ToString().Contains(SelmetraConfigurationConstants.INTERESTED_DEVICES?.FirstOrDefault()) || _connectedDevDictinary.ContainsKey(SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault())) continue;

                Console.WriteLine("USB Connected");
                _connectedDevDictinary.Add(SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault(), GetPossibleDriveName());
            }

            // Raised after every insertion, even when nothing was added.
            FireConnectionChangedEvent();          
        }

        public string GetPossibleDriveName()
        {
            // Falls back to C:\ when no removable drive holds either marker file.
            var driveLetter = DRIVE;

            var allDrives = GetAllRemovableDrives().Select(item => item.Name);
            if (allDrives != null && allDrives.Any())
            {
                foreach (var drive in allDrives)
                {
                    // The first removable drive in enumeration order that has either marker file
                    // wins; drive names such as "E:\" already end in a backslash.
                    if ((File.Exists(drive + @"DCIM\100SELMETRA\.version")) || File.Exists(drive + @"Internal storage\GCameraExt\Update\.conf"))
                    {
                        driveLetter = drive;
                        break;
                    }
                }          
            }
            return driveLetter;
        }

        public static IEnumerable<DriveInfo> GetAllRemovableDrives() => System.IO.DriveInfo.GetDrives().AsEnumerable().Where(drive => drive.DriveType == System.IO.DriveType.Removable);
        
        public void FireEvnt()
        {
            if (!_connectedDevDictinary.ContainsKey(SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault()))
            {
                Console.WriteLine("USB Connected");
                // Marks the first interested id as connected on F:\ without any WMI check, then
                // raises the event whether or not the dictionary changed.
                _connectedDevDictinary.Add(SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault(), DRIVE_F);
            }
            FireConnectionChangedEvent();

        }
        public void UnFireEvent()
        {
            // Removes the first interested id if present and raises the event either way.
            if (_connectedDevDictinary.ContainsKey(SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault()))
            {
                _connectedDevDictinary.Remove(SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault());
            }
            FireConnectionChangedEvent();

        }
        /// <summary>
        /// Raised when an existing device has been removed
        /// </summary>
        /// <param name="sender">the sender </param>
        /// <param name="e">The device removed token</param>
        private void DeviceRemovedEvent(object sender, EventArrivedEventArgs e)
        {
            foreach (PropertyData item in ((ManagementBaseObject)e.NewEvent[TARGETINSTANCE]).Properties)
            {
                // Unlike insertion, every property value is tested against all interested ids, and
                // the first id contained in it is removed.
                var removedCamera = item.Value == null ? null : SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault(id => item.Value.ToString().Contains(id));
                if (removedCamera != null && _connectedDevDictinary.ContainsKey(removedCamera))
                {
                    _connectedDevDictinary.Remove(removedCamera);
                }
            }

            FireConnectionChangedEvent();
           
        }

        /// <summary>
        /// Checks for already connected flit devices
        /// </summary>
        public void GetAlreadyConnectedDevices()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_USBHub");

            foreach (var mgtObject in searcher.Get().OfType<ManagementObject>())
            {
                var deviceId = mgtObject["DeviceID"]?.ToString();

                // Picks the first interested id contained in the DeviceID; each match gets its own
                // drive guess through GetPossibleDriveName.
                var isValidSelmetraCamera = SelmetraConfigurationConstants.INTERESTED_DEVICES.FirstOrDefault(item => deviceId.Contains(item));

                if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(isValidSelmetraCamera) || !deviceId.Contains(isValidSelmetraCamera) || _connectedDevDictinary.ContainsKey(isValidSelmetraCamera)) continue;
                _connectedDevDictinary.Add(isValidSelmetraCamera, GetPossibleDriveName());
            }

            // Raised once, after the whole scan.
            FireConnectionChangedEvent();
            
        }

        private void FireConnectionChangedEvent() => OnDeviceConnectionStatusChanged?.Invoke(this, _connectedDevDictinary);
    }
}
