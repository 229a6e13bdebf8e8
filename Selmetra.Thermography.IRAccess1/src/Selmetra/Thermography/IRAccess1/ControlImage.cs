/*
 * Serves as the base type for control-image adapters. Subclasses supply parallax-offset storage,
 * movement limits and bitmap rendering, and this base holds the control image size and default
 * capability answers. _width and _height start at zero and only a subclass sets them; GetWidth and
 * GetHeight just report them. Dispose() runs the virtual Dispose(true) and then suppresses
 * finalization, so subclasses release their resources by overriding Dispose(bool).
 */
using Selmetra.Thermography.IRAccess;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess1
{
    internal abstract class ControlImage : IDisposable
    {
        /// <summary>
        /// Control image size in pixels; zero until a subclass sets it, returned unchanged by
        /// GetWidth and GetHeight.
        /// </summary>
        protected ushort _width;

        protected ushort _height;

        public abstract short GetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode);

        public abstract short GetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode);

        public abstract void SetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short value);

        public abstract void SetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short value);

        public abstract Rectangle GetSensorFOVRectForDesktop([MarshalAs(UnmanagedType.U1)] bool pipMode, short xParallaxOffset, short yParallaxOffset);

        public abstract int GetParallaxMovementLimitForDesktop([MarshalAs(UnmanagedType.U1)] bool xDir, int dir, [MarshalAs(UnmanagedType.U1)] bool pipMode);

        public abstract int AdjustParallaxForDesktop([MarshalAs(UnmanagedType.U1)] bool xDir, int dir, [MarshalAs(UnmanagedType.U1)] bool pipMode, int numPixels);

        public abstract int ZeroAdjustment(Point zeroPoint);

        public abstract Point GetCurrentOffset();

        public abstract void SetCurrentOffset(Point value);

        public abstract Point GetImageOffsetDelta(FusionAdjustmentDirection direction);

        public abstract Bitmap GetWholeSensorBitmap(int frameIndex, int requiredWidth, int requiredHeight, PixelFormat pixFormat, InterpolationMode interpolationMode, ref int err);

        public abstract Bitmap GetBitmapForIRBlendingOnDesktop(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool pipMode, int requiredWidth, int requiredHeight, short xParallaxOffset, short yParallaxOffset, PixelFormat pixFormat, InterpolationMode interpolationMode, ref int err);

        protected ControlImage()
        {
            _width = 0;
            _height = 0;
        }

        public ushort GetWidth()
        {
            return _width;
        }

        public ushort GetHeight()
        {
            return _height;
        }

        /// <summary>
        /// The capability defaults all answer true; subclasses override the ones that differ, as
        /// ControlImageGladiator does for UsesStandardPIPAreaSizing.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsFOVAdjustmentSupported()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsPIPModeSupported()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsPIPModeRequired()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsFSModeRequired()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UsesStandardPIPAreaSizing()
        {
            return true;
        }

        /// <summary>
        /// The base default ignores the sensor size and reports an empty 0×0 area.
        /// </summary>
        public virtual Size GetPIPAreaSize(Size irSensorSize)
        {
            Size pipAreaSize = new Size(0, 0);
            GC.KeepAlive(this);
            return pipAreaSize;
        }

        /// <summary>
        /// Default ratio of 2. ControlImageGladiator returns the same value when it has no fusion
        /// parameters, and in that case its PIP area is half the control image in each dimension.
        /// </summary>
        public virtual float GetVLAreaSizeToIRAreaSizeRatioInPIPMode()
        {
            return 2f;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        /// <summary>
        /// The virtual Dispose(true) runs first and finalization is suppressed after it; the base
        /// Dispose(bool) has an empty body.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
