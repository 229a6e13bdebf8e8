/*
 * Huffman decoder that works over 16-bit input words. Its four native tables are allocated zeroed
 * in the constructor and freed by ReleaseTables on disposal. Decode clears the histogram entries
 * for the previous code table's symbols, reads a new code table, then fills the output frame with
 * symbols from getNextSymbol in batches of up to eight. Before each batch it checks that
 * InputIndex has not passed InputEndIndex. Close moves to the next input word when bits are still
 * in the shift state, then clears that state.
 */
using Selmetra.Thermography.LibSupport1;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.LibSupport1
{
    internal partial class HuffmanDecompressor : IDisposable
    {
        /// <summary>
        /// Not owned by the decoder: ReleaseTables only sets it to null and never frees it.
        /// </summary>
        private unsafe ushort* InputBuffer;
        private int InputBufferSize;
        private int TotalCodeLength;
        private int CodeTableLength;
        private int MaxCodeLength;
        private int MinCodeLength;
        private uint ShiftReg;
        private uint ShiftTotal;
        private int InputIndex;
        private int InputEndIndex;
        private unsafe ushort* Histogram;
        private unsafe codeTableEntry_t* CodeTable;
        private unsafe huffNode_t* HuffTree;
        private unsafe ushort* HuffSort;

        /// <summary>
        /// Each table may come back null; ReleaseTables tests each one before freeing it.
        /// </summary>
        public unsafe HuffmanDecompressor()
        {
            InputBuffer = null;
            Histogram = (ushort*)Module1.AllocateZeroed(131072u);
            CodeTable = (codeTableEntry_t*)Module1.AllocateZeroed(12288u);
            HuffTree = (huffNode_t*)Module1.AllocateZeroed(65536u);
            HuffSort = (ushort*)Module1.AllocateZeroed(8192u);
            GC.KeepAlive(this);
        }

        private unsafe void ReleaseTables()
        {
            InputBuffer = null;
            ushort* histogram = Histogram;
            if (histogram != null)
                Module1.FreeAllocated(histogram);
            codeTableEntry_t* codeTable = CodeTable;
            if (codeTable != null)
                Module1.FreeAllocated(codeTable);
            huffNode_t* huffTree = HuffTree;
            if (huffTree != null)
                Module1.FreeAllocated(huffTree);
            ushort* huffSort = HuffSort;
            if (huffSort != null)
                Module1.FreeAllocated(huffSort);
            Histogram = null;
            CodeTable = null;
            HuffTree = null;
            HuffSort = null;
            GC.KeepAlive(this);
        }

        public unsafe int Decode(ushort* frameBuffer, int frameBufferSize)
        {
            // Clears only the histogram slots named by entries 1 through CodeTableLength of the
            // current table, using each entry's first 16-bit field as the index.
            for (int entryIndex = 1; entryIndex <= CodeTableLength; ++entryIndex)
                Histogram[*(ushort*)(CodeTable + entryIndex)] = 0;
            if (!readCodeTable())
                return -1;
            int decodedCount = 0;
            while (decodedCount < frameBufferSize)
            {
                // Tested once per batch, not per symbol. Example: a frame of 20 symbols is filled
                // in batches of 8, 8 and 4, with three checks.
                if (InputIndex > InputEndIndex)
                    return -1;
                for (int symbol = 0; symbol < 8 && decodedCount < frameBufferSize; ++symbol)
                    frameBuffer[decodedCount++] = (ushort)getNextSymbol();
            }
            // On success this equals frameBufferSize; -1 means the code table could not be read or
            // the input ran out.
            return decodedCount;
        }

        public void Close()
        {
            if (ShiftTotal != 0UL)
                ++InputIndex;
            ShiftTotal = 0U;
            ShiftReg = 0U;
        }

        /// <summary>
        /// Tables are freed only on the disposing path.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                ReleaseTables();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
