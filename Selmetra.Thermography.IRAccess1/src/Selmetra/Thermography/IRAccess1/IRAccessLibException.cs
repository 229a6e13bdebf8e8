/*
 * Base exception for the IR access library, plus static helpers that build error messages and
 * throw. The helpers share DecorateFileName, which turns a file name into a quoted prefix so
 * format strings with a bare {0} read correctly with or without a name. The derived read-only and
 * lost-file exceptions use it for their own messages as well.
 */
using System;
using System.IO;

namespace Selmetra.Thermography.IRAccess1
{
    public class IRAccessLibException : ApplicationException
    {
        //constants
        private const string _win32IOError = "I/O error while accessing IR image file {0}" +
                                            "(Error code: {1}[0x{2:X8}])";

        #region Constructor
        /// <summary>
        /// ctor - does nothing but passes all arguments
        /// to parent's class ctor
        /// </summary>
        internal IRAccessLibException(String msg, Exception e) : base(msg, e)
        {
            
        }

        internal IRAccessLibException(String msg) : base(msg)
        {
            
        }

        internal IRAccessLibException() {}
        #endregion

        #region Static methods
        //wrapper method
        internal static void ThrowAppException(Int32 err)
        {
            throw new ApplicationException();
        }

        /// <summary>
        /// Returns the name in single quotes followed by one space, e.g. img.is2 gives 'img.is2'
        /// plus a space. A null or empty name gives an empty string, so messages then have no
        /// quotes and no stray space.
        /// </summary>
        internal static String DecorateFileName(String fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return String.Empty;
            }
            
            return "'" + fileName + "' ";
        }

        /// <summary>
        /// The message has the form Unexpected error @['f.cs' (120)], or @[(120)] when no name is
        /// given.
        /// </summary>
        internal static void ThrowUnexpected(String fileName, Int32 line)
        {
            throw new IRAccessLibException("Unexpected error @[" + DecorateFileName(fileName) + "(" +
                                            line + ")]");
        }

        /// <summary>
        /// Throws System.IO.IOException filling message text with
        /// provided Win32 code
        /// </summary>
        internal static void ThrowIOException(String fileName, Int32 win32ErrCode)
        {
            // The same code fills both {1} and {2:X8}, so it appears in decimal and as eight hex
            // digits. For example, 5 gives 5[0x00000005], and -1 gives -1[0xFFFFFFFF] because hex
            // formatting of Int32 uses two's complement.
            String msg = String.Format(_win32IOError, DecorateFileName(fileName), 
                win32ErrCode, win32ErrCode);
            throw new IOException(msg);
        }
        #endregion
    }
}
