/*
 * Owning wrapper around one NemesisImageInfoRoot. get and op_MemberSelection return the held
 * object, reset swaps in another object and disposes the one it replaces, and Dispose disposes the
 * current object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace SmartHandles;

internal class SmartHandle : IDisposable
{
	private Selmetra.Thermography.IS2.NemesisImageInfoRoot m_handle;

	public SmartHandle(Selmetra.Thermography.IS2.NemesisImageInfoRoot _ptr)
	{
		m_handle = _ptr;
	}

	public Selmetra.Thermography.IS2.NemesisImageInfoRoot get()
	{
		return m_handle;
	}

	private void DisposeHandle()
	{
		Selmetra.Thermography.IS2.NemesisImageInfoRoot handle = m_handle;
		if ((byte)((handle != null) ? 1 : 0) != 0)
		{
			Selmetra.Thermography.IS2.NemesisImageInfoRoot nemesisImageInfoRoot = handle;
			if (nemesisImageInfoRoot != null)
			{
				((IDisposable)nemesisImageInfoRoot).Dispose();
			}
		}
		GC.KeepAlive(this);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private bool valid()
	{
		return ((byte)((m_handle != null) ? 1 : 0) != 0) ? true : false;
	}

	/// <summary>
	/// Only the explicit Dispose path frees the held object; with false nothing happens. m_handle
	/// keeps its reference after disposal.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
	{
		if (A_0)
		{
			DisposeHandle();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}

	[SpecialName]
	public Selmetra.Thermography.IS2.NemesisImageInfoRoot op_MemberSelection()
	{
		return m_handle;
	}

	public void reset(Selmetra.Thermography.IS2.NemesisImageInfoRoot _new_ptr)
	{
		Selmetra.Thermography.IS2.NemesisImageInfoRoot handle = m_handle;
		// Resetting to the object already held does nothing, so that object is not disposed under
		// its users. reset(null) disposes the held object and clears the handle.
		if (handle != _new_ptr)
		{
			if ((byte)((handle != null) ? 1 : 0) != 0)
			{
				Selmetra.Thermography.IS2.NemesisImageInfoRoot nemesisImageInfoRoot = handle;
				if (nemesisImageInfoRoot != null)
				{
					((IDisposable)nemesisImageInfoRoot).Dispose();
				}
			}
			m_handle = _new_ptr;
		}
	}
}
