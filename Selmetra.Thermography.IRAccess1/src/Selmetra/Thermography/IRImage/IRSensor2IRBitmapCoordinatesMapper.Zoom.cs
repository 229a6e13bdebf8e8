using System;
using System.Drawing;

namespace Selmetra.Thermography.IRImage
{
    internal partial class IRSensor2IRBitmapCoordinatesMapper
    {
        /// <summary>
        /// Applies a zoom value to the base bitmap size. False when the zoom is already in effect or
        /// invalid for the bitmap (which throws when throwOnError).
        /// </summary>
        public bool SetFractionalZoom(bool throwOnError, float zoom)
        {
            if (!IsValidBitmapSizeAndZoomCombination(_endUserBitmapSize, zoom, throwOnError) || zoom == _zoom)
            {
                return false;
            }
            _zoom = zoom;
            ReCreateMappingMatrix();
            return true;
        }

        /// <summary>Switches to/from PIP mode with a new base bitmap size and zoom value; an invalid combination throws.</summary>
        public void ChangeMode(Size bitmapSize, bool pipMode, float zoom)
        {
            IsValidBitmapSizeAndZoomCombination(bitmapSize, zoom, true);
            _endUserBitmapSize = bitmapSize;
            DetermineIntegralMinAndMaxZoomFactors();
            _pipMode = pipMode;
            _zoom = zoom;
            ReCreateMappingMatrix();
        }
    }
}
