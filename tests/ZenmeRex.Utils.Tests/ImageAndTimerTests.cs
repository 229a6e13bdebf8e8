/*
 * Checks two utilities with real bitmaps. For report image resizing, PNG bytes are built in
 * memory, resized, and decoded again to read their dimensions. The timer wrapper must raise its
 * event at least once before it is disposed.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Xunit;
using ZenmeRex.Utils;

namespace ZenmeRex.Utils.Tests
{
    public class ImageAndTimerTests
    {
        /// <summary>
        /// Encodes a blank bitmap of the given size as PNG bytes, which is the input form
        /// ReSizeImage takes.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Decodes the resized bytes back into a bitmap only to read its width and height.
        /// </summary>
        private static Size SizeOf(byte[] bytes)
        {
            using (var bitmap = new Bitmap(new MemoryStream(bytes)))
            {
                return bitmap.Size;
            }
        }

        [Fact]
        public void Report_images_grow_for_normal_reports_and_shrink_large_ones_for_comparisons()
        {
            // A 320x240 image in a normal report is expected to grow to 375x281, about 1.17 times
            // on each side.
            Assert.Equal(new Size(375, 281), SizeOf(ReportUtils.ReSizeImage(Png(320, 240), false)));
            // 640x480 in a comparison report: factor 28.8/640 = 0.045, so 640-28 by 480-21.
            Assert.Equal(new Size(612, 459), SizeOf(ReportUtils.ReSizeImage(Png(640, 480), true)));
        }

        [Fact]
        public void Timer_raises_elapsed_until_disposed()
        {
            using (var fired = new ManualResetEventSlim())
            {
                var timer = new TimerWrapper(20);
                timer.TimerElapsed += () => fired.Set();
                timer.StartTimer();
                // Waits up to five seconds for the first tick of the 20 ms timer; a false result
                // means the event never fired.
                Assert.True(fired.Wait(5000));
                timer.Dispose();
            }
        }
    }
}
