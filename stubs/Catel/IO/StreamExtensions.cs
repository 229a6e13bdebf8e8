// Stand-in for Catel's stream extensions (not served by the registry): the whole content of a
// stream as bytes.
using System.IO;

namespace Catel.IO
{
    public static partial class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream stream)
        {
            var memoryStream = stream as MemoryStream;
            if (memoryStream != null)
            {
                return memoryStream.ToArray();
            }
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
