/*
 * Reports the camera type of an image through ICameraTypeWrapper.
 */
using Selmetra.Thermography.SmartView.Interfaces.CameraTypes;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using static Selmetra.Thermography.SmartView.Interfaces.CameraTypes.CameraType_enum;
namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class CameraTypeWrapper : ICameraTypeWrapper
    {
        private CameraType_Interface _cameraType = null;

        internal CameraTypeWrapper(CameraType_Interface cameraType)
        {
            _cameraType = cameraType;
        }

        /// <summary>
        /// Checks for null: an image that does not implement CameraType_Interface yields
        /// default(CameraType_enum), the enum's zero value, instead of throwing.
        /// </summary>
        public CameraType_enum CameraType { get { return _cameraType == null ? default(CameraType_enum) : _cameraType.CameraType; } }

        public void Dispose()
        {
        }
    }
}
