using System.Drawing;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// The IRSensor's implementation of this
    /// abstract class. 
    /// </summary>
    sealed class IRSensorFOV : SensorFOV
    {
        /// <summary>
        /// This class never assigns a value, so it stays an empty rectangle at (0,0).
        /// </summary>
        protected Rectangle _irSensorRect;

        /// <summary>The IR sensor is the reference of the image it belongs to; nothing of the image is kept.</summary>
        public IRSensorFOV(IRImageBase_WithProperties image)
        {
        }

        #region Public Methods

        /// <summary>
        /// Return the IRSensor rect.
        /// </summary>
        /// <returns>The IRSensor rectangle</returns>
        public sealed override Rectangle GetSensorLocation()
        {
            return _irSensorRect;
        }

        /// <summary>
        /// The sensot FOV has no such adjustment and 1 is always returned.
        /// </summary>
        /// <param name="zeroPoint">the current position of the thermal imager FOV</param>
        /// <returns>1</returns>
        public sealed override int ZeroAdjustment(Point zeroPoint)
        {
            // The result is nonzero because 0 means success. Zero adjustment never succeeds for
            // this sensor.
            return 1;
        }


        /// <summary>
        /// Return the current FOV offset in pixels (IRSensor2IRBitmap => 0 !!).
        /// </summary>
        /// <returns>The offset as sort of a difference - the offset signifying how much the IR data is
        /// off-centered against the Visual Light image</returns>
        public sealed override Point GetCurrentOffset()
        {
            // The IR sensor defines the reference position, so its offset is always zero.
            return new Point(0, 0);
        }

        /// <summary>
        /// Sets the current FOV offset to a raw value.
        /// </summary>
        /// <param name="value">The new offset</param>
        public sealed override void SetCurrentOffset(Point value)
        {
        }

        /// <summary>
        /// Return the smallest FOV delta in pixels of the thermal imager
        /// relative to the Visual Light image
        /// </summary>
        /// <param name="direction">The direction of the delta</param>
        /// <returns>The size in pixels</returns>
        public sealed override Point GetImageOffsetDelta(FusionAdjustmentDirection direction)
        {
            return new Point(0, 0);
        }
        #endregion Public Methods
    }
}
