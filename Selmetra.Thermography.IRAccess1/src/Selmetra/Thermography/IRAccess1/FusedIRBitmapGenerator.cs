/*
 * Produces one bitmap that lays an infrared rendering over a visible-light picture.
 * GenerateFusedIRBitmap forwards to GenerateIRBitmapForFusion. That method first gets the visible
 * picture at the target size, either from the control image with the parallax offsets or from a
 * scaled thumbnail. It then asks the IR bitmap generator for the infrared colours at full alpha
 * and draws both onto a new bitmap, with the infrared weighted by the blending level. Which Init
 * overload filled the struct decides whether the control image or the thumbnail is the visible
 * source.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Blends the infrared picture over the visible one. The blending level runs from 0 (infrared
    /// only) to 255 (visible only); pixels the colour mapper leaves transparent (outside a colour
    /// alarm) show the visible picture. In picture-in-picture mode the infrared picture covers the
    /// centred area the control image's size ratio leaves it, the visible picture the rest. An
    /// image takes the visible picture from its control image, a movie from its visible thumbnail.
    /// </summary>
    internal struct FusedIRBitmapGenerator
    {
        private IRBitmapGenerator _irBitmapGenerator;
        private ControlImage _controlImage;
        private IThumbnailImageData _thumbVLImage;

        /// <summary>
        /// Image case: the control image supplies both the visible picture and the PIP size ratio.
        /// </summary>
        public static FusedIRBitmapGenerator Init(IRBitmapGenerator irBitmapGenerator, ControlImage controlImage)
        {
            return new FusedIRBitmapGenerator { _irBitmapGenerator = irBitmapGenerator, _controlImage = controlImage };
        }

        /// <summary>
        /// Movie case: the control image stays null, so fusion takes its visible picture from the
        /// thumbnail.
        /// </summary>
        public static FusedIRBitmapGenerator Init(IRBitmapGenerator irBitmapGenerator, IVideoData videoData, IVideoIRFrameData frameMap, IThumbnailImageData thumbVLImage)
        {
            return new FusedIRBitmapGenerator { _irBitmapGenerator = irBitmapGenerator, _thumbVLImage = thumbVLImage };
        }

        public Bitmap GenerateFusedIRBitmap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool pipMode, float emissivity, float bgTempC,
            float transmissionCorrectionCoeff, int useUltraContrastMode, int useIsotherms, int useColorAlarms, int useImageSharpening,
            string imageSharpeningModeSettings, int blendingLevel, int width, int height, short xParallaxOffset, short yParallaxOffset,
            PixelFormat pixFormat, InterpolationMode irInterpolation, InterpolationMode vlInterpolation, ref int err)
        {
            return GenerateIRBitmapForFusion(frameIndex, pipMode, emissivity, bgTempC, transmissionCorrectionCoeff, useUltraContrastMode,
                useIsotherms, useColorAlarms, blendingLevel, width, height, xParallaxOffset, yParallaxOffset, pixFormat, irInterpolation,
                vlInterpolation, ref err);
        }

        public Bitmap GenerateIRBitmapForFusion(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool pipMode, float emissivity, float bgTempC,
            float transmissionCorrectionCoeff, int useUltraContrastMode, int useIsotherms, int useColorAlarms, int blendingLevel,
            int width, int height, int xParallaxOffset, int yParallaxOffset, PixelFormat pixFormat, InterpolationMode irInterpolation,
            InterpolationMode vlInterpolation, ref int err)
        {
            err = 0;
            // By default the infrared picture fills the whole target bitmap.
            Rectangle irArea = new Rectangle(0, 0, width, height);
            Bitmap visible;
            if (_controlImage != null)
            {
                visible = _controlImage.GetBitmapForIRBlendingOnDesktop(frameIndex, pipMode, width, height, (short)xParallaxOffset,
                    (short)yParallaxOffset, PixelFormat.Format32bppArgb, vlInterpolation, ref err);
                float ratio = _controlImage.GetVLAreaSizeToIRAreaSizeRatioInPIPMode();
                // Example: width 640, height 480 and ratio 2 give a 320x240 infrared area at
                // (160,120), centred. With a ratio of 1 or less, or outside PIP mode, the full
                // area is kept.
                if (pipMode && ratio > 1)
                {
                    Size irSize = new Size((int)(width / ratio), (int)(height / ratio));
                    irArea = new Rectangle((width - irSize.Width) >> 1, (height - irSize.Height) >> 1, irSize.Width, irSize.Height);
                }
            }
            else
            {
                // The thumbnail is scaled to the full target size and then disposed. Without a
                // thumbnail, visible stays null and only the infrared is drawn.
                Bitmap thumbnail = _thumbVLImage?.GetThumbnailImage();
                visible = thumbnail == null ? null
                    : ControlImageRendering.Draw(thumbnail, new Rectangle(Point.Empty, thumbnail.Size), width, height, PixelFormat.Format32bppArgb, vlInterpolation, ref err);
                thumbnail?.Dispose();
            }
            // Alpha 255 makes the infrared pixels opaque, so the blending weight applied below
            // alone decides how much of the visible picture shows through. The infrared is
            // rendered at the size of the infrared area, not at the full target size.
            using (Bitmap infrared = _irBitmapGenerator.GenerateIRBitmap(frameIndex, pipMode, _irBitmapGenerator.GetIRSensorRect(), emissivity,
                bgTempC, transmissionCorrectionCoeff, useUltraContrastMode, useIsotherms, useColorAlarms, 255, irArea.Width, irArea.Height,
                PixelFormat.Format32bppArgb, irInterpolation, ref err))
            {
                // Without infrared there is nothing to fuse, so the visible bitmap is released and
                // err keeps the generator's code.
                if (infrared == null)
                {
                    visible?.Dispose();
                    return null;
                }
                Bitmap result = new Bitmap(width, height, pixFormat);
                using (Graphics g = Graphics.FromImage(result))
                using (ImageAttributes irWeight = new ImageAttributes())
                {
                    if (visible != null)
                    {
                        // The visible picture is drawn first, as the background the infrared is
                        // blended onto.
                        g.DrawImage(visible, 0, 0, width, height);
                    }
                    // Example: level 64 scales the infrared alpha by (255-64)/255, about 0.75.
                    // With no visible picture the weight stays 1, so the infrared is drawn at full
                    // strength over an empty background.
                    int level = blendingLevel < 0 ? 0 : (blendingLevel > 255 ? 255 : blendingLevel);
                    irWeight.SetColorMatrix(new ColorMatrix { Matrix33 = visible == null ? 1f : (255 - level) / 255f });
                    g.DrawImage(infrared, irArea, 0, 0, infrared.Width, infrared.Height, GraphicsUnit.Pixel, irWeight);
                }
                visible?.Dispose();
                return result;
            }
        }
    }
}
