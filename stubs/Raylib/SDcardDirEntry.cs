// Stand-in for Raylib.IO.USB (a USB device library, not served): one SD card directory entry.
using System;

namespace Raylib.IO.USB
{
    public partial class SDcardDirEntry
    {
        public uint Attributes { get; set; }

        public string FileName { get; set; }

        public DateTime Modified { get; set; }
    }
}
