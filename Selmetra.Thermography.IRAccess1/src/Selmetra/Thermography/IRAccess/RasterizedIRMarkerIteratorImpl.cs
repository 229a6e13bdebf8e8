/*
 * Walks a marker raster stored in a memory block as 16-bit values: a row number, then that row's
 * column numbers, then a -1 closing the row, with a second -1 after the last row ending the
 * raster. MoveNext steps one marker pixel at a time through a read pointer and the current row and
 * column. GetFirstRasterLine and GetNextRasterLine hand out whole rows and share a separate
 * end-of-row pointer, so the first must be called before the next. Every public method throws once
 * the block has been released.
 */
using Selmetra.Thermography.IRData;
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess
{
	public abstract class RasterizedIRMarkerIterator : IRasterizedIRMarkerIterator, IDisposable
	{
		protected Rectangle _irSensorAreaOverlap;

		public RasterizedIRMarkerIterator()
		{
		}

		public virtual Rectangle IRSensorAreaOverlap => _irSensorAreaOverlap;

		public virtual int RasterLineCount => _irSensorAreaOverlap.Height;

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool MoveNext();

		public abstract void Reset();

		public abstract int[] GetFirstRasterLine(out int irSensorRow);

		public abstract int[] GetNextRasterLine(ref int irSensorRow);

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	internal partial class RasterizedIRMarkerIteratorImpl : RasterizedIRMarkerIterator
	{
		private unsafe short* _coord;

		private unsafe short* _endOfRasterLine;

		private short _x;

		private short _y;

		private readonly SmartHandles.MemoryBlockHandle _raster;

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool MoveNext()
		{
			ThrowIfDisposed();
			short* coord = _coord;
			short* ptr;
			// A null read pointer means iteration has not started or was reset, so reading begins
			// at the block's first value.
			if (coord == null)
			{
				ptr = (short*)_raster.op_MemberSelection().GetMemoryPtrDirect();
				short firstRow = *ptr;
				ptr++;
				if (firstRow == -1)
				{
					GC.KeepAlive(this);
					return false;
				}
				short firstColumn = *ptr;
				short x;
				if (firstColumn == -1)
				{
					return false;
				}
				x = firstColumn;
				_x = x;
				_y = firstRow;
				_coord = ptr + 1;
				return true;
			}
			// A value after a pixel is either another column on the same row or the -1 closing the
			// row, after which come the new row and its first column; e.g. 5,3,4,-1,7,2,-1,-1
			// yields x,y pairs 3,5 then 4,5 then 2,7, then false.
			short nextValue = *coord;
			coord++;
			if (nextValue == -1)
			{
				short nextRow = *coord;
				coord++;
				if (nextRow == -1)
				{
					return false;
				}
				short nextColumn = *coord;
				coord++;
				if (nextColumn == -1)
				{
					return false;
				}
				_y = nextRow;
				_x = nextColumn;
			}
			else
			{
				_x = nextValue;
			}
			_coord = coord;
			return true;
		}

		public unsafe override void Reset()
		{
			ThrowIfDisposed();
			// The next MoveNext restarts from the block's start; the row pointer used by
			// GetNextRasterLine is left unchanged.
			_coord = null;
			_y = -1;
			_x = -1;
		}

		public unsafe override int[] GetFirstRasterLine(out int irSensorRow)
		{
			ThrowIfDisposed();
			irSensorRow = -1;
			short* ptr = (short*)_raster.op_MemberSelection().GetMemoryPtrDirect();
			short firstRow = *ptr;
			if (firstRow != -1)
			{
				short* lineStart = ptr + 1;
				if (*lineStart != -1)
				{
					int row = firstRow;
					ptr = lineStart;
					int[] rasterLine = GetRasterLine(ptr);
					// The end pointer advances one 16-bit value per array element (Length * 2
					// bytes), which is where GetNextRasterLine looks for the row's closing -1.
					_endOfRasterLine = (short*)(rasterLine.Length * 2L + (long)ptr);
					irSensorRow = row;
					return rasterLine;
				}
			}
			GC.KeepAlive(this);
			return null;
		}

		public unsafe override int[] GetNextRasterLine(ref int irSensorRow)
		{
			ThrowIfDisposed();
			irSensorRow = -1;
			short* endOfRasterLine = _endOfRasterLine;
			if (endOfRasterLine == null)
			{
				// Raised when no row has been handed out yet, because GetFirstRasterLine was never
				// called or found nothing.
				throw new InvalidOperationException();
			}
			short lineEnd = *endOfRasterLine;
			if (lineEnd == -1)
			{
				short nextRow = endOfRasterLine[1];
				if (nextRow == -1)
				{
					return null;
				}
				int row = nextRow;
				endOfRasterLine += 2;
				_endOfRasterLine = endOfRasterLine;
				int[] rasterLine = GetRasterLine(endOfRasterLine);
				_endOfRasterLine = (short*)(rasterLine.Length * 2L + (long)_endOfRasterLine);
				irSensorRow = row;
				return rasterLine;
			}
			// If the end pointer is not on a -1, the method returns null and leaves the pointer
			// where it is.
			return null;
		}

		public override Rectangle IRSensorAreaOverlap => _irSensorAreaOverlap;

		public override int RasterLineCount => _irSensorAreaOverlap.Height;

		protected void ThrowIfDisposed()
		{
			if (_raster.@get() == null)
			{
				throw new ObjectDisposedException("RasterizedIRMarkerIterator");
			}
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
			{
				base.Dispose(false);
				return;
			}
			// The block is released in finally, so it is freed even if base disposal throws; on
			// the finalizer path it is left alone.
			try
			{
				base.Dispose(true);
			}
			finally
			{
				((IDisposable)_raster).Dispose();
			}
		}
	}
}
