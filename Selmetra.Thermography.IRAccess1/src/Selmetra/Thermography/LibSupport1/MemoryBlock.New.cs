using System;
using SmartHandles;

namespace Selmetra.Thermography.LibSupport1
{
    public unsafe partial class MemoryBlock
    {
        /// <summary>
        /// Allocates a block of a valid size (see IsValidMemBlockSize), zero-filled when asked.
        /// Returns null when the size is invalid or the memory cannot be had.
        /// </summary>
        private static MemoryBlock NewInternal(UInt32 size, bool zeroed)
        {
            if (!IsValidMemBlockSize(size))
                return null;
            void* mem = NewMemoryBlock(size);
            if (mem == null)
                return null;
            if (zeroed)
                for (UInt32 i = 0; i < size; i++)
                    ((byte*)mem)[i] = 0;
            MemoryBlock block = NewWithDirectOwnership(mem, size);
            if (block == null)
                FreeMemoryBlock(mem, size);
            return block;
        }
    

        /// <summary>A new block holding a copy of size bytes from mem; null for a bad argument or out of memory.</summary>
        public static MemoryBlock NewCopyOfMemory(void* mem, UInt32 size)
        {
            if (mem == null)
                return null;
            MemoryBlock block = NewInternal(size, false);
            if (block != null)
                Buffer.MemoryCopy(mem, block.GetMemoryPtrDirect(), size, size);
            return block;
        }
    }
}
