/*
 * Empty abstract base for the engine manager wrappers; it holds no state and no behaviour.
 */
using Selmetra.Thermography.IRAccess.Streaming;
using ZenmeRex.Logger;
using ZenmeRex.OpenAccessWrapper.Interface;


namespace ZenmeRex.OpenAccessWrapper.Default
{
    public abstract class EngineManagerWrapper : IEngineManagerWrapper
    {
        protected EngineManagerWrapper()
        {
        }
    }
}
