/*
 * Maps a point inside a display area of the given width and height to a pixel of a 640x480 camera
 * frame. The frame is assumed to keep its 4:3 shape. It fills the full height and is centred
 * horizontally when the area is wider, or fills the full width and is centred vertically
 * otherwise. Points outside the fitted frame give (-1, -1).
 */
using System;
using System.Drawing;

namespace BriviFen.Utils
{
    public static class CoordinateConverter

    {
        public static PointF MouseToCameraCoordinates(object sender, int width, int height,
            PointF mouseEventArgs)
        {
            var senderSize = new Size { Width = width, Height = height };
            var senderRatio = (double)senderSize.Width / senderSize.Height;
            var containedImageSize = new Size();
            var containedImageTopLeftPoint = new Point();
            // 1.33 sits just below 4/3, so a ratio between the two also takes this branch, where
            // the clamp to the sender width keeps the frame inside the area. Example: 800x480
            // gives a 640-wide frame offset 80 from the left.
            if (senderRatio > 1.33)
            {
                // sender is too wide, so camera feed is adjusted to
                // the sender's height. It is centered within sender
                // width.
                containedImageSize.Width = (int)(senderSize.Height * 640.0 / 480.0);
                containedImageSize.Width = Math.Max(containedImageSize.Width, 0);
                containedImageSize.Width = Math.Min(containedImageSize.Width, senderSize.Width);
                containedImageSize.Height = senderSize.Height;
                containedImageTopLeftPoint.X = (int)((senderSize.Width - containedImageSize.Width) / 2.0);
                containedImageTopLeftPoint.X = Math.Max(containedImageTopLeftPoint.X, 0);
                containedImageTopLeftPoint.X = Math.Min(containedImageTopLeftPoint.X, senderSize.Width);
                containedImageTopLeftPoint.Y = 0;
            }
            else
            {
                // sender is too tall, so camera feed adjusted to
                // the senders's width. It is centered within the
                // sender's height
                containedImageSize.Width = senderSize.Width;
                // Example: 640x600 gives a 480-high frame with a top offset of 60.
                containedImageSize.Height = (int)(senderSize.Width * 480.0 / 640.0);
                containedImageSize.Height = Math.Max(containedImageSize.Height, 0);
                containedImageSize.Height = Math.Min(containedImageSize.Height, senderSize.Height);
                containedImageTopLeftPoint.X = 0;
                containedImageTopLeftPoint.Y = (int)((senderSize.Height - containedImageSize.Height) / 2.0);
                containedImageTopLeftPoint.Y = Math.Max(containedImageTopLeftPoint.Y, 0);
                containedImageTopLeftPoint.Y = Math.Min(containedImageTopLeftPoint.Y, senderSize.Height);
            }

            var cameraCoordinates = new Point();
            // The far edges are inclusive, so a point exactly at left plus width passes and scales
            // to 640, which the clamp below turns into 639.
            if (mouseEventArgs.X < containedImageTopLeftPoint.X ||
                mouseEventArgs.X > containedImageTopLeftPoint.X + containedImageSize.Width ||
                mouseEventArgs.Y < containedImageTopLeftPoint.Y ||
                mouseEventArgs.Y > containedImageTopLeftPoint.Y + containedImageSize.Height)
            {
                cameraCoordinates.X = -1;
                cameraCoordinates.Y = -1;
            }
            else
            {
                var mouseToFeedCoordinates = new Point();
                mouseToFeedCoordinates.X = (int)mouseEventArgs.X - containedImageTopLeftPoint.X;
                mouseToFeedCoordinates.X = Math.Max(mouseToFeedCoordinates.X, 0);
                mouseToFeedCoordinates.Y = (int)mouseEventArgs.Y - containedImageTopLeftPoint.Y;
                mouseToFeedCoordinates.Y = Math.Max(mouseToFeedCoordinates.Y, 0 );

                // Scales feed offsets to camera pixels; e.g. in the 800x480 case, point (400, 240)
                // becomes feed (320, 240) and then camera (320, 240).
                cameraCoordinates.X = (int)((double)mouseToFeedCoordinates.X / containedImageSize.Width * 640);
                cameraCoordinates.X = Math.Max(cameraCoordinates.X, 0);
                cameraCoordinates.X = Math.Min(cameraCoordinates.X, 639);
                cameraCoordinates.Y = (int)((double)mouseToFeedCoordinates.Y / containedImageSize.Height * 480);
                cameraCoordinates.Y = Math.Max(cameraCoordinates.Y, 0);
                cameraCoordinates.Y = Math.Min(cameraCoordinates.Y, 479);
            }


            // Both components are whole numbers even though a PointF is returned.
            return new PointF(cameraCoordinates.X, cameraCoordinates.Y);
        }

    }
}
