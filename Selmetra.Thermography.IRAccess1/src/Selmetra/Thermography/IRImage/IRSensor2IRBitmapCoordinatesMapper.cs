using System;
using Selmetra.Thermography.IRAccess;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// Provides capabilities for converting coordinates in IRSensor space into coordinate value pairs
    /// where the first value of the pair is the X coordinate and the second value is the Y coordinate 
    /// - which is the coordinate system used by Windows Forms and provides the capability of performing 
    /// the reverse mapping operation.
    /// <para>Direct mapping: Maps and IRSensor space coordinate value pair (usually representing the location of
    /// a thermal image data item in the IRSensor array) to the coordinates of the same data item in the bitmap
    /// created from an IRSensor image (the IRSensor is usually not equal in size to the bitmap and areas in the
    /// bitmap not representing IRSensor data are filled with black pixels).</para>
    /// <para>Reverse mapping: Maps the location of a pixel in a bitmap created from IRSensor data
    /// to the corresponding thermal data item in the IRSensor array and returns the IRSensor array coordinates of that item.</para>
    /// </summary>
    internal partial class IRSensor2IRBitmapCoordinatesMapper : IDisposable
    {
        /// <summary>
        /// Largest power-of-two shift allowed for an integral zoom factor; factor n means a zoom of
        /// 2^n, and a negative n means 1/2^|n|.
        /// </summary>
        private const int MAX_ZOOM_FACTOR_SHIFT = 15;

        /// <summary>
        /// The zoom shift constant 15 doubles here as a 15x15 sensor size; changing the constant
        /// also changes which sensor sizes are accepted.
        /// </summary>
        private static readonly Size[] _supportedIRSensorGeometries = {
				new Size (160, 120),
				new Size (320, 240), 
				new Size (120, 120), 
				new Size (120, 160), 
				new Size (MAX_ZOOM_FACTOR_SHIFT, MAX_ZOOM_FACTOR_SHIFT),
				new Size (16, 16), 
				new Size (31, 31), 
				new Size (80, 80), 
				new Size (60, 80), 
				new Size (64, 72)
		};

        /// <summary>
        /// Point returned by the mapping method if the point to be mapped could not be mapped into the output
        /// </summary>
        public static readonly Point UNMAPPED_POINT = new Point(-1, -1);
        /// <summary>
        /// Rectangle returned by the mapping method if the rectangle to be mapped could not be mapped into the output
        /// </summary>
        public static readonly Rectangle UNMAPPED_RECT = new Rectangle(-1, -1, 0, 0);
        /// <summary>
        /// Caches the geometry of the IR sensor the mapping is done for
        /// </summary>
        private Size _irSensorGeometry;
        /// <summary>
        /// Caches the base size of the bitmap mapping is done for (the size of the bitmap with zoom factor 1)
        /// </summary>
        private Size _endUserBitmapSize;
        /// <summary>
        /// Caches the size of the IR bitmap shown in PIP mode
        /// </summary>
        private Size _pipModeIRBitmapSize;
        /// <summary>
        /// Caches the current ratio ratio of the X and Y sizes of the resulting visual light image 
        /// to the X and Y sizes of the resulting IR bitmap in PIP mode
        /// </summary>
        private float _VLAreaSizeToIRAreaSizeRatioInPIPMode;
        /// <summary>
        /// <c>true</c> if the camera (not the image) is acquiring the data
        /// </summary>
        private bool _cameraMode;
        /// <summary>
        /// Boolean flag indicating whether the IR image is currently shown in PIP mode
        /// </summary>
        private bool _pipMode;
        /// <summary>
        /// Boolean flag indicating whether the current transformation matrix is the inverted mapping matrix
        /// </summary>
        private bool _inverted;
        /// <summary>
        /// Caches the minimum possible zoom factor for the currently mapped bitmap
        /// </summary>
        private int _minZoomFactor;
        /// <summary>
        /// Caches the maximum possible zoom factor for the currently mapped bitmap
        /// </summary>
        private int _maxZoomFactor;
        /// <summary>
        /// Caches the current fractional bitmap zoom factor to check if it has changed after executing some operation
        /// </summary>
        private float _zoom;
        /// <summary>
        /// Caches the current IR area location in the currently mapped bitmap
        /// </summary>
        private Rectangle _irAreaLocation;
        /// <summary>
        /// Contains the mapping matrix - a GDI+ Matrix.
        /// </summary>
        private readonly SmartHandles.NativeMatrixHandle _matrix = new SmartHandles.NativeMatrixHandle();

        /// <summary>
        /// Determines if a new IRSensor2IRBitmapCoordinatesMapper with a specific zoom factor could be created
        /// or the new mapper would have problems mapping a specific zoom (that is: information in the bitmaps
        /// produced by different transformations collide).
        /// </summary>
        /// <param name="zoomFactor">The zoom factor in question</param>
        /// <returns><c>true</c> if the zoom factor in question is valid</returns>
        private static bool IsValidZoomFactor(int zoomFactor)
        {
            // Only the magnitude is limited, so factors from -15 to 15 pass this check.
            if (Math.Abs(zoomFactor) > MAX_ZOOM_FACTOR_SHIFT)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a given zoom value if valid (positive non infite none NaN).
        /// </summary>
        /// <param name="zoom">The zoom to check</param>
        /// <returns><c>true</c> if it's a valid zoom value, <c>false</c> otherwise.</returns>
        private static bool IsValidZoom(float zoom)
        {
            return (!Single.IsNaN(zoom) && !Single.IsInfinity(zoom) && zoom > 0);
        }

        /// <summary>
        /// Convert an Integral zoom factor to a floating point zoom value
        /// </summary>
        /// <param name="zoomFactor">The integral zoom factor to be converted</param>
        /// <returns>The real floating point zoom value</returns>
        private static float ZoomFactor2ZoomValue(int zoomFactor)
        {
            // With a shift of at most 15, this is at most 32768 and does not overflow an int.
            // Example: factor -3 gives 1 << 3 = 8, so the zoom is 0.125.
            int zoomMagnitude = 1 << Math.Abs(zoomFactor);

            return (zoomFactor < 0) ? (float)(1.0 / zoomMagnitude) : zoomMagnitude;
        }

        /// <summary>
        /// Determines whether a given size equals the size of an IR sensor supported by this IRSensor2IRBitmapCoordinatesMapper.
        /// </summary>
        /// <param name="irSensorSize">The size to be checked</param>
        /// <returns><c>true</c> if the size is equal to the size of a supported sensor</returns>
        private static bool IsSupportedIRSensorGeometry(Size irSensorSize)
        {
            int i = 0;
            for (i = 0; i < _supportedIRSensorGeometries.Length; ++i)
            {
                if (irSensorSize == _supportedIRSensorGeometries[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The smallest factor halves the bitmap as long as it stays at least 16x12. Example:
        /// 640x480 gives min(40, 40) = 40, whose largest power of two is 32 = 2^5, so the factor is
        /// -5.
        /// </summary>
        private static int GetMinPossibleZoomFactorForBitmapSize(Size bitmapSize)
        {
            int widthMod = bitmapSize.Width / 16;
            int heightMod = bitmapSize.Height / 12;
            int ratio = Math.Min(widthMod, heightMod);

            // search for the largest power of two in the ratio
            int exponent = 0;
            int min = 0;
            // Finds the largest power of two that does not exceed the ratio. If the ratio is 0 the
            // loop never runs and the result is 0, meaning no shrinking. The cap at 16 ends the
            // loop before the shift can overflow.
            while (1 << exponent <= ratio)
            {
                min = exponent;
                if (++exponent == 16)
                {
                    break;
                }
            }
            return -min;
        }

        /// <summary>
        /// The largest factor doubles the bitmap as long as it stays within 3200x2400. Example:
        /// 320x240 gives min(10, 10) = 10, whose largest power of two is 8, so the factor is 3. A
        /// zero width or height would throw DivideByZeroException here.
        /// </summary>
        private static int GetMaxPossibleZoomFactorForBitmapSize(Size bitmapSize)
        {
            int widthMod = 3200 / bitmapSize.Width;
            int heightMod = 2400 / bitmapSize.Height;
            int ratio = Math.Min(widthMod, heightMod);

            // search for the largest power of two in the ratio
            int exponent = 0;
            int max = 0;
            while (1 << exponent <= ratio)
            {
                max = exponent;
                if (++exponent == 16)
                {
                    break;
                }
            }

            return max;
        }

        /// <summary>
        /// Determines the minimum and maximum permissible integral zoom factors for a given bitmap size
        /// on the base of the limitations that IRSensor size places on maximum and minimum bitmap sizes
        /// and for all supported sensor geometries.
        /// <para>Note that there MAY be side effects becoming visible when the size of a bitmap containing IRSensor
        /// data becomes too small.</para>
        /// </summary>
        private void DetermineIntegralMinAndMaxZoomFactors()
        {
            _minZoomFactor = GetMinPossibleZoomFactorForBitmapSize(_endUserBitmapSize);
            _maxZoomFactor = GetMaxPossibleZoomFactorForBitmapSize(_endUserBitmapSize);
        }

        /// <summary>
        /// Determines if an integral zoom factor is within the range of
        /// permissible zoom factors for the bitmap size represented by this
        /// IRSensor2IRBitmapCoordinatesMapper instance determined in the constructor.
        /// </summary>
        /// <param name="zoomFactor">The zoom factor to check</param>
        /// <returns><c>true</c> if the zoom factor is within the limits</returns>
        private bool CheckZoomFactorAgainstMinAndMax(bool throwOnError, int zoomFactor)
        {
            bool validSeedZoomFactorParameter = true;
            // The global shift limit is checked as well as the per-bitmap range, so that an unset
            // min or max can never admit a shift that would overflow.
            if ((Math.Abs(zoomFactor) > MAX_ZOOM_FACTOR_SHIFT) || 
                (zoomFactor < _minZoomFactor) || (zoomFactor > _maxZoomFactor))
            {
                validSeedZoomFactorParameter = false;
                if (throwOnError)
                {
                    throw new ArgumentException("zoomFactor");
                }
            }
            return validSeedZoomFactorParameter;
        }

        /// <summary>
        /// Determines if an integral zoom factor is within the range of
        /// permissible zoom factors for a given bitmap size.
        /// </summary>
        /// <param name="newBitmapSize">The bitmap size to check</param>
        /// <param name="zoomFactor">The zoomfactor to check</param>
        private void CheckZoomFactorAgainstNewMinAndMax(Size newBitmapSize, int zoomFactor)
        {
            // The new size must be valid before its limits are computed, because the max-factor
            // calculation divides by its width and height.
            if (!IR_ACCESS_CONSTANT.IsValidBitmapSize(newBitmapSize.Width, newBitmapSize.Height))
            {
                throw new ArgumentException("newBitmapSize");
            }
            int lcMinZoomFactor = GetMinPossibleZoomFactorForBitmapSize(newBitmapSize);
            int lcMaxZoomFactor = GetMaxPossibleZoomFactorForBitmapSize(newBitmapSize);

            if ((zoomFactor < lcMinZoomFactor) || (zoomFactor > lcMaxZoomFactor))
            {
                throw new ArgumentException("zoomFactor");
            }
        }

        /// <summary>
        /// Creates a mapping matrix based on the given IRSensor geometry and a bitmap size
        /// representing an IRSensor image.
        /// </summary>
        /// <param name="irSensorGeometry">The IRSensor size</param>
        /// <param name="bitmapSize">The dimensions of the bitmap containing an IRSensor image</param>
        /// <param name="irAreaLocation">Location the IRSensor data is mapped to</param>
        /// <returns>The mapping matrix</returns>
        private static Matrix CreateMappingMatrix(
            bool cameraMode,
            Size irSensorGeometry,
            Size bitmapSize,
            bool pipMode,
            Size pipModeIRBitmapSize,
            float VLAreaSizeToIRAreaSizeRatioInPIPMode,
            ref Rectangle irAreaLocation)
        {
            //Camera mode is not supported
            if (cameraMode)
            {
                throw new ArgumentException();
            }
            //Else determine eventual sizes and locations for the IR data and scale factors
            //for drawing graphics objects
            bool isValidVLAreaSizeToIRAreaSizeRatioInPIPMode =
                (!Single.IsNaN(VLAreaSizeToIRAreaSizeRatioInPIPMode) &&
                 !Single.IsInfinity(VLAreaSizeToIRAreaSizeRatioInPIPMode) &&
                 VLAreaSizeToIRAreaSizeRatioInPIPMode > 1) ? true : false;

            // Outside PIP mode, or with a ratio of 1 or less, the IR data fills the whole bitmap.
            irAreaLocation = new Rectangle(0, 0, bitmapSize.Width, bitmapSize.Height);
            if (pipMode && isValidVLAreaSizeToIRAreaSizeRatioInPIPMode)
            {
                //Calculate IR Area size, location and uniform scale factor
                int irBitmapWidth = pipModeIRBitmapSize.Width;
                int irBitmapHeight = pipModeIRBitmapSize.Height;
                //Calculate IR Area size, location and uniform scale factor
                int scaledVLBitmapHeight = bitmapSize.Height - irBitmapHeight;
                // The IR area is centred, and an odd leftover splits with the extra pixel on the
                // bottom or right. Example: a 480-high bitmap with a 240-high IR area gives Y =
                // 120.
                int irBitmapY = (scaledVLBitmapHeight) >> 1; //Round down!
                int irBitmapX = (bitmapSize.Width - irBitmapWidth) >> 1; //Round down!
                irAreaLocation = new Rectangle(irBitmapX, irBitmapY, irBitmapWidth, irBitmapHeight);
            }

            //Create matrix
            float sensor_width = irSensorGeometry.Width;
            float sensor_height = irSensorGeometry.Height;
            float area_width = irAreaLocation.Width;
            float area_height = irAreaLocation.Height;
            float moveX = irAreaLocation.Left;
            float moveY = irAreaLocation.Top;

            // This is a scale-then-translate matrix. Example: a 160x120 sensor in a 640x480 area
            // at (0,0) scales by 4 on each axis, so sensor (10,5) maps to bitmap (40,20).
            return new Matrix(area_width / sensor_width, 0.0f, 0.0f, 
                area_height / sensor_height, moveX, moveY);
        }

        /// <summary>
        /// Recreates the mapping matrix - assigns a new instance.
        /// </summary>
        private void ReCreateMappingMatrix()
        {
            Size zoomAdjustedBitmapSize = GetZoomAdjustedBitmapSize();
            Rectangle tmpIRAreaLocation = new Rectangle();

            _matrix.reset(CreateMappingMatrix(_cameraMode, _irSensorGeometry, zoomAdjustedBitmapSize, 
                _pipMode, _pipModeIRBitmapSize, _VLAreaSizeToIRAreaSizeRatioInPIPMode, ref tmpIRAreaLocation));
            // A new matrix is always the direct one, so the inversion flag must be reset along
            // with it, or the next reverse mapping would skip the inversion.
            _inverted = false;
            _irAreaLocation = tmpIRAreaLocation;
        }

        /// <summary>
        /// Changes the transform matrix to be the direct matrix if necessary
        /// </summary>
        private void EstablishDirectMapping()
        {
            // The single matrix is inverted in place to switch direction. The flag must always
            // match the matrix state, or mappings will come out in the wrong direction.
            if (_inverted) 
            {
                _matrix.op_MemberSelection().Invert();
                _inverted = false;
            }
        }

        /// <summary>
        /// Changes the transform matrix to be the inverted matrix if necessary
        /// </summary>
        private void EstablishReverseMapping()
        {
            if (!_inverted) 
            {
                _matrix.op_MemberSelection().Invert();
                _inverted = true;
            }
        }


        public static bool IsValidBitmapSizeAndZoomCombination(Size bitmapSize, float zoom, bool throwIfInvalid)
        {
            bool result = false;
            bool invalidBitmapSize = false;

            if (!IR_ACCESS_CONSTANT.IsValidBitmapSize(bitmapSize.Width, bitmapSize.Height))
            {
                invalidBitmapSize = true;
            }
            else if (IsValidZoom(zoom))
            {
                // The float product may be NaN or infinite for extreme zooms; that is tested
                // before the cast to int.
                float projectedBitmapWidth = bitmapSize.Width * zoom;
                float projectedBitmapHeight = bitmapSize.Height * zoom;
                SizeF projectedBitmapSize = new SizeF(projectedBitmapWidth, projectedBitmapHeight);
                if (!Single.IsInfinity(projectedBitmapSize.Width) &&
                    !Single.IsInfinity(projectedBitmapSize.Height) &&
                    !Single.IsNaN(projectedBitmapSize.Width) &&
                    !Single.IsNaN(projectedBitmapSize.Height))
                {
                    if (IR_ACCESS_CONSTANT.IsValidBitmapSize(
                        (int)projectedBitmapSize.Width, (int)projectedBitmapSize.Height))
                    {
                        result = true;
                    }
                }
            }

            if (throwIfInvalid && !result)
            {
                if (invalidBitmapSize)
                {
                    throw new ArgumentException("bitmapSize");
                }
                else
                {
                    throw new ArgumentException("zoom");
                }
            }

            return result;
        }

        public static bool IsValidBitmapSizeAndZoomFactorCombination(Size bitmapSize, int zoomFactor, bool throwIfInvalid)
        {
            if (Math.Abs(zoomFactor) > MAX_ZOOM_FACTOR_SHIFT)
            {
                if (throwIfInvalid)
                {
                    throw new ArgumentException("zoomFactor");
                }
                return false;
            }
            return IsValidBitmapSizeAndZoomCombination(bitmapSize, ZoomFactor2ZoomValue(zoomFactor), throwIfInvalid);
        }

        public static Size GetBitmapSizeWithAppliedZoom(Size nonZoomedBitmapSize, float zoom)
        {
            if (!IsValidZoom(zoom))
            {
                throw new ArgumentException("zoom");
            }
            if (!IR_ACCESS_CONSTANT.IsValidBitmapSize(nonZoomedBitmapSize.Width, nonZoomedBitmapSize.Height))
            {
                throw new ArgumentException("nonZoomedBitmapSize");
            }

            // The cast truncates toward zero. Example: 321 * 0.5 = 160.5 gives 160.
            Size newBitmapSize = new Size((int)((double)nonZoomedBitmapSize.Width * zoom),
                (int)((double)nonZoomedBitmapSize.Height * zoom));

            if (!IR_ACCESS_CONSTANT.IsValidBitmapSize(newBitmapSize.Width, newBitmapSize.Height))
            {
                throw new ArgumentException("zoom");
            }
            return newBitmapSize;
        }

        public static Size GetBitmapSizeWithAppliedZoomFactor(Size nonZoomedBitmapSize, int zoomFactor)
        {
            if (Math.Abs(zoomFactor) > MAX_ZOOM_FACTOR_SHIFT)
            {
                throw new ArgumentException("zoomFactor");
            }
            if (!IR_ACCESS_CONSTANT.IsValidBitmapSize(nonZoomedBitmapSize.Width, nonZoomedBitmapSize.Height))
            {
                throw new ArgumentException("nonZoomedBitmapSize");
            }
            float fZoom = ZoomFactor2ZoomValue(zoomFactor);
            Size newBitmapSize = new Size((int)(nonZoomedBitmapSize.Width * fZoom),
                (int)(nonZoomedBitmapSize.Height * fZoom));

            if (!IR_ACCESS_CONSTANT.IsValidBitmapSize(newBitmapSize.Width, newBitmapSize.Height))
            {
                //Should never happen
                throw new ArgumentException("zoomFactor");
            }
            return newBitmapSize;
        }

        public Size GetIRSensorSize()
        {
            return _irSensorGeometry;
        }

        public Rectangle GetIRAreaLocationOnBitmap()
        {
            return _irAreaLocation;
        }

        public Size GetBaseBitmapSize()
        {
            return _endUserBitmapSize;
        }

        public Size GetZoomAdjustedBitmapSize()
        {
            // This throws if the stored zoom is invalid for the base size.
            return GetBitmapSizeWithAppliedZoom(_endUserBitmapSize, _zoom);
        }

        public int GetMinPossibleIntegralZoomFactor()
        {
            return _minZoomFactor;
        }
  
        public int GetMaxPossibleIntegralZoomFactor()
        {
            return _maxZoomFactor;
        }

        public bool WillFractionalZoomAffectBitmapSize(bool throwOnInvalidZoom, float zoomToCheck)
        {
            if (!IsValidBitmapSizeAndZoomCombination(_endUserBitmapSize, zoomToCheck, false))
            {
                if (throwOnInvalidZoom)
                {
                    throw new ArgumentException("zoomToCheck");
                }
                return false;
            }
            Size projectedBitmapSize = GetBitmapSizeWithAppliedZoom(_endUserBitmapSize, zoomToCheck);
            Size currentBitmapSize = GetZoomAdjustedBitmapSize();

            return (projectedBitmapSize != currentBitmapSize);
        }

        public bool WillIntegralZoomAffectBitmapSize(bool throwOnInvalidZoom, int zoomToCheck)
        {
            if (!IsValidBitmapSizeAndZoomFactorCombination(_endUserBitmapSize, zoomToCheck, false))
            {
                if (throwOnInvalidZoom)
                {
                    throw new ArgumentException("zoomToCheck");
                }
                return false;
            }
            Size projectedBitmapSize = GetBitmapSizeWithAppliedZoomFactor(_endUserBitmapSize, zoomToCheck);
            Size currentBitmapSize = GetZoomAdjustedBitmapSize();

            return (projectedBitmapSize != currentBitmapSize);
        }

        public float GetFractionalZoom()
        {
            return _zoom;
        }

        public bool GetIntegralZoom(ref int zoomFactor)
        {
            for (int i = _minZoomFactor; i <= _maxZoomFactor; ++i)
            {
                float zoom = ZoomFactor2ZoomValue(i);
                // An exact float comparison works here because powers of two are represented
                // exactly in a float.
                if (_zoom == zoom)
                {
                    zoomFactor = i;
                    return true;
                }
            }
            return false;
        }

        public bool SetIntegralZoom(bool throwOnError, int zoomFactor)
        {
            int dummy = 0;
            // If the requested factor is already in effect, this returns false and nothing
            // changes.
            if (GetIntegralZoom(ref dummy) && dummy == zoomFactor)
            {
                return false;
            }
            //Check against max and min
            if (!CheckZoomFactorAgainstMinAndMax(throwOnError, zoomFactor))
            {
                return false;
            }
            // check if zoom factor will affect bitmap size (mapper will NOT affect IRSensor image size)
            if (!WillIntegralZoomAffectBitmapSize(throwOnError, zoomFactor))
            {
                return false;
            }
            return SetFractionalZoom(throwOnError, ZoomFactor2ZoomValue(zoomFactor));
        }

        public bool GetPIPMode()
        {
            return _pipMode;
        }

        /// <summary>
        /// Changes or switches this mapper instance from/to PIP/camera mode and
        /// the end user image bitmap size is NOT changed.
        /// </summary>
        /// <param name="pipMode">The new PIP mode for the mapper</param>
        /// <param name="zoomFactor">The new zoom factor after the mode change is done</param>
        public void ChangeMode(bool pipMode, int zoomFactor)
        {
            ChangeMode(_endUserBitmapSize, pipMode, zoomFactor);
        }

        /// <summary>
        /// Changes or switches this mapper instance from/to PIP/camera mode and
        /// the end user image bitmap size is NOT changed.
        /// </summary>
        /// <param name="pipMode">The new PIP mode for the mapper</param>
        /// <param name="zoom">The new zoom value after the mode change is done</param>
        public void ChangeMode(bool pipMode, float zoom)
        {
            ChangeMode(_endUserBitmapSize, pipMode, zoom);
        }

        /// <summary>
        /// Changes or switches this mapper instance from/to PIP/camera mode and
        /// changes the end user image bitmap size.
        /// </summary>
        /// <param name="bitmapSize">The new bitmap size</param>
        /// <param name="pipMode">The new PIP mode for the mapper</param>
        /// <param name="zoomFactor">The new zoom value after the mode change is done</param>
        public void ChangeMode(Size bitmapSize, bool pipMode, int zoomFactor)
        {
            // A new bitmap size brings new zoom limits; an unchanged size reuses the cached ones.
            // Both paths throw on an out-of-range factor.
            if (bitmapSize != _endUserBitmapSize)
            {
                CheckZoomFactorAgainstNewMinAndMax(bitmapSize, zoomFactor);
            }
            else
            {
                CheckZoomFactorAgainstMinAndMax(true, zoomFactor);
            }
            ChangeMode(bitmapSize, pipMode, ZoomFactor2ZoomValue(zoomFactor));
        }

        public void Placeholder()
        {
        }

		#region IDisposable Implementations

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The empty try puts the dispose in a finally block, so it runs without
				// interruption by a thread abort.
				try
				{
				}
				finally
				{
					((IDisposable)_matrix).Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
