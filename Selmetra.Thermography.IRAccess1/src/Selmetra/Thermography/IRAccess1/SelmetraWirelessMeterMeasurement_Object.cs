/*
 * A COM-visible data holder for one wireless meter reading, implementing
 * SelmetraWirelessMeterMeasurement. Its four properties store and return values unchanged, with no
 * validation or change notification.
 */
namespace Selmetra.Thermography.IRAccess1
{
    using Selmetra.Thermography.IRAccess;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ClassInterfaceType.None, COM callers use the implemented interface instead of a
    /// generated class interface, and the explicit Guid fixes the COM class identity.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("5F6CEA03-C467-4D72-8C47-0187D86D1BD0")]
    public sealed class SelmetraWirelessMeterMeasurement_Object : SelmetraWirelessMeterMeasurement
    {
        private int deviceNumber;
        private int msReading;
        private int frameIndex;
        private string fullMeasurementString;

        /// <summary>
        /// The numbers start at 0 and the string at null until they are assigned.
        /// </summary>
        public SelmetraWirelessMeterMeasurement_Object()
        {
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

        public string FullMeasurementString
        {
            get => 
                this.fullMeasurementString;
            set
            {
                this.fullMeasurementString = value;
            }
        }

        public int MSReading
        {
            get => 
                this.msReading;
            set
            {
                this.msReading = value;
            }
        }

        public int FrameIndex
        {
            get => 
                this.frameIndex;
            set
            {
                this.frameIndex = value;
            }
        }
    }
}
