/*
 * Exposes wireless meter data as device and measurement counts and as a per-frame measurement
 * array. Every member tolerates a missing data source, which is what the public parameterless
 * constructor leaves. GetMeasurementList builds a new list on each call from a frame selection
 * that is wrapped in a MeterDataHandle, and that handle is disposed once the records are copied.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("B3AE0EA8-FC89-4B3A-B75A-D1C6E555AEB3")]
    public sealed partial class MeterReadingHelper : ISelmetraWirelessMeterData
    {
        private IFWCSData _meterData        = null;
        
        private List<SelmetraWirelessDeviceInfo>      _deviceList        = null;
        private List<SelmetraWirelessMeterMeasurement> _readingRecordList = null;
        
        
        /// <summary>
        /// Only this constructor supplies a data source; the public one leaves it null.
        /// </summary>
        internal MeterReadingHelper(IFWCSData meterData)
        {
            _meterData      = meterData;

        }

        public MeterReadingHelper() { }

        /// <summary>
        /// Both counts report 0 when no data source is set, rather than throwing.
        /// </summary>
        public int DeviceInfoCount
        {
            get
            {
                if (null != _meterData)
                {
                    return _meterData.GetDeviceCount();
                }
                return 0;
            }
        }
        
        public int MeasurementCount
        {
            get
            {
                if (null != _meterData)
                {
                    return _meterData.GetRecordCount();
                }

                return 0;
            }
        }
       
        /// <summary>
        /// Each call replaces the cached list. Without a data source it returns an empty array, and
        /// otherwise it returns one entry per record in the selection made for frameNumber.
        /// </summary>
        public SelmetraWirelessMeterMeasurement[]  GetMeasurementList(int frameNumber)
        {
            if (null!= _readingRecordList)
            {
                IDisposable disposable = _readingRecordList as IDisposable;
                if (null != disposable)
                {
                    disposable.Dispose();
                }
                _readingRecordList      = null;
            }
            int         frameIndex  = 0;
            SelmetraWirelessMeterMeasurement_Object item;

            _readingRecordList      = new List<SelmetraWirelessMeterMeasurement>();
            if (null !=_meterData)
            {
                // The selection is wrapped in a handle so it is disposed when the loop ends,
                // including when a record read throws.
                using (MeterDataHandle selectedData  = new MeterDataHandle(_meterData.SelectReadings(frameNumber, true)))
                {
                    int     length  =  selectedData.Get().GetRecordCount();
                    
                    // The loop index is a uint compared with the int record count and cast back to
                    // int for every record accessor.
                    for (uint    index = 0; index < length; ++index)
                    {
                        frameIndex      = selectedData.Get().GetRecordFrameIndex((int)index);
                        
                        item = new SelmetraWirelessMeterMeasurement_Object();
                        item.DeviceNumber        = selectedData.Get().GetRecordDeviceNumber((int)index);
                        item.MSReading           = (int) selectedData.Get().GetRecordOffset_ms((int)index);
                        item.FrameIndex          = frameIndex;
                        item.FullMeasurementString  = selectedData.Get().GetRecordMeasurement((int)index);
                            
                        
                        _readingRecordList.Add(item);
                    }
                }
            }
            
            // ToArray returns a fresh array, so later calls that rebuild the list do not change
            // arrays already handed out.
            return _readingRecordList.ToArray();
        }
    }
}
