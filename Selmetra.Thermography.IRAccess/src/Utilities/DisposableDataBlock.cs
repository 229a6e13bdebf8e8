/*
 * Copies a managed 2-D array of floats or ints into unmanaged memory from Marshal.AllocCoTaskMem,
 * so the data can be handed out as a raw pointer through IDisposableDataBlock. The arrays are
 * indexed [column, row], and the copy walks rows in the outer loop, so the block is laid out row
 * by row, as GetBlockOrganization reports. Size queries and the rectangle come from the stored
 * dimensions and element size. Dispose frees the block and zeroes the dimensions, after which the
 * size queries report zero and the pointer is IntPtr.Zero.
 */
using Selmetra.Thermography.LibSupport;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess.Utilities
{
    public class DisposableDataBlock : IDisposableDataBlock
    {
        /// <summary>
        /// _elementSize is 4 or 8 and is not reset by Dispose.
        /// </summary>
        private int _elementSize,_columns, _rows;
        public static unsafe DisposableDataBlock New(bool convertTempsToDoubles, float[,] data)
        {
            var retval = new DisposableDataBlock();
            retval._columns = data.GetLength(0);
            retval._rows = data.GetLength(1);
            // The byte count is columns × rows × element size in int arithmetic. For example, 640
            // × 480 doubles take 2,457,600 bytes.
            int bufferSize = retval._columns * retval._rows;
            // Widening float to double loses nothing, so both layouts hold the same values.
            if (convertTempsToDoubles)
                retval._elementSize = 8;             //Doubles are 8 bytes.
            else
                retval._elementSize = 4;             //Floats are 4 bytes.
            bufferSize = bufferSize * retval._elementSize;
            retval._block = GetMemoryBlock(bufferSize);
            if(convertTempsToDoubles)
            {
                double* bufferPtr = (double*)retval._block.ToPointer();
                // Rows outer, columns inner. With 3 columns, data[1, 2] lands at element offset 2
                // × 3 + 1 = 7.
                for(int R = 0; R < retval._rows; R++)
                {
                    for(int c = 0; c < retval._columns;c++)
                    {
                        (*bufferPtr) = data[c, R];
                        bufferPtr++;
                    }
                }
            }
            else
            {
                float* bufferPtr = (float*)retval._block.ToPointer();
                for (int R = 0; R < retval._rows; R++)
                {
                    for (int c = 0; c < retval._columns; c++)
                    {
                        (*bufferPtr) = data[c, R];
                        bufferPtr++;
                    }
                }
            }
            return retval;
        }
        public static unsafe DisposableDataBlock New(int[,] data)
        {
            var retval = new DisposableDataBlock();
            retval._columns = data.GetLength(0);
            retval._rows = data.GetLength(1);
            int bufferSize = retval._columns * retval._rows;
            retval._elementSize = 4;             //Int are 4 bytes.
            bufferSize = bufferSize * retval._elementSize;
            retval._block = GetMemoryBlock(bufferSize);
            int* bufferPtr = (int*)retval._block.ToPointer();
            for (int R = 0; R < retval._rows; R++)
            {
                for (int c = 0; c < retval._columns; c++)
                {
                    (*bufferPtr) = data[c, R];
                    bufferPtr++;
                }
            }
            return retval;
        }

        private IntPtr _block = IntPtr.Zero;
        /// <summary>
        /// Protected, so instances come from New or from subclasses.
        /// </summary>
        protected DisposableDataBlock() { }

        public void Dispose()
        {
            // The lock serializes concurrent Dispose calls. The pointer is cleared before it is
            // freed, so a second Dispose passes IntPtr.Zero, which FreeCoTaskMem ignores.
            lock(this)
            {
                var oldBlock = _block;
                _block = IntPtr.Zero;
                Marshal.FreeCoTaskMem(oldBlock);
                _columns = 0;
                _rows = 0;
            }
        }

        private static IntPtr GetMemoryBlock(int numberOfBytes)
        {
            return Marshal.AllocCoTaskMem(numberOfBytes);
        }

        public int GetBlockSizeBytes()
        {
            // Reports 0 after Dispose, because rows and columns are zeroed there.
            return _rows * _columns * _elementSize;
        }

        public int GetElementSizeBytes()
        {
            return _elementSize;
        }

        public int GetNumElements()
        {
            return _rows * _columns;
        }

        public BlockOrganization GetBlockOrganization()
        {
            return BlockOrganization.DATA_BY_RASTER_ROWS;
        }

        /// <summary>
        /// The pointer is owned by this object and points at freed memory once Dispose runs; after
        /// that, this method returns IntPtr.Zero.
        /// </summary>
        public IntPtr GetDataPtrDirectCLI()
        {
            return _block;
        }

        public Rectangle GetAssociatedRectangle()
        {
            return new Rectangle(0, 0, _columns, _rows);
        }
    }
}
