/*
 * Exposes the read side of a data block that owns a MemoryBlock through a MemoryBlockHandle. The
 * block is described by element size, element count, and an organization that is either raster
 * rows tied to a rectangle or a plain linear run. The static checks let derived classes confirm
 * that a block's byte count fits the element size and, for raster data, the rectangle. Dispose
 * releases the owned memory through the handle.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport;
using SmartHandles;

namespace Selmetra.Thermography.LibSupport1
{
	public abstract partial class DisposableDataBlock: IDisposableDataBlock, IDisposable
	{
		// Helper function to be used by derived classes to verify that the block has been initialized correctly.
		// Returns true if successful (all ok) false otherwise.
		protected static bool IsValidLinearBlock(MemoryBlock memBlock, ushort eltSizeBytes)
		{ 
			// E.g. 12 bytes with 2-byte elements passes and 13 bytes fails; a zero element size is
			// rejected before the modulo is reached.
			return (null != memBlock && 
				(eltSizeBytes > 0) &&
				(memBlock.GetNumAllocatedBytes() > 0) && 
				(0 == (memBlock.GetNumAllocatedBytes() % eltSizeBytes))); 
		}

		// See comments on IsValidLinearBlock. Just an extra check to verify rectangular data organization.
		protected static bool IsValidRectangularBlock(MemoryBlock memBlock, ushort eltSizeBytes, Rectangle associatedRect)
		{ 
			// E.g. a 4 by 3 rectangle of 2-byte elements needs exactly 24 allocated bytes; a
			// rectangle with no width or height fails.
			return (null != memBlock &&
				(eltSizeBytes > 0) &&
				(memBlock.GetNumAllocatedBytes() > 0) &&
				(0 == (memBlock.GetNumAllocatedBytes() % eltSizeBytes)) &&
				(associatedRect.Width > 0) && (associatedRect.Height > 0) &&
			  ((associatedRect.Width * associatedRect.Height * eltSizeBytes) == memBlock.GetNumAllocatedBytes())); 
		}

		#region GetImageInfo

		public virtual int GetBlockSizeBytes() { uint rval = _memBlock.GetBlock().GetNumAllocatedBytes(); GC.KeepAlive(this); return (int)rval; }
		public virtual int GetElementSizeBytes() { return _eltSizeBytes; }
		/// <summary>
		/// The element count is the byte count divided by the element size in unsigned arithmetic,
		/// e.g. 24 bytes of 2-byte elements gives 12.
		/// </summary>
		public virtual int GetNumElements() {  int eltSizeBytes = _eltSizeBytes; return (int)(_memBlock.GetBlock().GetNumAllocatedBytes() / (uint)eltSizeBytes); }
		public virtual BlockOrganization GetBlockOrganization() { return _blockOrganization; }

		/// <summary>
		/// Exposes the raw address of the owned memory; GC.KeepAlive keeps this object reachable
		/// until the pointer has been taken.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="CLI", Justification="Canonical CLI terminology")]
		public virtual unsafe IntPtr GetDataPtrDirectCLI() { IntPtr ptr = new IntPtr(_memBlock.GetBlock().GetMemoryPtrDirect()); IntPtr rval = ptr; GC.KeepAlive(this); return rval; }

		/// <summary>
		/// For any organization other than raster rows, the rectangle is built as one row at the
		/// origin whose width is the element count, e.g. 24 bytes of 2-byte elements gives 12 by 1.
		/// Raster data returns the stored rectangle.
		/// </summary>
		public virtual Rectangle GetAssociatedRectangle()
		{
			if (_blockOrganization != BlockOrganization.DATA_BY_RASTER_ROWS)
			{
				Rectangle rval;

				int sizeElementBytes = _eltSizeBytes;
				rval = new Rectangle(0, 0, GetBlockSizeBytes() / sizeElementBytes, 1);
				GC.KeepAlive(this);
				return rval;
			}
			else
			{
				GC.KeepAlive(this);
				return _associatedRect;
			}
		}
		#endregion

		public void EmptyHook()
		{
		}

		#region Cleanup
#pragma warning disable 1591 // missing doc comment is warning (we don't want to write comments for dispose methods)

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// Only explicit disposal disposes the memory handle, which in turn frees the block.
			if (disposing)
			{
				((IDisposable)_memBlock).Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
#pragma warning restore 1591
		#endregion

		#region MemberDataFields

		/// <summary>
		/// The owned handle; the field is readonly but the block it holds is released on Dispose.
		/// </summary>
		readonly MemoryBlockHandle _memBlock;
		int _eltSizeBytes;
		BlockOrganization _blockOrganization;
		Rectangle _associatedRect;
		#endregion
	}
}
