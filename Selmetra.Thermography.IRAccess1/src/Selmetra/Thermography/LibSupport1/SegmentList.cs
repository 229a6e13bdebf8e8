/*
 * Keeps an ordered, growable list of IRMarkerSegment objects in an array whose capacity can exceed
 * the element count. Add fills a free slot, or grows the array by a grow step capped by an
 * optional maximum. All resizing goes through SetCapacity, NewStorage and ChangeStorage, which
 * copies the live elements into the new array. Failures are reported with numeric codes rather
 * than exceptions: 8 when storage cannot grow, and 87 for bad indexes or capacities.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Selmetra.Thermography.IS2;
namespace Selmetra.Thermography.LibSupport1
{
	internal class SegmentList : IDisposable
	{
		public const int DEFAULT_GROW_CONSTANT = 10;

		protected int m_capacity;

		/// <summary>
		/// A value of zero or less means no upper limit.
		/// </summary>
		protected int m_maxCapacity;

		/// <summary>
		/// Step added to the capacity when the list is full; zero or less falls back to
		/// DEFAULT_GROW_CONSTANT.
		/// </summary>
		protected int m_grow;

		protected int m_size;

		protected IRMarkerSegment[] m_elements;

		public int GetLength()
		{
			return m_size;
		}

		public void DeleteAll()
		{
			ChangeStorage(null, 0);
		}

		public IRMarkerSegment GetAt(int idx, ref int err)
		{
			if (idx < 0 || idx >= m_size)
			{
				err = 87;
				return null;
			}
			err = 0;
			return m_elements[idx];
		}

		protected IRMarkerSegment[] GetArrayElementsPtr()
		{
			return m_elements;
		}

		protected IRMarkerSegment GetRawObjectPtr(int idx, [MarshalAs(UnmanagedType.U1)] bool releaseOwnership)
		{
			return m_elements[idx];
		}

		/// <summary>
		/// A null array or zero capacity empties the list entirely. Otherwise the first m_size
		/// elements are copied over, so the new array must hold at least that many.
		/// </summary>
		protected void ChangeStorage(IRMarkerSegment[] ptrNewStorage, int newCapacity)
		{
			if (ptrNewStorage != null && newCapacity != 0)
			{
				IRMarkerSegment[] elements = m_elements;
				if (elements != null)
				{
					int index = 0;
					if (index < m_size)
					{
						do
						{
							ptrNewStorage[index] = elements[index];
							index++;
						}
						while (index < m_size);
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
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A negative initial capacity is treated as 0; if the first allocation is refused, the
		/// list starts with no storage and capacity 0.
		/// </summary>
		public SegmentList(int initialCapacity, int maxCapacity, int growConstant)
		{
			m_capacity = Math.Max(initialCapacity, 0);
			m_maxCapacity = maxCapacity;
			m_grow = growConstant;
			m_size = 0;
			m_elements = null;
			int capacity = m_capacity;
			if (capacity > 0 && SetCapacity(capacity) != 0)
			{
				m_capacity = 0;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsAtMaximumCapacity()
		{
			return m_size == m_maxCapacity;
		}

		/// <summary>
		/// Accepts only capacities above the current count and, when a maximum is set, not above
		/// it; anything else returns 87, so the list can never shrink below its count.
		/// </summary>
		public int SetCapacity(int newCapacity)
		{
			if (newCapacity > m_size && (m_maxCapacity <= 0 || newCapacity <= m_maxCapacity))
			{
				IRMarkerSegment[] storage = NewStorage(newCapacity);
				if (storage == null)
				{
					return 8;
				}
				ChangeStorage(storage, newCapacity);
				return 0;
			}
			return 87;
		}

		public int Add(IRMarkerSegment obj_ptr, ref int err)
		{
			int size = m_size;
			int index;
			if (m_capacity - size > 0)
			{
				index = size;
				m_elements[index] = obj_ptr;
				m_size++;
				err = 0;
				return index;
			}
			int maxCapacity = m_maxCapacity;
			if (maxCapacity > 0 && size == maxCapacity)
			{
				err = 8;
				return -1;
			}
			// Growth example: with 10 elements, a grow step of 0 and a maximum of 15, the new
			// capacity of 20 is cut to 15.
			int grow = ((m_grow > 0) ? m_grow : DEFAULT_GROW_CONSTANT);
			int newCapacity = size + grow;
			if (maxCapacity > 0 && newCapacity > maxCapacity)
			{
				newCapacity = maxCapacity;
			}
			int result = SetCapacity(newCapacity);
			err = result;
			if (result != 0)
			{
				return -1;
			}
			m_elements[m_size] = obj_ptr;
			index = m_size;
			m_size = index + 1;
			err = 0;
			return index;
		}

		/// <summary>
		/// Shifts later elements left one slot and clears the vacated last slot. The removed
		/// segment is returned undisposed, so the caller must dispose it.
		/// </summary>
		public IRMarkerSegment RemoveAt(int idx, ref int err)
		{
			IRMarkerSegment notFound = null;
			if (idx < 0 || idx >= m_size)
			{
				err = 87;
				return notFound;
			}
			IRMarkerSegment[] elements = m_elements;
			IRMarkerSegment removed = elements[idx];
			if (idx < m_size - 1)
			{
				int index = idx;
				do
				{
					int next = index + 1;
					elements[index] = elements[next];
					index = next;
				}
				while (index < m_size - 1);
				elements[m_size - 1] = null;
			}
			elements[m_size - 1] = null;
			m_size--;
			err = 0;
			return removed;
		}

		/// <summary>
		/// Unlike RemoveAt, this disposes the removed segment.
		/// </summary>
		public int DeleteAt(int idx)
		{
			int err = 0;
			IRMarkerSegment segment = RemoveAt(idx, ref err);
			if (err != 0)
			{
				return err;
			}
			if (segment != null)
			{
				((IDisposable)segment).Dispose();
			}
			return 0;
		}

		/// <summary>
		/// An allocation that runs out of memory yields null, which SetCapacity reports as 8.
		/// </summary>
		protected static IRMarkerSegment[] NewStorage(int numElements)
		{
			IRMarkerSegment[] result = null;
			try
			{
				result = new IRMarkerSegment[numElements];
			}
			catch (OutOfMemoryException)
			{
				result = null;
			}
			return result;
		}
	}
}
