/*
 * Single-owner handles: each wraps one disposable object, and reset, release, the move
 * constructors and op_Assign pass that object along so that only one handle disposes it.
 * NativeFileHandle holds a SafeFileHandle and MemoryBlockHandle holds a MemoryBlock. Both dispose
 * what they hold on explicit Dispose, and reset disposes the previous object before storing a new
 * one. release hands the object to the caller and leaves the handle empty, which is how a factory
 * can return a block that a finally-block Dispose would otherwise free.
 */
#pragma warning disable 1634, 1691
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ExceptionServices;

namespace SmartHandles 
{
	#pragma warning disable 1591
#pragma warning disable CA1052 // Static holder types should be Static or NotInheritable
	internal struct _detail_class
	{
		public static string _safe_true = dummy_struct.dummy_string;
		public static string _safe_false = null;
		public struct dummy_struct
		{ 
			public static readonly string dummy_string = ""; 
		}
	};
#pragma warning restore CA1052
#pragma warning restore 1591

	#pragma warning disable CA1063 // Implement IDisposable Correctly
	#pragma warning disable CA1001 // Types that own disposable fields should be disposable
	#pragma warning disable CA1051 // Do not declare visible instance fields
	#pragma warning disable CA1052 // Static holder types should be Static or NotInheritable
	internal class NativeFileHandle: IDisposable
	{
		/// <summary>
		/// The owned file handle; null means the wrapper is empty.
		/// </summary>
		Microsoft.Win32.SafeHandles.SafeFileHandle m_handle;
		public NativeFileHandle()
		{
				m_handle = null;
		}
		public SafeFileHandle GetHandle() { return m_handle; }
		public SafeFileHandle op_MemberSelection() { return m_handle; }
		
		/// <summary>
		/// Resetting to the instance already held does nothing, so a stored handle is never
		/// disposed. Any different previous handle is disposed first.
		/// </summary>
		public void reset(SafeFileHandle _new_ptr)
		{
			Microsoft.Win32.SafeHandles.SafeFileHandle _old_ptr = m_handle;
			if (_old_ptr != _new_ptr)
			{ 
				if (_old_ptr != null)
				{
					IDisposable dtor = _old_ptr;
					if (null != dtor)
						dtor.Dispose(); 
				}

				m_handle = _new_ptr;
			}
		}
		#pragma warning disable CA1062 // Validate arguments of public methods
		/// <summary>
		/// Disposes the held file handle, if any.
		/// </summary>
		void Cleanup()
		{
			if (m_handle != null)
			{
				IDisposable dtor = m_handle;
				if (null != dtor)
					dtor.Dispose();
			}

			GC.KeepAlive(this);
		}
		#pragma warning restore CA1062 // Validate arguments of public methods

		[return: MarshalAs(UnmanagedType.U1)]
		bool valid()
		{
			return m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				Cleanup();
		}

		#pragma warning disable CA1001
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#pragma warning restore CA1001
		/// <summary>
		/// Returns the handle and empties this wrapper, so a later Dispose leaves the returned
		/// handle open.
		/// </summary>
		public SafeFileHandle release() { Microsoft.Win32.SafeHandles.SafeFileHandle m_sth = m_handle; m_handle = null; return m_sth; }
		/// <summary>
		/// Move constructor: _right is emptied, so only the new wrapper disposes the handle.
		/// </summary>
		public NativeFileHandle(NativeFileHandle _right)
		{
			Microsoft.Win32.SafeHandles.SafeFileHandle _sth = _right.m_handle;
			_right.m_handle = null;
			m_handle = _sth;
		}
	}
#pragma warning restore CA1063 // Implement IDisposable Correctly
#pragma warning restore CA1052
#pragma warning restore CA1051
#pragma warning restore CA1001

	#pragma warning disable CA1051 // Do not declare visible instance fields
	#pragma warning disable CA1063 // Implement IDisposable Correctly
	#pragma warning disable CA1001 // Types that own disposable fields should be disposable
	#pragma warning disable CA1034 // Nested types should not be visible
	#pragma warning disable CA1052
	#pragma warning disable CA1061
	#pragma warning disable CA1032
	#pragma warning disable CA2002
	#pragma warning disable CA2004
	#pragma warning disable CA2006
	#pragma warning disable CA2007
	#pragma warning disable CA2008
	#pragma warning disable CA2009
	#pragma warning disable CA2010
	#pragma warning disable CA1712
	/// <summary>
	/// Keeps the same ownership rules as NativeFileHandle for a MemoryBlock, whose disposal frees
	/// its unmanaged memory.
	/// </summary>
	public class MemoryBlockHandle: IDisposable
	{
		private Selmetra.Thermography.LibSupport1.MemoryBlock m_handle;
		/// <summary>
		/// Move constructor; _right is left empty.
		/// </summary>
		public MemoryBlockHandle(MemoryBlockHandle _right)
		{
			Selmetra.Thermography.LibSupport1.MemoryBlock _ptr = _right.m_handle;
			_right.m_handle = null;
			m_handle = _ptr;
		}
		/// <summary>
		/// Takes ownership of the given block, which may be null.
		/// </summary>
		public MemoryBlockHandle(Selmetra.Thermography.LibSupport1.MemoryBlock _ptr)
			{ m_handle = _ptr; }
		public MemoryBlockHandle() 
			{ m_handle = null; }

		/// <summary>
		/// Moves the block out of _right and into this handle through reset, so the block held
		/// before is disposed unless it is the same instance. Returns this so calls can be chained.
		/// </summary>
		public MemoryBlockHandle op_Assign(MemoryBlockHandle _right)
		{
			Selmetra.Thermography.LibSupport1.MemoryBlock _ptr = _right.m_handle;
			_right.m_handle = null;
			{
				reset(_ptr);
			}

			GC.KeepAlive(this);
			return this;
		}

		/// <summary>
		/// GetBlock, get and op_MemberSelection all return the held block and keep ownership of it.
		/// </summary>
		public Selmetra.Thermography.LibSupport1.MemoryBlock GetBlock() { return m_handle; }
		public Selmetra.Thermography.LibSupport1.MemoryBlock get() { return m_handle; }
		public Selmetra.Thermography.LibSupport1.MemoryBlock op_MemberSelection() { return m_handle; }
		public void reset() { reset(null); }
		#pragma warning disable CA1030
		#pragma warning disable CA2004
		#pragma warning disable CA2006
		#pragma warning disable CA2007
		#pragma warning disable CA2008
		#pragma warning disable CA2009
		#pragma warning disable CA2010
		/// <summary>
		/// E.g. resetting to null disposes the current block and leaves the handle empty; resetting
		/// to the block already held does nothing.
		/// </summary>
		public void reset(Selmetra.Thermography.LibSupport1.MemoryBlock _new_ptr)
		{
			Selmetra.Thermography.LibSupport1.MemoryBlock _old_ptr = m_handle;
			if (_old_ptr != _new_ptr)
			{ 
				if (_old_ptr != null)
				{
					IDisposable dtor = _old_ptr;
					if (null != dtor)
						dtor.Dispose(); 
				}

				m_handle = _new_ptr;
			}
		}

		#pragma warning restore CA2004
		#pragma warning restore CA2006
		#pragma warning restore CA2007
		#pragma warning restore CA2008
		#pragma warning restore CA2009
		#pragma warning restore CA2010
		#pragma warning restore CA1030
		/// <summary>
		/// Ownership passes to the caller, who must then dispose the block.
		/// </summary>
		public Selmetra.Thermography.LibSupport1.MemoryBlock release() { Selmetra.Thermography.LibSupport1.MemoryBlock m_sth = m_handle; m_handle=null; return m_sth; }

		/// <summary>
		/// Disposes the held block, if any, which frees its memory.
		/// </summary>
		void Cleanup() 
		{
			#pragma warning disable CA1062 // Validate arguments of public methods
			if (m_handle != null)
			{
				IDisposable dtor = m_handle;
				if (null != dtor)
					dtor.Dispose();
			}

			GC.KeepAlive(this);
			#pragma warning restore CA1062 // Validate arguments of public methods
		}

		[return: MarshalAs(UnmanagedType.U1)] 
		bool valid() { return m_handle != null; }

		/// <summary>
		/// Cleanup runs only when disposing is true.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				Cleanup();
		}

		#pragma warning disable CA1001
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#pragma warning restore CA1001
	}

#pragma warning restore CA1712
#pragma warning restore CA1032
#pragma warning restore CA1051
#pragma warning restore CA1052
#pragma warning restore CA1061
#pragma warning restore CA1063
#pragma warning restore CA2002
#pragma warning restore CA2004
#pragma warning restore CA2006
#pragma warning restore CA2007
#pragma warning restore CA2008
#pragma warning restore CA2009
#pragma warning restore CA2010
#pragma warning restore CA1001
#pragma warning restore CA1034
}

#pragma warning restore 1634, 1691
