/*
 * Adds only a Dispose override to IRFileExObject_internal and hides the constructor. Both branches
 * pass the disposing flag straight to the base, and the disposing branch does so from a finally
 * block.
 */
using System.Runtime.ExceptionServices;

namespace Selmetra.Thermography.IRAccess1
{
    public class IRFileExObject : IRFileExObject_internal
    {
        private IRFileExObject()    { }

        #region Code for destructor prototyped in IDispose
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion
    }
}
