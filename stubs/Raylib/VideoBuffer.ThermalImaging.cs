// Stand-in for Raylib.IO.USB.Romulus (a USB camera, not served): the camera's two frame buffers,
// the video and the on-screen graphics. No video comes in, so both hold one black pixel.
namespace Raylib.IO.USB.Romulus
{
    public partial class VideoBuffer
    {
        public static VideoBuffer Video { get; } = new VideoBuffer { Width = 1, Height = 1, Pixels = new int[] { unchecked((int)0xFF000000) } };

        public static VideoBuffer GUI { get; } = new VideoBuffer { Width = 1, Height = 1, Pixels = new int[] { unchecked((int)0xFF000000) } };
    }
}
