using System;

namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// Image timestamps of the IS2 records: seconds since 1970-01-01 (UTC). The library hands
    /// times out in "Windows format", the ticks of a DateTime.
    /// </summary>
    internal static class IS2TimeUtils
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);
        /// <summary>2100-01-01: later stamps are not camera clocks but stray data.</summary>
        private const long MaxTimestamp = 4102444800L;

        public static bool IsValidTimestamp(long secondsSince1970)
        {
            return secondsSince1970 >= 0 && secondsSince1970 < MaxTimestamp;
        }

        /// <summary>The DateTime ticks of the timestamp; -1 for an invalid one.</summary>
        public static long ToWindowsFileTime(long secondsSince1970)
        {
            return IsValidTimestamp(secondsSince1970) ? Epoch.AddSeconds(secondsSince1970).Ticks : -1L;
        }
    }

    /// <summary>Timestamps kept as Windows FILETIME values (100 ns steps since 1601-01-01 UTC).</summary>
    internal static class Conversions
    {
        private static readonly long MaxFileTime = new DateTime(2100, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToFileTimeUtc();

        public static bool IsValidWindowsFileTime(long fileTime)
        {
            return fileTime > 0 && fileTime < MaxFileTime;
        }

        /// <summary>The DateTime ticks of the FILETIME; -1 for an invalid one.</summary>
        public static long GetWindowsFileTime(long fileTime)
        {
            return IsValidWindowsFileTime(fileTime) ? DateTime.FromFileTimeUtc(fileTime).Ticks : -1L;
        }
    }

    /// <summary>Helpers for the 8-bit strings of the camera records.</summary>
    internal static unsafe class NativeHelpers
    {
        /// <summary>
        /// Writes the string as 8-bit characters and a closing 0 (null writes only the 0). Returns
        /// the bytes written, or -1 with err 122 when it does not fit; with truncate it is cut to
        /// fit instead.
        /// </summary>
        public static int InsertNull2StrSafe(void* dst, int dstSize, string s, bool truncate, ref int err)
        {
            byte* p = (byte*)dst;
            int len = s == null ? 0 : s.Length;
            if (p == null || dstSize <= 0)
            {
                err = 87;
                return -1;
            }
            if (len + 1 > dstSize)
            {
                if (!truncate)
                {
                    err = 122;
                    return -1;
                }
                len = dstSize - 1;
            }
            for (int i = 0; i < len; i++)
                p[i] = (byte)s[i];
            p[len] = 0;
            return len + 1;
        }

        /// <summary>Reads an 8-bit string closed by 0 within size bytes; consumed is the bytes used, 0 included.</summary>
        public static string ExtractNull2Str(void* src, int size, ref int consumed)
        {
            byte* p = (byte*)src;
            int len = 0;
            while (len < size && p[len] != 0)
                len++;
            consumed = len < size ? len + 1 : len;
            char[] chars = new char[len];
            for (int i = 0; i < len; i++)
                chars[i] = (char)p[i];
            return new string(chars);
        }
    }
}
