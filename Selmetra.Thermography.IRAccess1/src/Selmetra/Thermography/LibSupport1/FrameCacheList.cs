/*
 * Keeps frame cache entries in a growable array with an optional upper limit, and reports failures
 * as integer codes (0 on success, 8 or 87 otherwise) instead of exceptions. When the array is
 * full, Add grows it in steps through SetCapacity, which allocates a new array and has
 * ChangeStorage copy the live entries across. Passing null or zero to ChangeStorage drops the
 * array and the count together. Disposal only drops the references and does not dispose the
 * entries.
 */
using Selmetra.Thermography.IS2;
using System;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.LibSupport1
{
	internal class FrameCacheList : IDisposable
	{
		public const int DEFAULT_GROW_CONSTANT = 10;

		protected int m_capacity;

		protected int m_maxCapacity;

		protected int m_grow;

		protected int m_size;

		protected FrameCacheEntry[] m_elements;

		private void empty()
		{
			ChangeStorage(null, 0);
		}

		public void DeleteAll()
		{
			ChangeStorage(null, 0);
		}

		protected FrameCacheEntry[] GetArrayElementsPtr()
		{
			return m_elements;
		}

		/// <summary>
		/// Copies only the first m_size entries, so the new array must be at least that long.
		/// </summary>
		protected void ChangeStorage(FrameCacheEntry[] ptrNewStorage, int newCapacity)
		{
			if (ptrNewStorage != null && newCapacity != 0)
			{
				FrameCacheEntry[] elements = m_elements;
				if (elements != null)
				{
					for (int i = 0; i < m_size; i = checked(i + 1))
					{
						ptrNewStorage[i] = elements[i];
					}
				}
				m_elements = ptrNewStorage;
				m_capacity = newCapacity;
			}
			else
			{
				m_elements = null;
				m_capacity = 0;
				m_size = 0;
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ChangeStorage(null, 0);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public FrameCacheList(int initialCapacity, int maxCapacity, int growConstant)
		{
			m_capacity = Math.Max(initialCapacity, 0);
			m_maxCapacity = maxCapacity;
			m_grow = growConstant;
			m_size = 0;
			m_elements = null;
			int capacity = m_capacity;
			// An initial capacity above a positive maximum makes SetCapacity fail, leaving the
			// list with no storage and capacity 0.
			if (capacity > 0 && SetCapacity(capacity) != 0)
			{
				m_capacity = 0;
			}
		}

		public int GetLength()
		{
			return m_size;
		}

		public int SetCapacity(int newCapacity)
		{
			// The new capacity must exceed the current count and, when a maximum above 0 is set,
			// stay within it; otherwise the result is 87. A failed allocation gives 8.
			if (newCapacity > m_size)
			{
				int maxCapacity = m_maxCapacity;
				if (maxCapacity <= 0 || newCapacity <= maxCapacity)
				{
					FrameCacheEntry[] newStorage = NewStorage(newCapacity);
					if (newStorage == null)
					{
						return 8;
					}
					ChangeStorage(newStorage, newCapacity);
					return 0;
				}
			}
			return 87;
		}

		public int Add(FrameCacheEntry obj_ptr, ref int err)
		{
			int size = m_size;
			if (m_capacity - size > 0)
			{
				int result = size;
				m_elements[result] = obj_ptr;
				m_size++;
				err = 0;
				return result;
			}
			int maxCapacity = m_maxCapacity;
			if (maxCapacity > 0 && size == maxCapacity)
			{
				err = 8;
				return -1;
			}
			int grow = m_grow;
			int growStep = ((grow > 0) ? grow : DEFAULT_GROW_CONSTANT);
			// The step is m_grow, or 10 if that is not positive, capped at the maximum; e.g. with
			// 10 entries, step 10 and maximum 15, the array grows to 15.
			int newCapacity = (maxCapacity > 0) ? Math.Min(size + growStep, maxCapacity) : (size + growStep);
			int capacityErr = SetCapacity(newCapacity);
			if (capacityErr != 0)
			{
				err = capacityErr;
				return -1;
			}
			m_elements[m_size] = obj_ptr;
			int index = m_size;
			m_size = index + 1;
			err = 0;
			return index;
		}

		public FrameCacheEntry GetAt(int idx, ref int err)
		{
			if (idx < 0 || idx >= m_size)
			{
				err = 87;
				return null;
			}
			err = 0;
			return m_elements[idx];
		}

		protected FrameCacheEntry GetRawObjectPtr(int idx, [MarshalAs(UnmanagedType.U1)] bool releaseOwnership)
		{
			return m_elements[idx];
		}

		protected static FrameCacheEntry[] NewStorage(int numElements)
		{
			try
			{
				return new FrameCacheEntry[numElements];
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
	}
}
