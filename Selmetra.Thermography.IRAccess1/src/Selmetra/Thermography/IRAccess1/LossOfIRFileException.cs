/*
 * Represents a lost IR image file; Throw formats the decorated file name and the error code in
 * decimal and eight hex digits. For example, a.is2 with code 2 gives Detected loss of IR image
 * file 'a.is2' (Error code: 2[0x00000002]), and the code-only overload passes null, so the name
 * part is empty.
 */
using System;

namespace Selmetra.Thermography.IRAccess1
{
    public sealed class LossOfIRFileException : IRAccessLibException
    {
        //constants
        private const string _errorText = "Detected loss of IR image file {0}" +
                                            "(Error code: {1}[0x{2:X8}])";
        #region Constructors
        internal LossOfIRFileException(String msg) : base(msg)
        {
            
        }
        #endregion

        #region Static method
        internal static void Throw(String fileName, Int32 err)
        {
            String msg = String.Format(_errorText, DecorateFileName(fileName),
                err, err);
            throw new LossOfIRFileException(msg);
        }

        internal static void Throw(Int32 err)
        {
            Throw(null, err);
        }
        #endregion
    }
}
