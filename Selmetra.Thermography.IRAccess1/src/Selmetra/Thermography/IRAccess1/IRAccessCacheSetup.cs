using System;

using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Provides static methods for managing RAM cache 
    /// used by the Large Buffers Cache component of the library 
    /// to preserve reading efficiency while minimizing the I/O operations needed 
    /// It also enables user to retrieve information about the cache minimum/maximum size that could be requested.
    /// <para/>
    /// The Large Buffers Cache is a cache of large buffers taken from IR image files (or any other IR file). 
    /// It is shared cross process... since it wraps an underlying memory mapped file that is in the Operating System page file.
    /// </summary>
    /// <package>com.selmetra.sti.access.view.service</package>
    public static class IRAccessCacheSetup
    {
        /// <summary>
        /// Gets the minimum allowed value the library can accomodate for the Large Buffers Cache size in bytes.
        /// </summary>
        /// <returns>minimum allowed value the library can accomodate for the Large Buffers Cache size in bytes
        /// </returns>
        /// <package>com.selmetra.sti.access.view.service</package>
        public static int GetMinPossibleCacheSizeBytes()
        {
            return LargeBuffersCache.GetMinPossibleLargeSegmentsCacheSize();
        }
        
        
        /// <summary>
        /// Gets the minimum suggested value the library can accomodate for the Large Buffers Cache size in bytes.
        /// </summary>
        /// <returns>the minimum suggested value the library can accomodate for the Large Buffers Cache size in bytes
        /// </returns>
        /// <package>com.selmetra.sti.access.view.service</package>
        public static int GetMinSuggestedCacheSizeBytes()
        {
            return LargeBuffersCache.GetMinSuggestedLargeSegmentsCacheSize();
        }
        
        
        /// <summary>
        /// Gets the maximum allowed value the library can accomodate for the Large Buffers Cache size in bytes.
        /// </summary>
        /// <returns>maximum allowed value the library can accomodate for the Large Buffers Cache size size in bytes
        /// </returns>
        /// <package>com.selmetra.sti.access.view.service</package>
        public static int GetMaxPossibleCacheSizeBytes()
        {
            return LargeBuffersCache.GetMaxPossibleLargeSegmentsCacheSize();
        }
        
        
        /// <summary>
        /// Dynamically adjusts the RAM cache size.
        /// The cache is used to keep copies of the DataSets (or parts of the DataSets) that were read from the underlying IR file(s).
        /// This allows the library to avoid having to repeatedly load the same regions from the disk.
        /// </summary>
        /// <param name="newCacheSizeBytes">the new RAM cache size</param>
        /// <exception cref="System.ArgumentException"> if the new RAM cache size is out of the acceptable range.
        /// Use the GetMinPossibleCacheSizeBytes(), GetMinSuggestedCacheSizeBytes() and GetMaxPossibleCacheSizeBytes() to
        /// determine the ranges of valid values for the RAM cache size
        /// </exception>
        /// <package>com.selmetra.sti.access.view.service</package>
        public static void AdjustCacheSizeBytes(int newCacheSizeBytes)
        {
            // Both bounds are inclusive, so the exact minimum and maximum are accepted. The
            // "suggested" minimum is not enforced here; any value from the possible minimum upward
            // passes this check.
            if ((newCacheSizeBytes >= LargeBuffersCache.GetMinPossibleLargeSegmentsCacheSize())
                && (newCacheSizeBytes <= LargeBuffersCache.GetMaxPossibleLargeSegmentsCacheSize()))
            {
                // Because the range is checked first, a value out of range gives an
                // ArgumentException, while a value in range that the cache still rejects gives an
                // IRAccessLibException with no message.
                if (!LargeBuffersCache.GetLargeSegmentsCache().SetTotalBytesLimit(newCacheSizeBytes))
                {
                    throw new IRAccessLibException();
                }
            }
            else
            {
                // The parameter name is passed as the exception message, not as ParamName.
                throw new ArgumentException("newCacheSizeBytes");
            }
        }
        
        
        /// <summary>
        /// Removes any cached data that may have been cached previously by the library.
        /// Forcing any subsequent reading operations to perform actual disk access.
        /// </summary>
        /// <package>com.selmetra.sti.access.view.service</package>
        public static void FreeAllCachedData()
        {
            // Cached data is dropped, so the next read of any region goes to disk again.
            LargeBuffersCache.FreeAllCachedData();
        }
    }
}
