using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>Identifies one owner's buffer in a cache (a sensor's temperature conversion table).</summary>
    internal sealed class CachedBufferCookie
    {
    }

    /// <summary>
    /// Unmanaged buffers kept between uses, one per cookie. A buffer is handed out again while it is
    /// large enough; a larger request replaces it, and the new buffer counts as newly allocated.
    /// </summary>
    internal sealed class LargeBuffersCache
    {
        private static readonly LargeBuffersCache _tempConversionTablesCache = new LargeBuffersCache();
        private readonly Dictionary<CachedBufferCookie, KeyValuePair<IntPtr, int>> _buffers = new Dictionary<CachedBufferCookie, KeyValuePair<IntPtr, int>>();

        public static LargeBuffersCache GetTempConversionTablesCache()
        {
            return _tempConversionTablesCache;
        }

        /// <summary>The cookie's buffer of at least sizeBytes; IntPtr.Zero when it cannot be had.</summary>
        public IntPtr Acquire(CachedBufferCookie cookie, int sizeBytes, out bool newlyAllocated)
        {
            newlyAllocated = false;
            if (cookie == null || sizeBytes <= 0)
            {
                return IntPtr.Zero;
            }
            lock (_buffers)
            {
                if (_buffers.TryGetValue(cookie, out var held) && held.Value >= sizeBytes)
                {
                    return held.Key;
                }
                IntPtr memory;
                try
                {
                    memory = Marshal.AllocHGlobal(sizeBytes);
                }
                catch (OutOfMemoryException)
                {
                    return IntPtr.Zero;
                }
                if (held.Key != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(held.Key);
                }
                _buffers[cookie] = new KeyValuePair<IntPtr, int>(memory, sizeBytes);
                newlyAllocated = true;
                return memory;
            }
        }
    }

    /// <summary>A use of a cached buffer; disposing it leaves the memory in the cache.</summary>
    internal sealed unsafe class CachedBuffer : IDisposable
    {
        private IntPtr _memory;
        private bool _newlyAllocated;

        public CachedBuffer()
        {
        }

        public CachedBuffer(CachedBuffer other)
        {
            _memory = other._memory;
            _newlyAllocated = other._newlyAllocated;
        }

        public CachedBuffer(LargeBuffersCache cache, int sizeBytes, CachedBufferCookie cookie)
        {
            _memory = cache.Acquire(cookie, sizeBytes, out _newlyAllocated);
        }

        public void* GetMemoryPtrDirect()
        {
            return (void*)_memory;
        }

        public bool IsNewlyAllocated()
        {
            return _newlyAllocated;
        }

        public void Dispose()
        {
            _memory = IntPtr.Zero;
        }
    }
}
