/*
 * Sets up a movie object's state: the base gets the movie object's loader, then the file, movie
 * object and bitmap settings are kept, new control-image and FlexCam handles and empty marker
 * lists are made, and the blending level is initialised last, after every field is set.
 */
using System.Collections;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    internal abstract partial class IRMovieObjectISI
    {
        /// <summary>Binds the public movie to its file and movie object; the movie object's loader holds its private properties.</summary>
        protected IRMovieObjectISI(IRFileExObject_internal irFile, Selmetra.Thermography.IRImage.IRMovieObjectBase imageObj, IRBitmapGenerationSettings bmpGenerationSettings, bool irCameraBehaviorMode)
            : base(imageObj.GetLoader())
        {
            _irFile = irFile;
            _imageObj = imageObj;
            _bmpGenerationSettings = bmpGenerationSettings;
            _controlImage = new ControlImageHandle();
            _iiFlexCam = new FlexCamHandle();
            _pointMarkers = new ArrayList();
            _rectMarkers = new ArrayList();
            _ellipseMarkers = new ArrayList();
            _lineMarkers = new ArrayList();
            _polygonMarkers = new ArrayList();
            InitBlendingLevelSetting();
        }
    }
}
