using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport1;

/// <summary>
/// The global functions of the native part of the library, under the names its callers use.
/// Where the library has a named helper for the same job, they hand on to it.
/// </summary>
internal static unsafe class Module1
{
    /// <summary>Allocates size bytes, zeroed; null when out of memory.</summary>
    public static void* AllocateZeroed(uint size)
    {
        try
        {
            byte* p = (byte*)Marshal.AllocHGlobal((IntPtr)size);
            for (uint i = 0; i < size; i++)
                p[i] = 0;
            return p;
        }
        catch (OutOfMemoryException)
        {
            return null;
        }
    }

    /// <summary>Frees what AllocateZeroed allocated.</summary>
    public static void FreeAllocated(void* p)
    {
        if (p != null)
            Marshal.FreeHGlobal((IntPtr)p);
    }

    /// <summary>Whether an image timestamp is valid (IS2TimeUtils.IsValidTimestamp).</summary>
    public static bool IsValidTimestamp(long timestamp)
    {
        return IS2TimeUtils.IsValidTimestamp(timestamp);
    }

    /// <summary>An image timestamp in Windows format (IS2TimeUtils.ToWindowsFileTime).</summary>
    public static long ToWindowsFileTime(long timestamp)
    {
        return IS2TimeUtils.ToWindowsFileTime(timestamp);
    }

    /// <summary>An image timestamp of the FlexCam records in Windows format.</summary>
    public static long ImageStampToNETTime(long timestamp)
    {
        return IS2TimeUtils.ToWindowsFileTime(timestamp);
    }

    /// <summary>Writes a string with its length (MarshalHelper.SerializeStringIntoBuffer).</summary>
    public static int SerializeStringIntoBuffer(void* buffer, int bufferSize, string s, byte lenSize, bool littleEndian, bool isCapacityLimited, ref int err)
    {
        return MarshalHelper.SerializeStringIntoBuffer(buffer, bufferSize, s, lenSize, littleEndian, isCapacityLimited, ref err);
    }

    /// <summary>
    /// A marker label as it can be stored: its length fits a 16-bit count. Returns the label
    /// with its length, or null with err 87 for a label too long.
    /// </summary>
    public static string CheckMarkerLabelLength(string label, ref int labelLength, ref int err)
    {
        if (label == null || label.Length > ushort.MaxValue)
        {
            err = 87;
            return null;
        }
        labelLength = label.Length;
        err = 0;
        return label;
    }
}
