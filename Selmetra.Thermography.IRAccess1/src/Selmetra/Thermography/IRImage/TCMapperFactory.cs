/*
 * Chooses the TCMapper implementation for an IR sensor from its data type. 32-bit sensor data gets
 * TCMapper_Romulus, and every other type, including 14-bit and 16-bit, gets TCMapper_Nemesis. The
 * palette, isotherm and colour-alarm scale setups are passed to the chosen constructor unchanged,
 * and problems come back through err, which New does not inspect.
 */
namespace Selmetra.Thermography.IRImage
{
    /// <title>
    ///     Internal class <c>TCMapperFactory</c>
    /// </title>
    internal class TCMapperFactory : System.IDisposable
    {
        /// <summary>
        /// Private constructor: the class is used only through the static New.
        /// </summary>
        private TCMapperFactory()
        {
        }

        public static TCMapper New(int numDistinctPaletteColors, IRSensor irSensor, Selmetra.Thermography.IRData.IIRPaletteScaleSetup palScaleSetup, Selmetra.Thermography.IRData.IIRIsothermScaleSetup isoScaleSetup, Selmetra.Thermography.IRData.IIRColorAlarmScaleSetup caScaleSetup, ref int err)
        {
            TCMapper tcMapper = null;

            // The mapper is constructed and returned whatever err ends up holding, so callers need
            // to check err as well as the returned object.
            switch (irSensor.GetIRSensorDataType())
            {
                case IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_14:
                    {
                        tcMapper = new TCMapper_Nemesis(numDistinctPaletteColors, irSensor, palScaleSetup, isoScaleSetup, caScaleSetup, ref err);
                    }
                    break;

                case IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_16:
                    {
                        tcMapper = new TCMapper_Nemesis(numDistinctPaletteColors, irSensor, palScaleSetup, isoScaleSetup, caScaleSetup, ref err);
                    }
                    break;

                case IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_32:
                    {
                        tcMapper = new TCMapper_Romulus(numDistinctPaletteColors, irSensor, palScaleSetup, isoScaleSetup, caScaleSetup, ref err);
                    }
                    break;

                default:
                    { /* any other sensor data type uses the Nemesis mapper */
                        tcMapper = new TCMapper_Nemesis(numDistinctPaletteColors, irSensor, palScaleSetup, isoScaleSetup, caScaleSetup, ref err);
                    }
                    break;

            }

            return tcMapper;
        }

        /// <summary>
        /// No resources of its own; Dispose() calls this with true and then suppresses
        /// finalization.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
