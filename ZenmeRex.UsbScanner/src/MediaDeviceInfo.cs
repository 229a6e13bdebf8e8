/*
 * Holds one MTP device and reads the device's identity from files stored on it, which also decides
 * what kind of tool it is. The serial number, model and firmware version stay null until
 * LoadFirmwareSerialInfo has run. Loading first tries a JSON version file under User Data, and
 * falls back to searching for a 100SELMETRA folder only when that does not mark the tool as
 * Acoustic. Dispose disconnects and disposes the device, so any wrapper sharing this object loses
 * the device as well.
 */
using System;
using MediaDevices;
using Newtonsoft.Json; 
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ZenmeRex.UsbScanner.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using System.Linq;

namespace ZenmeRex.UsbScanner.Default
{
    public class MediaDeviceInfo: IMediaDeviceInfo
    {
        private readonly MediaDevice _mediaDevice;
        private string _serialNumber;
        private string _model;
 
        private string _firmwareVersion;

        public MediaDeviceInfo(MediaDevice mediaDevice)
        {
            _mediaDevice = mediaDevice; 
        }

        public MediaDevice MediaDevice
        {
            get
            {
                return _mediaDevice;
            }
        }

        public string DeviceId
        {
            get
            {
                return _mediaDevice.DeviceId;
            }
        } 

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
        }

        public string Model
        {
            get
            {
                return _model;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
        }

        /// <summary>
        /// Reset to Unknown at the start of every load, then set to Acoustic or Rover by whichever
        /// reader succeeds.
        /// </summary>
        public ConnectedToolType ConnectedToolType { get; private set; }

        /// <summary>
        /// Makes up to three attempts on the JSON file. A missing file goes straight to the next
        /// attempt with no pause. A successful parse stores the values and breaks out of the loop,
        /// and any exception is logged and retried.
        /// </summary>
        public void LoadFirmwareSerialInfo()
        {
            ConnectedToolType = ConnectedToolType.Unknown;
            for (int count = 0; count < 3; count++)
            {
                try
                {
                    if (_mediaDevice.IsConnected == false)
                    {
                        _mediaDevice.Connect(MediaDeviceAccess.Default, MediaDeviceShare.Default);
                    }

                    if (_mediaDevice.FileExists(@"User Data\version.conf") == false)
                    {
                        continue;
                    }

                    MediaFileInfo mediaFileInfo = _mediaDevice.GetFileInfo(@"User Data\version.conf");

                    AcousticImagerVersionConfig instrumentVersionConfig = JsonConvert.DeserializeObject<AcousticImagerVersionConfig>(
                                                                                mediaFileInfo.OpenText().ReadToEnd());

                    InstrumentVersionConfig instrumentDetails = instrumentVersionConfig.Instrument;

                    // Prefers SerialNumber; when it is null or empty, InstrumentSerialNumber is
                    // used instead.
                    if (String.IsNullOrEmpty(instrumentDetails.SerialNumber))
                    {
                        _serialNumber = instrumentDetails.InstrumentSerialNumber;
                    }
                    else
                    {
                        _serialNumber = instrumentDetails.SerialNumber;
                    }

                    _model = instrumentDetails.Type;

                    // A missing or empty firmware version is stored as 2.0.0.
                    _firmwareVersion = string.IsNullOrEmpty(instrumentDetails.FirmwareVersion) ? "2.0.0" : instrumentDetails.FirmwareVersion;

                    // The type is set before Refresh. If Refresh throws, the values stay in place,
                    // and the catch still starts another attempt that reads the file again.
                    ConnectedToolType = ConnectedToolType.Acoustic;
                    mediaFileInfo.Refresh();
                }
                catch (Exception exception)
                {
                    ZenmeRexLogger.Logger.LogException("LoadFirmwareSerialInfo", exception);
                    continue;
                }
                break;
            }

            // The Rover search runs only when none of the three JSON attempts succeeded.
            if (ConnectedToolType == ConnectedToolType.Acoustic)
            {
                return;
            }

            RetrieveRoverInfo();
        }

        /// <summary>
        /// Reads the version file inside the first folder named 100SELMETRA found anywhere on the
        /// device. Its lines hold the firmware version at line 0, the serial number at line 1 and
        /// the model at line 3, with line 2 unused. A file with fewer than 4 lines throws, is
        /// logged and retried.
        /// </summary>
        private void RetrieveRoverInfo()
        {
            for (int count = 0; count < 3; count++)
            {
                try
                {
                    // Searches the whole tree from the root on every attempt, which can make each
                    // retry slow on a full device.
                    string[] versionFolderPath = _mediaDevice.GetDirectories(@"\", "100SELMETRA", System.IO.SearchOption.AllDirectories);
                    if (versionFolderPath == null || versionFolderPath.Count() == 0)
                    {
                        continue;
                    }

                    if (_mediaDevice.FileExists(versionFolderPath[0] + @"\.version") == false)
                    {
                        continue;
                    }

                    MediaFileInfo mediaFileInfo = _mediaDevice.GetFileInfo(versionFolderPath[0] + @"\.version");
                    // Splits on \n only, so a file with \r\n line endings leaves a trailing \r on
                    // each stored value.
                    string[] instrumentDetails = mediaFileInfo.OpenText().ReadToEnd().Split(new[] { "\n" }, StringSplitOptions.None);

                    _firmwareVersion = instrumentDetails[0];
                    _serialNumber = instrumentDetails[1];
                    _model = instrumentDetails[3];
                    ConnectedToolType = ConnectedToolType.Rover;
                    mediaFileInfo.Refresh();
                }
                catch (Exception exception)
                {
                    ZenmeRexLogger.Logger.LogException("RetrieveRoverInfo", exception);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Frees the device for every wrapper built on this object; BaseMediaDeviceWrapper.Dispose
        /// ends up here.
        /// </summary>
        public void Dispose()
        {
            if (_mediaDevice != null)
            {
                _mediaDevice.Disconnect();
                _mediaDevice.Dispose();
            }
        }
    }
}
