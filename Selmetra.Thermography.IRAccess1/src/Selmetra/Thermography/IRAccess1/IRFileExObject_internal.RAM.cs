/*
 * Clones a loaded image or movie by saving it into a RAM buffer and loading a new
 * IRFileExObject_internal from that buffer. PrepareForSave and DoAfterSaveProcessing bracket the
 * save. The finally block runs DoAfterSaveProcessing even when saving or loading throws.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    public partial class IRFileExObject_internal
    {
        /// <summary>
        /// Saves the loaded image or movie into a new file in RAM and loads it from there (a clone),
        /// as IRFileObject.SaveAsRAMFile does for images.
        /// </summary>
        public virtual IRLoadable SaveAsRAMFile(IDebuggingLogger log, bool showProgressBar)
        {
            if (null == _irObject)
            {
                throw new System.InvalidOperationException("Invalid IRFileExObject_internal state: IR image has not yet been loaded");
            }
            IRLoadable retVal;
            ImageTypes fileType = ImageTypes.IR_IMAGE_TYPE_UNKNOWN;
            try
            {
                PrepareForSave(false);
                BufferedIO ram = new BufferedIO_RAM(false);
                int err = _loader.Save(ram);
                // A failed save disposes the buffer before throwing. After a successful save, the
                // buffer is passed to the loader of the copy.
                if (err != 0)
                {
                    ((System.IDisposable)ram).Dispose();
                    IRAccessLibException.ThrowIOException(null, err);
                }
                IRFileExObject_internal copy = new IRFileExObject_internal();
                retVal = copy.LoadPrivate_IS2_IS3(new LoaderHandle(IS2Loader.LoadIS2(ram, 1u, ref err)), 2u,
                    IRBitmapGenerationSettings.InitialLibraryReleaseSettings, false, ref fileType, log, showProgressBar);
            }
            finally
            {
                DoAfterSaveProcessing();
            }
            System.GC.KeepAlive(this);
            return retVal;
        }
    }
}
