/*
 * Wraps a VLData object so that a non-FlexCam visible-light image can be used through the
 * ControlImage API. Capability queries, field-of-view geometry, travel limits, adjustments and
 * bitmap requests are forwarded to _vlData, while parallax offsets go through the IVLData
 * interface field _vlDataItf. Only UsesStandardPIPAreaSizing and
 * GetVLAreaSizeToIRAreaSizeRatioInPIPMode add logic of their own, both built on IsPIPModeSupported
 * and GetPIPAreaSize. Failure codes from VLData become sentinel results: an empty rectangle or -1.
 */
using System;

namespace Selmetra.Thermography.IRAccess1
{
    /// <title>
    ///     Internal class <c>GenericControlImage</c> provides the code-behind implementation
    ///     of the <c>IControlImage</c> interface for common non-FlexCam control image objects.
    /// </title>
    internal sealed class GenericControlImage : ControlImage
    {
        /* ------- code behind implementation for IControlImage interface ------- */
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public sealed override bool IsFOVAdjustmentSupported()
        {
            bool fovAdjustmentSupported = _vlData.IsFOVAdjustmentSupported();
            System.GC.KeepAlive(this);
            return fovAdjustmentSupported;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public sealed override bool IsPIPModeSupported()
        {
            bool pipModeSupported = _vlData.IsPIPModeSupported();
            System.GC.KeepAlive(this);
            return pipModeSupported;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public sealed override bool IsPIPModeRequired()
        {
            bool pipModeRequired = _vlData.IsPIPModeRequired();
            System.GC.KeepAlive(this);
            return pipModeRequired;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public sealed override bool IsFSModeRequired()
        {
            bool fsModeRequired = _vlData.IsFSModeRequired();
            System.GC.KeepAlive(this);
            return fsModeRequired;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public sealed override bool UsesStandardPIPAreaSizing()
        {
            // Without PIP support the answer is false before any size is read.
            if (IsPIPModeSupported() != true)
            {
                /* this camera doesn't support PIP, so no sense asking if it uses standard PIP
                 * sensor sizing, it certainly does not
                 */
                return false;
            }

            System.Drawing.Size sensorSize = new System.Drawing.Size(0, 0);
            // The PIP area is requested with a 0 by 0 IR sensor size.
            System.Drawing.Size pipAreaSize = GetPIPAreaSize(sensorSize);

            int pipAreaWidth = pipAreaSize.Width;
            int pipAreaHeight = pipAreaSize.Height;

            ushort cameraWidth = _width;

            // Standard sizing means the camera image is exactly twice the PIP area in both
            // directions. A 640 by 480 image with a 320 by 240 area gives true, while 960 by 480
            // gives a quotient of 3 in X and returns false. Any zero dimension returns false
            // before the modulo could divide by zero.
            if ((cameraWidth != 0))
            {
                ushort cameraHeight = _height;

                if ((cameraHeight != 0) && (pipAreaWidth != 0) && (pipAreaHeight != 0))
                {
                    if (((cameraWidth % pipAreaWidth) == 0) && (Convert.ToInt32(cameraWidth / pipAreaWidth) == 2) && ((cameraHeight % pipAreaHeight) == 0) && (Convert.ToInt32(cameraHeight / pipAreaHeight) == 2))
                    {
                        return true;
                    }

                    return false;
                }
            }

            return false;
        }

        public sealed override System.Drawing.Size GetPIPAreaSize(System.Drawing.Size irSensorSize)
        {
            System.Drawing.Size pipAreaSize = _vlData.GetPIPAreaSize(irSensorSize);
            System.GC.KeepAlive(this);
            return pipAreaSize;
        }

        public sealed override float GetVLAreaSizeToIRAreaSizeRatioInPIPMode()
        {
            if (IsPIPModeSupported() != true)
            {
                /* if it doesn't support PIP, then there is no difference in size between the
                 * VL area and the IR/blended area
                 */
                float noPipRatio = 1.0F;
                System.GC.KeepAlive(this);
                return noPipRatio;
            }

            System.Drawing.Size sensorSize = new System.Drawing.Size(0, 0);
            System.Drawing.Size pipAreaSize = GetPIPAreaSize(sensorSize);

            // The ratio is the visible-light data width over the PIP area width, computed in
            // floating point, so 640 and 320 give 2.0; heights play no part.
            double vlWidth = System.Convert.ToSingle(_vlData.GetVLDataWidth());
            float ratio = System.Convert.ToSingle(Convert.ToDouble(vlWidth) / System.Convert.ToDouble(pipAreaSize.Width));
            System.GC.KeepAlive(this);
            return ratio;
        }

        public sealed override short GetXParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            // Offsets are read through the interface field and narrowed to short.
            short xParallaxOffset = (short)_vlDataItf.ReadXParallaxOffsetField(pipMode);
            System.GC.KeepAlive(this);
            return xParallaxOffset;
        }

        public sealed override short GetYParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            short yParallaxOffset = (short)_vlDataItf.ReadYParallaxOffsetField(pipMode);
            System.GC.KeepAlive(this);
            return yParallaxOffset;
        }

        public sealed override void SetXParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, short value)
        {
            // Writes go straight to the VLData field for the given mode, with no clamping here.
            _vlDataItf.WriteXParallaxOffsetField(pipMode, value);
            System.GC.KeepAlive(this);
        }

        public sealed override void SetYParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, short value)
        {
            _vlDataItf.WriteYParallaxOffsetField(pipMode, value);
            System.GC.KeepAlive(this);
        }

        public sealed override System.Drawing.Rectangle GetSensorFOVRectForDesktop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, short xParallaxOffset, short yParallaxOffset)
        {
            System.Drawing.Rectangle fovRect = new System.Drawing.Rectangle(); /* should be guaranteed to be initialized by call to GetFOV when return value is zero */

            // A nonzero return from GetFOV is treated as failure and yields Rectangle.Empty; the
            // rectangle filled in by GetFOV is used only on a zero return.
            if (_vlData.GetFOV(pipMode, xParallaxOffset, yParallaxOffset, ref fovRect) != 0)
            {
                System.GC.KeepAlive(this);
                return System.Drawing.Rectangle.Empty;
            }

            return fovRect;
        }

        public sealed override int GetParallaxMovementLimitForDesktop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool xDir, int dir, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            // Only the sign of dir is passed on: negative means the negative direction and zero or
            // positive the other. Unlike the FlexCam version, a zero dir is not rejected here.
            bool negativeDirection = dir < 0;
            int travelLimit = _vlData.GetRemainingFOVTravelLimit(pipMode, xDir, negativeDirection);
            System.GC.KeepAlive(this);
            return travelLimit;
        }

        public sealed override int AdjustParallaxForDesktop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool xDir, int dir, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, int numPixels)
        {
            int val = default(int);
            bool negativeDirection = dir < 0;

            // A nonzero status from AdjustFOV becomes -1; otherwise the value AdjustFOV wrote to
            // val is returned.
            if (_vlData.AdjustFOV(xDir, negativeDirection, numPixels, ref val) != 0)
            {
                System.GC.KeepAlive(this);
                return -1;
            }

            return val;
        }

        public sealed override int ZeroAdjustment(System.Drawing.Point zeroPoint)
        {
            // Unlike FlexCam, the zero point is passed on, and VLData's own result code is
            // returned.
            int result = _vlData.ZeroAdjustment(zeroPoint);
            System.GC.KeepAlive(this);
            return result;
        }

        public sealed override System.Drawing.Point GetCurrentOffset()
        {
            // Reads the non-PIP offsets through this class's own getters.
            System.Drawing.Point offset = new System.Drawing.Point(System.Convert.ToInt32(GetXParallaxOffset(false)), System.Convert.ToInt32(GetYParallaxOffset(false)));
            System.Drawing.Point currentOffset = offset;
            System.GC.KeepAlive(this);
            return currentOffset;
        }

        public sealed override void SetCurrentOffset(System.Drawing.Point value)
        {
            // Point coordinates are narrowed to short and stored as the non-PIP offsets.
            SetXParallaxOffset(false, (short)value.X);
            SetYParallaxOffset(false, (short)value.Y);
            System.GC.KeepAlive(this);
        }

        public sealed override System.Drawing.Point GetImageOffsetDelta(Selmetra.Thermography.IRAccess.FusionAdjustmentDirection direction)
        {
            System.Drawing.Point offsetDelta = _vlData.GetImageOffsetDelta(direction);
            System.GC.KeepAlive(this);
            return offsetDelta;
        }

        public sealed override System.Drawing.Bitmap GetWholeSensorBitmap(int frameIndex, int requiredWidth, int requiredHeight, System.Drawing.Imaging.PixelFormat requiredPixelFormat, System.Drawing.Drawing2D.InterpolationMode interpolationMode, ref int err)
        {
            // Returns VLData's visible-light bitmap for the requested size, pixel format and
            // interpolation mode, with err filled in by VLData.
            System.Drawing.Bitmap vlDataBitmap = _vlData.GetVLDataBitmap(requiredWidth, requiredHeight, requiredPixelFormat, interpolationMode, ref err);
            System.GC.KeepAlive(this);
            return vlDataBitmap;
        }

        public sealed override System.Drawing.Bitmap GetBitmapForIRBlendingOnDesktop(int frameIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, int requiredWidth, int requiredHeight, short xParallaxOffset, short yParallaxOffset, System.Drawing.Imaging.PixelFormat requiredPixelFormat, System.Drawing.Drawing2D.InterpolationMode interpolationMode, ref int err)
        {
            System.Drawing.Bitmap fovBitmap = _vlData.GetFOVBitmap(pipMode, requiredWidth, requiredHeight, xParallaxOffset, yParallaxOffset, requiredPixelFormat, interpolationMode, ref err);
            System.GC.KeepAlive(this);
            return fovBitmap;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
        {
            // On explicit disposal the interface field is cleared first and the base class is
            // disposed next; the nested finally disposes _vlData even if base.Dispose throws. On
            // the finalizer path only the base class is disposed, because other managed objects
            // may already have been finalized.
            if (A_0 == true)
            {
                /* dispose managed resources */
                try
                {
                    _vlDataItf = null;
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        ((System.IDisposable)(_vlData)).Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Visible-light data object that does the actual work and is disposed together with this
        /// wrapper.
        /// </summary>
        private readonly Selmetra.Thermography.IRData.VLData _vlData = null;
        /// <summary>
        /// Interface view used only to read and write the parallax offset fields; cleared on
        /// disposal.
        /// </summary>
        private Selmetra.Thermography.IRData.IVLData _vlDataItf = null;
    }
}
