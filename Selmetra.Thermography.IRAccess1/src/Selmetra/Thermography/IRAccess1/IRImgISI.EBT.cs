using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
    internal abstract partial class IRImgISI : EmissivityBGTempTransmission, CalibrationInfo
    {
        /// <summary>The emissivity, background temperature and transmission of the image (the image itself, as for movies).</summary>
        public virtual EmissivityBGTempTransmission EBT
        {
            get { return EmissivityTempSettings; }
        }
    }
}
