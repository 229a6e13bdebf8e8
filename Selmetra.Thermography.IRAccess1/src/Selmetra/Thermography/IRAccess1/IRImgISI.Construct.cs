using System.Collections;
using Selmetra.Thermography.IRAccess;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    internal abstract partial class IRImgISI
    {
        /// <summary>Binds the public image to its file and image object; the image object's loader holds its private properties.</summary>
        protected IRImgISI(IRFile_Base irFile, Selmetra.Thermography.IRImage.IRImageBase imageObj, IRBitmapGenerationSettings bmpGenerationSettings, bool irCameraBehaviorMode)
            : base(imageObj.GetLoader())
        {
            _irFile = irFile;
            _imageObj = imageObj;
            _bmpGenerationSettings = bmpGenerationSettings;
            _controlImage = new ControlImageHandle();
            _controlImage.reset(imageObj.GetControlImageObj());
            _userDefinedMarkers = new ArrayList();
            InitBlendingLevelSetting();
        }
    }
}
