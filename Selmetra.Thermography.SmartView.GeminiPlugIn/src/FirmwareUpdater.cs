/*
 * Loads a zipped firmware package, keeps only the modules whose versions.xml entry names this
 * device, and writes them to a GeminiCamera. The constructor opens the archive from a memory
 * stream and runs LoadZipFile. LoadZipFile reads every entry into memory, parses versions.xml for
 * Module nodes, filters them by RelevantDevice and hardware configuration, and maps each kept
 * module ID to the bytes of its Filename entry. UpdateCamera_Rev3 then walks that map, flashing
 * the engine image as it meets it and holding the SOC image until the end, while
 * UploadFirmwareToCamera picks the flash call for each target. CompareVersions is a standalone
 * helper for dotted numeric versions, and CleanupResource drops the loaded maps.
 */
namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    using Selmetra.Thermography.SmartView.GeminiPlugIn.Devices;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Xml;
    using static Selmetra.Thermography.SmartView.GeminiPlugIn.GeminiCamera;

    public class FirmwareUpdater
    {
        /// <summary>
        /// Module ID to the lowercased archive filename that supplied its bytes; filled at the end
        /// of LoadZipFile.
        /// </summary>
        private Dictionary<string, string> _zipFileComponentFilenames;

        /// <summary>
        /// Module ID to firmware bytes for the modules that matched this device; this is what
        /// UpdateCamera_Rev3 walks and FirmwareComponents exposes, and it is null after
        /// CleanupResource.
        /// </summary>
        private Dictionary<string, byte[]> _firmwareComponents;

        private Dictionary<string, byte[]> _allFirmwareComponents;

        private ZipArchive _zipFile;

        private string _filename = string.Empty;

        private Action<string> _writeLine;

        /// <summary>
        /// Element names expected in versions.xml; only the root, Module and RelevantDevice names
        /// are read through these fields, while the ID and Filename lookups use literals.
        /// </summary>
        private static string firmwarePackageRootNodeName = "FirmwarePackage";

        private static string moduleNodeName = "Module";

        private static string moduleKeyNodeName = "ID";

        private static string moduleVersionValueNodeName = "Version";

        private static string moduleFilenameNodeName = "Filename";

        private static string relevantDeviceNodeName = "RelevantDevice";

        public FirmwareUpdater(CoreLibrary_DeviceType deviceType, string hwConfig, MemoryStream firmwareStream, Action<string> writeLine = null)
        {
            _writeLine = writeLine;
            // LoadZipFile reads every entry out of the archive below, so all component bytes are
            // copied into dictionaries before the constructor returns.
            _zipFile = new ZipArchive(firmwareStream);
            firmwareStream = null;
            // Forces a generation-0 collection, and GetTotalMemory(true) waits for collection
            // before it returns; the archive still holds its own reference to the stream.
            System.GC.Collect(0, System.GCCollectionMode.Forced);
            System.GC.GetTotalMemory(true);
            _filename = string.Empty;
            _firmwareComponents = LoadZipFile(deviceType, hwConfig, _zipFile);
        }

        public Dictionary<string, byte[]> FirmwareComponents { get { return _firmwareComponents; } }

        public void WriteLine(string message)
        {
            // Errors thrown by the caller's callback are swallowed, so logging can never abort an
            // update; with no callback, messages are dropped.
            try
            {
                if (_writeLine != null)
                {
                    _writeLine(message);
                }
            }
            catch { }
        }

        public bool UpdateCamera_Rev3(GeminiCamera camera, bool forceAllUpdates, ProgressIndication indicationInterface)
        {
            // With no matching modules, for example when the package has no versions.xml, nothing
            // is sent to the camera and the method reports failure.
            if (_firmwareComponents.Count == 0)
            {
                return false;
            }

            bool success = true;
            // The previous mode is read here, but the camera is left in remote mode when the
            // method returns.
            CameraCommunicationMode cameraMode = camera.CameraMode;
            camera.CameraMode = CameraCommunicationMode.remote;
            string splashKey = "Splash";
            byte[] splashData = null;
            // Splash is looked up by its exact module ID and is only shown on the LCD, not
            // flashed.
            if (_firmwareComponents.TryGetValue(splashKey, out splashData))
            {
                MemoryStream splashStream = new MemoryStream(splashData);
                camera.ShowLCDImage(splashStream, splashKey);
                splashData = null;
            }

            // Make sure we do the soc update last as it causes camera to reboot
            byte[] soc_binData = null;
            // Integer step per component, with two extra slots reserved: for 3 components 100 / 5
            // = 20, so progress reaches 60 after the loop and then jumps to 100 at the end.
            var incrementValue = 100 / (_firmwareComponents.Count + 2);
            indicationInterface.ProgressPercent = 0;
            // Only the SOC and ENGINE NIOS IDs lead to work; any other ID just advances the
            // progress bar.
            foreach (string componentKey in _firmwareComponents.Keys)
            {
                indicationInterface.ProgressPercent += incrementValue;
                FirmwareTarget target = FirmwareTarget.Unknown;
                int startingBlock = 0;
                byte[] binData = null;
                int dataLengthStartingPoint = 0;
                int dataLengthTotal = 0;
                bool readyToUpload = false;
                if (!readyToUpload && componentKey.ToUpper().CompareTo("SOC") == 0)
                {
                    try
                    {
                        WriteLine("Reserving SOC update for last");
                        // The name test ignores case, but this indexer needs the exact key "SOC";
                        // an ID such as "soc" throws here and lands in the catch, which marks
                        // failure and stops the loop.
                        soc_binData = _firmwareComponents["SOC"];
                    }
                    catch
                    {
                        binData = null;
                        success = false;
                        break;
                    }
                    
                }
                // ContainsKey requires the exact ID "ENGINE NIOS", so a differently cased ID is
                // skipped silently instead of failing.
                if (!readyToUpload && componentKey.ToUpper().CompareTo("ENGINE NIOS") == 0 && _firmwareComponents.ContainsKey("ENGINE NIOS"))
                {
                    try
                    {
                        WriteLine("Updating ENGINE NIOS");
                        target = FirmwareTarget.Engine;
                        binData = _firmwareComponents["ENGINE NIOS"];
                        startingBlock = 0;
                        dataLengthStartingPoint = 0;
                        dataLengthTotal = binData.Length;
                        readyToUpload = true;
                    }
                    catch
                    {
                        binData = null;
                        success = false;
                        break;
                    }
                }
                if (readyToUpload)
                {
                    // An upload failure throws out of this method, so the later components and the
                    // SOC step are not run.
                    UploadFirmwareToCamera(camera, target, (uint)startingBlock, binData, dataLengthStartingPoint, dataLengthTotal);
                    binData = null;
                }
            }

            // We reserved the update and did not do it earlier. Now run it
            // this will always be the last update to be done as it will do an 
            // os restart.....
            if (soc_binData != null)
            {
                WriteLine("Updating SOC");
                // Cast to uint this becomes 4294967295, but the CameraMainBoard path never uses
                // the starting block.
                int startingBlock = -1;
                int dataLengthStartingPoint = 0;
                int dataLengthTotal = soc_binData.Length;

                FirmwareTarget target = FirmwareTarget.CameraMainBoard;
                UploadFirmwareToCamera(camera, target, (uint)startingBlock, soc_binData, dataLengthStartingPoint, dataLengthTotal);
                soc_binData = null;
                // A completed SOC upload sets success back to true.
                success = true;
            }

            indicationInterface.ProgressPercent = 100;
            return success;
        }

        /// <summary>
        /// Dispatches one image to the flash routine for its target; the camera calls block until
        /// done, and any failure surfaces as an exception.
        /// </summary>
        private void UploadFirmwareToCamera(GeminiCamera camera, FirmwareTarget target, uint startingBlockInTarget, byte[] binData, int dataLengthStartingPoint, int dataLengthTotal)
        {
            bool success = false;

            // The length passed in is replaced by the array length, so the caller's length
            // arguments do not limit what gets written.
            dataLengthTotal = binData.Length;
            try
            {
                switch (target)
                {
                    case FirmwareTarget.Engine:
                        WriteLine("Installing NIOS firmware...");
                        CoreLibrary_DeviceType dt = camera.DeviceType;
                        // Cinder 640 cameras take the whole image through their own routine; every
                        // other device is flashed as serial flash from the given block.
                        if (dt == CoreLibrary_DeviceType.Cinder640BaeCamera || dt == CoreLibrary_DeviceType.Cinder640UlisCamera)
                        {
                            camera.FlashProgram_Cinder640(target, binData);
                        }
                        else
                        {
                            var flashtype = Devices.Mir320Engine.FlashType.Serial;
                            camera.FlashProgram(flashtype, startingBlockInTarget, binData);
                        }
                        break;
                    case FirmwareTarget.CameraMainBoard:
                        WriteLine("Installing SOC firmware...");
                        camera.UpdateOsImage(binData);
                        break;
                    case FirmwareTarget.Aptina:
                        {
                            {
                                // In Gemini there is no Aptina sensor so this is disabled
                                WriteLine("Not installing Aptina file...");
                                break;
                            }
                        }
                    case FirmwareTarget.VLCM:
                        {
                            // VLCM does not exist on a Gemini camera
                            WriteLine("Not installing VLCM file...");
                            break;
                        }
                }
                // Targets with no case here, such as Unknown, fall through and count as success
                // without writing anything.
                dataLengthStartingPoint += binData.Length;
                success = true;
            }
            catch(Exception ex)
            {
                // An exception whose message contains this time-out text counts as a completed
                // upload; any other message is logged and rethrown as a bare Exception, so the
                // details exist only in the log.
                if (ex.Message.Contains("Unexpected result (time out?)"))
                {
                    success = true;
                }
                else
                {
                    WriteLine($"Uploading firmware got exception '{ex.Message}'");
                    success = false;
                }
            }
            if (!success)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Returns -1, 0 or 1 by the first differing numeric part. Example: "1.10.0" against
        /// "1.9.3" gives [1,10,0] and [1,9,3]; the second part differs and 10 &gt; 9, so the result
        /// is 1. Only v1's part count is walked: "1.2" against "1.2.5" returns 0, and a v2 with
        /// fewer parts than v1 throws IndexOutOfRangeException.
        /// </summary>
        public static int CompareVersions(string versionID, string v1, string v2, Action<string> writeLine = null)
        {
            int comparison = -1;
            int[] v1Parts = FirmwareUpdater.GetVersionParts(v1);
            int[] v2Parts = FirmwareUpdater.GetVersionParts(v2);
            bool equal = true;
            for (int i = 0; i < v1Parts.Length; i++)
            {
                if (v1Parts[i] != v2Parts[i])
                {
                    equal = false;
                    break;
                }
            }
            if (equal)
            {
                comparison = 0;
                return comparison;
            }
            bool v1IsLower = true;
            // Reached only when some part differs, so this loop always stops at the first
            // difference, and its verdict decides the result.
            for (int j = 0; j < v1Parts.Length; j++)
            {
                if (v1Parts[j] != v2Parts[j])
                {
                    v1IsLower = v1Parts[j] < v2Parts[j];
                    break;
                }
            }
            if (v1IsLower)
            {
                comparison = -1;
                return comparison;
            }
            bool v1IsHigher = true;
            for (int k = 0; k < v1Parts.Length; k++)
            {
                if (v1Parts[k] != v2Parts[k])
                {
                    v1IsHigher = v1Parts[k] > v2Parts[k];
                    break;
                }
            }
            if (v1IsHigher)
            {
                comparison = 1;
                return comparison;
            }
            return comparison;
        }

        /// <summary>
        /// Splits on '.' and parses each piece as an int; a non-numeric or empty piece, as in
        /// "1..2" or "1.2a", makes int.Parse throw FormatException.
        /// </summary>
        private static int[] GetVersionParts(string version)
        {

            string[] partTexts = version.Split('.');
            int[] parts = new int[partTexts.Length];
            int k = 0;
            foreach (string partText in partTexts)
            {
                parts[k] = int.Parse(partText);
                k++;
            }
            return parts;
        }

        /// <summary>
        /// After this runs, FirmwareComponents returns null and UpdateCamera_Rev3 would fail on the
        /// null map, so it belongs after all updates.
        /// </summary>
        public void CleanupResource()
        {
            if (_zipFileComponentFilenames != null)
            {
                _zipFileComponentFilenames.Clear();
                _zipFileComponentFilenames = null;
            }
            if (_allFirmwareComponents != null)
            {
                _allFirmwareComponents.Clear();
                _allFirmwareComponents = null;
            }
            if (_firmwareComponents != null)
            {
                _firmwareComponents.Clear();
                _firmwareComponents = null;
            }
        }

        private Dictionary<string, byte[]> LoadZipFile(CoreLibrary_DeviceType deviceType, string hwConfig, string zipFileName)
        {
            // Opens the package from a path on disk and hands it to the archive overload.
            ZipArchive zipArchive = System.IO.Compression.ZipFile.OpenRead(zipFileName);

            return (LoadZipFile(deviceType, hwConfig, zipArchive));
        }

        /// <summary>
        /// Returns module ID to bytes. Every archive entry is buffered, versions.xml picks the
        /// modules, and each kept module's Filename is resolved against the buffered entries.
        /// </summary>
        private Dictionary<string, byte[]> LoadZipFile(CoreLibrary_DeviceType deviceType, string hwConfig, ZipArchive zipArchive)
        {
            Dictionary<string, byte[]> fileContents = new Dictionary<string, byte[]>();
            Dictionary<string, byte[]> localizedFileContents = new Dictionary<string, byte[]>();
            Dictionary<string, Dictionary<string, string>> modulesList = new Dictionary<string, Dictionary<string, string>>();

            string versionsXml = string.Empty;

            // Maps the given device to a second, family-level name that RelevantDevice may also
            // list; e.g. Mir320EngineRev2 also matches GeminiCamera, and unlisted types keep
            // Unknown.
            CoreLibrary_DeviceType recalbin_deviceType = CoreLibrary_DeviceType.Unknown;
            switch (deviceType)
            {
                case CoreLibrary_DeviceType.ProvidenceEngine:
                    recalbin_deviceType = CoreLibrary_DeviceType.ProvidenceCamera;
                    break;

                case CoreLibrary_DeviceType.Mir320Engine:
                case CoreLibrary_DeviceType.Mir320EngineItar:
                case CoreLibrary_DeviceType.Mir320EngineRev2:
                case CoreLibrary_DeviceType.CinderEngine:
                case CoreLibrary_DeviceType.CinderEngineItar:
                case CoreLibrary_DeviceType.Cinder640BaeEngine:
                case CoreLibrary_DeviceType.Cinder640BaeCamera:
                case CoreLibrary_DeviceType.SecureCinder320Engine:
                case CoreLibrary_DeviceType.SecureCinder320Camera:
                case CoreLibrary_DeviceType.Cinder640UlisEngine:
                case CoreLibrary_DeviceType.Cinder640UlisCamera:
                    recalbin_deviceType = CoreLibrary_DeviceType.GeminiCamera;
                    break;
                case CoreLibrary_DeviceType.AuroraEngine:
                case CoreLibrary_DeviceType.AuroraDebugEngine:
                    recalbin_deviceType = CoreLibrary_DeviceType.AuroraEngine;
                    break;
            }
            try
            {
                if (zipArchive == null)
                {
                }
                else
                {
                    foreach (ZipArchiveEntry item in zipArchive.Entries)
                    {
                        if (item != null)
                        {
                            // Name drops any folder path, so entries with the same name in
                            // different folders overwrite each other under one lowercased key.
                            var entryName = item.Name;

                            var binContents = item.Open();
                            byte[] content = new byte[item.Length];
                            int totalRead = 0;
                            // Stream.Read may return fewer bytes than asked, so reading repeats
                            // until the buffer is full or the stream ends.
                            while (totalRead < content.Length)
                            {
                                int read = binContents.Read(content, totalRead, content.Length - totalRead);
                                if (read <= 0)
                                {
                                    break;
                                }
                                totalRead += read;
                            }
                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(content))
                            {
                                ms.Seek(0, System.IO.SeekOrigin.Begin);
                                // The versions.xml match is exact and case-sensitive; that entry
                                // becomes text and is not stored as a component.
                                if (entryName.CompareTo("versions.xml") == 0)
                                {
                                    versionsXml = new StreamReader(ms).ReadToEnd();
                                }
                                else
                                {
                                    byte[] buffer = new byte[item.Length];
                                    ms.Read(buffer, 0, (int)item.Length);
                                    // Keys are lowercased so later Filename lookups ignore case.
                                    fileContents[entryName.ToLower()] = buffer;
                                }
                            }
                        }
                    }
                }

                
            }
            catch
            {
                // We will just use what we already have...    
            }

            if (!string.IsNullOrEmpty(versionsXml))
            {
                string deviceTypeName = deviceType.ToString().ToUpper();
                string recalbinDeviceTypeName = recalbin_deviceType.ToString().ToUpper();
                XmlDocument doc = new XmlDocument();
                // Malformed XML makes LoadXml throw out of the constructor, since this part is
                // outside the try block.
                doc.LoadXml(versionsXml);
                string moduleXPath = "/" + firmwarePackageRootNodeName + "/" + moduleNodeName;
                foreach (XmlNode module in doc.SelectNodes(moduleXPath))
                {
                    Dictionary<string, string> moduleParams = new Dictionary<string, string>();
                    string key = string.Empty;
                    int matched = 0;
                    bool found = false;
                    string node_name = string.Empty;

                    foreach (XmlNode node in module.ChildNodes)
                    {
                        // A module with several ID children keeps the last, and a later module
                        // with the same ID replaces an earlier one in modulesList.
                        if (node.Name.ToUpper().CompareTo("ID") == 0)
                        {
                            key = node.InnerXml;
                            continue;
                        }

                        if (relevantDeviceNodeName.ToUpper().CompareTo(node.Name.ToUpper()) == 0)
                        {
                            // test if this guy has a qualifier of "hw_config"...if so, it better
                            // be equivalent to what we want...
                            bool relev_device_check = false;
                            // First gate: with no hardware configuration requested, or a node
                            // without attributes, the node applies; otherwise its HWConfig
                            // attribute must equal hwConfig exactly.
                            if (string.IsNullOrEmpty(hwConfig))
                            {
                                relev_device_check = true;
                            }
                            else
                            {
                                if (node.Attributes.Count == 0)
                                {
                                    relev_device_check = true;
                                }
                                else
                                {
                                    var hw_config = node.Attributes.GetNamedItem("HWConfig");
                                    if (hw_config != null)
                                    {
                                        if (hwConfig.CompareTo(hw_config.Value) == 0)
                                        {
                                            relev_device_check = true;
                                        }
                                    }
                                }
                            }

                            if (relev_device_check == false)
                            {
                                // A RelevantDevice node for a different hardware configuration is
                                // kept only as a parameter and cannot make the module selected.
                                moduleParams[node.Name] = node.InnerXml;
                                continue;
                            }

                            bool hwcheck = false;
                            // note that we are not going to add this version file if we 
                            // have an HWConfig setting and this file does not match the Cameras HW config....
                            node_name = node.InnerText;
                            // The device name in the node text is compared, ignoring case, with
                            // both the device type name and its family name.
                            if (deviceTypeName.CompareTo(node_name.ToUpper()) == 0 || recalbinDeviceTypeName.CompareTo(node_name.ToUpper()) == 0)
                            {
                                matched++;
                                // Example: with hwConfig "B", <RelevantDevice
                                // HWConfig="B">GeminiCamera</RelevantDevice> for a
                                // Cinder640BaeCamera matches the family name and passes, while
                                // HWConfig="A" fails the first gate.
                                hwcheck = string.IsNullOrEmpty(hwConfig);
                                if (!string.IsNullOrEmpty(hwConfig))
                                {
                                    if (node.Attributes.Count == 0)
                                    {
                                        hwcheck = true;
                                    }
                                    else
                                    {
                                        relev_device_check = false;
                                        var hw_config = node.Attributes.GetNamedItem("HWConfig");
                                        if (hw_config != null)
                                        {
                                            if (hwConfig.CompareTo(hw_config.Value) == 0)
                                            {
                                                hwcheck = true;
                                            }
                                            else
                                            {
                                                hwcheck = false;
                                            }
                                        }
                                    }
                                }
                            }
                            if (hwcheck)
                            {
                                moduleParams[node.Name] = node.InnerXml;
                                found = true;
                            }

                            continue;
                        }
                        else
                        {
                            moduleParams[node.Name] = node.InnerXml;
                            continue;
                        }
                    }
                    // A module is kept only if at least one of its RelevantDevice nodes matched;
                    // ones that did not match leave no trace in the result.
                    if (found)
                    {
                        modulesList[key] = moduleParams;
                    }
                }
            }

            _zipFileComponentFilenames = new Dictionary<string, string>();

            foreach (var key in modulesList.Keys)
            {
                var entry = modulesList[key];
                string filename = string.Empty;
                // Modules without a Filename child are left out of the result.
                entry.TryGetValue("Filename", out filename);
                if (!string.IsNullOrEmpty(filename))
                {

                    // This indexer throws KeyNotFoundException when the named file is not among
                    // the archive entries, which aborts the constructor.
                    localizedFileContents[key] = fileContents[filename.ToLower()];
                    _zipFileComponentFilenames[key] = filename.ToLower();
                }
            }
            return localizedFileContents;
        }

    }
}
