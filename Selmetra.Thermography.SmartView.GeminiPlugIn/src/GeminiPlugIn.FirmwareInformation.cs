using System.Linq;
using System.Security.Cryptography;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public partial class GeminiPlugIn
    {
        public static class FirmwareInformation
        {
            /// <summary>
            /// True when the first <paramref name="length"/> bytes of the SHA-256 digest of
            /// <paramref name="data"/> equal the first bytes of <paramref name="checkSum"/>.
            /// </summary>
            public static bool TestRawDataCheckSum_SHA256(byte[] data, byte[] checkSum, int length)
            {
                if (data == null || checkSum == null || checkSum.Length < length)
                    return false;
                using (var sha = SHA256.Create())
                {
                    return sha.ComputeHash(data).Take(length).SequenceEqual(checkSum.Take(length));
                }
            }
        }
    }
}
