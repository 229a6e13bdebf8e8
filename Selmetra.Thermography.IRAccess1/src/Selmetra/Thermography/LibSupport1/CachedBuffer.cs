using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>Identifies one owner's buffer in a cache (a sensor's temperature conversion table).</summary>
    internal sealed class CachedBufferCookie
    {
    }

    /// <summary>
    /// Unmanaged buffers kept between uses, one per cookie. A buffer is handed out again while it is
    /// large enough; a larger request replaces it, and the new buffer counts as newly allocated.
    /// A cache holds at most its byte limit: a request beyond it is refused.
    /// </summary>
    internal sealed class LargeBuffersCache
    {
        private const int MinPossibleLargeSegmentsCacheSize = 4 * 1024 * 1024;
        private const int MinSuggestedLargeSegmentsCacheSize = 64 * 1024 * 1024;
        private const int MaxPossibleLargeSegmentsCacheSize = 1024 * 1024 * 1024;

        private static readonly LargeBuffersCache _tempConversionTablesCache = new LargeBuffersCache(int.MaxValue);
        private static readonly LargeBuffersCache _largeSegmentsCache = new LargeBuffersCache(MinSuggestedLargeSegmentsCacheSize);
        private readonly Dictionary<CachedBufferCookie, KeyValuePair<IntPtr, int>> _buffers = new Dictionary<CachedBufferCookie, KeyValuePair<IntPtr, int>>();
        private int _totalBytesLimit;
        private long _totalBytes;

        private LargeBuffersCache(int totalBytesLimit)
        {
            _totalBytesLimit = totalBytesLimit;
        }

        public static LargeBuffersCache GetTempConversionTablesCache()
        {
            return _tempConversionTablesCache;
        }

        public static LargeBuffersCache GetLargeSegmentsCache()
        {
            return _largeSegmentsCache;
        }

        public static int GetMinPossibleLargeSegmentsCacheSize()
        {
            return MinPossibleLargeSegmentsCacheSize;
        }

        public static int GetMinSuggestedLargeSegmentsCacheSize()
        {
            return MinSuggestedLargeSegmentsCacheSize;
        }

        public static int GetMaxPossibleLargeSegmentsCacheSize()
        {
            return MaxPossibleLargeSegmentsCacheSize;
        }

        /// <summary>Frees the buffers of all caches; the next use allocates anew.</summary>
        public static void FreeAllCachedData()
        {
            _tempConversionTablesCache.Free();
            _largeSegmentsCache.Free();
        }

        /// <summary>Sets the limit; false (limit kept) when the buffers held already take more.</summary>
        public bool SetTotalBytesLimit(int totalBytesLimit)
        {
            lock (_buffers)
            {
                if (totalBytesLimit < _totalBytes)
                {
                    return false;
                }
                _totalBytesLimit = totalBytesLimit;
                return true;
            }
        }

        private void Free()
        {
            lock (_buffers)
            {
                foreach (var held in _buffers.Values)
                {
                    Marshal.FreeHGlobal(held.Key);
                }
                _buffers.Clear();
                _totalBytes = 0;
            }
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
                if (_totalBytes - held.Value + sizeBytes > _totalBytesLimit)
                {
                    return IntPtr.Zero;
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
                _totalBytes += sizeBytes - held.Value;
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
