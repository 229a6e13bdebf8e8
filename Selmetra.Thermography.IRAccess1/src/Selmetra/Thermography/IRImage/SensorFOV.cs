using System;
using Selmetra.Thermography.IRAccess;
using System.Drawing;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// This abstract class defines a abstract field of view for an IR 
    /// family camera, including thermal imagers and visible light cameras
    /// </summary>
    internal abstract class SensorFOV
    {
        #region Public Methods

        /// <summary>
        /// Derived classes must implement this method such that it returns the 
        /// sensor dimensions and location on the bitmap.
        /// </summary>
        /// <returns>The sensor rectangle</returns>
        public abstract Rectangle GetSensorLocation();

        /// <summary>
        /// Zero adjusts the FOV.  Use only after thermal imager has been appropriately
        /// aligned mechanically with the visible light camera.
        /// </summary>
        /// <param name="zeroPoint">the current position of the thermal imager FOV</param>
        /// <returns>0 on success</returns>
        public abstract int ZeroAdjustment(Point zeroPoint);

        /// <summary>
        /// Return the current FOV offset in pixels
        /// </summary>
        /// <returns>The offset as sort of a difference - the offset signifying how much the IR data is
        /// off-centered against the Visual Light image</returns>
        public abstract Point GetCurrentOffset();

        /// <summary>
        /// Sets the current FOV offset to a raw value
        /// </summary>
        /// <param name="value">The new offset</param>
        public abstract void SetCurrentOffset(Point value);

        /// <summary>
        /// Return the smallest FOV delta in pixels of the thermal imager
        /// relative to the Visual Light image
        /// </summary>
        /// <param name="direction">The direction of the delta</param>
        /// <returns>The size in pixels</returns>
        public abstract Point GetImageOffsetDelta(FusionAdjustmentDirection direction);

        /// <summary>
        /// Returns true if the FOV is adjustable
        /// </summary>
        /// <returns>true if the FOV is adjustable</returns>
        /// <remarks>Non-adjustable FOV comes up in IR Fusion mode and is the norm for the
        /// MultisensorSensorFOV and the IRSensorFOV</remarks>
        public virtual bool IsFOVAdjustable()
        {
            return false;
        }

        /// <summary>
        /// Returns the X travel limit, the point at which the FOV limits.
        /// </summary>
        /// <param name="direction">the direction.  Must not be 0</param>
        /// <returns>
        /// The X distance in pixels the FOV can travel from its current position. 
        /// If the FOV isn't adjustable, 0 is returned.
        /// </returns>
        public int GetXTravelLimit(int direction)
        {
            // A direction of 0 returns -1 instead of a distance, so callers must separate this
            // case from the 0 returned by a fixed FOV.
            if (!IsValidDirection(direction))
            {
                return -1;
            }

            if (!IsFOVAdjustable())
            {
                return 0;
            }

            // The base implementation of GetTravelLimit throws. A derived class that reports an
            // adjustable FOV must override it.
            return GetTravelLimit(true, direction);
        }

        /// <summary>
        /// Returns the Y travel limit, the point at which the FOV limits.
        /// </summary>
        /// <param name="direction">the direction.  Must not be 0</param>
        /// <returns>
        /// The Y distance in pixels the FOV can travel from its current position. 
        /// If the FOV isn't adjustable, 0 is returned.
        /// </returns>
        public int GetYTravelLimit(int direction)
        {
            if (!IsValidDirection(direction))
            {
                return -1;
            }

            if (!IsFOVAdjustable())
            {
                return 0;
            }
            return GetTravelLimit(false, direction);
        }

        /// <summary>
        /// Moves the FOV along the X axis.  Supports either adding or substracting
        /// pixels.<br/><br/> This method will check the movement to stay within appropriate limits, so
        /// the caller should always check the remainder of the travel in the direction when the returned
        /// distance is less than the requested distance
        /// </summary>
        /// <param name="direction">Either -1 for left, or 1 for right.</param>
        /// <param name="numPixels">Must be 0 or greater</param>
        /// <returns>
        /// The distance in pixels the FOV moved. -1 on misuse or on non-adjustable implementations
        /// </returns>
        public int MoveX(int direction, int numPixels)
        {
            if (!IsValidDirection(direction))
            {
                return -1;
            }

            // A zero pixel count passes this check and is forwarded to MoveXY.
            if (numPixels < 0)
            {
                return -1;
            }

            // A fixed FOV returns -1 here, not 0, unlike the travel-limit methods.
            if (!IsFOVAdjustable())
            {
                return -1;
            }
            // Only the sign of the direction is meant to matter; this base class passes the value
            // on unchanged.
            return MoveXY(true, direction, numPixels);
        }


        /// <summary>
        /// Moves the FOV along the Y axis.  Supports either adding or substracting
        /// pixels.<br/><br/> This method will check the movement to stay within appropriate limits, so
        /// the caller should always check the remainder of the travel in the direction when the returned
        /// distance is less than the requested distance
        /// </summary>
        /// <param name="direction">Either -1 for up, or 1 for down.</param>
        /// <param name="numPixels">Must be 0 or greater</param>
        /// <returns>
        /// The distance in pixels the FOV moved. -1 on misuse or on non-adjustable implementations
        /// </returns>
        public int MoveY(int direction, int numPixels)
        {
            if (!IsValidDirection(direction))
            {
                return -1;
            }

            if (numPixels < 0)
            {
                return -1;
            }

            if (!IsFOVAdjustable())
            {
                return -1;
            }
            return MoveXY(false, direction, numPixels);
        }
        #endregion Public Methods

        #region Protected Methodss

        /// <summary>
        /// Returns true if a direction is valid
        /// </summary>
        /// <param name="dir">the direction</param>
        /// <returns>true if the direction is valid</returns>
        protected static bool IsValidDirection(int dir)
        {
            return (dir != 0);
        }

        /// <summary>
        /// This method simply throws an exception to say that 
        /// FOV adjustment is not supported. 
        /// </summary>
        protected static void ThrowFOVAdjustmentNotSupported()
        {
            // Both MoveXY and GetTravelLimit reach this throw unless a derived class overrides
            // them.
            throw new NotSupportedException("FOV adjustment");
        }

        /// <summary>
        /// Implemented by derived FOV's to support travel limits along the X or Y axis
        /// </summary>
        /// <param name="xAxis">true to do traval limits on the X axis</param>
        /// <param name="direction">direction the direction.</param>
        /// <returns> the  distance in pixels the FOV can travel in the requested direction. </returns>
        /// <remarks>Callers should check if an absolute return value is less than the desired travel
        /// in the mean time after having received a 0 in their calls to MoveXY</remarks>
        protected virtual int GetTravelLimit(bool xAxis, int direction)
        {
            ThrowFOVAdjustmentNotSupported();
            // This line is never reached, because the call above always throws.
            return 0; //Just to to suppress a warning by the compiler
        }

        /// <summary>
        /// Implemented by derived FOV's to support FOV movement on either the X or Y axis
        /// </summary>
        /// <param name="xAxis">true if the move shall be along the X axis</param>
        /// <param name="direction">the direction</param>
        /// <param name="numPixels">the number of pixels to move</param>
        /// <returns>the number of pixels actually moved</returns>
        protected virtual int MoveXY(bool xAxis, int direction, int numPixels)
        {
            ThrowFOVAdjustmentNotSupported();
            return 0; //Just to to suppress a warning by the compiler
        }
        #endregion Protected Methods

        #region Constructors

        public SensorFOV()
        {
        }

        #endregion Constructors
    }
}
