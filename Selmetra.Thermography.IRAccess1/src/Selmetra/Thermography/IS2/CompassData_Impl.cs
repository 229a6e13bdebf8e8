/*
 * Holds one compass reading that is fixed at construction and returns it for any frame index, so
 * every frame reports the same validity, bearing and pitch. Dispose frees nothing of its own here;
 * it calls Dispose(true) and suppresses finalization, and a derived class can override
 * Dispose(bool) to add cleanup.
 */
namespace Selmetra.Thermography.IS2
{
    using Selmetra.Thermography.IRAccess;
    using System;
    using System.Runtime.InteropServices;

    internal class CompassData_Impl : CompassData, IDisposable
    {
        protected bool _compassReadingValid;
        protected double _compassBearing;
        protected double _compassPitch;

        public CompassData_Impl([MarshalAs(UnmanagedType.I1)] bool compassReadingValid, double compassBearing, double compassPitch)
        {
            this._compassReadingValid = compassReadingValid;
            this._compassBearing = compassBearing;
            this._compassPitch = compassPitch;
        }

        /// <summary>
        /// frameIndex is ignored by all three getters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual bool GetCompassReadingValid(int frameIndex)
        {
            return this._compassReadingValid;
        }

        public virtual double GetCompassBearing(int frameIndex)
        {
            return this._compassBearing;
        }

        public virtual double GetCompassPitch(int frameIndex)
        {
            return this._compassPitch;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
