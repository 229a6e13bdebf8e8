/*
 * Wraps a phantom camera as a streaming image source, handing it and a temperature unit to the
 * base model while keeping its own reference and a one-slot calibration lock.
 */
using System;
using System.Threading;
using Selmetra.Thermography.IRAccess.Streaming;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    public class PhantomImageSourceModel : BaseStreamingImageSourceModel, IDisposable
    {
        #region Fields
        private Semaphore _calibrationLock;
        private PhantomCamera_Interface _engine;
        #endregion

        #region Constructor
        /// <summary>
        /// Leaves _engine and _calibrationLock null.
        /// </summary>
        public PhantomImageSourceModel() : base(null, TEMP_UNIT.Celsius)
        { }

        public PhantomImageSourceModel(PhantomCamera_Interface camera_Interface, TEMP_UNIT tempUnit) :
            base(camera_Interface, tempUnit)
        {
            // Starts with no free slot; the release below opens the one slot, so one holder at a
            // time can take it.
            _calibrationLock = new Semaphore(0, 1);
            _calibrationLock.Release(1);

            _engine = camera_Interface;
        }

        #endregion
    }
}
