/*
 * Owns one unmanaged buffer, keeping its pointer and byte size together so they are set and
 * cleared as a pair. A block is valid only with a non-null pointer and a positive size. The
 * ownership methods move a buffer in or out, and ReleaseMemory frees it through the COM task
 * allocator. The byte-swap and add routines work in place on 16-bit values after checking offsets
 * and counts against the size. NewMemoryBlock adds GC memory pressure for the bytes it allocates
 * and FreeMemoryBlock removes the amount it is given, so both must use the same size.
 */
#pragma warning disable 1634, 1691
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using SmartHandles;

namespace Selmetra.Thermography.LibSupport1
{
	public unsafe partial class MemoryBlock: IDisposable  
	{
		private MemoryBlock(void* memPtr, UInt32 numAllocatedBytes) 
		{
			m_memPtr = memPtr; 
			m_numAllocatedBytes = numAllocatedBytes; 
		}

		private MemoryBlock() { m_memPtr = null; m_numAllocatedBytes = 0; }

		#region Cleanup

		/// <summary>
		/// Frees only a valid block, but clears pointer and size in every case, so a second call
		/// does nothing.
		/// </summary>
		private void ReleaseMemory() { if (IsValid()) FreeMemoryBlock(m_memPtr, m_numAllocatedBytes); m_memPtr = null; m_numAllocatedBytes = 0;}
		private void Cleanup1() { ReleaseMemory(); }
		private void Cleanup2() { ReleaseMemory(); }
		#endregion
		
		#region StateMngmnt

		public UInt32 GetNumAllocatedBytes() { return m_numAllocatedBytes; }
		public void* GetMemoryPtrDirect() { return m_memPtr; }
		public bool IsValid() { return ((null != m_memPtr) && (0 < m_numAllocatedBytes)); }
		/// <summary>
		/// Forgets the buffer without freeing it, so freeing it becomes the caller's duty.
		/// </summary>
		public void ReleaseOwnership() { m_memPtr = null; m_numAllocatedBytes = 0; }
		/// <summary>
		/// Frees any buffer held now and adopts the given one. A null pointer or a bad size leaves
		/// the current buffer untouched and returns the invalid-parameter code.
		/// </summary>
		public int TakeOwnership(void* mem,UInt32 size)
		{
			if ((null != mem) && IsValidMemBlockSize(size))
			{
				ReleaseMemory();
				m_memPtr = mem;
				m_numAllocatedBytes = size;
				return ErrorSuccess;
			}
			else
				GC.KeepAlive(this);

			return ErrorInvalidParameter;
		}

		/// <summary>
		/// A size must be positive with its top bit clear, so it stays positive when cast to Int32;
		/// e.g. 0x80000000 is rejected.
		/// </summary>
		public static bool IsValidMemBlockSize(UInt32 size) {  return ((0 < size) && (0 == (size & 0x80000000)));  }
		public static bool IsValidMemBlockOffset(UInt32 offset,UInt32 totalAllocatedBytes) {  return (IsValidMemBlockSize(totalAllocatedBytes)) && (offset < totalAllocatedBytes); }
		#endregion

		#region simd_methods

		public int SwapUShortsInplace()
		{
			if (!IsValid())
				return ErrorInvalidState;

			{	
				UInt32 sizeInBytes = m_numAllocatedBytes;
				// An odd byte count would leave half a value, so it is refused; e.g. 10 bytes
				// swaps 5 values.
				if (0 != (sizeInBytes & 0x01))
					return ErrorInvalidData;
				SIMDHelpers.PackedShorts_SwapBytes(m_memPtr, (int)(sizeInBytes >> 1));
			}

			GC.KeepAlive(this);
			return ErrorSuccess;
		}
		
		/// <summary>
		/// Swaps from the given byte offset to the end; e.g. with size 16, offset 4 leaves 12
		/// bytes, or 6 values, while offset 5 leaves 11 bytes and is rejected.
		/// </summary>
		public int SwapUShortsInplaceStartingAtInternalOffset(UInt32 internalOffset)
		{
			if (!IsValid())
				return ErrorInvalidState;

		
			UInt32 residualSize;
			{
				UInt32 sizeInBytes = m_numAllocatedBytes;
				if (!IsValidMemBlockSize(sizeInBytes) || (!(internalOffset < sizeInBytes)))
				{
					GC.KeepAlive(this);
					return ErrorInvalidParameter;
				}

				residualSize = sizeInBytes - internalOffset;
			}
			if (0 != (residualSize & 0x01))
				return ErrorInvalidParameter;

			SIMDHelpers.PackedShorts_SwapBytes((void*)((IntPtr)m_memPtr + (int)(internalOffset)), (int)(residualSize >> 1));
			GC.KeepAlive(this);
			return ErrorSuccess;
		}
		
		#endregion

		#region direct_memops

		/// <summary>
		/// Adds value to cnt consecutive 16-bit values starting at a byte offset, and the Int16
		/// cast truncates each sum to 16 bits. cnt must fit in the bytes after the offset; e.g.
		/// size 16 with offset 4 allows at most 6.
		/// </summary>
		public int BatchShortAddStartingAtInternalOffset(UInt32 internalOffset, UInt32 cnt, Int16 value)
		{
			if (!IsValid())
				return ErrorInvalidState;

			Int16* p;

			UInt32 sizeInBytes = m_numAllocatedBytes;
			if (!IsValidMemBlockSize(sizeInBytes) || (!(internalOffset < sizeInBytes)))
			{
				GC.KeepAlive(this);
				return ErrorInvalidParameter;
			}

			if (0 == cnt)
				return ErrorSuccess;

			UInt32 residualSize = sizeInBytes - internalOffset;
			if (cnt > (residualSize >> 1))
				return ErrorInvalidParameter;

			p = (Int16*)((byte*)m_memPtr + internalOffset);

			if (0 < cnt)
				do
				{
					*p = (Int16)(*p + value);
					p++;

				} while (0 < --cnt);

			return ErrorSuccess;
		}

		public int BatchShortSubtractStartingAtInternalOffset(UInt32 internalOffset, UInt32 cnt, Int16 value)
		{ 
			// Subtraction is done by adding the negated value. Int16.MinValue negates to itself
			// after the cast, and with 16-bit wraparound adding it gives the same result as
			// subtracting it.
			return BatchShortAddStartingAtInternalOffset(internalOffset, cnt, (Int16)(-value)); 
		}

		#endregion

		public static MemoryBlock New(UInt32 size) { return NewInternal(size, false); }
		public static MemoryBlock NewZeroed(UInt32 size) { return NewInternal(size, true); }

		/// <summary>
		/// Wraps an existing buffer in a new block that will free it. Returns null for a null
		/// pointer, a bad size, or when the wrapper cannot be allocated. The handle releases the
		/// block before its finally-block Dispose, so on success that disposal finds nothing to
		/// free.
		/// </summary>
		public static MemoryBlock NewWithDirectOwnership(void* mem, UInt32 size)  
		{
			if ((null != mem) && IsValidMemBlockSize(size))
			{
				MemoryBlockHandle rv = new MemoryBlockHandle();
				try
				{
					try
					{
						rv.reset(new MemoryBlock(mem, size));
					}
					catch (OutOfMemoryException)
					{
						rv.reset(null);
					}
					if (null != rv.GetBlock())
						return rv.release();
					else
						return null;
				}
				finally
				{ 
					rv.Dispose(); 
				}
			}
			else
				return null;
		}
		
		/// <summary>
		/// Returns null instead of throwing when allocation fails; memory pressure is added only
		/// after a successful allocation.
		/// </summary>
		public static void* NewMemoryBlock(UInt32 numBytes)
		{
			try
			{
				#pragma warning disable 1634
				#pragma warning disable 1691
				IntPtr rval = System.Runtime.InteropServices.Marshal.AllocCoTaskMem((Int32)numBytes);
				GC.AddMemoryPressure(numBytes);
				return rval.ToPointer();
			}
			#pragma warning restore 1634
			#pragma warning restore 1691
			catch (OutOfMemoryException)
			{
				return (void*)0;
			}
		}

		/// <summary>
		/// A null pointer is ignored; numBytes must equal the size given at allocation so the added
		/// memory pressure is removed in full.
		/// </summary>
		public static void FreeMemoryBlock(void* p, UInt32 numBytes)
		{
			if (null != p)
			{
				IntPtr _ptr = new IntPtr(p);

				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(_ptr);

				GC.RemoveMemoryPressure(numBytes);
			}
		}

		#region InterfaceIDisposable
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// Memory is freed on both disposal paths, not only when disposing is true.
			ReleaseMemory();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		#endregion

		#region MemberData
		const int ErrorSuccess = 0;
		const int ErrorInvalidData = 13;
		const int ErrorInvalidParameter = 87;
		const int ErrorInvalidState = 5023;

		/// <summary>
		/// Set and cleared together with m_memPtr; IsValid needs both to be set.
		/// </summary>
		UInt32 m_numAllocatedBytes;
		#pragma warning disable 1634
		void* m_memPtr;
		#pragma warning restore 1634
		#endregion
	}

}
#pragma warning restore 1634, 1691
