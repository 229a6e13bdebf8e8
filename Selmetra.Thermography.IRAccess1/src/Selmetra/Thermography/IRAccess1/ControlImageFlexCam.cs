/*
 * Adapts an IControlImageFlexCam photo image of exactly 1280 by 1024 pixels to the ControlImage
 * API, computing field-of-view geometry from a hard-coded table instead of asking the wrapped
 * object. New checks the image and looks up the unadjusted IR field-of-view rectangle for the IR
 * sensor size and lens through GetUnadjustedPhotoSensorFOVForDesktop. It then derives four
 * parallax limits from that rectangle, clamps the image's stored non-PIP offsets to them and
 * stores everything in the new instance. The parallax methods read and write offsets on the
 * wrapped image, while GetSensorFOVRectForDesktop, GetParallaxMovementLimitForDesktop and
 * AdjustParallaxForDesktop combine those offsets with the cached rectangle and limits. A positive
 * offset moves the rectangle left or up, and a negative one moves it right or down.
 */
using System;

namespace Selmetra.Thermography.IRAccess1
{
    /// <title>
    ///     Internal class <c>ControlImageFlexCam</c> provides the code-behind implementation
    ///     of the <c>IControlImageFlexCam</c> and <c>IControlImageFlexCamItf</c> interfaces for
    ///     FlexCam control image objects.
    /// </title>
    internal sealed partial class ControlImageFlexCam : ControlImage
    {
        /// <br>Constructor/Destructor Summary<br>
        ///      This constructor is used to instantiate new <c>ControlImageFlexCam</c> objects.
        /// </br>
        protected ControlImageFlexCam()
        {
            // Placeholder values; New assigns every one of these fields, including the inherited
            // _width and _height, right after construction.
            _controlImage = null;
            _unadjustedFov = System.Drawing.Rectangle.Empty;
            _xLeftLimit = 0;
            _xRightLimit = 0;
            _yTopLimit = 0;
            _yBottomLimit = 0;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public sealed override bool UsesStandardPIPAreaSizing()
        {
            // FlexCam always reports standard PIP sizing, matching the fixed 320 by 240 area
            // returned by GetPIPAreaSize.
            return true;
        }

        public sealed override System.Drawing.Size GetPIPAreaSize(System.Drawing.Size irSensorSize)
        {
            System.Drawing.Size pipAreaSize;

            // Only the sensor width selects the case: 160-wide (QVGA) and 320-wide (VGA) sensors
            // both get a 320 by 240 PIP area, any other width gets 0 by 0, and the height is not
            // checked.
            switch (irSensorSize.Width)
            {
                case 160:
                    { /* QVGA */
                        System.Drawing.Size qvgaPipAreaSize = new System.Drawing.Size(320, 240);
                        pipAreaSize = qvgaPipAreaSize;
                        // GC.KeepAlive(this) keeps this instance reachable up to this point, so
                        // the garbage collector cannot finalize it while the method is still
                        // running; the same call ends most methods in these classes.
                        System.GC.KeepAlive(this);
                        return pipAreaSize;
                    }

                case 320:
                    { /* VGA */
                        System.Drawing.Size vgaPipAreaSize = new System.Drawing.Size(320, 240);
                        pipAreaSize = vgaPipAreaSize;
                        System.GC.KeepAlive(this);
                        return pipAreaSize;
                    }

                default:
                    break;

            }

            System.Drawing.Size emptyPipAreaSize = new System.Drawing.Size(0, 0);
            pipAreaSize = emptyPipAreaSize;
            System.GC.KeepAlive(this);
            return pipAreaSize;
        }

        public sealed override short GetXParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            // Pass-through keyed by pipMode: offsets live on the wrapped image and are not clamped
            // when read.
            short xParallaxOffset = _controlImage.GetXParallaxOffset(pipMode);
            System.GC.KeepAlive(this);
            return xParallaxOffset;
        }

        public sealed override short GetYParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            short yParallaxOffset = _controlImage.GetYParallaxOffset(pipMode);
            System.GC.KeepAlive(this);
            return yParallaxOffset;
        }

        public sealed override void SetXParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, short value)
        {
            // The value is written as given, with no check against _xLeftLimit or _xRightLimit;
            // AdjustParallaxForDesktop is the path that bounds movement.
            _controlImage.SetXParallaxOffset(pipMode, value);
        }

        public sealed override void SetYParallaxOffset([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, short value)
        {
            _controlImage.SetYParallaxOffset(pipMode, value);
        }

        public sealed override System.Drawing.Rectangle GetSensorFOVRectForDesktop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, short xParallaxOffset, short yParallaxOffset)
        {
            System.Drawing.Rectangle fovRect;

            System.Drawing.Rectangle unadjustedFov = _unadjustedFov;

            /* clamp parallax offsets to accepted movement ranges */
            System.Drawing.Rectangle sensorRect = new System.Drawing.Rectangle(System.Convert.ToInt32(0), System.Convert.ToInt32(0), System.Convert.ToInt32(_width), System.Convert.ToInt32(_height));

            // Negative offsets are bounded below by _xLeftLimit and positive ones above by
            // _xRightLimit, while zero passes unchanged. With the standard QVGA lens the limits
            // are -120 and 120, so -200 becomes -120 and 50 stays 50.
            int clampedXParallaxOffset;

            if (xParallaxOffset != 0)
            {
                if (xParallaxOffset < 0)
                {
                    clampedXParallaxOffset = System.Math.Max(_xLeftLimit, (xParallaxOffset));
                }
                else
                {
                    clampedXParallaxOffset = System.Math.Min(_xRightLimit, (xParallaxOffset));
                }
            }
            else
            {
                clampedXParallaxOffset = xParallaxOffset;
            }

            // Same clamping on the vertical axis with _yTopLimit and _yBottomLimit, which are -122
            // and 122 for the standard QVGA lens.
            int clampedYParallaxOffset;

            if (yParallaxOffset != 0)
            {
                if (yParallaxOffset < 0)
                {
                    clampedYParallaxOffset = System.Math.Max(_yTopLimit, (yParallaxOffset));
                }
                else
                {
                    clampedYParallaxOffset = System.Math.Min(_yBottomLimit, (yParallaxOffset));
                }
            }
            else
            {
                clampedYParallaxOffset = yParallaxOffset;
            }

            /* IR sensor FOV rect -
             * if pipMode is true, the whole unadjusted FOV rectangle is used.
             * if pipMode is false, the rectangle's size is one quarter the size of the
             *   unadjusted FOV rectangle and it is centered within it.
             * In both cases the rectangle is then moved by the parallax offsets.
             */
            if (pipMode == true)
            {
                /* take into account movement of FOV rectangle due to parallax adjustments */
                System.Drawing.Rectangle adjustedFovRect = unadjustedFov;
                // The rectangle moves against the sign of each offset. With the standard QVGA
                // rectangle (120,122,1040,780), an x offset of 120 puts the left edge at 0 and
                // -120 puts the right edge at 1280, so clamped offsets keep the PIP-mode rectangle
                // inside the 1280 by 1024 photo sensor.
                adjustedFovRect.Offset(-clampedXParallaxOffset, -clampedYParallaxOffset);
                fovRect = adjustedFovRect;
                System.GC.KeepAlive(this);
                return fovRect;
            }

            // Each dimension is halved with a right shift; 1040 by 780 becomes 520 by 390.
            int width = System.Convert.ToInt32(Convert.ToInt32(unadjustedFov.Width) >> 1);
            int height = System.Convert.ToInt32(Convert.ToInt32(unadjustedFov.Height) >> 1);

            // These hold the part of each dimension not covered by the halved rectangle (520 and
            // 390 in the example). Half of that is added to the FOV's left and top to centre the
            // smaller rectangle: x = 120 + 260 = 380 and y = 122 + 195 = 317.
            int halfOfWidthRemainder = Convert.ToInt32(unadjustedFov.Width - Convert.ToInt32(width));
            int halfOfHeightRemainder = Convert.ToInt32(unadjustedFov.Height - Convert.ToInt32(height));

            int xPos = Convert.ToInt32(Convert.ToInt32(unadjustedFov.Left + Convert.ToInt32(halfOfWidthRemainder >> 1)));
            int yPos = Convert.ToInt32(Convert.ToInt32(unadjustedFov.Top + Convert.ToInt32(halfOfHeightRemainder >> 1)));

            System.Drawing.Rectangle adjustedFovRectangle = new System.Drawing.Rectangle(xPos, yPos, width, height);

            /* take into account movement of FOV rectangle due to parallax adjustments */
            adjustedFovRectangle.Offset(-clampedXParallaxOffset, -clampedYParallaxOffset);

            fovRect = adjustedFovRectangle;
            System.GC.KeepAlive(this);
            return fovRect;
        }

        public sealed override int GetParallaxMovementLimitForDesktop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool xDir, int dir, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            // A zero direction yields -1 before any geometry is computed; -1 is also what
            // AdjustParallaxForDesktop returns for requests it rejects.
            if (dir == 0)
            {
                /* don't bother doing anything if they are asking for info based on an
                 * illegal direction
                 */
                return -1;
            }

            /* get the IR sensor FOV rectangle */
            System.Drawing.Rectangle fovRect = GetSensorFOVRectForDesktop(pipMode, _controlImage.GetXParallaxOffset(pipMode), _controlImage.GetYParallaxOffset(pipMode));

            // The rectangle is built from the offsets currently stored on the wrapped image for
            // this mode, so the limit shrinks as adjustments are applied.
            int limit;

            // Offsets are subtracted from the rectangle position, so a negative step moves the
            // rectangle right or down and the remaining room is measured to the far edge of the
            // _width by _height sensor, while a positive step moves it toward 0. For the PIP
            // rectangle (120,122,1040,780) at zero offset, X gives 1280 - 1160 = 120 for dir < 0
            // and 120 for dir > 0.
            if (dir < 0)
            {
                /* compute remaining travelable distance to left or up based on distance
                 * between the right or bottom edge of FOV rectangle and the right or bottom edge
                 * of IR sensor rect, depending on X or Y direction choice
                 */
                limit = ((xDir) ? (_width - fovRect.Right) : (_height - fovRect.Bottom));
            }
            else
            {
                /* compute remaining travelable distance to right or down based on distance
                 * between the left or top edge of FOV rectangle and the left or top edge of IR
                 * sensor rect, depending on X or Y direction choice
                 */
                limit = ((xDir) ? (fovRect.Left) : (fovRect.Top));
            }

            System.GC.KeepAlive(this);
            return limit;
        }

        public sealed override int AdjustParallaxForDesktop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool xDir, int dir, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, int numPixels)
        {
            // Negative pixel counts are rejected along with a zero direction. Only the sign of dir
            // matters afterwards, so -5 and -1 behave alike.
            if ((dir == 0) || (numPixels < 0))
            {
                /* don't bother doing anything if they are asking for invalid adjustment */
                return -1;
            }

            /* determine what the legal IR sensor FOV movement range is */
            int travelableDistance = GetParallaxMovementLimitForDesktop(xDir, dir, pipMode);

            // A pixel count of zero is only a query: it returns the remaining distance without
            // changing any offset.
            if (numPixels == 0)
            {
                /* return limit as specified by the caller */
                return travelableDistance;
            }

            /* clamp the adjustment amount so it doesn't exceed the legal movement range */
            int amountToMove = System.Math.Min(travelableDistance, (numPixels));
            // The move is capped at the available distance, and the leftover is the return value.
            // With a limit of 120, numPixels 50 moves 50 and returns 70, while numPixels 200 moves
            // 120 and returns 0.
            int distanceRemaining = travelableDistance - amountToMove;

            // The sign is applied after clamping, so a negative dir lowers the stored offset,
            // which shifts the rectangle right or down as measured above.
            if (dir < 0)
            {
                amountToMove = -amountToMove;
            }

            if (xDir)
            {
                /* adjust X parallax */
                int fovDistCode = _controlImage.GetXParallaxOffset(pipMode) + amountToMove;
                // The sum is narrowed to short and written back to the wrapped image for the same
                // pipMode.
                _controlImage.SetXParallaxOffset(pipMode, (short)fovDistCode);
            }
            else
            {
                int fovDistCode = _controlImage.GetYParallaxOffset(pipMode) + amountToMove;
                _controlImage.SetYParallaxOffset(pipMode, (short)fovDistCode);
            }

            System.GC.KeepAlive(this);
            return distanceRemaining;
        }

        public sealed override int ZeroAdjustment(System.Drawing.Point zeroPoint)
        {
            // Resets both non-PIP offsets on the wrapped image to 0 and always reports 1.
            _controlImage.SetXParallaxOffset(false, 0);
            _controlImage.SetYParallaxOffset(false, 0);
            System.GC.KeepAlive(this);
            return 1;
        }

        public sealed override System.Drawing.Point GetCurrentOffset()
        {
            // Reads the non-PIP offsets, the same pair that New clamps and ZeroAdjustment resets.
            System.Drawing.Point offset = new System.Drawing.Point(System.Convert.ToInt32(_controlImage.GetXParallaxOffset(false)), System.Convert.ToInt32(_controlImage.GetYParallaxOffset(false)));
            System.Drawing.Point currentOffset = offset;
            System.GC.KeepAlive(this);
            return currentOffset;
        }

        public sealed override void SetCurrentOffset(System.Drawing.Point value)
        {
            // Point coordinates are cast to short before being stored as non-PIP offsets, with no
            // range check here.
            SetXParallaxOffset(false, (short)value.X);
            SetYParallaxOffset(false, (short)value.Y);
            System.GC.KeepAlive(this);
        }

        public sealed override System.Drawing.Point GetImageOffsetDelta(Selmetra.Thermography.IRAccess.FusionAdjustmentDirection direction)
        {
            /* need to reverse the x,y directions from what they should normally be bcs FlexCam
             * parallax values are opposite of real values
             */
            int dx = 0, dy = 0;

            // Up/Down change dy and Left/Right change dx. Any other direction gives (0,0).
            switch (direction)
            {
                case Selmetra.Thermography.IRAccess.FusionAdjustmentDirection.Up: dy = -1; break;
                case Selmetra.Thermography.IRAccess.FusionAdjustmentDirection.Down: dy = 1; break;
                case Selmetra.Thermography.IRAccess.FusionAdjustmentDirection.Left: dx = -1; break;
                case Selmetra.Thermography.IRAccess.FusionAdjustmentDirection.Right: dx = 1; break;
            }

            System.Drawing.Point delta = new System.Drawing.Point(dx, dy);
            System.Drawing.Point offsetDelta = delta;
            System.GC.KeepAlive(this);
            return offsetDelta;
        }

        public sealed override System.Drawing.Bitmap GetWholeSensorBitmap(int frameIndex, int requiredWidth, int requiredHeight, System.Drawing.Imaging.PixelFormat pixFormat, System.Drawing.Drawing2D.InterpolationMode interpolationMode, ref int err)
        {
            // Both bitmap getters call GetBitmapForDesktopInternal. This one passes true as the
            // second argument, false for pipMode and zero offsets; GetBitmapForIRBlendingOnDesktop
            // passes false and forwards its own mode and offsets.
            return GetBitmapForDesktopInternal(frameIndex, true, false, requiredWidth, requiredHeight, 0, 0, pixFormat, interpolationMode, ref err);
        }

        public sealed override System.Drawing.Bitmap GetBitmapForIRBlendingOnDesktop(int frameIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode, int requiredWidth, int requiredHeight, short xParallaxOffset, short yParallaxOffset, System.Drawing.Imaging.PixelFormat pixFormat, System.Drawing.Drawing2D.InterpolationMode interpolationMode, ref int err)
        {
            return GetBitmapForDesktopInternal(frameIndex, false, pipMode, requiredWidth, requiredHeight, xParallaxOffset, yParallaxOffset, pixFormat, interpolationMode, ref err);
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetPIPMode()
        {
            // PIP mode, alpha level and lens type are held by the wrapped image and read or
            // written directly, with nothing cached here.
            bool pipMode = _controlImage.GetPIPMode();
            System.GC.KeepAlive(this);
            return pipMode;
        }

        public void SetPIPMode([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            _controlImage.SetPIPMode(pipMode);
            System.GC.KeepAlive(this);
        }

        public byte GetAlphaLevel()
        {
            byte alphaLevel = _controlImage.GetAlphaLevel();
            System.GC.KeepAlive(this);
            return alphaLevel;
        }

        public byte SetAlphaLevel(byte alphaLevel)
        {
            // The level reported back by the wrapped image is returned unchanged, whatever value
            // was requested.
            byte newAlphaLevel = _controlImage.SetAlphaLevel(alphaLevel);
            System.GC.KeepAlive(this);
            return newAlphaLevel;
        }

        public int GetIRLensType()
        {
            Selmetra.Thermography.IRData.IRLENS_TYPE lensType = _controlImage.GetIRLensType();
            System.GC.KeepAlive(this);
            // The lens enum is returned as an int, the same form that
            // GetUnadjustedPhotoSensorFOVForDesktop accepts.
            return (int)lensType;
        }

        public static ControlImageFlexCam New(Selmetra.Thermography.IRData.IControlImageFlexCam controlImage, ushort irSensorWidth, ushort irSensorHeight, ref int err)
        {
            // Every validation failure sets err to 87 and returns null; a failed allocation sets 8
            // and success sets 0.
            if (controlImage == null)
            {
                err = 87;
                return null;
            }

            ushort width = System.Convert.ToUInt16(controlImage.GetWidth());
            ushort height = System.Convert.ToUInt16(controlImage.GetHeight());

            // Only a 1280 by 1024 photo image is accepted, because the FOV table and the limits
            // below assume that size.
            if ((width != FLEXCAM_PHOTO_SENSOR_WIDTH) || (height != FLEXCAM_PHOTO_SENSOR_HEIGHT))
            {
                err = 87;
                return null;
            }

            System.Drawing.Rectangle unadjFov = System.Drawing.Rectangle.Empty;

            if (ControlImageFlexCam.GetUnadjustedPhotoSensorFOVForDesktop(irSensorWidth, irSensorHeight, (int)controlImage.GetIRLensType(), ref unadjFov) != true)
            {
                err = 87;
                return null;
            }

            // The limits are the gaps between the unadjusted FOV and the sensor edges. For the
            // standard QVGA rectangle (120,122,1040,780): xLeftLimit = 1160 - 1280 = -120,
            // xRightLimit = 120, yTopLimit = 902 - 1024 = -122 and yBottomLimit = 122.
            int xLeftLimit = unadjFov.Right - FLEXCAM_PHOTO_SENSOR_WIDTH;
            int xRightLimit = unadjFov.Left;
            int yTopLimit = unadjFov.Bottom - FLEXCAM_PHOTO_SENSOR_HEIGHT;
            int yBottomLimit = unadjFov.Top;

            // Only the non-PIP offsets are checked, and any out-of-range value is replaced on the
            // wrapped image itself by the nearest limit; PIP offsets are left as stored.
            int xOffset = System.Convert.ToInt32(controlImage.GetXParallaxOffset(false));
            int yOffset = System.Convert.ToInt32(controlImage.GetYParallaxOffset(false));

            /* make sure XParallax and YParallax are within legal ranges */
            if ((xOffset < 0) && (xOffset < xLeftLimit))
            {
                controlImage.SetXParallaxOffset(false, (short)xLeftLimit);
            }

            if ((xOffset > 0) && (xOffset > xRightLimit))
            {
                controlImage.SetXParallaxOffset(false, (short)xRightLimit);
            }

            if ((yOffset < 0) && (yOffset < yTopLimit))
            {
                controlImage.SetYParallaxOffset(false, (short)yTopLimit);
            }

            if ((yOffset > 0) && (yOffset > yBottomLimit))
            {
                controlImage.SetYParallaxOffset(false, (short)yBottomLimit);
            }

            // An OutOfMemoryException during construction is caught and the handle reset to null,
            // which the check below reports as err 8.
            using (SmartHandles.ControlImageFlexCamHandle ptr = new SmartHandles.ControlImageFlexCamHandle())
            {
                try
                {
                    ptr.reset(new ControlImageFlexCam());
                }
                catch (System.OutOfMemoryException)
                {
                    ptr.reset(null);
                }

                ControlImageFlexCam controlImageFlexCam = ptr.Get();

                if (controlImageFlexCam == null)
                {
                    err = 8;
                    return null;
                }

                // Fields are filled only after every check has passed, and release() hands the
                // instance to the caller.
                controlImageFlexCam._width = System.Convert.ToUInt16(width);
                controlImageFlexCam._height = System.Convert.ToUInt16(height);
                controlImageFlexCam._controlImage = controlImage;
                controlImageFlexCam._unadjustedFov = unadjFov;
                controlImageFlexCam._xLeftLimit = xLeftLimit;
                controlImageFlexCam._xRightLimit = xRightLimit;
                controlImageFlexCam._yTopLimit = yTopLimit;
                controlImageFlexCam._yBottomLimit = yBottomLimit;
                err = 0;
                return ptr.release();
            }
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool GetUnadjustedPhotoSensorFOVForDesktop(ushort irSensorWidth, ushort irSensorHeight, int lensType, ref System.Drawing.Rectangle fovRect)
        {
            // Standard, tele and macro lenses keep their value, and every other lens type is
            // looked up as tele.
            switch (lensType)
            {
                case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_STD):
                    break;

                case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_TELE):
                    break;

                default:
                    {
                        lensType = ((lensType == ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_MACRO)) ? lensType : ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_TELE));
                    }
                    break;

            }

            int width = 0, height = 0;

            /* The following switch removes the need to read real hardware to determine these
             * values since we need to hard-code all of these based on FlexCam
             */
            switch (irSensorWidth)
            {
                // FOV sizes are fixed per sensor size and lens. Only 160 by 120 and 320 by 240
                // sensors are accepted; any other width or height returns false with an empty
                // rectangle.
                case 160:
                    { /* QVGA */
                        switch (irSensorHeight)
                        {
                            case 120:
                                { /* QVGA */
                                    switch (lensType)
                                    {
                                        case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_STD):
                                            {
                                                width = 1040;
                                                height = 780;
                                                break;
                                            }

                                        case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_TELE):
                                            {
                                                width = 1054;
                                                height = 791;
                                                break;
                                            }

                                        case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_MACRO):
                                            {
                                                width = 385;
                                                height = 289;
                                                break;
                                            }

                                        default:
                                            {
                                                fovRect = System.Drawing.Rectangle.Empty;
                                                return false;
                                            }

                                    }
                                }
                                break;

                            default:
                                {
                                    fovRect = System.Drawing.Rectangle.Empty;
                                    return false;
                                }

                        }
                    }
                    break;

                case 320:
                    { /* VGA */
                        switch (irSensorHeight)
                        {
                            case 240:
                                { /* VGA */
                                    switch (lensType)
                                    {
                                        case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_STD):
                                            {
                                                width = 1040;
                                                height = 780;
                                                break;
                                            }

                                        case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_TELE):
                                            {
                                                width = 1020;
                                                height = 765;
                                                break;
                                            }

                                        case ((int)Selmetra.Thermography.IRData.IRLENS_TYPE.LENS_MACRO):
                                            {
                                                width = 385;
                                                height = 289;
                                                break;
                                            }

                                        default:
                                            {
                                                fovRect = System.Drawing.Rectangle.Empty;
                                                return false;
                                            }

                                    }
                                }
                                break;

                            default:
                                {
                                    fovRect = System.Drawing.Rectangle.Empty;
                                    return false;
                                }

                        }
                    }
                    break;

                default:
                    {
                        fovRect = System.Drawing.Rectangle.Empty;
                        return false;
                    }

            }

            // The rectangle is centred in the 1280 by 1024 photo sensor by halving the leftover
            // space. VGA tele 1020 by 765 gives x = 260 >> 1 = 130 and y = 259 >> 1 = 129, so
            // (130,129,1020,765); macro 385 by 289 gives (447,367,385,289).
            int xPos = Convert.ToInt32(FLEXCAM_PHOTO_SENSOR_WIDTH - Convert.ToInt32(width)) >> 1;
            int yPos = Convert.ToInt32(FLEXCAM_PHOTO_SENSOR_HEIGHT - Convert.ToInt32(height)) >> 1;

            fovRect = new System.Drawing.Rectangle(xPos, yPos, width, height);

            return true;
        }

        /// <summary>
        /// Expected photo sensor size: New rejects any other size, and all FOV centring and limits
        /// are computed against it.
        /// </summary>
        protected const ushort FLEXCAM_PHOTO_SENSOR_WIDTH = 1280;
        protected const ushort FLEXCAM_PHOTO_SENSOR_HEIGHT = 1024;
        /// <summary>
        /// Wrapped FlexCam image that holds the parallax offsets, PIP mode, alpha level and lens
        /// type.
        /// </summary>
        private Selmetra.Thermography.IRData.IControlImageFlexCam _controlImage = null;
        /// <summary>
        /// Unadjusted IR FOV rectangle in photo-sensor pixels, cached by New from the lookup table.
        /// </summary>
        private System.Drawing.Rectangle _unadjustedFov;
        /// <summary>
        /// Parallax bounds derived in New. Every table rectangle fits inside the sensor, so the
        /// left and top limits are zero or negative and the right and bottom limits zero or
        /// positive.
        /// </summary>
        private int _xLeftLimit;
        private int _xRightLimit;
        private int _yTopLimit;
        private int _yBottomLimit;
    }
}
