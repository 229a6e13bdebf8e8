/*
 * Single-owner wrapper for the UInverse segment array of IRImageCoefficientsGladiator. reset swaps
 * in a new array and release hands the array out and leaves the handle empty. op_Assign moves the
 * array from another handle, and Dispose drops the reference.
 */
using System;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IS2;

namespace SmartHandles
{
    internal partial class UInverseSegmentHandle : IDisposable
    {
        public IRImageCoefficientsGladiator.GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES[] GetSegments()
        {
            return m_handle;
        }

        private void ClearHandle()
        {
            if (m_handle != null)
            {
                m_handle = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool valid()
        {
            return m_handle != null;
        }

        /// <summary>
        /// Only the explicit path clears the reference; the array is managed memory left to the
        /// garbage collector.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ClearHandle();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public UInverseSegmentHandle(IRImageCoefficientsGladiator.GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES[] _ptr)
        {
            m_handle = _ptr;
        }

        /// <summary>
        /// Moves ownership: the right-hand handle is emptied before this one takes the array, so
        /// the two never both hold it.
        /// </summary>
        public UInverseSegmentHandle op_Assign(UInverseSegmentHandle _right)
        {
            var taken = _right.m_handle;
            _right.m_handle = null;
            reset(taken);
            return this;
        }

        public void reset(IRImageCoefficientsGladiator.GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES[] _new_ptr)
        {
            var current = m_handle;
            // Resetting to the array already held changes nothing.
            if (current != _new_ptr)
            {
                if (current != null)
                {
                    m_handle = null;
                }
                m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// After release the handle is empty, so GetSegments returns null until reset is called
        /// again.
        /// </summary>
        public IRImageCoefficientsGladiator.GLADIATOR_UINVERSE_SEGMENT_ATTRIBUTES[] release()
        {
            var current = m_handle;
            m_handle = null;
            return current;
        }
    }
}
