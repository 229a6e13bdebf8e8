using System;
using System.Runtime.InteropServices;

using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Provides API to clone an IR file image (provided that the IR file has been loaded)
    /// The cloned IR image may optionaly be loaded and used like any other IR image while sharing
    /// the original IR image underlying data.
    /// </summary>
    [Guid("58F7FE4C-CC52-4a7f-8CAB-783F20412BDB")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IRCloneObject : IImageCloning
    {
        /// <summary>
        /// Construct IRCloneObject instance that will be used to clone IR image files
        /// </summary>
        public IRCloneObject() { }

        /// <summary>
        /// Clone an IR file image (provided that the IR file has been loaded).
        /// The cloned IR image may optionaly be loaded and used like any other IR image while sharing
        /// the original IR image underlying data.
        /// <para />
        /// Warning: The IR image cannot be cloned while it is in an unsaved state (i.e. there are unsaved modifications).
        /// <para />
        /// Note: Usually, cloning of an IR file will take place while that IR file is still in RAM, thus the cloning will be much faster
        /// than loading &amp; saving it from &amp; to disk
        /// <para />
        /// Note: The source IR image (or a part of it) and the clone image may share the same buffer (for better speed and better memory utilization),
        /// thus it isn't recommended to modify either the source or the clone to prevent possible output errors.
        /// </summary>
        /// <param name="src">source IR file image to be cloned</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>a non null IRLoadable reference if cloning has succeeded. null if cloning has failed</returns>
        public IRLoadable Clone(IRLoadable src, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar) { return (ClonePrivate(src, log, showProgressBar)); }
        /// <summary>
        /// Load image from an IR image file that was a result of cloning an IR file image
        /// </summary>
        /// <param name="src">source IR cloned file</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about IRFile (or IR image) level implementation progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>IR image that was loaded</returns>
        public IRLoadable LoadFromClone(IRLoadable src, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar) { return (LoadFromClonePrivate(src, log, showProgressBar)); }

        #region Internal workers

        /// <summary>
        /// Returns null, without throwing, when src is null or when src.File is not an
        /// IRFileExObject_internal.
        /// </summary>
        internal IRLoadable ClonePrivate(IRLoadable src, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            IRLoadable retVal = null;
            if (null != src)
            {
                IRFileExObject_internal srcIRFileInternal = src.File as IRFileExObject_internal;
                if (null != srcIRFileInternal)
                {
                    // A clone is a save of the source into a new RAM file, so the source must be
                    // in a state that can be saved.
                    retVal = srcIRFileInternal.SaveAsRAMFile(log, showProgressBar);
                }
            }
            return retVal;
        }

        internal IRLoadable LoadFromClonePrivate(IRLoadable src, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            IRLoadable retVal = null;
            if (null != src)
            {
                // This is the same RAM save as ClonePrivate, but the cast result is used without a
                // null check. For a non-null src, src.File must therefore be an
                // IRFileExObject_internal.
                retVal = (src.File as IRFileExObject_internal).SaveAsRAMFile(log, showProgressBar);
            }
            return retVal;
        }

        #endregion
    }
}
