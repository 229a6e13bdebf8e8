/*
 * Lists the wireless meters found in the meter data, one entry per device index, holding that
 * device's number, info, user string and display save mode.
 */
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
    public sealed partial class MeterReadingHelper
    {
        /// <summary>The wireless meters the readings came from, as the meter data lists them; empty without meter data.</summary>
        public SelmetraWirelessDeviceInfo[] GetDeviceInfoList()
        {
            // A new list is made on every call, so repeated calls don't pile up entries; null
            // meter data gives a count of 0 and an empty array.
            _deviceList = new List<SelmetraWirelessDeviceInfo>();
            int count = (null != _meterData) ? _meterData.GetDeviceCount() : 0;
            for (int index = 0; index < count; ++index)
            {
                var item = new SelmetraWirelessDeviceInfo_Object();
                item.DeviceNumber = _meterData.GetDeviceNumber(index);
                item.DeviceInfo = _meterData.GetDeviceInfo(index);
                item.DeviceUserString = _meterData.GetDeviceUserString(index);
                item.DeviceDisplaySaveMode = _meterData.GetDeviceDisplaySaveMode(index);
                _deviceList.Add(item);
            }
            return _deviceList.ToArray();
        }
    }
}
