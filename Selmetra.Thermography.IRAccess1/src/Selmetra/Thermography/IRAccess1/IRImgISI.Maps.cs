using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    internal abstract partial class IRImgISI
    {
        /// <summary>The angle the image is shown rotated by, as the image object reports it.</summary>
        protected float GetCurrentRotationAngle()
        {
            float rotationAngle = 0f;
            _imageObj.GetCurrentRotationAngle(true, ref rotationAngle);
            return rotationAngle;
        }

        /// <summary>
        /// The temperatures of the sensor pixel rectangle for the PIP scaling chosen (4 bytes a
        /// float, 8 a double), with their statistics, as the movie gives them.
        /// </summary>
        public virtual IDisposableDataBlock GetTempMapOfIRSensor3Ex(int frameIndex, bool tempsInDoubles, bool getPIPScaledData, Rectangle rectOnSensor, double emissivity, double bgTempC, TemperatureUnit desiredTempUnits, out double average, out double stdDev, out int minTempArrayIndex, out int maxTempArrayIndex)
        {
            int err = 0;
            Selmetra.Thermography.IRImage.IRImageBase imageObj = _imageObj;
            Rectangle sensorPixelsRect = imageObj.GetSensorPixelsRect(getPIPScaledData);
            average = 0.0;
            stdDev = 0.0;
            minTempArrayIndex = 0;
            maxTempArrayIndex = 0;
            using (MemoryBlockHandle map = new MemoryBlockHandle(imageObj.GetTemperatureMapOfIRSensor(frameIndex, tempsInDoubles, getPIPScaledData, ref sensorPixelsRect, (float)emissivity, (float)bgTempC, imageObj.GetTransmissionCorrectionCoefficient(), desiredTempUnits, ref average, ref stdDev, ref minTempArrayIndex, ref maxTempArrayIndex)))
            {
                IDisposableDataBlock result = DisposableDataBlockImpl.New(new MemoryBlockHandle(map), (ushort)(tempsInDoubles ? 8 : 4), sensorPixelsRect, ref err);
                GC.KeepAlive(this);
                return result;
            }
        }
    }
}
