/*
 * Implements the control-image contract for one size pairing. New accepts a 640×480 control image
 * with a 120 or 160 by 120 IR sensor, clamps the stored non-PIP parallax offsets into range and
 * builds the instance. Offsets are not held here: every get and set goes through _iiGladiator,
 * separately for each pipMode value. Offset limits and the PIP area come from fixed defaults
 * (±160, ±120, half the control size) or, when fusion parameters are given, from the field of view
 * centred in the control image. The desktop helpers clamp offsets, measure the remaining room and
 * step offsets against those limits, and both bitmap methods forward to one internal renderer.
 */
using SmartHandles;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRAccess1
{
    internal sealed partial class ControlImageGladiator : ControlImage
    {
        /// <summary>
        /// Same magnitudes as the defaults that GetXAxisMaxParallaxOffset and
        /// GetYAxisMaxParallaxOffset return without fusion parameters.
        /// </summary>
        protected const short ABS_OF_MAX_X_PARALLAX = 160;

        protected const short ABS_OF_MAX_Y_PARALLAX = 120;

        /// <summary>
        /// Holds the parallax offsets, kept apart for PIP and non-PIP mode. Every offset read or
        /// write in this class goes to it, so New must set it before any offset method runs.
        /// </summary>
        private IIRSimpleImageInfo _iiGladiator;

        /// <summary>
        /// Control image passed to New; its width and height become _width and _height.
        /// </summary>
        private IControlImageDataRGB565 _controlImage;

        /// <summary>
        /// Optional. Null selects the default ±160/±120 limits and a half-size PIP area; otherwise
        /// its field of view sizes both the PIP area and the limits.
        /// </summary>
        private IIRFusionParallaxParams _fusionParallaxParameters;

        /// <summary>
        /// Instances are made by New, which fills every field after this constructor runs.
        /// </summary>
        protected ControlImageGladiator()
        {
            _iiGladiator = null;
            _controlImage = null;
        }

        /// <summary>
        /// True exactly when no fusion parameters were given, which sends
        /// GetSensorFOVRectForDesktop down the half-size branch.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool UsesStandardPIPAreaSizing()
        {
            return _fusionParallaxParameters == null;
        }

        /// <summary>
        /// irSensorSize does not affect the result. Without fusion parameters the area is half the
        /// control image (640×480 gives 320×240); with them it is the field of view, e.g. 400×300.
        /// </summary>
        public override Size GetPIPAreaSize(Size irSensorSize)
        {
            Size pipAreaSize;
            if (_fusionParallaxParameters == null)
            {
                pipAreaSize = new Size(_width >> 1, _height >> 1);
            }
            else
            {
                int fieldOfView_Y = (int)_fusionParallaxParameters.GetFieldOfView_Y();
                pipAreaSize = new Size((int)unchecked(_fusionParallaxParameters.GetFieldOfView_X()), fieldOfView_Y);
            }
            GC.KeepAlive(this);
            return pipAreaSize;
        }

        public override float GetVLAreaSizeToIRAreaSizeRatioInPIPMode()
        {
            float result;
            if (_fusionParallaxParameters == null)
            {
                result = 2f;
            }
            else
            {
                // With fusion parameters the ratio is control width over field-of-view width, e.g.
                // 640 / 400 = 1.6.
                double width = unchecked(_width);
                result = (float)(width / unchecked(_fusionParallaxParameters.GetFieldOfView_X()));
            }
            GC.KeepAlive(this);
            return result;
        }

        public override short GetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode)
        {
            // Offsets are read live on each call; KeepAlive keeps this object reachable until the
            // call has returned.
            short xParallaxOffset = _iiGladiator.GetXParallaxOffset(pipMode);
            GC.KeepAlive(this);
            return xParallaxOffset;
        }

        public override short GetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode)
        {
            short yParallaxOffset = _iiGladiator.GetYParallaxOffset(pipMode);
            GC.KeepAlive(this);
            return yParallaxOffset;
        }

        public override void SetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short value)
        {
            _iiGladiator.SetXParallaxOffset(pipMode, value);
        }

        public override void SetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short value)
        {
            _iiGladiator.SetYParallaxOffset(pipMode, value);
        }

        /// <summary>
        /// Offsets are first clamped to ± the axis limit, e.g. x = 200 becomes 160 without fusion
        /// parameters. In PIP mode the result is the whole control image shifted by the negated
        /// offsets; otherwise it is the PIP area centred in the control image and then shifted the
        /// same way.
        /// </summary>
        public override Rectangle GetSensorFOVRectForDesktop([MarshalAs(UnmanagedType.U1)] bool pipMode, short xParallaxOffset, short yParallaxOffset)
        {
            Rectangle rectangle = new Rectangle(0, 0, _width, _height);
            short xOffset = xParallaxOffset;
            short yOffset = yParallaxOffset;
            if (xParallaxOffset != 0)
            {
                if (xParallaxOffset < 0)
                {
                    xOffset = Math.Max((short)(0 - GetXAxisMaxParallaxOffset()), xParallaxOffset);
                }
                else
                {
                    xOffset = Math.Min(GetXAxisMaxParallaxOffset(), xParallaxOffset);
                }
            }
            if (yParallaxOffset != 0)
            {
                if (yParallaxOffset < 0)
                {
                    yOffset = Math.Max((short)(0 - GetYAxisMaxParallaxOffset()), yParallaxOffset);
                }
                else
                {
                    yOffset = Math.Min(GetYAxisMaxParallaxOffset(), yParallaxOffset);
                }
            }
            if (pipMode)
            {
                Rectangle shiftedRectangle = rectangle;
                shiftedRectangle.Offset(-xOffset, -yOffset);
                GC.KeepAlive(this);
                return shiftedRectangle;
            }
            int areaWidth;
            int areaHeight;
            if (UsesStandardPIPAreaSizing())
            {
                areaWidth = _width >> 1;
                areaHeight = _height >> 1;
            }
            else
            {
                // An empty size is passed because GetPIPAreaSize does not read it.
                Size irSensorSize = default(Size);
                irSensorSize.Width = 0;
                irSensorSize.Height = 0;
                Size pIPAreaSize = GetPIPAreaSize(irSensorSize);
                areaWidth = pIPAreaSize.Width;
                areaHeight = pIPAreaSize.Height;
            }
            // Shift binds looser than subtraction, so each origin is (size − area) / 2. For
            // 640×480 with a 320×240 area this gives (160,120,320,240), and offsets x = 10, y = −5
            // move it to (150,125).
            Rectangle result = new Rectangle(_width - areaWidth >> 1, _height - areaHeight >> 1, areaWidth, areaHeight);
            result.Offset(-xOffset, -yOffset);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns how many pixels the offset can still move in direction dir before reaching the
        /// axis limit, or −1 for dir 0. With limit 160 and a current x offset of 40, dir &gt; 0
        /// gives 120 and dir &lt; 0 gives 200. The limit is the same in both modes; only the
        /// current offset is read per pipMode.
        /// </summary>
        public override int GetParallaxMovementLimitForDesktop([MarshalAs(UnmanagedType.U1)] bool xDir, int dir, [MarshalAs(UnmanagedType.U1)] bool pipMode)
        {
            if (dir == 0)
            {
                return -1;
            }
            int room;
            if (xDir)
            {
                int xParallaxOffset = _iiGladiator.GetXParallaxOffset(pipMode);
                room = ((dir >= 0) ? (GetXAxisMaxParallaxOffset() - xParallaxOffset) : (GetXAxisMaxParallaxOffset() + xParallaxOffset));
            }
            else
            {
                int yParallaxOffset = _iiGladiator.GetYParallaxOffset(pipMode);
                room = ((dir >= 0) ? (GetYAxisMaxParallaxOffset() - yParallaxOffset) : (GetYAxisMaxParallaxOffset() + yParallaxOffset));
            }
            return room;
        }

        /// <summary>
        /// Moves the offset by at most the remaining room and returns the room left afterwards.
        /// numPixels 0 only queries the room, and dir 0 or a negative numPixels returns −1 with no
        /// change.
        /// </summary>
        public override int AdjustParallaxForDesktop([MarshalAs(UnmanagedType.U1)] bool xDir, int dir, [MarshalAs(UnmanagedType.U1)] bool pipMode, int numPixels)
        {
            if (dir != 0 && numPixels >= 0)
            {
                int room = GetParallaxMovementLimitForDesktop(xDir, dir, pipMode);
                if (numPixels == 0)
                {
                    return room;
                }
                // Example: room 120, numPixels 50, offset 40, dir > 0 gives a step of 50, a new
                // offset of 90, and a return of 70. If the stored offset already lies past the
                // limit, room is negative, so the step moves it back onto the limit (offset 170
                // with limit 160 becomes 160).
                int step = Math.Min(room, numPixels);
                int remainingRoom = room - step;
                if (dir < 0)
                {
                    step = 0 - step;
                }
                if (xDir)
                {
                    int newXOffset = _iiGladiator.GetXParallaxOffset(pipMode) + step;
                    _iiGladiator.SetXParallaxOffset(pipMode, (short)newXOffset);
                }
                else
                {
                    int newYOffset = _iiGladiator.GetYParallaxOffset(pipMode) + step;
                    _iiGladiator.SetYParallaxOffset(pipMode, (short)newYOffset);
                }
                GC.KeepAlive(this);
                return remainingRoom;
            }
            return -1;
        }

        /// <summary>
        /// Resets only the non-PIP offsets to zero. The point argument does not change the outcome,
        /// and the result is always 1.
        /// </summary>
        public override int ZeroAdjustment(Point zeroPoint)
        {
            _iiGladiator.SetXParallaxOffset(pipMode: false, 0);
            _iiGladiator.SetYParallaxOffset(pipMode: false, 0);
            GC.KeepAlive(this);
            return 1;
        }

        /// <summary>
        /// GetCurrentOffset and SetCurrentOffset work on the non-PIP offsets only.
        /// </summary>
        public override Point GetCurrentOffset()
        {
            Point point = default(Point);
            int yParallaxOffset = _iiGladiator.GetYParallaxOffset(pipMode: false);
            point = new Point(_iiGladiator.GetXParallaxOffset(pipMode: false), yParallaxOffset);
            GC.KeepAlive(this);
            return point;
        }

        public override void SetCurrentOffset(Point value)
        {
            // The short cast keeps only the low 16 bits, so values outside −32768…32767 wrap
            // rather than clamp, and no check against the axis limits is made here.
            short xOffset = (short)value.X;
            _iiGladiator.SetXParallaxOffset(pipMode: false, xOffset);
            short yOffset = (short)value.Y;
            _iiGladiator.SetYParallaxOffset(pipMode: false, yOffset);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns a one-pixel step per direction: Downwards gives Y −1, Upwards gives Y +1, and
        /// any other value gives (0,0).
        /// </summary>
        public override Point GetImageOffsetDelta(FusionAdjustmentDirection direction)
        {
            int deltaX = 0;
            int deltaY = 0;
            switch (direction)
            {
            case FusionAdjustmentDirection.Left:
                deltaX = -1;
                break;
            case FusionAdjustmentDirection.Right:
                deltaX = 1;
                break;
            case FusionAdjustmentDirection.Downwards:
                deltaY = -1;
                break;
            case FusionAdjustmentDirection.Upwards:
                deltaY = 1;
                break;
            }
            Point result = new Point(deltaX, deltaY);
            GC.KeepAlive(this);
            return result;
        }

        public override Bitmap GetWholeSensorBitmap(int frameIndex, int requiredWidth, int requiredHeight, PixelFormat pixFormat, InterpolationMode interpolationMode, ref int err)
        {
            // The whole-sensor view is the PIP-mode rendering with both parallax offsets at zero.
            return GetBitmapForIRBlendingOnDesktopInternal(frameIndex, pipMode: true, requiredWidth, requiredHeight, 0, 0, pixFormat, interpolationMode, ref err);
        }

        public override Bitmap GetBitmapForIRBlendingOnDesktop(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool pipMode, int requiredWidth, int requiredHeight, short xParallaxOffset, short yParallaxOffset, PixelFormat pixFormat, InterpolationMode interpolationMode, ref int err)
        {
            return GetBitmapForIRBlendingOnDesktopInternal(frameIndex, pipMode, requiredWidth, requiredHeight, xParallaxOffset, yParallaxOffset, pixFormat, interpolationMode, ref err);
        }

        /// <summary>
        /// Validates the inputs and builds an instance, reporting through err. It sets 87 for a
        /// null argument, an unsupported size pairing or a field of view outside 1…640 by 1…480; 8
        /// when allocation fails; and 0 with the new instance on success.
        /// </summary>
        public static ControlImageGladiator New(IControlImageDataRGB565 controlImage, IIRSimpleImageInfo iiGladiator, IIRFusionParallaxParams fusionParallaxParameters, ref int err)
        {
            if (controlImage != null && iiGladiator != null)
            {
                ushort width = controlImage.GetWidth();
                ushort height = controlImage.GetHeight();
                ushort iRSensorWidth = iiGladiator.GetIRSensorWidth();
                ushort iRSensorHeight = iiGladiator.GetIRSensorHeight();
                // Only a 640×480 control image paired with an IR sensor 120 or 160 wide and 120
                // high is accepted.
                if (width == 640 && height == 480 && (iRSensorWidth == 120 || iRSensorWidth == 160) && iRSensorHeight == 120)
                {
                    short xParallaxOffset = iiGladiator.GetXParallaxOffset(pipMode: false);
                    short yParallaxOffset = iiGladiator.GetYParallaxOffset(pipMode: false);
                    short xLimit = 160;
                    short yLimit = 120;
                    if (fusionParallaxParameters != null)
                    {
                        if (fusionParallaxParameters.GetFieldOfView_X() <= 0 || fusionParallaxParameters.GetFieldOfView_X() > 640)
                        {
                            err = 87;
                            return null;
                        }
                        if (fusionParallaxParameters.GetFieldOfView_Y() <= 0 || fusionParallaxParameters.GetFieldOfView_Y() > 480)
                        {
                            err = 87;
                            return null;
                        }
                        // Each limit is half the margin left by the field of view, e.g. FOV_X 400
                        // gives (640 − 400) / 2 = 120, the same formula GetXAxisMaxParallaxOffset
                        // later applies with _width.
                        xLimit = (short)((640 - fusionParallaxParameters.GetFieldOfView_X()) / 2);
                        yLimit = (short)((480 - fusionParallaxParameters.GetFieldOfView_Y()) / 2);
                    }
                    // Stored non-PIP offsets outside ± the limit are written back clamped before
                    // the instance exists, e.g. −150 with limit 120 becomes −120; PIP-mode offsets
                    // are left as they are.
                    if (Math.Abs(xParallaxOffset) > xLimit)
                    {
                        int minXOffset = 0 - xLimit;
                        if (xParallaxOffset < minXOffset)
                        {
                            iiGladiator.SetXParallaxOffset(pipMode: false, (short)minXOffset);
                        }
                        if (xParallaxOffset > xLimit)
                        {
                            iiGladiator.SetXParallaxOffset(pipMode: false, xLimit);
                        }
                    }
                    if (Math.Abs(yParallaxOffset) > yLimit)
                    {
                        int minYOffset = 0 - yLimit;
                        if (yParallaxOffset < minYOffset)
                        {
                            iiGladiator.SetYParallaxOffset(pipMode: false, (short)minYOffset);
                        }
                        if (yParallaxOffset > yLimit)
                        {
                            iiGladiator.SetYParallaxOffset(pipMode: false, yLimit);
                        }
                    }
                    // The handle holds the new object while its fields are filled. release hands
                    // the object to the caller before the finally block disposes the handle.
                    ControlImageGladiatorHandle handle = new ControlImageGladiatorHandle();
                    try
                    {
                        try
                        {
                            handle.reset(new ControlImageGladiator());
                        }
                        catch (OutOfMemoryException)
                        {
                            handle.reset(null);
                        }
                        ControlImageGladiator controlImageGladiator = handle.Get();
                        if (controlImageGladiator == null)
                        {
                            err = 8;
                            return null;
                        }
                        controlImageGladiator._width = width;
                        controlImageGladiator._height = height;
                        controlImageGladiator._iiGladiator = iiGladiator;
                        controlImageGladiator._controlImage = controlImage;
                        controlImageGladiator._fusionParallaxParameters = fusionParallaxParameters;
                        err = 0;
                        return handle.release();
                    }
                    finally
                    {
                        ((IDisposable)handle).Dispose();
                    }
                }
                err = 87;
                return null;
            }
            err = 87;
            return null;
        }

        /// <summary>
        /// Returns 160 without fusion parameters; otherwise half the horizontal margin, e.g. (640 −
        /// 400) / 2 = 120.
        /// </summary>
        protected short GetXAxisMaxParallaxOffset()
        {
            int result;
            if (_fusionParallaxParameters == null)
            {
                result = 160;
            }
            else
            {
                int fieldOfView_X = (int)_fusionParallaxParameters.GetFieldOfView_X();
                result = (_width - fieldOfView_X) / 2;
            }
            GC.KeepAlive(this);
            return (short)result;
        }

        /// <summary>
        /// Vertical counterpart: 120 by default, otherwise (_height − FOV_Y) / 2, e.g. (480 − 300)
        /// / 2 = 90.
        /// </summary>
        protected short GetYAxisMaxParallaxOffset()
        {
            int result;
            if (_fusionParallaxParameters == null)
            {
                result = 120;
            }
            else
            {
                int fieldOfView_Y = (int)_fusionParallaxParameters.GetFieldOfView_Y();
                result = (_height - fieldOfView_Y) / 2;
            }
            GC.KeepAlive(this);
            return (short)result;
        }

        /// <summary>
        /// Both branches pass the flag unchanged to the base Dispose(bool), which has an empty
        /// body.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
                return;
            }
            base.Dispose(false);
        }
    }
}
