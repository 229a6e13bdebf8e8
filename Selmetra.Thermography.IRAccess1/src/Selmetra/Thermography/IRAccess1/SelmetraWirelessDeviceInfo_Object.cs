/*
 * A COM-visible data holder for one wireless device's details, implementing
 * SelmetraWirelessDeviceInfo. Its four properties store and return whatever they are given, with
 * no checks or change notification.
 */
namespace Selmetra.Thermography.IRAccess1
{
    using Selmetra.Thermography.IRAccess;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach the members only
    /// through implemented interfaces; the fixed Guid keeps the COM class identity the same.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("E6FE9087-B611-4A2D-A256-049EBDE8749D")]
    public sealed class SelmetraWirelessDeviceInfo_Object : SelmetraWirelessDeviceInfo
    {
        private int deviceNumber;
        private string deviceInfo;
        private string deviceUserString;
        private int deviceDisplaySaveMode;

        /// <summary>
        /// The numbers start at 0 and the strings at null until they are set.
        /// </summary>
        public SelmetraWirelessDeviceInfo_Object()
        {
        }

        public int DeviceDisplaySaveMode
        {
            get => 
                this.deviceDisplaySaveMode;
            set
            {
                this.deviceDisplaySaveMode = value;
            }
        }

        public string DeviceInfo
        {
            get => 
                this.deviceInfo;
            set
            {
                this.deviceInfo = value;
            }
        }

        public string DeviceUserString
        {
            get => 
                this.deviceUserString;
            set
            {
                this.deviceUserString = value;
            }
        }

        public int DeviceNumber
        {
            get => 
                this.deviceNumber;
            set
            {
                this.deviceNumber = value;
            }
        }
    }
}
