using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// The segment that holds a Gladiator image's fusion parallax parameters (the visible field of
    /// view). Its layout is not known here, so the loader makes no segment of this kind and a file
    /// reads as having none.
    /// </summary>
    internal abstract class IRFusionParallaxParams : DataSegment, IIRFusionParallaxParams
    {
        protected IRFusionParallaxParams(DemandLoad_Interface loader) : base(loader)
        {
        }

        public abstract uint GetFieldOfView_X();
        public abstract uint GetFieldOfView_Y();
    }
}
