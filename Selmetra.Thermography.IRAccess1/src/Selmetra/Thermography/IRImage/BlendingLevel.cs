using System;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// <para>Convenience class for normalizing blending level settings on IIRBitmaps.</para>
    /// <para>Callers using this class should expect the following behaviour: All blending level settings
    /// will be valid. Upper limits preferably should be given at 255 and lower limits at 0. All requests for
    /// settings above the upper limit will be set to the upper limit. Settings below the lower limit will
    /// also be set to the lower limit.</para>
    /// </summary>
    internal class BlendingLevel : IDisposable
    {
        /// <summary>
        /// <c>true</c> if the contrained mode of operation is requested.
        /// </summary>
        protected bool _constrained;

        /// <summary>
        /// Cached blending factor value for the IR part of a resulting image when that resulting image
        /// contains only the IR part.
        /// </summary>
        protected int _blendingLevelForFullIR;

        /// <summary>
        /// Cached blending factor for the visual light part of a resulting image when that resulting image
        /// contains only the visual light part.
        /// </summary>
        protected int _blendingLevelForFullVL;

        /// <summary>
        /// Holds the blending level interface this normalizer operates on.
        /// </summary>
        protected IBlendingLevelControl _blendingLevelControl;

        /// <summary>
        /// The constructor to be used to hand over the object operated on. The default blending level
        /// of 0 will be set for full IR along with a blending level of 256 for full VL. Calls to SetBlendingLevel
        /// with level 0 and level 256 will set the blending mode for full IR and full VL.
        /// </summary>
        /// <param name="blendingLevel">Object to be operated on</param>
        /// <param name="constrained">If <c>true</c> IR block loading and Unblending setting will follow
        /// the whole thermal practices - that is: Full IR will be the same as 0% blending, Full VL will be the same
        /// as 100 % blending. Setting constrained to <c>false</c> will turn 0 and 256 blending levels into the
        /// traditional unblending semantics of setting an image into Full IR or Full VL mode.</param>
        public BlendingLevel(IBlendingLevelControl blendingLevel, bool constrained)
        {
            _constrained = constrained;
            _blendingLevelForFullIR = 0;
            _blendingLevelForFullVL = 0;
            _blendingLevelControl = blendingLevel;
            // Both raw end points must lie in 0..255. Otherwise the control is dropped and
            // blending is reported as unsupported.
            if ((_blendingLevelControl != null) && _blendingLevelControl.IsBlendingLevelAdjustmentSupported())
            {
                _blendingLevelForFullIR = blendingLevel.GetImageTypeCompatibleBlendingLevelValueForFullIR();
                _blendingLevelForFullVL = blendingLevel.GetImageTypeCompatibleBlendingLevelValueForFullVL();
                if ((_blendingLevelForFullIR < 0) || (_blendingLevelForFullIR > 255) ||
                    (_blendingLevelForFullVL < 0) || (_blendingLevelForFullVL > 255))
                {
                    _blendingLevelControl = null;
                    _blendingLevelForFullVL = 0;
                    _blendingLevelForFullIR = 0;
                }
            }
        }

        /// <summary>
        /// Default constructor; cannot be reached externally.
        /// </summary>
        private BlendingLevel()
        {
        }

        /// <summary>
        /// Disconnect the object operated on. Called from dispose.
        /// </summary>
        private void DetachFromBlendingLevelControl()
        {
            _blendingLevelControl = null;
        }

        /// <summary>
        /// Determine if the underlying IIRBitmap object supports manipulation of its blending level 
        /// </summary>
        /// <returns><c>true</c> if the underlying blending level object's blending level can be adjusted</returns>
        public bool IsBlendingLevelAdjustmentSupported()
        {
            bool ret;

            // Equal end points leave no range to scale across, and the scaling below would then
            // map every value to one end.
            if ((_blendingLevelControl != null) &&
                _blendingLevelControl.IsBlendingLevelAdjustmentSupported() &&
                (_blendingLevelForFullIR != _blendingLevelForFullVL))
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Gets the Current blending level.
        /// <para></para>
        /// If the bitmaps haven't got any blending level semantics 0 is returned (255 in constrained mode).
        /// </summary>
        /// <returns>the blending level value.</returns>
        public int GetBlendingLevel()
        {
            if (!IsBlendingLevelAdjustmentSupported())
            {
                return _constrained ? 255 : 0;
            }
            int currentBlendingLevel = _blendingLevelControl.GetImageTypeCompatibleBlendingLevelValue();
            // A raw value outside the end points is clamped and written back, so the control
            // itself is corrected as a side effect of reading it.
            int minBlendingLevel = Math.Min(_blendingLevelForFullVL, _blendingLevelForFullIR);
            if (currentBlendingLevel < minBlendingLevel)
            {
                currentBlendingLevel = minBlendingLevel;
                _blendingLevelControl.SetImageTypeCompatibleBlendingLevelValue(minBlendingLevel);
            }
            else
            {
                minBlendingLevel = Math.Max(_blendingLevelForFullVL, _blendingLevelForFullIR);
                if (currentBlendingLevel > minBlendingLevel)
                {
                    currentBlendingLevel = minBlendingLevel;
                    _blendingLevelControl.SetImageTypeCompatibleBlendingLevelValue(minBlendingLevel);
                }
            }
            if (currentBlendingLevel == _blendingLevelForFullIR)
            {
                currentBlendingLevel = 0;
            }
            else if (currentBlendingLevel == _blendingLevelForFullVL)
            {
                currentBlendingLevel = 255;
            }
            else
            {
                currentBlendingLevel -= Math.Min(_blendingLevelForFullVL, _blendingLevelForFullIR);
                // This scales the raw offset to 0..255 using integer division. Example: end points
                // 0 and 15 give a step of 256 / 16 = 16, so raw 5 becomes 80. When the IR value is
                // the higher end point, the scale is flipped so that 0 still means full IR.
                currentBlendingLevel = (256 / (Math.Abs(_blendingLevelForFullVL - _blendingLevelForFullIR) + 1)) *
                    currentBlendingLevel;
                if (_blendingLevelForFullIR > _blendingLevelForFullVL)
                {
                    currentBlendingLevel = 255 - currentBlendingLevel;
                }
            }
            // Normalize for new limits if needed
            if (_constrained)
            {
                // Constrained mode swaps the two end values. The divisor here is 256 / 256 = 1, so
                // middle values are unchanged.
                if (currentBlendingLevel == 255)
                {
                    currentBlendingLevel = 0;
                }
                else if (currentBlendingLevel == 0)
                {
                    currentBlendingLevel = 255;
                }
                else
                {
                    currentBlendingLevel = currentBlendingLevel / (256 / (Math.Abs(255) + 1));
                }
            }
            return currentBlendingLevel;
        }

        /// <summary>
        /// Set the blending level.
        /// <para></para>
        /// If the blending level semantics are not supported by the bitmaps no changes are made.
        /// <para></para>
        /// This method will truncate any incoming stimuli to valid blending levels.
        /// <para></para>
        /// Full IR will be represented by blending level 0 and 100% constrained VL will be 255 - see the top level 
        /// comments on this class for an explanation on constrained and unconstrained behaviour. If you want unconstrained
        /// behaviour full IR will be 0 and full VL will be 256.
        /// <para></para>
        /// Set level is independend.
        /// </summary>
        /// <param name="level">The new level</param>
        /// <returns>The requested level truncated to the valid range</returns>
        public int SetBlendingLevel(int level)
        {
            // When blending is unsupported, this returns 255 and nothing is written.
            if (!IsBlendingLevelAdjustmentSupported())
            {
                return 255;
            }

            int normalizedLevel;
            int normalizedBlendingLevel = level;
            normalizedLevel = level;
            if (level < 0)
            {
                normalizedLevel = 0;
                normalizedBlendingLevel = 0;
            }
            else if (level > 255)
            {
                normalizedLevel = 255;
                normalizedBlendingLevel = 255;
            }
            if (_constrained)
            {
                switch (normalizedLevel)
                {
                    case 0:
                        normalizedLevel = 255;
                        break;
                    case 255:
                        normalizedLevel = 0;
                        break;
                    default:
                        // This factor is also 1, so constrained middle levels pass through
                        // unchanged.
                        normalizedLevel = (256 / (Math.Abs(255) + 1)) * normalizedLevel;
                        break;
                }
            }
            if (normalizedLevel == 0)
            {
                normalizedLevel = _blendingLevelForFullIR;
            }
            else if (normalizedLevel == 255)
            {
                normalizedLevel = _blendingLevelForFullVL;
            }
            else
            {
                var fullIR = _blendingLevelForFullIR;
                var fullVL = _blendingLevelForFullVL;
                if (fullIR > fullVL)
                {
                    normalizedLevel = 255 - normalizedLevel;
                }
                // This is the inverse of the scaling in GetBlendingLevel. Example: end points 0
                // and 15 with level 80 give 80 / 16 = 5, plus the lower end point 0, which is raw
                // 5.
                var baseLevel = normalizedLevel / (256 / (Math.Abs(fullVL - fullIR) + 1));
                normalizedLevel = Math.Min(_blendingLevelForFullVL, _blendingLevelForFullIR) + baseLevel;
            }
            
            _blendingLevelControl.SetImageTypeCompatibleBlendingLevelValue(normalizedLevel);
            // The caller receives the clamped input, not the raw value written to the control.
            return normalizedBlendingLevel;
        }

        /// <summary>
        /// Retreive the absolute blending level of the VL (top) part of the image.
        /// </summary>
        /// <returns>The blending level setting of the top part of the image.</returns>
        public int GetBlendingLevelForVLData()
        {
            return GetBlendingLevel();
        }

        /// <summary>
        /// Retreive the absolute blending level of the IR (lower) part of the image.
        /// </summary>
        /// <returns>The blending level of the lower part of the image.</returns>
        public int GetBlendingLevelForIRData()
        {
            int lcBlendingLevel = GetBlendingLevel();
            // The IR share is the complement of the VL share, so the two always add up to 255.
            return 255 - lcBlendingLevel;
        }

        /// <summary>
        /// Helper method that clamps a blending level to the fixed range [0..255] as supported by IR Image code.
        /// This method does NOT normalize unconstrained semantics.
        /// </summary>
        /// <param name="blendingLevel">The blending level to clamp</param>
        /// <returns>The blending level clamped to [0..255]</returns>
        public static int NormalizeBlendingLevel(int blendingLevel)
        {
            if (blendingLevel < 0)
            {
                return 0;
            }
            if (blendingLevel > 255)
            {
                return 255;
            }
            return blendingLevel;
        }
        #region IDisposable Implementation
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DetachFromBlendingLevelControl();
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
