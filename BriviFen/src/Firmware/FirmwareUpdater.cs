/*
 * Reads a zipped firmware package, selects the modules that apply to one device type using the
 * package's versions.xml manifest, and flashes them to a GeminiCamera. The constructor reads the
 * zip and calls LoadZipFile, which fills _firmwareComponents with module ID to bytes and
 * _zipFileComponentFilenames with module ID to lower-case file name. UpdateCamera_Rev3 then walks
 * those modules, flashing the engine, init and VLCM modules through UploadFirmwareToCamera as it
 * meets them and the SOC image last. _deviceType decides whether flashing uses the generic call or
 * the Cinder640 one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ionic.Zip;
using BriviFen.Models;
using BriviFen.Models.CameraEngines;
using System.Xml;
using BriviFen.Logger;

namespace BriviFen.Firmware
{
    public class FirmwareUpdater
    {
        private const string firmwarePackageRootNodeName = "FirmwarePackage";
        private const string moduleNodeName = "Module";
        private const string moduleKeyNodeName = "ID";
        private const string moduleVersionValueNodeName = "Version";
        private const string moduleFilenameNodeName = "Filename";
        private const string relevantDeviceNodeName = "RelevantDevice";

        /// <summary>
        /// Module ID to the lower-case zip entry name; UpdateCamera_Rev3 uses it to tell an ".ini"
        /// init module from a binary one.
        /// </summary>
        private Dictionary<string, string> _zipFileComponentFilenames;
        /// <summary>
        /// Holds only the modules the manifest selected for _deviceType, keyed by module ID exactly
        /// as written in the manifest.
        /// </summary>
        private Dictionary<string, byte[]> _firmwareComponents;
        private Dictionary<string, byte[]> _allFirmwareComponents;
        private ZipFile _zipFile;
        private Action<string> _writeLine;
        private string _ipAddress;
        private string _filename = string.Empty;
        private CoreLibrary_DeviceType _deviceType;

        /// <summary>
        /// A failure in ZipFile.Read throws from here. After that, a missing manifest or unreadable
        /// entries only leave fewer or no components, and UpdateCamera_Rev3 returns false when none
        /// remain.
        /// </summary>
        public FirmwareUpdater(CoreLibrary_DeviceType deviceType, MemoryStream firmwareStream, Action<string> writeLine = null)
        {
            _deviceType = deviceType;

            _zipFile = ZipFile.Read(firmwareStream);
            firmwareStream = null;
            GC.Collect(0, GCCollectionMode.Forced);
            GC.GetTotalMemory(forceFullCollection: true);

            _filename = string.Empty;

            _firmwareComponents = LoadZipFile(deviceType, _zipFile);
        }

        private Dictionary<string, byte[]> LoadZipFile(CoreLibrary_DeviceType deviceType, ZipFile zf)
        {
            Dictionary<string, byte[]> allFiles = new Dictionary<string, byte[]>();
            Dictionary<string, byte[]> retval = new Dictionary<string, byte[]>();

            Dictionary<string, Dictionary<string, string>> moduleAttributes = new Dictionary<string, Dictionary<string, string>>();

            string versionXML = string.Empty;

            CoreLibrary_DeviceType masterFirmwareDeviceType = CoreLibrary_DeviceType.Unknown;

            // Maps the device to a second accepted device name for manifest matching. Types not
            // listed fall back to Unknown, so for them only the device's own name or "UNKNOWN" can
            // match.
            switch (deviceType)
            {
                case CoreLibrary_DeviceType.ProvidenceEngine:
                    masterFirmwareDeviceType = CoreLibrary_DeviceType.ProvidenceCamera;
                    break;

                case CoreLibrary_DeviceType.Mir320Engine:
                case CoreLibrary_DeviceType.Mir320EngineItar:
                case CoreLibrary_DeviceType.Mir320EngineRev2:
                case CoreLibrary_DeviceType.Cinder640BaeEngine:
                case CoreLibrary_DeviceType.Cinder640BaeCamera:
                    masterFirmwareDeviceType = CoreLibrary_DeviceType.GeminiCamera;
                    break;

                case CoreLibrary_DeviceType.AuroraEngine:
                case CoreLibrary_DeviceType.AuroraDebugEngine:
                    masterFirmwareDeviceType = CoreLibrary_DeviceType.AuroraEngine;
                    break;

                case CoreLibrary_DeviceType.CinderEngine:
                case CoreLibrary_DeviceType.CinderEngineItar:
                    masterFirmwareDeviceType = CoreLibrary_DeviceType.CinderCamera;
                    break;

                default:
                    break;
            }

            // One try covers the whole read loop, so an error on any entry silently stops reading
            // the remaining entries and keeps those already read.
            try
            {
                if (zf != null)
                {
                    System.Collections.IEnumerator iter = zf.GetEnumerator();

                    while (iter.MoveNext())
                    {
                        ZipEntry e = iter.Current as ZipEntry;
                        if (e != null)
                        {
                            string filename = e.FileName;

                            using (MemoryStream memFile = new MemoryStream())
                            {
                                e.Extract(memFile);
                                memFile.Seek(0x00, System.IO.SeekOrigin.Begin);

                                // Special processing for the Versions.xml manifest
                                if (filename.CompareTo("versions.xml") == 0)
                                {
                                    StreamReader sReader = new StreamReader(memFile);
                                    versionXML = sReader.ReadToEnd();
                                }
                                else
                                {
                                    // The buffer is sized from UncompressedSize and filled with a
                                    // single Read from the extracted stream.
                                    byte[] buffer = new byte[e.UncompressedSize];
                                    memFile.Read(buffer, 0, (int)e.UncompressedSize);
                                    allFiles[filename.ToLower()] = buffer;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Parse the version file and then load the requested files
            if (!string.IsNullOrEmpty(versionXML))
            {
                string deviceTypeString = deviceType.ToString().ToUpper();
                string masterFirmwareDeviceTypeString = masterFirmwareDeviceType.ToString().ToUpper();

                // Parse the XML document
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(versionXML);

                // Get a list of the module nodes
                XmlNodeList nodeList = doc.SelectNodes("/" + firmwarePackageRootNodeName + "/" + moduleNodeName);
                foreach (XmlNode moduleNode in nodeList)
                {
                    Dictionary<string, string> attributes = new Dictionary<string, string>();
                    string moduleKey = string.Empty;

                    int relevantDeviceCount = 0;
                    bool appliesToDevice = false;
                    string relevantDevice = string.Empty;

                    // Get all the module attributes and store them for later lookup...
                    foreach (XmlNode attrNode in moduleNode.ChildNodes)
                    {
                        // Store the Key (Module ID)
                        if (attrNode.Name.ToUpper().CompareTo(moduleKeyNodeName) == 0)
                        {
                            // A module without an ID child is stored under "", and a later module
                            // with the same ID replaces an earlier one.
                            moduleKey = attrNode.InnerXml;
                        }
                        // For the relevant devices node, store each occurring entry...
                        else if (relevantDeviceNodeName.ToUpper().CompareTo(attrNode.Name.ToUpper()) == 0)
                        {
                            relevantDeviceCount++;
                            relevantDevice = attrNode.InnerText;

                            // Is this device relevant?
                            if (deviceTypeString.CompareTo(relevantDevice.ToUpper()) == 0 || masterFirmwareDeviceTypeString.CompareTo(relevantDevice.ToUpper()) == 0)
                            {
                                attributes[attrNode.Name] = attrNode.InnerXml;
                                appliesToDevice = true;
                            }
                        }
                        // Everything else, record as a standard key/value pair...
                        else
                        {
                            attributes[attrNode.Name] = attrNode.InnerXml;
                        }
                    }

                    // Included if relevant device is empty OR applies to this device...
                    if (relevantDeviceCount == 0 || appliesToDevice)
                    {
                        moduleAttributes[moduleKey] = attributes;
                    }
                }
            }

            // Run through each file and pull back the real bytes...
            _zipFileComponentFilenames = new Dictionary<string, string>();
            foreach (string key in moduleAttributes.Keys)
            {
                Dictionary<string, string> row = moduleAttributes[key];
                string filename = string.Empty;

                // Modules without a Filename child are skipped. A Filename naming an entry absent
                // from the zip makes the indexer throw KeyNotFoundException, which is not caught
                // here, so the constructor throws.
                row.TryGetValue(moduleFilenameNodeName, out filename);
                if (!string.IsNullOrEmpty(filename))
                {
                    retval[key] = allFiles[filename.ToLower()];
                    _zipFileComponentFilenames[key] = filename.ToLower();
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns false at once when no components were selected, and otherwise true unless a
        /// module step below fails and breaks the loop; failures inside UploadFirmwareToCamera
        /// surface as exceptions, not as false.
        /// </summary>
        public bool UpdateCamera_Rev3(GeminiCamera camera, bool forceAllUpdates, string ipAddress)
        {
            _ipAddress = ipAddress;

            // If no firmware files were found, exit early
            if (_firmwareComponents.Count == 0)
            {
                return false;
            }

            bool retval = true;

            string splashImageName = "Splash";

            // Display the sploosh image if we have one...
            byte[] splash = null;
            // A module with the exact ID "Splash" is shown on the camera LCD before anything is
            // flashed; it matches none of the flash branches below.
            if (_firmwareComponents.TryGetValue(splashImageName, out splash))
            {
                MemoryStream msBmp = new MemoryStream(splash);
                camera.ShowLCDImage(msBmp, splashImageName, _ipAddress);

                splash = null;
            }

            byte[] socImage = null;

            int updateCnt = _firmwareComponents.Count;
            int updateInterval = 100 / (updateCnt + 2);

            // Keys are compared upper-cased, but the lookups use the upper-case names exactly, so
            // only IDs written in upper case get flashed. A lower-case "soc" reaches the SOC
            // branch, fails the lookup, sets false and ends the loop, while lower-case forms of
            // the other three fail ContainsKey and are skipped. Modules are flashed in dictionary
            // enumeration order.
            foreach (string key in _firmwareComponents.Keys)
            {
                FirmwareTarget flashType = FirmwareTarget.Unknown;
                int targetStartingBlock = 0;
                byte[] binData = null;
                int startingPoint = 0;
                int dataLength = 0;

                bool allDataLoaded = false;

                // SOC is special... we reserve the upload of that
                // image until the SDK is mounted so that the upload does not fail.
                if (allDataLoaded == false && key.ToUpper().CompareTo("SOC") == 0)
                {
                    try
                    {
                        SelmetraLogger.Logger.LogDebug("Reserving SOC update for last");

                        socImage = _firmwareComponents["SOC"];
                    }
                    catch
                    {
                        binData = null;
                        retval = false;
                        // Each branch's break ends the whole loop and skips any remaining modules,
                        // but a SOC image already captured is still flashed below.
                        break;
                    }
                }

                // IIS Rev3...
                if (allDataLoaded == false && key.ToUpper().CompareTo("ENGINE NIOS") == 0 && _firmwareComponents.ContainsKey(@"ENGINE NIOS"))
                {
                    try
                    {
                        SelmetraLogger.Logger.LogDebug("Updating ENGINE NIOS");

                        flashType = FirmwareTarget.Engine;
                        binData = _firmwareComponents["ENGINE NIOS"];
                        targetStartingBlock = 0;
                        startingPoint = 0;
                        dataLength = binData.Length;
                        allDataLoaded = true;
                    }
                    catch
                    {
                        binData = null;
                        retval = false;
                        break;
                    }
                }

                // IIS Rev3...
                if (allDataLoaded == false && key.ToUpper().CompareTo("APTINA INIT") == 0 && _firmwareComponents.ContainsKey(@"APTINA INIT"))
                {
                    try
                    {
                        SelmetraLogger.Logger.LogDebug("Updating APTINA INIT");

                        flashType = FirmwareTarget.Aptina;

                        // An init module whose zip file name ends in ".ini", in any case, is
                        // converted by Mir320Engine.GenerateVisibleLightScript; any other file is
                        // flashed as raw bytes.
                        if (_zipFileComponentFilenames[key].ToUpper().EndsWith(".INI"))
                        {
                            using (MemoryStream msIn = new MemoryStream(_firmwareComponents["APTINA INIT"]))
                            {
                                binData = Mir320Engine.GenerateVisibleLightScript(new StreamReader(msIn));
                                int x_test = Convert.ToInt32(binData[1]);
                            }
                        }
                        else
                        {
                            binData = _firmwareComponents["APTINA INIT"];
                        }

                        targetStartingBlock = 0xA;
                        startingPoint = 0;
                        dataLength = binData.Length;
                        allDataLoaded = true;
                    }
                    catch
                    {
                        binData = null;
                        retval = false;
                        break;
                    }
                }

                // IIS Rev3...
                if (allDataLoaded == false && key.ToUpper().CompareTo("VLCM VERSION") == 0 && _firmwareComponents.ContainsKey(@"VLCM VERSION"))
                {
                    try
                    {
                        SelmetraLogger.Logger.LogDebug("Updating VLCM");

                        flashType = FirmwareTarget.VLCM;
                        binData = _firmwareComponents["VLCM VERSION"];
                        targetStartingBlock = 0;
                        startingPoint = 0;
                        dataLength = binData.Length;
                        allDataLoaded = true;
                    }
                    catch
                    {
                        binData = null;
                        retval = false;
                        break;
                    }
                }

                // Only a module that matched one of the three branches is flashed, and its buffer
                // is dropped right after.
                if (allDataLoaded == true)
                {
                    UploadFirmwareToCamera(camera, flashType, (uint)targetStartingBlock, binData, startingPoint, dataLength);

                    binData = null;
                }
            }

            // Runs after the loop even when a module step broke out early, passing 0xFFFFFFFF as
            // the starting block.
            if (socImage != null)
            {
                SelmetraLogger.Logger.LogDebug("Updating SOC");

                int targetStartingBlock = -1;
                int startingPoint = 0;
                int dataLength = socImage.Length;
                FirmwareTarget flashType = FirmwareTarget.CameraMainBoard;

                UploadFirmwareToCamera(camera, flashType, 0xFFFFFFFF, socImage, startingPoint, dataLength);

                socImage = null;

                retval = retval && true;
            }

            return retval;
        }

        /// <summary>
        /// Dispatches one image to the camera by target. For Engine, Aptina and VLCM, a
        /// Cinder640BaeCamera uses FlashProgram_Cinder640, and every other device uses FlashProgram
        /// with the given starting block. CameraMainBoard always goes through UpdateOsImage. Any
        /// other target writes nothing and still counts as success.
        /// </summary>
        private void UploadFirmwareToCamera(GeminiCamera camera, FirmwareTarget target, uint startingBlockInTarget, byte[] binData, int dataLengthStartingPoint, int dataLengthTotal)
        {
            bool success = false;

            uint maxlen = (uint)binData.Length;

            try
            {
                switch (target)
                {
                    case FirmwareTarget.Engine:
                        SelmetraLogger.Logger.LogDebug("Installing NIOS firmware...");
                        if(_deviceType != CoreLibrary_DeviceType.Cinder640BaeCamera)
                        {
                            camera.FlashProgram(Mir320Engine.FlashType.Serial, startingBlockInTarget, binData);
                        }
                        else
                        {
                            camera.FlashProgram_Cinder640(target, binData, _deviceType);
                        }
                        break;

                    case FirmwareTarget.CameraMainBoard:
                        SelmetraLogger.Logger.LogDebug("Installing SOC firmware...");
                        camera.UpdateOsImage(binData);
                        break;

                    // Handle Aptina having an INI OR BIN extension...
                    case FirmwareTarget.Aptina:
                        SelmetraLogger.Logger.LogDebug("Installing Aptina file...");
                        if(_deviceType != CoreLibrary_DeviceType.Cinder640BaeCamera)
                        {
                            camera.FlashProgram(Mir320Engine.FlashType.Serial, startingBlockInTarget, binData);
                        }
                        else
                        {
                            camera.FlashProgram_Cinder640(target, binData, _deviceType);
                        }
                        break;

                    case FirmwareTarget.VLCM:
                        SelmetraLogger.Logger.LogDebug("Installing VLCM file...");
                        if(_deviceType != CoreLibrary_DeviceType.Cinder640BaeCamera)
                        {
                            camera.FlashProgram(Mir320Engine.FlashType.VLCM, startingBlockInTarget, binData);
                        }
                        else
                        {
                            camera.FlashProgram_Cinder640(target, binData, _deviceType);
                        }
                        break;
                }

                dataLengthStartingPoint += binData.Length;
                success = true;
            }
            catch(Exception ex)
            {
                // An exception whose message contains "Unexpected result (time out?)" counts as
                // success. Any other is logged and replaced by a plain Exception, so callers do
                // not see its original type.
                if(ex.Message.Contains("Unexpected result (time out?)"))
                {
                    success = true;
                }
                else
                {
                    SelmetraLogger.Logger.LogException("UploadFirmwareToCamera", ex);
                    success = false;
                }
            }

            if (success == false)
            {
                throw new Exception();
            }
        }         
    }
}
