using System.Runtime.InteropServices;


using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.AudioLib;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Represents an ISI/Bridgit module that contains an IR image
    /// </summary>
    internal sealed class IRImageNemesis : IRImgISI
    {
        #region Construct Destruct

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="irFile">the IR file obj this IR is bound to</param>
        internal IRImageNemesis(IRFile_Base irFile, IRImageBase imageObj, IRBitmapGenerationSettings bmpGenerationSettings, [MarshalAs(UnmanagedType.U1)] bool irCameraBehaviorMode)
            :
            base(irFile, imageObj, bmpGenerationSettings, irCameraBehaviorMode)
        {
            // Same dispose-on-failure pattern as the other families. Thumbnails are not removed
            // during construction.
            bool bDispose = false;
            try
            {
                InitMarkers_FlexCam();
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

        /// <summary>
        /// Allows to set, modify or retrieve the active audio annotation and settings
        /// </summary>
        public override AudioDataStream AudioAnnotation
        {
            get
            {
                // Both accessors delegate to the base class audio helpers.
                return (GetAudioDataStream());
            }
            set
            {
                 SetAudioDataStream(value);
            }
        }


        /// <summary>
        /// Remove the thumbnails, if there are any in this file
        /// </summary>
        /// <remarks>
        /// thumbnail data was already removed for flexcams, we should handle this case by ignoring the remove operation
        /// </remarks>
        protected sealed override void RemoveThumbnails()
        {
        }
        #endregion
    }
}
