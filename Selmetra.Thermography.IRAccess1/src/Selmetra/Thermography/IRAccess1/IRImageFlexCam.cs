using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;


namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Represents an ISI/Bridgit module that contains an IR image
    /// </summary>    
    [DefaultProperty("IRBitmap")]
    internal sealed class IRImageFlexCam : IRImgISI
    {   
        internal const int FLEXCAM_THUMBNAIL_SIZE_WIDTH = 56;
        internal const int FLEXCAM_THUMBNAIL_SIZE_HEIGHT = 44;

        #region Construct Destruct

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="irFile">the IR file obj this IR is bound to</param>
        internal IRImageFlexCam(IRFile_Base irFile, IRImageBase imageObj, IRBitmapGenerationSettings bmpGenerationSettings, [MarshalAs(UnmanagedType.U1)] bool irCameraBehaviorMode)
            :
            base(irFile, imageObj, bmpGenerationSettings, irCameraBehaviorMode)
        {            
            // bDispose becomes true only after both steps succeed. On an exception, finally
            // disposes the partly built object before the exception propagates.
            bool bDispose = false;
            try
            {
                InitMarkers_FlexCam();
                // Thumbnails are deleted while the object is constructed, so the loaded image
                // never carries them.
                RemoveThumbnails();
                bDispose = true;
            }
            finally 
            {
                if (!bDispose)
                {
                    Dispose(true);
                }
            }
        }

        #endregion

        #region Operations

        protected sealed override void RemoveThumbnails()
        {
            //IS2 specification delegates the responsibility for handling the ThumbnailImage segments to a specific library, who owns
            //this specific IR file format. Normally, it comes down to just removing the segment.
            int lookupErr = 0;
            // lookupErr is not checked; only a null segment means there is nothing to delete.
            DataSegment ds = _loader.LookupDataSegmentByType(SegmentType.ThumbnailImage, ref lookupErr);

            if (ds != null)
            {
                int err = _loader.DeleteSegment(ds);
                if (err != 0)
                {                    
                    // A failed delete throws. When this happens during construction, the object is
                    // disposed.
                    throw new IRAccessLibException();
                }
            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// This is left empty because the thumbnail segment was removed on load, so there is
        /// nothing to keep up to date.
        /// </summary>
        protected sealed override void UpdateThumbnails([MarshalAs(UnmanagedType.U1)] bool persistingToDisk)
        {
        }


        #endregion

        #region Private implementation

        /// <summary>
        /// Throw an exception indicating there was a problem initializing this object
        /// </summary>
        private static void ThrowInitializationError()
        {
            throw new IRAccessLibException("Failure while initializing object intended for handling FlexCam images: Unexpected internal error occurred.");
        }

        #endregion
    }
}
