/*
 * Wraps a memory block with its element size in bytes and the rectangle it covers. The private
 * constructor makes New the way other code creates one, and New always sets err to 0.
 */
using System.Drawing;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>The temperature, colour and correlation maps the public objects hand out.</summary>
    internal sealed class DisposableDataBlockImpl : DisposableDataBlock
    {
        private DisposableDataBlockImpl(MemoryBlockHandle memBlock, ushort eltSizeBytes, Rectangle associatedRect)
            : base(memBlock, eltSizeBytes, associatedRect)
        {
        }

        public static DisposableDataBlockImpl New(MemoryBlockHandle memBlock, ushort eltSizeBytes, Rectangle associatedRect, ref int err)
        {
            err = 0;
            return new DisposableDataBlockImpl(memBlock, eltSizeBytes, associatedRect);
        }
    }
}
