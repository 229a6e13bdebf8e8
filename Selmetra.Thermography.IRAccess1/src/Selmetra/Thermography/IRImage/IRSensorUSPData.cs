/*
 * Handles pyro sensor data stored as unsigned 16-bit values. Pixel energy comes from
 * `ReadUnsignedSensorValue` over `_sensorData`, and the valid range is 0 to 65535, the full
 * unsigned span. Disposal holds nothing of its own and forwards both branches to the base class.
 */
namespace Selmetra.Thermography.IRImage
{
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    internal abstract class IRSensorUSPData : IRSensorPData
    {
        public override IR_SENSOR_DATA_TYPE GetIRSensorDataType() => 
            IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_USpyro;

        public override int GetSensorValue_Energy(int frameIndex, int pixelIndex) => 
            this.ReadUnsignedSensorValue(frameIndex, this._sensorData, pixelIndex);

        protected override int MIN_SENSOR_VALUE() => 
            0;

        protected override int MAX_SENSOR_VALUE() => 
            0xffff;

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (!A_0)
            {
                base.Dispose(false);
            }
            else
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {
                }
            }
        }
    }
}
