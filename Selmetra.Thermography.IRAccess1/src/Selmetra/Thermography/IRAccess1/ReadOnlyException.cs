/*
 * Represents an operation blocked by a read-only file or read-only media, with one static helper
 * for each case. The helpers rely on the trailing space from DecorateFileName to separate the name
 * from "is": img.is2 gives File 'img.is2' is read-only, and a null or empty name gives File is
 * read-only.
 */
using System;

namespace Selmetra.Thermography.IRAccess1
{
    public sealed class ReadOnlyException : IRAccessLibException
    {
        //constants
        private const string _errorReadOnlyFile = "File {0}is read-only";
        private const string _errorReadOnlyMedia = "File {0}resides on a read-only media";

        #region Constructors
        internal ReadOnlyException(String msg) : base(msg)
        {
            
        }
        #endregion

        #region Static methods
        internal static void ThrowReadOnlyFile(String fileName)
        {
            throw new ReadOnlyException(String.Format(_errorReadOnlyFile,
                IRAccessLibException.DecorateFileName(fileName)));
        }

        internal static void ThrowReadOnlyMedia(String fileName)
        {
            throw new ReadOnlyException(String.Format(_errorReadOnlyMedia,
                IRAccessLibException.DecorateFileName(fileName)));
        }
        #endregion
    }
}
