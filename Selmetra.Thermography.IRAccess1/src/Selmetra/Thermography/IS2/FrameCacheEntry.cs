/*
 * Ties a frame number to the memory block holding that frame's packed data, and frees the block on
 * disposal. Dispose(true) first empties the handle through destroyMembers and then disposes the
 * handle itself; the finally makes sure the handle is disposed even if emptying it throws.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal partial class FrameCacheEntry : IDisposable
    {
        public int frameNum;

        public readonly MemoryBlockHandle packedData;

        void destroyMembers()
        {
            packedData.reset(null);
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    destroyMembers();
                }
                finally
                {
                    ((IDisposable)packedData).Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
