/*
 * Keeps an ordered, growable list of segment descriptors in an array with an optional maximum
 * size, returning integer status codes rather than throwing. Add fills free slots, and when the
 * array is full it grows by the grow constant (10 by default), clamped to the maximum. SetCapacity
 * and ChangeStorage reallocate and copy the live elements. RemoveAt closes the gap and hands the
 * removed descriptor to the caller, while DeleteAt also disposes it.
 */
using System;
using System.Linq;

namespace Selmetra.Thermography.LibSupport1
{
    internal class SegmentDescriptorList : IDisposable
    {
        /// <summary>
        /// Growth step used when the grow constant given to the constructor is zero or negative.
        /// </summary>
        public const int DEFAULT_GROW_CONSTANT = 10;
        /// <summary>
        /// Array slots currently allocated; m_size of them hold elements.
        /// </summary>
        protected int m_capacity;
        /// <summary>
        /// Upper bound on capacity; zero or negative means no limit.
        /// </summary>
        protected int m_maxCapacity;
        protected int m_grow;
        protected int m_size;
        protected IS2.IS2SegmentDescriptor[] m_elements;
        //****************************
        public int GetLength() { return m_size; }
        //****************************
        public void DeleteAll() { ChangeStorage(null, 0); }
        //****************************
        public Selmetra.Thermography.IS2.IS2SegmentDescriptor GetAt(int idx, ref int err)
        {
            // An index outside 0 to size minus 1 returns null with status 87; a valid index
            // returns status 0.
            if (!(idx >= 0 && idx < m_size))
            { err = 87; return null; }
            err = 0;
            return m_elements[idx];
        }
        //***********************
        protected IS2.IS2SegmentDescriptor[] GetArrayElementsPtr() { return m_elements; }
        //****************************
        protected Selmetra.Thermography.IS2.IS2SegmentDescriptor GetRawObjectPtr(int idx, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool releaseOwnership) { return m_elements[idx]; }
        //*******************************
        protected void ChangeStorage(IS2.IS2SegmentDescriptor[] ptrNewStorage, int newCapacity)
        {
            int i;
            // Copies the first m_size elements into the new array, which must be at least that
            // long.
            if (ptrNewStorage != null && newCapacity != 0)
            {
                IS2.IS2SegmentDescriptor[] pKeyIT = this.m_elements;
                if (pKeyIT != null)
                {
                    for (i = 0; i < m_size; i++)
                        ptrNewStorage[i] = pKeyIT[i];
                }
                m_elements = ptrNewStorage;
                m_capacity = newCapacity;
            }
            else
            {
                // A null array or zero capacity empties the list. The descriptors are dropped
                // without being disposed, and the same happens in DeleteAll and Dispose.
                m_elements = null;
                m_capacity = 0;
                m_size = 0;
            }
            return;
        }

        protected virtual void Dispose(
         [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    bool A_0)
        {
            if (A_0)
                ChangeStorage(null, 0);
        }

        //****************************
        public void Dispose() { this.Dispose(true); GC.SuppressFinalize(this); }
        //****************************
        public SegmentDescriptorList(int initialCapacity, int maxCapacity, int growConstant)
        //*****************************
        {
            int localResult;
            // A negative initial capacity is clamped to 0, and nothing is allocated until the
            // first Add.
            m_capacity = Math.Max(initialCapacity, 0);
            m_maxCapacity = maxCapacity;
            m_grow = growConstant;
            m_size = 0;
            m_elements = null;
            localResult = m_capacity;
            if (localResult > 0)
            {
                // When allocation fails, capacity is reset to 0 so it matches the still-null
                // array.
                if (SetCapacity(localResult) != 0)
                {
                    m_capacity = 0;
                }
            }
            return;
        }

        //****************************
        public int SetCapacity(int newCapacity)
        //*****************************
        {
            IS2.IS2SegmentDescriptor[] localPtr;
            // Status 87 when the new capacity is not above the current size or exceeds a positive
            // maximum; status 8 when allocation fails; otherwise 0.
            if (newCapacity > m_size)
            {
                int localMaxCapacity = m_maxCapacity;
                if (localMaxCapacity <= 0 || newCapacity <= localMaxCapacity)
                {
                    localPtr = NewStorage(newCapacity);
                    if (localPtr == null)
                        return 8;
                    ChangeStorage(localPtr, newCapacity);
                    return 0;
                }
            }
            return 87;
        }

        //****************************
        public int Add(Selmetra.Thermography.IS2.IS2SegmentDescriptor obj_ptr, ref int err)
        //****************************
        {
            int index;
            int size;
            int result;
            size = m_size;
            // Fast path: a free slot exists, so the element goes at index m_size.
            if ((m_capacity - size) > 0)
            {
                index = size;
                m_elements[index] = obj_ptr;
                m_size++;
                err = 0;
                return index;
            }
            int grow = m_maxCapacity;
            // Fails with 8 once a positive maximum is reached. Growth clamps to the maximum:
            // with size 15, maximum 20 and grow 10, the target of 25 becomes 20.
            if (grow > 0 && size == grow)
            {
                err = 8;
                return (-1);
            }
            grow = m_grow;
            // With a grow constant of 0 and a full list of 10, the target becomes 10 + 10 = 20.
            int localNewCapacity = (grow > 0 ? grow : DEFAULT_GROW_CONSTANT) + size;
            if (m_maxCapacity > 0 && localNewCapacity > m_maxCapacity)
                localNewCapacity = m_maxCapacity;
            // If growth fails, -1 is returned with the status in err, and the element is not
            // added.
            result = SetCapacity(localNewCapacity);
            err = result;
            if (result != 0)
            {
                return (-1);
            }
            m_elements[m_size] = obj_ptr;
            index = m_size;
            m_size++;
            err = 0;
            return index;
        }
        //*******************************
        protected static IS2.IS2SegmentDescriptor[] NewStorage(int numElements)
		//*****************************
		{
            IS2.IS2SegmentDescriptor[] localResult;
            try
            {
                localResult = new Selmetra.Thermography.IS2.IS2SegmentDescriptor[numElements];
            }
            catch (OutOfMemoryException) { localResult = null; }
            return localResult;
        }

        /// <summary>
        /// Returns the removed descriptor without disposing it, so the caller takes ownership; an
        /// invalid index gives null and status 87.
        /// </summary>
        public Selmetra.Thermography.IS2.IS2SegmentDescriptor RemoveAt(int idx, ref int err) 
        {
            int index;
            IS2.IS2SegmentDescriptor[] ppVector_tmp;
            int index2;
            IS2.IS2SegmentDescriptor[] currentStorage_tmp;
            Selmetra.Thermography.IS2.IS2SegmentDescriptor result = null;
            if (!(idx >= 0 && idx < m_size))
            { err = 87; return result; }
            currentStorage_tmp = m_elements;
            ppVector_tmp = currentStorage_tmp;
            result = currentStorage_tmp[idx];
            if (idx < m_size - 1)
            {
                // Moves later elements down one slot; for example removing index 1 from [a, b, c]
                // leaves [a, c] with size 2.
                for (index = idx; index < (m_size - 1); index = index2)
                {
                    index2 = index + 1;
                    ppVector_tmp[index] = ppVector_tmp[index2];
                }
                ppVector_tmp[m_size - 1] = null;
            }
            ppVector_tmp[m_size - 1] = null;
            m_size--;
            err = 0;
            return result;
        }

        public int DeleteAt(int idx)
        {
            Selmetra.Thermography.IS2.IS2SegmentDescriptor pAt;
            int localReturn = 0;
            // If removal fails its status is returned and nothing is disposed.
            pAt = RemoveAt(idx, ref localReturn);
            if (localReturn != 0)
                return localReturn;
            if (pAt != null)
            { pAt.Dispose(); }
            return 0;
        }
    }
}
