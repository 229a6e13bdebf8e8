namespace Selmetra.Thermography.IRImage
{
    internal abstract partial class IRImageBase
    {
        /// <summary>The embedded control (visible) image; null when the image has none.</summary>
        public Selmetra.Thermography.IRAccess1.ControlImage GetControlImageObj()
        {
            return this._controlImage.get();
        }

        /// <summary>The palette colours (ARGB, one int a pixel, row by row) of a sensor area, as the IR bitmap paints it.</summary>
        public virtual Selmetra.Thermography.LibSupport1.MemoryBlock GetColorMapOfIRSensor(int frameIndex, bool getPIPScaledData, ref System.Drawing.Rectangle rectOnSensor, float emissivity, float bgTempC, float transmissionCorrectionCoeff)
        {
            int err = 0;
            return Selmetra.Thermography.IRAccess1.IRBitmapGenerator.Init(this._tcMapper.get(), this._irSensor.get()).GenerateIRColorArray(frameIndex, getPIPScaledData,
                ref rectOnSensor, emissivity, bgTempC, transmissionCorrectionCoeff, -1, -1, -1, 255, -1, -1, ref err);
        }

        /// <summary>The temperatures of a sensor area of a frame (floats or doubles in the unit asked for, row by row), with their statistics.</summary>
        public virtual Selmetra.Thermography.LibSupport1.MemoryBlock GetTemperatureMapOfIRSensor(int frameIndex, bool tempsInDoubles, bool getPIPScaledData, ref System.Drawing.Rectangle rectOnSensor, float emissivity, float bgTempC, float transmissionCorrectionCoeff, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits, ref double average, ref double stdDev, ref int minTempArrayIndex, ref int maxTempArrayIndex)
        {
            int err = 0;
            return this._irSensor.get().GetTempMap(frameIndex, tempsInDoubles, getPIPScaledData, emissivity, transmissionCorrectionCoeff, bgTempC, desiredTempUnits, ref rectOnSensor, ref err, ref average, ref stdDev, ref minTempArrayIndex, ref maxTempArrayIndex);
        }
    }

    internal abstract partial class IRMovieObjectBase
    {
        /// <summary>The palette colours (ARGB, one int a pixel, row by row) of a sensor area of a frame, as the IR bitmap paints it.</summary>
        public virtual Selmetra.Thermography.LibSupport1.MemoryBlock GetColorMapOfIRSensor(int frameIndex, bool getPIPScaledData, ref System.Drawing.Rectangle rectOnSensor, float emissivity, float bgTempC, float transmissionCorrectionCoeff)
        {
            int err = 0;
            return Selmetra.Thermography.IRAccess1.IRBitmapGenerator.Init(this._tcMapper.get(), this._irSensor.get()).GenerateIRColorArray(frameIndex, getPIPScaledData,
                ref rectOnSensor, emissivity, bgTempC, transmissionCorrectionCoeff, -1, -1, -1, 255, -1, -1, ref err);
        }

        /// <summary>The temperatures of a sensor area of a frame (floats or doubles in the unit asked for, row by row), with their statistics.</summary>
        public virtual Selmetra.Thermography.LibSupport1.MemoryBlock GetTemperatureMapOfIRSensor(int frameIndex, bool tempsInDoubles, bool getPIPScaledData, ref System.Drawing.Rectangle rectOnSensor, float emissivity, float bgTempC, float transmissionCorrectionCoeff, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits, ref double average, ref double stdDev, ref int minTempArrayIndex, ref int maxTempArrayIndex)
        {
            int err = 0;
            return this._irSensor.get().GetTempMap(frameIndex, tempsInDoubles, getPIPScaledData, emissivity, transmissionCorrectionCoeff, bgTempC, desiredTempUnits, ref rectOnSensor, ref err, ref average, ref stdDev, ref minTempArrayIndex, ref maxTempArrayIndex);
        }
    }
}
