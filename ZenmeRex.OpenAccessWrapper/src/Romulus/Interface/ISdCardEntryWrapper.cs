/*
 * Describes one SD card directory entry: file name, attributes as a uint, and modification time.
 */
using System;

namespace ZenmeRex.OpenAccessWrapper.Romulus.Interface
{
    public interface ISdCardEntryWrapper
    {
        string FileName { get; }
        uint Attributes { get;}
        DateTime Modified { get; }
    }
}
